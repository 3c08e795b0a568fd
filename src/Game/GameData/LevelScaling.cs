using System;

namespace Game.GameData
{
	/// <summary>
	/// Scales a value by level: one step for each LevelIncrement levels the current level is past
	/// BaseLevel, counting no further than MaxLevel when that is set. A percent adjustment of 1.1
	/// adds 10% of the value per step; a flat adjustment of 2 adds 2 per step.
	/// </summary>
	public static class LevelScaling
	{
		public static bool IsNullOrEmpty(ILevelScalingData data)
		{
			return data == null || data.IsEmpty;
		}

		public static int GetSteps(ILevelScalingData data, int currentLevel)
		{
			if (data.MaxLevel > 0 && currentLevel > data.MaxLevel)
			{
				currentLevel = data.MaxLevel;
			}
			int steps = (currentLevel - data.BaseLevel) / Math.Max(data.LevelIncrement, 1);
			return Math.Max(steps, 0);
		}

		/// <summary>
		/// The breakdown names the class whose level drove the scaling.
		/// </summary>
		public static AdjustedValue AdjustPercentValue(ILevelScalingData data, AdjustedValue baseValue, float adjustment, int currentLevel, CharacterClass abilityClass, StatBreakdown breakdown = null)
		{
			int steps = GetSteps(data, currentLevel);
			if (steps <= 0 || adjustment == 1f)
			{
				return baseValue;
			}
			float multiplier = 1f + (adjustment - 1f) * steps;
			StatBreakdown.AddMultiplicativeBonus(breakdown, multiplier, abilityClass.ToString());
			return baseValue.Multiply(multiplier);
		}

		public static AdjustedValue AdjustValue(ILevelScalingData data, AdjustedValue baseValue, float adjustment, int currentLevel, CharacterClass abilityClass, StatBreakdown breakdown = null)
		{
			int steps = GetSteps(data, currentLevel);
			if (steps <= 0 || adjustment == 0f)
			{
				return baseValue;
			}
			float add = adjustment * steps;
			StatBreakdown.AddAdditiveBonus(breakdown, add, abilityClass.ToString());
			return baseValue.Add(add);
		}
	}
}
