namespace Game.AI
{
	/// <summary>
	/// The character hits the ground after a fall, then finishes.
	/// </summary>
	public class GroundImpactState : PlayAnimationState
	{
		protected override float Duration { get { return 0.5f; } }
	}
}
