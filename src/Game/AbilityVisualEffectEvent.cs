/*
 * Enumerates None plus two ability moments: activation and deactivation.
 */
namespace Game
{
	public enum AbilityVisualEffectEvent
	{
		None,
		OnActivate,
		OnDeactivate,
	}
}
