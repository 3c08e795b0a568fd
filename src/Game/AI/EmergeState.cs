namespace Game.AI
{
	/// <summary>
	/// The creature emerges from where it lurked (the ground, water), then finishes.
	/// </summary>
	public class EmergeState : PlayAnimationState
	{
		protected override float Duration { get { return 2.0f; } }
	}
}
