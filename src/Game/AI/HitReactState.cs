namespace Game.AI
{
	/// <summary>
	/// The character flinches from a hit that interrupted it, then goes on.
	/// </summary>
	public class HitReactState : PlayAnimationState
	{
		protected override float Duration { get { return 0.5f; } }
	}
}
