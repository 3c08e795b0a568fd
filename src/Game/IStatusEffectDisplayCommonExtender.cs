/*
 * Computes the value a status effect is expected to deliver for display, scaling per-tick effects
 * by the ticks still to come; the other two helpers wrap the display string and UI visibility in
 * delegate-friendly static methods.
 */
using UnityEngine;
using Game.GameData;

namespace Game
{
	public static class IStatusEffectDisplayCommonExtender
	{
		public static float GetExpectedOverTimeValue(this IStatusEffectDisplayCommon effect, GameObject character, IStatusEffectOrigin origin, bool empowered, StatBreakdown breakdown = null)
		{
			if (character == null && origin != null)
			{
				character = origin.GetStatusEffectOriginGameObjectOwner();
			}
			if (effect.GameData.ApplicationType == StatusEffectApplyType.ApplyOnTick)
			{
				StatBreakdown.SetBaseValue(breakdown, effect.GameData.BaseValue);
				float total = (float)effect.CalculateValue(origin, null, empowered, breakdown);
				// Example: 6 seconds left at a 2-second interval gives 3 ticks, so 5 per tick
				// shows as 15, and the breakdown's base value is scaled the same way.
				float ticksLeft = (float)effect.GetDurationLeft(origin, ComponentUtils.GetComponent<IStatusEffectTarget>(character)) / effect.GameData.IntervalRate.Interval;
				total *= ticksLeft;
				if (breakdown != null)
				{
					breakdown.BaseValue *= ticksLeft;
					breakdown.Total = total;
				}
				return total;
			}
			return (float)effect.CalculateValue(origin, null, empowered, null);
		}

		public static string GetDisplayStringLambda(IStatusEffectDisplayCommon effect)
		{
			return effect.GetDisplayString();
		}

		public static bool ShowInUI(IStatusEffectDisplayCommon effect, StatusEffectFormatMode formatMode, bool advancedMode)
		{
			return effect != null && effect.GetShowInUI(formatMode, advancedMode);
		}
	}
}
