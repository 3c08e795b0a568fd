namespace Game.UI
{
	/// <summary>
	/// The window where the player chooses which of the available companions are in the active
	/// party. Scripts open it when a companion joins while the party is full.
	/// </summary>
	public class UIPartyManager : UISingletonHudWindow<UIPartyManager>
	{
	}
}
