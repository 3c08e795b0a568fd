using System;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Holds what each difficulty scaler changes and works out the change for content that names
	/// a set of scalers: only the scalers the player has enabled count, additive values are summed
	/// and multipliers are multiplied.
	/// </summary>
	public class DifficultyScaling : SingletonBehavior<DifficultyScaling>
	{
		/// <summary>
		/// What one scaler changes.
		/// </summary>
		[Serializable]
		public class ScaleData
		{
			public DifficultyScaler Scaler = DifficultyScaler.NONE;

			[Tooltip("Multiplies the values needed to pass skill checks.")]
			public float SkillCheckMult = 1f;

			[Tooltip("Added to every attribute of a scaled creature.")]
			public int CreatureAttributeBonus = 0;
		}

		public ScaleData[] Scalers = new ScaleData[0];

		[Tooltip("The scalers the player has enabled.")]
		[EnumFlags]
		public DifficultyScaler EnabledScalers = DifficultyScaler.NONE;

		/// <summary>
		/// The product of the selected multiplier over the enabled scalers among the given ones;
		/// 1 when none applies.
		/// </summary>
		public float GetScaleMultiplicative(DifficultyScaler scalers, Func<ScaleData, float> selector)
		{
			float result = 1f;
			for (int i = 0; i < Scalers.Length; i++)
			{
				if (Applies(Scalers[i], scalers))
				{
					result *= selector(Scalers[i]);
				}
			}
			return result;
		}

		/// <summary>
		/// The sum of the selected value over the enabled scalers among the given ones, added to the
		/// breakdown when one is given; 0 when none applies.
		/// </summary>
		public int GetScaleAdditive(DifficultyScaler scalers, Func<ScaleData, int> selector, StatBreakdown breakdown)
		{
			int result = 0;
			for (int i = 0; i < Scalers.Length; i++)
			{
				if (Applies(Scalers[i], scalers))
				{
					result += selector(Scalers[i]);
				}
			}
			if (result != 0)
			{
				StatBreakdown.AddAdditiveBonus(breakdown, result, "Difficulty Scaling");
			}
			return result;
		}

		private bool Applies(ScaleData data, DifficultyScaler scalers)
		{
			return data != null && data.Scaler != DifficultyScaler.NONE
				&& (data.Scaler & scalers) != DifficultyScaler.NONE
				&& (data.Scaler & EnabledScalers) != DifficultyScaler.NONE;
		}
	}
}
