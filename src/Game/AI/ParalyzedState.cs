namespace Game.AI
{
	/// <summary>
	/// The character is paralysed: it stands still until its paralysis effects run out.
	/// </summary>
	public class ParalyzedState : StatusEffectTimerState
	{
	}
}
