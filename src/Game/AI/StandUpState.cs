namespace Game.AI
{
	/// <summary>
	/// The character gets back up after being knocked down or waking; it finishes when it stands.
	/// </summary>
	public class StandUpState : PlayAnimationState
	{
		protected override float Duration { get { return 1.5f; } }
	}
}
