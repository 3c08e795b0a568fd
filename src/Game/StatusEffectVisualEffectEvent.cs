/*
 * Five status effect visual effect events, numbered 0 to 4 in declaration order.
 */
namespace Game
{
	public enum StatusEffectVisualEffectEvent
	{
		OnApply,
		OnStart,
		OnStop,
		OnTriggerOn,
		OnTriggerOff,
	}
}
