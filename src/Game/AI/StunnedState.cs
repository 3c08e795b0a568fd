namespace Game.AI
{
	/// <summary>
	/// The character is stunned: it stands still until its stun effects run out.
	/// </summary>
	public class StunnedState : StatusEffectTimerState
	{
	}
}
