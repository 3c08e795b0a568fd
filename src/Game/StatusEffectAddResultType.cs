/*
 * The outcomes of offering a status effect to a character.
 */
namespace Game
{
	public enum StatusEffectAddResultType
	{
		Invalid,
		Success,
		Stacked,
		Merged,
		StackTooHigh,
		ResistedCompletely,
		CancelledOut,
		FailedRequirement,
	}
}
