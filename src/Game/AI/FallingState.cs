namespace Game.AI
{
	/// <summary>
	/// The character falls after being launched or dropped; it finishes when it lands.
	/// </summary>
	public class FallingState : PlayAnimationState
	{
		protected override float Duration { get { return 1.0f; } }
	}
}
