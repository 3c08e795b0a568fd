namespace Game.AI
{
	/// <summary>
	/// A pet fidgets in place for a moment, then goes back to idling.
	/// </summary>
	public class PetFidgetState : PlayAnimationState
	{
		protected override float Duration { get { return 2.0f; } }
	}
}
