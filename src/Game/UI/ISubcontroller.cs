namespace Game.UI
{
	/// <summary>
	/// One step of a chain that a UICharacterCreationSubcontrollerManager walks through; each step
	/// links to the next and is shown only while it is the current one.
	/// </summary>
	public interface ISubcontroller
	{
		/// <summary>
		/// Gives the step after this one; false when this is the last.
		/// </summary>
		bool TryGetNext(out ISubcontroller nextSubController);

		void Show();

		void Hide();
	}
}
