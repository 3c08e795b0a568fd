namespace Game.AI
{
	/// <summary>
	/// The wind-up of a grapple, then the grapple itself follows.
	/// </summary>
	public class GrappleIntroState : PlayAnimationState
	{
		protected override float Duration { get { return 0.5f; } }
	}
}
