namespace Game.AI
{
	/// <summary>
	/// The grappler lets go of its victim, then finishes.
	/// </summary>
	public class GrappleReleaseState : PlayAnimationState
	{
		protected override float Duration { get { return 0.5f; } }
	}
}
