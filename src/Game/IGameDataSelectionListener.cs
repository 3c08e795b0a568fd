namespace Game
{
	/// <summary>
	/// Told when a game data reference on its object is picked.
	/// </summary>
	public interface IGameDataSelectionListener
	{
		void OnGameDataReferenceSelected();
	}
}
