/*
 * Records how a numeric stat is built from a base value plus additive and multiplicative bonuses,
 * and turns that record into tooltip and inspect-window text. Callers fill it through the static
 * Add/Set helpers, which accept a null breakdown and pass the value back so a calculation can run
 * the same way with or without one. The value is computed in a fixed order: base, then
 * Multiply-stage multipliers, then active additive bonuses, then post-add multipliers. GetString
 * replays that same order to print one line per bonus. Each bonus carries a flag state, and only
 * Active entries change the number; the others are still shown, tinted and tagged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Game
{
	public class StatBreakdown : IInspectable, IAbilityTooltipContent, IDisplayName, IIcon
	{
		/// <summary>
		/// Takes the displayed name from another object; GetName then prefers it over the
		/// string-table name, which stays at its default.
		/// </summary>
		public StatBreakdown(IDisplayName displayName)
		{
			this.m_nameObject = displayName;
		}

		/// <summary>
		/// The description ID of -1 and the empty prefix icon are passed on to the full
		/// constructor, so only a name is set.
		/// </summary>
		public StatBreakdown(StringTableType statNameTable = StringTableType.Gui, int statNameId = -1) : this(statNameTable, statNameId, StringTableType.Gui, -1, string.Empty)
		{
		}

		public StatBreakdown(DatabaseString statNameString) : this(statNameString.GetStringTable(), statNameString.StringID, StringTableType.Gui, -1, string.Empty)
		{
		}

		public StatBreakdown(DatabaseString statNameString, DatabaseString statDescString) : this(statNameString.GetStringTable(), statNameString.StringID, statDescString.GetStringTable(), statDescString.StringID, string.Empty)
		{
		}

		public StatBreakdown(StringTableType statNameTable, int statNameId, StringTableType statDescTable, int statDescId) : this(statNameTable, statNameId, statDescTable, statDescId, string.Empty)
		{
		}

		public StatBreakdown(StringTableType statNameTable, int statNameId, string prefixIcon) : this(statNameTable, statNameId, StringTableType.Gui, -1, prefixIcon)
		{
		}

		public StatBreakdown(DatabaseString statNameString, string prefixIcon) : this(statNameString.GetStringTable(), statNameString.StringID, StringTableType.Gui, -1, prefixIcon)
		{
		}

		public StatBreakdown(DatabaseString statNameString, DatabaseString statDescString, string prefixIcon) : this(statNameString.GetStringTable(), statNameString.StringID, statDescString.GetStringTable(), statDescString.StringID, prefixIcon)
		{
		}

		/// <summary>
		/// Every other string-table constructor funnels into this one.
		/// </summary>
		public StatBreakdown(StringTableType statNameTable, int statNameId, StringTableType statDescTable, int statDescId, string prefixIcon)
		{
			this.m_nameString.StringTable = statNameTable;
			this.m_nameString.StringID = statNameId;
			this.DescriptionString.StringTable = statDescTable;
			this.DescriptionString.StringID = statDescId;
			this.PrefixIcon = prefixIcon;
		}

		/// <summary>
		/// Tests for any overlap, not for all flags. For example, ConditionalFailed (4) against
		/// BonusStateAnyInactive (65533) gives 4 &amp; 65533 = 4, so it is true; Active (2) against
		/// the same mask gives 0, so it is false.
		/// </summary>
		public static bool BonusStateHasFlag(StatBreakdown.BonusState state, StatBreakdown.BonusState flags)
		{
			return (state & flags) != 0;
		}

		/// <summary>
		/// Builds the bracket-style suffix for an inactive bonus by joining one GUI text per set
		/// flag with commas, then wrapping the result in GUI format 1731. Tags come out in a fixed
		/// order: suspended, suppressed, conditional. A state with none of these flags, such as
		/// Active, gives an empty string.
		/// </summary>
		private static string GetBonusStateTag(StatBreakdown.BonusState state)
		{
			// The scratch list is static and shared, so it is cleared first to keep tags from the
			// previous call out.
			StatBreakdown.m_tempBonusStateTags.Clear();
			if (StatBreakdown.BonusStateHasFlag(state, StatBreakdown.BonusState.SuspendedByEffect))
			{
				StatBreakdown.m_tempBonusStateTags.Add(GuiStringTable.GetText(3119));
			}
			if (StatBreakdown.BonusStateHasFlag(state, StatBreakdown.BonusState.SuppressedByStackingRules))
			{
				StatBreakdown.m_tempBonusStateTags.Add(GuiStringTable.GetText(379));
			}
			if (StatBreakdown.BonusStateHasFlag(state, StatBreakdown.BonusState.ConditionalFailed))
			{
				StatBreakdown.m_tempBonusStateTags.Add(GuiStringTable.GetText(3120));
			}
			if (StatBreakdown.m_tempBonusStateTags.Count > 0)
			{
				return GuiStringTable.Format(1731, new object[]
				{
					TextUtils.Join(GuiStringTable.Comma(), StatBreakdown.m_tempBonusStateTags, false, false)
				});
			}
			return string.Empty;
		}

		/// <summary>
		/// The setter writes one value into both ends of the range and marks the base as present.
		/// The getter returns only Min, so a range set through BaseValueRange reads back as its
		/// lower end here.
		/// </summary>
		public float BaseValue
		{
			get
			{
				return this.m_baseValue.Min;
			}
			set
			{
				this.m_baseValue.Min = value;
				this.m_baseValue.Max = value;
				this.m_hasBaseValue = true;
			}
		}

		public Onyx.Range1D BaseValueRange
		{
			get
			{
				return this.m_baseValue;
			}
			set
			{
				this.m_baseValue = value;
				this.m_hasBaseValue = true;
			}
		}

		/// <summary>
		/// Sums the same way as GetAdditiveBonus: only entries whose state is exactly Active count.
		/// </summary>
		public float TotalAdditiveBonus
		{
			get
			{
				float total = 0f;
				for (int i = 0; i < this.AdditiveBonuses.Count; i++)
				{
					StatBreakdown.AdditiveBonusInfo additiveBonusInfo = this.AdditiveBonuses[i];
					if (additiveBonusInfo.State == StatBreakdown.BonusState.Active)
					{
						total += this.AdditiveBonuses[i].Value;
					}
				}
				return total;
			}
		}

		/// <summary>
		/// The total range is stored apart from the computed value. CalculateValue works from the
		/// base and the bonuses only and does not read it.
		/// </summary>
		public float Total
		{
			get
			{
				return this.m_totalValue.Min;
			}
			set
			{
				this.m_totalValue.Min = value;
				this.m_totalValue.Max = value;
			}
		}

		public Onyx.Range1D TotalRange
		{
			get
			{
				return this.m_totalValue;
			}
			set
			{
				this.m_totalValue = value;
			}
		}

		/// <summary>
		/// Specifier "#0.0" always prints one decimal, so 2 shows as "2.0". The meters format
		/// "#0.#" drops a zero decimal, so 2 shows as "2".
		/// </summary>
		public void SetFormatSeconds()
		{
			this.ValueFormatString = GuiStringTable.GetText(211);
			this.ValueFormatSpecifier = "#0.0";
		}

		public void SetFormatMeters()
		{
			this.ValueFormatString = GuiStringTable.GetText(1533);
			this.ValueFormatSpecifier = "#0.#";
		}

		/// <summary>
		/// Formats the number with ValueFormatSpecifier first, then places it into the {0} slot of
		/// ValueFormatString. With the defaults, 1.25 becomes "1.3".
		/// </summary>
		public string FormatValue(float value)
		{
			return Onyx.StringUtility.Format(this.ValueFormatString, new object[]
			{
				value.ToString(this.ValueFormatSpecifier)
			});
		}

		public string FormatValue(Onyx.Range1D value)
		{
			return Onyx.StringUtility.Format(this.ValueFormatString, new object[]
			{
				value.ToString(this.ValueFormatSpecifier)
			});
		}

		public string GetString(string delimiter, bool includeTotal)
		{
			return this.GetString(delimiter, includeTotal, StatBreakdown.BonusState.Active);
		}

		/// <summary>
		/// Prints the base line, then Multiply-stage entries, then additive entries, then post-add
		/// entries, with optional "= value" lines. Only entries whose state overlaps validStates
		/// are printed. The running range, however, uses GetMultiplier and GetAdditiveBonus, which
		/// count only Active entries, so printed inactive bonuses never change the shown totals.
		/// The result therefore matches CalculateValue.
		/// </summary>
		public string GetString(string delimiter, bool includeTotal, StatBreakdown.BonusState validStates)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Starts from the stored base even when none was set, so the running value matches
			// CalculateValue in both cases.
			Onyx.Range1D range1D = this.m_baseValue;
			if (this.m_hasBaseValue)
			{
				stringBuilder.Append(this.FormatValue(this.m_baseValue));
				stringBuilder.Append(" ");
				// The base label is OverrideBaseValueString when it is non-empty, otherwise GUI
				// text 396.
				stringBuilder.Append((!string.IsNullOrEmpty(this.OverrideBaseValueString)) ? this.OverrideBaseValueString : GuiStringTable.GetText(396));
			}
			// Reorders the stored lists in place by ascending state value. Active (2) entries
			// therefore come before inactive ones, both in this output and for any later reader of
			// the lists.
			this.MultiplicativeBonuses.StableSort(delegate(StatBreakdown.MultiplicativeBonusInfo a, StatBreakdown.MultiplicativeBonusInfo b)
			{
				StatBreakdown.BonusState state = a.State;
				StatBreakdown.BonusState state2 = b.State;
				if (state < state2)
				{
					return -1;
				}
				return (state > state2) ? 1 : 0;
			});

			this.AdditiveBonuses.StableSort(delegate(StatBreakdown.AdditiveBonusInfo a, StatBreakdown.AdditiveBonusInfo b)
			{
				StatBreakdown.BonusState state = a.State;
				StatBreakdown.BonusState state2 = b.State;
				if (state < state2)
				{
					return -1;
				}
				return (state > state2) ? 1 : 0;
			});
			this.AddMultiplierStrings(StatBreakdown.MultiplyStage.Multiply, delimiter, " ", validStates, stringBuilder);
			range1D *= this.GetMultiplier(StatBreakdown.MultiplyStage.Multiply);
			this.AddAdditiveBonusStrings(delimiter, " ", validStates, stringBuilder);
			range1D += this.GetAdditiveBonus();
			// HasAdditiveBonus and HasMultiplierAtStage ignore state, so even inactive-only
			// bonuses count as earlier bonuses here.
			bool hasEarlierBonuses = this.HasAdditiveBonus() || this.HasMultiplierAtStage(StatBreakdown.MultiplyStage.Multiply);
			// The intermediate "= value" line appears only when there is something before it and a
			// post-add stage after it. This shows the reader the value that the post-add
			// multipliers act on.
			if (hasEarlierBonuses && this.HasMultiplierAtStage(StatBreakdown.MultiplyStage.MultiplyPostAdd))
			{
				// Only a newline delimiter gets its own line break; with any other delimiter, " =
				// " follows the previous text directly.
				if (delimiter == "\n")
				{
					Onyx.StringBuilderExtender.AppendDelimiter(stringBuilder, delimiter);
				}
				stringBuilder.Append(UIGlobalColor.Instance.GetColorOpenTag(PresetColor.BrownNeutral));
				stringBuilder.Append(" = ");
				stringBuilder.Append(this.FormatValue(range1D));
				stringBuilder.Append("</color>");
			}
			this.AddMultiplierStrings(StatBreakdown.MultiplyStage.MultiplyPostAdd, delimiter, " ", validStates, stringBuilder);
			if (includeTotal)
			{
				// The post-add multiplier is applied only here, because the running value is not
				// printed again unless the total is requested.
				range1D *= this.GetMultiplier(StatBreakdown.MultiplyStage.MultiplyPostAdd);
				if (delimiter == "\n")
				{
					Onyx.StringBuilderExtender.AppendDelimiter(stringBuilder, delimiter);
				}
				stringBuilder.Append(UIGlobalColor.Instance.GetColorOpenTag(PresetColor.BrownNeutral));
				stringBuilder.Append(" = ");
				stringBuilder.Append(this.FormatValue(range1D));
				stringBuilder.Append("</color>");
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Prints the entries of one stage, in their current list order, each preceded by the
		/// delimiter.
		/// </summary>
		private void AddMultiplierStrings(StatBreakdown.MultiplyStage stage, string delimiter, string separator, StatBreakdown.BonusState validStates, StringBuilder builder)
		{
			for (int i = 0; i < this.MultiplicativeBonuses.Count; i++)
			{
				StatBreakdown.MultiplicativeBonusInfo multiplicativeBonusInfo = this.MultiplicativeBonuses[i];
				if (multiplicativeBonusInfo.Stage == stage && StatBreakdown.BonusStateHasFlag(multiplicativeBonusInfo.State, validStates))
				{
					Onyx.StringBuilderExtender.AppendDelimiter(builder, delimiter);
					builder.Append(multiplicativeBonusInfo.GetDisplayString(separator));
				}
			}
		}

		/// <summary>
		/// Additive entries have no stage, so all matching entries print in a single run. They use
		/// the breakdown's value format, while multipliers print as percentages.
		/// </summary>
		private void AddAdditiveBonusStrings(string delimiter, string separator, StatBreakdown.BonusState validStates, StringBuilder builder)
		{
			for (int i = 0; i < this.AdditiveBonuses.Count; i++)
			{
				StatBreakdown.AdditiveBonusInfo additiveBonusInfo = this.AdditiveBonuses[i];
				if (StatBreakdown.BonusStateHasFlag(additiveBonusInfo.State, validStates))
				{
					Onyx.StringBuilderExtender.AppendDelimiter(builder, delimiter);
					builder.Append(additiveBonusInfo.GetDisplayString(this.ValueFormatString, this.ValueFormatSpecifier, separator));
				}
			}
		}

		/// <summary>
		/// Returns true on the first additive or multiplicative entry whose state overlaps flag;
		/// any state bit counts.
		/// </summary>
		public bool HasEffectWithState(StatBreakdown.BonusState flag)
		{
			for (int i = 0; i < this.AdditiveBonuses.Count; i++)
			{
				if (StatBreakdown.BonusStateHasFlag(this.AdditiveBonuses[i].State, flag))
				{
					return true;
				}
			}
			for (int j = 0; j < this.MultiplicativeBonuses.Count; j++)
			{
				if (StatBreakdown.BonusStateHasFlag(this.MultiplicativeBonuses[j].State, flag))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Looks only at stage, not state, so an entry that failed its condition still counts as
		/// present.
		/// </summary>
		public bool HasMultiplierAtStage(StatBreakdown.MultiplyStage stage)
		{
			foreach (StatBreakdown.MultiplicativeBonusInfo multiplicativeBonusInfo in this.MultiplicativeBonuses)
			{
				if (multiplicativeBonusInfo.Stage == stage)
				{
					return true;
				}
			}
			return false;
		}

		public bool HasAdditiveBonus()
		{
			return this.AdditiveBonuses.Count > 0;
		}

		/// <summary>
		/// True when no bonuses of either kind were added. The base value and total are not
		/// considered.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return this.AdditiveBonuses.Count == 0 && this.MultiplicativeBonuses.Count == 0;
			}
		}

		public float CalculateMinValue()
		{
			return this.CalculateValue().Min;
		}

		public float CalculateMaxValue()
		{
			return this.CalculateValue().Max;
		}

		/// <summary>
		/// For example, if GetMultiplier gives 1.5 for Multiply and 2 for MultiplyPostAdd, then
		/// base 10 with an active +5 gives 10 * 1.5 = 15, then 15 + 5 = 20, then 20 * 2 = 40.
		/// </summary>
		public Onyx.Range1D CalculateValue()
		{
			Onyx.Range1D range1D = this.m_baseValue;
			range1D *= this.GetMultiplier(StatBreakdown.MultiplyStage.Multiply);
			range1D += this.GetAdditiveBonus();
			return range1D *= this.GetMultiplier(StatBreakdown.MultiplyStage.MultiplyPostAdd);
		}

		public float GetAdditiveBonus()
		{
			float total = 0f;
			for (int i = 0; i < this.AdditiveBonuses.Count; i++)
			{
				StatBreakdown.AdditiveBonusInfo additiveBonusInfo = this.AdditiveBonuses[i];
				if (additiveBonusInfo.State == StatBreakdown.BonusState.Active)
				{
					total += this.AdditiveBonuses[i].Value;
				}
			}
			return total;
		}

		/// <summary>
		/// Multipliers are not multiplied together directly. Each active entry of this stage is
		/// converted to steps, the steps are summed, and the sum is converted back to one
		/// multiplier. With no matching entries, the sum is 0 steps.
		/// </summary>
		public float GetMultiplier(StatBreakdown.MultiplyStage stage)
		{
			float steps = 0f;
			for (int i = 0; i < this.MultiplicativeBonuses.Count; i++)
			{
				StatBreakdown.MultiplicativeBonusInfo multiplicativeBonusInfo = this.MultiplicativeBonuses[i];
				if (multiplicativeBonusInfo.State == StatBreakdown.BonusState.Active)
				{
					if (multiplicativeBonusInfo.Stage == stage)
					{
						steps += Onyx.Math.MultiplierToSteps(this.MultiplicativeBonuses[i].Value);
					}
				}
			}
			return Onyx.Math.StepsToMultiplier(steps);
		}

		/// <summary>
		/// A zero value is dropped, so it never shows as a line and leaves IsEmpty unchanged.
		/// </summary>
		public void AddAdditiveBonus(string source, float value, bool isHostile, StatBreakdown.BonusState state = StatBreakdown.BonusState.Active)
		{
			if (value != 0f)
			{
				this.AdditiveBonuses.Add(new StatBreakdown.AdditiveBonusInfo(source, value, isHostile, state));
			}
		}

		/// <summary>
		/// A multiplier of exactly 1 is dropped as having no effect. With InvertIncomingMultipliers
		/// set, each kept value is stored as its reciprocal, so 1.25 becomes 0.8. A value of 0
		/// becomes positive infinity under float division.
		/// </summary>
		public void AddMultiplicativeBonus(string source, float value, bool isHostile, StatBreakdown.MultiplyStage stage, StatBreakdown.BonusState state = StatBreakdown.BonusState.Active)
		{
			if (value != 1f)
			{
				if (this.InvertIncomingMultipliers)
				{
					value = 1f / value;
				}
				this.MultiplicativeBonuses.Add(new StatBreakdown.MultiplicativeBonusInfo(source, value, isHostile, stage, state));
			}
		}

		/// <summary>
		/// The static Set and Add helpers do nothing for a null breakdown and always return the
		/// value they were given. This lets a caller wrap an expression in the helper without
		/// branching.
		/// </summary>
		public static float SetBaseValue(StatBreakdown breakdown, float value)
		{
			if (breakdown != null)
			{
				breakdown.BaseValue = value;
			}
			return value;
		}

		/// <summary>
		/// The int is widened to float for storage, and the original int is returned unchanged.
		/// </summary>
		public static int SetBaseValue(StatBreakdown breakdown, int value)
		{
			if (breakdown != null)
			{
				breakdown.BaseValue = value;
			}
			return value;
		}

		public static float SetTotalValue(StatBreakdown breakdown, float value)
		{
			if (breakdown != null)
			{
				breakdown.Total = value;
			}
			return value;
		}

		public static int SetTotalValue(StatBreakdown breakdown, int value)
		{
			if (breakdown != null)
			{
				breakdown.Total = value;
			}
			return value;
		}

		public static float AddAdditiveBonus(StatBreakdown breakdown, float bonusValue, string source)
		{
			if (breakdown != null)
			{
				breakdown.AddAdditiveBonus(source, bonusValue, false, StatBreakdown.BonusState.Active);
			}
			return bonusValue;
		}

		public static float AddAdditiveBonus(StatBreakdown breakdown, float bonusValue, StringTableType sourceStringTable, int sourceStringId)
		{
			if (breakdown != null)
			{
				breakdown.AddAdditiveBonus(StringTableManager.GetText(sourceStringTable, sourceStringId), bonusValue, false, StatBreakdown.BonusState.Active);
			}
			return bonusValue;
		}

		public static float AddAdditiveBonus(StatBreakdown breakdown, float bonusValue, DatabaseString databaseString)
		{
			if (breakdown != null)
			{
				breakdown.AddAdditiveBonus(databaseString.GetText(), bonusValue, false, StatBreakdown.BonusState.Active);
			}
			return bonusValue;
		}

		/// <summary>
		/// The status effect supplies both the label and the hostile flag, and the caller's state
		/// is kept. Unlike the other overloads here, statusEffect is read only when breakdown is
		/// non-null.
		/// </summary>
		public static float AddAdditiveBonus(StatBreakdown breakdown, float bonusValue, StatusEffectInstance statusEffect, StatBreakdown.BonusState state)
		{
			if (breakdown != null)
			{
				breakdown.AddAdditiveBonus(StatBreakdown.GetStatusEffectInstanceString(statusEffect), bonusValue, statusEffect.GameData.IsHostile, state);
			}
			return bonusValue;
		}

		public static float AddAdditiveBonus(StatBreakdown breakdown, float bonusValue, IDisplayName origin)
		{
			if (breakdown != null)
			{
				breakdown.AddAdditiveBonus(origin.GetName(), bonusValue, false, StatBreakdown.BonusState.Active);
			}
			return bonusValue;
		}

		public static int AddAdditiveBonus(StatBreakdown breakdown, int bonusValue, string source)
		{
			if (breakdown != null)
			{
				breakdown.AddAdditiveBonus(source, bonusValue, false, StatBreakdown.BonusState.Active);
			}
			return bonusValue;
		}

		public static int AddAdditiveBonus(StatBreakdown breakdown, int bonusValue, StringTableType sourceStringTable, int sourceStringId)
		{
			if (breakdown != null)
			{
				breakdown.AddAdditiveBonus(StringTableManager.GetText(sourceStringTable, sourceStringId), bonusValue, false, StatBreakdown.BonusState.Active);
			}
			return bonusValue;
		}

		/// <summary>
		/// Delegates to the string-table overload, so the null check happens there.
		/// </summary>
		public static int AddAdditiveBonus(StatBreakdown breakdown, int bonusValue, DatabaseString databaseString)
		{
			return StatBreakdown.AddAdditiveBonus(breakdown, bonusValue, databaseString.GetStringTable(), databaseString.StringID);
		}

		public static int AddAdditiveBonus(StatBreakdown breakdown, int bonusValue, StatusEffectInstance statusEffect, StatBreakdown.BonusState state)
		{
			if (breakdown != null)
			{
				breakdown.AddAdditiveBonus(StatBreakdown.GetStatusEffectInstanceString(statusEffect), bonusValue, statusEffect.GameData.IsHostile, state);
			}
			return bonusValue;
		}

		public static int AddAdditiveBonus(StatBreakdown breakdown, int bonusValue, IDisplayName origin)
		{
			if (breakdown != null)
			{
				breakdown.AddAdditiveBonus(origin.GetName(), bonusValue, false, StatBreakdown.BonusState.Active);
			}
			return bonusValue;
		}

		public static float AddMultiplicativeBonus(StatBreakdown breakdown, float bonusValue, string source)
		{
			if (breakdown != null)
			{
				breakdown.AddMultiplicativeBonus(source, bonusValue, false, StatBreakdown.MultiplyStage.Multiply, StatBreakdown.BonusState.Active);
			}
			return bonusValue;
		}

		public static float AddMultiplicativeBonus(StatBreakdown breakdown, float bonusValue, StringTableType sourceStringTable, int sourceStringId)
		{
			if (breakdown != null)
			{
				breakdown.AddMultiplicativeBonus(StringTableManager.GetText(sourceStringTable, sourceStringId), bonusValue, false, StatBreakdown.MultiplyStage.Multiply, StatBreakdown.BonusState.Active);
			}
			return bonusValue;
		}

		/// <summary>
		/// Same as the string-table overload above, but the bonus lands in the post-add stage, so
		/// it applies after the additive bonuses.
		/// </summary>
		public static float AddMultiplicativePostAddBonus(StatBreakdown breakdown, float bonusValue, StringTableType sourceStringTable, int sourceStringId)
		{
			if (breakdown != null)
			{
				breakdown.AddMultiplicativeBonus(StringTableManager.GetText(sourceStringTable, sourceStringId), bonusValue, false, StatBreakdown.MultiplyStage.MultiplyPostAdd, StatBreakdown.BonusState.Active);
			}
			return bonusValue;
		}

		/// <summary>
		/// Always adds to the Multiply stage; use the post-add overloads for the later stage.
		/// </summary>
		public static float AddMultiplicativeBonus(StatBreakdown breakdown, float bonusValue, DatabaseString databaseString)
		{
			return StatBreakdown.AddMultiplicativeBonus(breakdown, bonusValue, databaseString.GetStringTable(), databaseString.StringID);
		}

		public static float AddMultiplicativeBonus(StatBreakdown breakdown, float bonusValue, StatusEffectInstance statusEffect, StatBreakdown.BonusState state)
		{
			if (breakdown != null)
			{
				breakdown.AddMultiplicativeBonus(StatBreakdown.GetStatusEffectInstanceString(statusEffect), bonusValue, statusEffect.GameData.IsHostile, StatBreakdown.MultiplyStage.Multiply, state);
			}
			return bonusValue;
		}

		public static float AddMultiplicativeBonus(StatBreakdown breakdown, float bonusValue, IDisplayName origin)
		{
			if (breakdown != null)
			{
				breakdown.AddMultiplicativeBonus(origin.GetName(), bonusValue, false, StatBreakdown.MultiplyStage.Multiply, StatBreakdown.BonusState.Active);
			}
			return bonusValue;
		}

		public static float AddMultiplicativePostAddBonus(StatBreakdown breakdown, float bonusValue, IDisplayName origin)
		{
			if (breakdown != null)
			{
				breakdown.AddMultiplicativeBonus(origin.GetName(), bonusValue, false, StatBreakdown.MultiplyStage.MultiplyPostAdd, StatBreakdown.BonusState.Active);
			}
			return bonusValue;
		}

		/// <summary>
		/// Returns the effect's name, with the origin owner's name appended in brackets as "Name
		/// [Owner]" when that owner exists and differs from the effect's target. Self-applied
		/// effects therefore show the name alone.
		/// </summary>
		private static string GetStatusEffectInstanceString(StatusEffectInstance statusEffect)
		{
			string name = statusEffect.GetName();
			GameObject statusEffectOriginGameObjectOwner = statusEffect.GetStatusEffectOriginGameObjectOwner();
			if (statusEffectOriginGameObjectOwner != null)
			{
				GameObject statusEffectTargetGameObject = statusEffect.Target.GetStatusEffectTargetGameObject();
				if (statusEffectOriginGameObjectOwner != statusEffectTargetGameObject)
				{
					name = name + " [" + CharacterStatsUtility.Name(statusEffectOriginGameObjectOwner) + "]";
				}
			}
			return name;
		}

		/// <summary>
		/// The inspect block lists bonuses in every state, separated by newlines, and leaves out
		/// the "=" total line.
		/// </summary>
		public string GetStatBlock(GameObject owner)
		{
			return this.GetString("\n", false, StatBreakdown.BonusStateAny);
		}

		public string GetTypeBlock()
		{
			return string.Empty;
		}

		/// <summary>
		/// An explicit description wins. Otherwise the flavor text comes from the name object when
		/// that object is inspectable, and the result is empty when neither applies.
		/// </summary>
		public string GetFlavorText()
		{
			if (this.DescriptionString.IsValidString)
			{
				return this.DescriptionString.GetText();
			}
			if (this.m_nameObject is IInspectable)
			{
				return ((IInspectable)this.m_nameObject).GetFlavorText();
			}
			return string.Empty;
		}

		public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
		{
			return stringEffects;
		}

		/// <summary>
		/// The qualifier goes through GUI format 1731, the same wrapper used for state tags. The
		/// prefix icon sprite tag is then put in front, followed by a space.
		/// </summary>
		public string GetName(Game.GameData.Gender gender)
		{
			string text = (this.m_nameObject == null) ? this.m_nameString.GetText(gender) : this.m_nameObject.GetName(gender);
			if (!string.IsNullOrEmpty(this.NameQualifier))
			{
				text += GuiStringTable.Format(1731, new object[]
				{
					this.NameQualifier
				});
			}
			if (!string.IsNullOrEmpty(this.PrefixIcon))
			{
				text = TextTagging.CreateTintedSpriteTag(this.PrefixIcon) + " " + text;
			}
			return text;
		}

		public SpriteKey GetSpriteIcon()
		{
			return SpriteKey.Empty;
		}

		public InspectWindowType GetInspectWindowType()
		{
			return InspectWindowType.Small;
		}

		/// <summary>
		/// Normal mode prints only the states in ShowInNormalMode, which defaults to Active. When
		/// any bonus is inactive, a hold-shift hint is appended so the player knows advanced mode
		/// shows more.
		/// </summary>
		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			string @string = this.GetString("\n", true, advancedMode ? this.ShowInAdvancedMode : this.ShowInNormalMode);
			if (!advancedMode && this.HasEffectWithState(StatBreakdown.BonusStateAnyInactive))
			{
				return @string + "\n\n" + GuiStringTable.HoldShiftForMore();
			}
			return @string;
		}

		/// <summary>
		/// Masks passed as validStates to GetString for tooltips; a bonus shows when its state
		/// shares any bit with the mask.
		/// </summary>
		public StatBreakdown.BonusState ShowInNormalMode = StatBreakdown.BonusState.Active;

		public StatBreakdown.BonusState ShowInAdvancedMode = StatBreakdown.BonusStateAny;

		/// <summary>
		/// When set, this supplies the name in place of m_nameString.
		/// </summary>
		private IDisplayName m_nameObject;

		/// <summary>
		/// Controls only whether the base line is printed; calculation uses m_baseValue either way.
		/// </summary>
		private bool m_hasBaseValue;

		private Onyx.Range1D m_baseValue;

		private Onyx.Range1D m_totalValue;

		public List<StatBreakdown.AdditiveBonusInfo> AdditiveBonuses = new List<StatBreakdown.AdditiveBonusInfo>(8);

		public List<StatBreakdown.MultiplicativeBonusInfo> MultiplicativeBonuses = new List<StatBreakdown.MultiplicativeBonusInfo>(4);

		/// <summary>
		/// Read at insertion time only; toggling it later does not change bonuses already stored.
		/// </summary>
		public bool InvertIncomingMultipliers;

		private DatabaseString m_nameString = new DatabaseString();

		public DatabaseString DescriptionString = new DatabaseString();

		public string NameQualifier = string.Empty;

		public string OverrideBaseValueString = string.Empty;

		public string PrefixIcon = string.Empty;

		public string ValueFormatString = "{0}";

		public string ValueFormatSpecifier = "#0.#";

		/// <summary>
		/// 65535 sets every one of the low 16 bits, so it overlaps any BonusState flag.
		/// </summary>
		public const StatBreakdown.BonusState BonusStateAny = (StatBreakdown.BonusState)65535;

		/// <summary>
		/// 65533 is 65535 minus Active's bit (2), so it matches every flag except Active.
		/// </summary>
		public const StatBreakdown.BonusState BonusStateAnyInactive = (StatBreakdown.BonusState)65533;

		private static List<string> m_tempBonusStateTags = new List<string>();

		public enum MultiplyStage
		{
			Multiply,
			MultiplyPostAdd
		}

		[Flags]
		public enum BonusState
		{
			Active = 2,
			ConditionalFailed = 4,
			SuspendedByEffect = 8,
			SuppressedByStackingRules = 16
		}

		public struct AdditiveBonusInfo
		{
			public AdditiveBonusInfo(string effectName, float value) : this(effectName, value, false, StatBreakdown.BonusState.Active)
			{
			}

			public AdditiveBonusInfo(string effectName, float value, bool isHostile) : this(effectName, value, isHostile, StatBreakdown.BonusState.Active)
			{
			}

			public AdditiveBonusInfo(string effectName, float value, bool isHostile, StatBreakdown.BonusState state)
			{
				this.EffectName = effectName;
				this.Value = value;
				this.IsHostile = isHostile;
				this.State = state;
			}

			/// <summary>
			/// Hostile entries are always tinted, in a separate color when inactive. Friendly
			/// active entries are plain text. Any inactive entry also gets its state tag appended
			/// inside the color span.
			/// </summary>
			public string GetDisplayString(string formatString, string formatSpecifier, string separator)
			{
				if (this.IsHostile)
				{
					if (this.State == StatBreakdown.BonusState.Active)
					{
						return UIGlobalColor.Instance.GetColorOpenTag(PresetColor.HostileEffect) + Onyx.StringUtility.Format(formatString, new object[]
						{
							TextUtils.NumberBonus(this.Value, formatSpecifier)
						}) + separator + this.EffectName + "</color>";
					}
					return UIGlobalColor.Instance.GetColorOpenTag(PresetColor.HostileSuppressedEffect) + Onyx.StringUtility.Format(formatString, new object[]
					{
						TextUtils.NumberBonus(this.Value, formatSpecifier)
					}) + separator + this.EffectName + StatBreakdown.GetBonusStateTag(this.State) + "</color>";
				}
				else
				{
					if (this.State == StatBreakdown.BonusState.Active)
					{
						return Onyx.StringUtility.Format(formatString, new object[]
						{
							TextUtils.NumberBonus(this.Value, formatSpecifier)
						}) + separator + this.EffectName;
					}
					return UIGlobalColor.Instance.GetColorOpenTag(PresetColor.SuppressedEffect) + Onyx.StringUtility.Format(formatString, new object[]
					{
						TextUtils.NumberBonus(this.Value, formatSpecifier)
					}) + separator + this.EffectName + StatBreakdown.GetBonusStateTag(this.State) + "</color>";
				}
			}

			/// <summary>
			/// Subtracting states gives their order: Active (2) minus ConditionalFailed (4) is -2,
			/// so Active sorts first.
			/// </summary>
			public static int Compare(StatBreakdown.AdditiveBonusInfo a, StatBreakdown.AdditiveBonusInfo b)
			{
				return a.State - b.State;
			}

			/// <summary>
			/// The only writable field. Because this is a struct, changing Value through a List
			/// indexer edits a copy, so the entry must be written back.
			/// </summary>
			public float Value;

			public readonly string EffectName;

			public readonly bool IsHostile;

			public readonly StatBreakdown.BonusState State;
		}

		public struct MultiplicativeBonusInfo
		{
			public MultiplicativeBonusInfo(string effectName, float value) : this(effectName, value, false, StatBreakdown.MultiplyStage.Multiply, StatBreakdown.BonusState.Active)
			{
			}

			public MultiplicativeBonusInfo(string effectName, float value, bool isHostile) : this(effectName, value, isHostile, StatBreakdown.MultiplyStage.Multiply, StatBreakdown.BonusState.Active)
			{
			}

			public MultiplicativeBonusInfo(string effectName, float value, bool isHostile, StatBreakdown.MultiplyStage stage, StatBreakdown.BonusState state)
			{
				this.EffectName = effectName;
				this.Value = value;
				this.IsHostile = isHostile;
				this.State = state;
				this.Stage = stage;
			}

			/// <summary>
			/// Always shown as a percentage bonus, whatever ValueFormatString the owning breakdown
			/// uses. The color and tag rules are the same as for additive entries.
			/// </summary>
			public string GetDisplayString(string separator = " ")
			{
				if (this.IsHostile)
				{
					if (this.State == StatBreakdown.BonusState.Active)
					{
						return UIGlobalColor.Instance.GetColorOpenTag(PresetColor.HostileEffect) + TextUtils.MultiplierAsPercentBonus(this.Value) + separator + this.EffectName + "</color>";
					}
					return UIGlobalColor.Instance.GetColorOpenTag(PresetColor.HostileSuppressedEffect) + TextUtils.MultiplierAsPercentBonus(this.Value) + separator + this.EffectName + StatBreakdown.GetBonusStateTag(this.State) + "</color>";
				}
				else
				{
					if (this.State == StatBreakdown.BonusState.Active)
					{
						return TextUtils.MultiplierAsPercentBonus(this.Value) + separator + this.EffectName;
					}
					return UIGlobalColor.Instance.GetColorOpenTag(PresetColor.SuppressedEffect) + TextUtils.MultiplierAsPercentBonus(this.Value) + separator + this.EffectName + StatBreakdown.GetBonusStateTag(this.State) + "</color>";
				}
			}

			public static int Compare(StatBreakdown.MultiplicativeBonusInfo a, StatBreakdown.MultiplicativeBonusInfo b)
			{
				return a.State - b.State;
			}

			public float Value;

			public readonly string EffectName;

			public readonly bool IsHostile;

			public readonly StatBreakdown.BonusState State;

			/// <summary>
			/// Selects which pass of CalculateValue and GetString applies this multiplier.
			/// </summary>
			public readonly StatBreakdown.MultiplyStage Stage;
		}
	}
}
