/*
 * Scales a status effect's value or duration by a per-step percentage: each public adjust method
 * passes its base value, the matching adjustment and the given level to AdjustPercent, which
 * multiplies by one plus the adjustment's excess over 1 times the step count from
 * LevelScaling.GetSteps. Parse fills the six settings from JSON, and the scaling object itself is
 * handed to GetSteps.
 */
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// How a status effect's value and duration grow with the caster's power level or the
	/// character's level: each LevelIncrement levels above BaseLevel (up to MaxLevel) adds one step.
	/// A value adjustment of 1.1 gives +10% of the base value per step; a value adjustment of 0
	/// turns scaling off.
	/// </summary>
	public class StatusEffectLevelScaling : GameDataStructure, ILevelScalingData
	{
		public StatusEffectLevelScaling()
		{
		}

		public int BaseLevel { get; private set; }
		public int LevelIncrement { get; private set; }
		public int MaxLevel { get; private set; }
		public float ValueAdjustment { get; private set; }
		public float DurationAdjustment { get; private set; }
		public bool UseCharacterLevel { get; private set; }

		public bool IsEmpty
		{
			// An adjustment of 1 adds 0 per step and one of 0 skips scaling, so either value
			// leaves the result unchanged; for example, ValueAdjustment 1 with DurationAdjustment
			// 0 counts as empty.
			get { return (ValueAdjustment == 1 || ValueAdjustment == 0) && (DurationAdjustment == 1 || DurationAdjustment == 0); }
		}

		private AdjustedValue AdjustPercent(AdjustedValue baseValue, float adjustment, int level)
		{
			if (adjustment == 0)
			{
				return baseValue;
			}
			// With adjustment 1.1 and 3 steps the factor is 1 + 0.1 × 3 = 1.3, so a base of 10
			// gives 13; an adjustment of 0.9 shrinks by 10% per step instead.
			return baseValue * (1f + (adjustment - 1f) * LevelScaling.GetSteps(this, level));
		}

		/// <summary>
		/// Only baseValue, ValueAdjustment and the level given decide the result; the other
		/// arguments do not change it.
		/// </summary>
		public AdjustedValue AdjustEffectValue(AdjustedValue baseValue, int characterLevel, StatBreakdown breakdown = null)
		{
			return AdjustPercent(baseValue, ValueAdjustment, characterLevel);
		}

		public AdjustedValue AdjustEffectValue(AdjustedValue baseValue, int powerLevel, GenericAbilityGameData abilityData, StatBreakdown breakdown = null)
		{
			return AdjustPercent(baseValue, ValueAdjustment, powerLevel);
		}

		/// <summary>
		/// Durations scale the same way as values but with DurationAdjustment.
		/// </summary>
		public AdjustedValue AdjustDuration(AdjustedValue baseValue, int characterLevel, StatBreakdown breakdown = null)
		{
			return AdjustPercent(baseValue, DurationAdjustment, characterLevel);
		}

		public AdjustedValue AdjustDuration(AdjustedValue baseValue, int powerLevel, GenericAbilityGameData abilityData, StatBreakdown breakdown = null)
		{
			return AdjustPercent(baseValue, DurationAdjustment, powerLevel);
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("BaseLevel"))
					{
						BaseLevel = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("LevelIncrement"))
					{
						LevelIncrement = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("MaxLevel"))
					{
						MaxLevel = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("ValueAdjustment"))
					{
						ValueAdjustment = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("DurationAdjustment"))
					{
						DurationAdjustment = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("UseCharacterLevel"))
					{
						UseCharacterLevel = jsonReader.ReadAsBoolean().Value;
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
	}
}
