using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// Which abilities of a progression table a list shows: the ones the player picks, or the ones
	/// granted automatically. The values match AbilityUnlockStyle.
	/// </summary>
	public enum ProgressionUnlockStyle
	{
		Unlock = AbilityUnlockStyle.Unlockable,
		AutoGrant = AbilityUnlockStyle.AutoGranted,
	}
}
