namespace Game.AI
{
	/// <summary>
	/// The character lies knocked down until its knock-down effects run out.
	/// </summary>
	public class KnockedDownState : StatusEffectTimerState
	{
	}
}
