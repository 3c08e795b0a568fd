namespace Game.AI
{
	/// <summary>
	/// Plays a reaction (a start, a cheer) in place, then finishes.
	/// </summary>
	public class PlayReactionState : PlayAnimationState
	{
		protected override float Duration { get { return 1.5f; } }
	}
}
