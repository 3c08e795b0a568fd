namespace Game.AI
{
	/// <summary>
	/// The grapple missed; the grappler recovers, then finishes.
	/// </summary>
	public class GrappleMissState : PlayAnimationState
	{
		protected override float Duration { get { return 0.75f; } }
	}
}
