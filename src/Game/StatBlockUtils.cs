using System.Collections.Generic;
using System.Text;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Builds the lines of the stat blocks shown in tooltips and the inspect window: "Key: value"
	/// lines with a coloured key, values that link to their breakdown, and the effect lines grouped
	/// by target.
	/// </summary>
	public static class StatBlockUtils
	{
		/// <summary>
		/// The colour of a line's key.
		/// </summary>
		public enum StringKeyColors
		{
			Default,
			Hostile,
			Friendly
		}

		private static string GetKeyColor(StringKeyColors color)
		{
			switch (color)
			{
				case StringKeyColors.Hostile:
					return "C83C3C";
				case StringKeyColors.Friendly:
					return "3CA03C";
				default:
					return "B4A582";
			}
		}

		/// <summary>
		/// A "Key: value" line with the key in the given colour.
		/// </summary>
		public static string FormatWC(string key, StringKeyColors color, string value)
		{
			return TextTagging.CreateColorTag(GetKeyColor(color)) + key + ":</color> " + value;
		}

		/// <summary>
		/// A "Property: value" line of an item's or attack's properties, the property in the given
		/// colour.
		/// </summary>
		public static string FormatPropertyWC(string property, StringKeyColors color, string value)
		{
			return FormatWC(property, color, value);
		}

		/// <summary>
		/// A "Property: value" line whose value is made of the given parts, in order.
		/// </summary>
		public static string FormatPropertyWC(string property, StringKeyColors color, params object[] values)
		{
			return FormatWC(property, color, string.Join(" ", values));
		}

		/// <summary>
		/// The value, linked to a tooltip that shows how it was reached; a value without a
		/// breakdown is shown as it is.
		/// </summary>
		public static string FormatBase(string value, string breakdown, TextTagging.LinkProtocol linkProtocol)
		{
			if (string.IsNullOrEmpty(breakdown))
			{
				return value;
			}
			return TextTagging.CreateLinkText(linkProtocol, breakdown, value);
		}

		public static FormattableTarget TARGET_SELF
		{
			get { return new FormattableTarget(GuiStringTable.GetText(GuiStringTable.RowIndex("TargetSelf")), GuiStringTable.GetText(GuiStringTable.RowIndex("TargetSelf"))); }
		}

		public static FormattableTarget TARGET_CASTER
		{
			get { return new FormattableTarget(GuiStringTable.GetText(GuiStringTable.RowIndex("TargetCaster")), GuiStringTable.GetText(GuiStringTable.RowIndex("TargetCaster"))); }
		}

		public static FormattableTarget TARGET_ANIMALCOMPANION
		{
			get { return new FormattableTarget(GuiStringTable.GetText(GuiStringTable.RowIndex("TargetAnimalCompanion")), GuiStringTable.GetText(GuiStringTable.RowIndex("TargetAnimalCompanion"))); }
		}

		public static FormattableTarget GENERAL_TARGET
		{
			get { return new FormattableTarget(GuiStringTable.GetText(GuiStringTable.RowIndex("TargetGeneral")), GuiStringTable.GetText(GuiStringTable.RowIndex("TargetGeneral"))); }
		}

		/// <summary>
		/// Adds the effect under its target, after the target's earlier effects.
		/// </summary>
		public static void AddStringEffect(string target, StringEffect effect, StringEffects stringEffects)
		{
			List<StringEffect> effects;
			if (!stringEffects.Effects.TryGetValue(target, out effects))
			{
				effects = new List<StringEffect>();
				stringEffects.Effects.Add(target, effects);
			}
			effects.Add(effect);
		}

		public static void RemoveStringEffect(string target, StringEffect effect, StringEffects stringEffects)
		{
			List<StringEffect> effects;
			if (stringEffects.Effects.TryGetValue(target, out effects))
			{
				effects.Remove(effect);
			}
		}

		/// <summary>
		/// Drops the target and all its effects.
		/// </summary>
		public static void ClearStringEffect(string target, StringEffects stringEffects)
		{
			stringEffects.Effects.Remove(target);
		}

		public static string StringEffects(StringEffects stringEffects, bool showTargets)
		{
			return StringEffects(stringEffects, showTargets, "\n", ", ");
		}

		/// <summary>
		/// One entry per target, "Target: effect, effect", entries split by entrySeparator and the
		/// effects of a target by effectSeparator.
		/// </summary>
		public static string StringEffects(StringEffects stringEffects, bool showTargets, string entrySeparator, string effectSeparator)
		{
			StringBuilder result = new StringBuilder();
			foreach (KeyValuePair<string, List<StringEffect>> pair in stringEffects.Effects)
			{
				if (pair.Value.Count == 0)
				{
					continue;
				}
				if (result.Length > 0)
				{
					result.Append(entrySeparator);
				}
				if (showTargets && !string.IsNullOrEmpty(pair.Key))
				{
					result.Append(pair.Key);
					result.Append(": ");
				}
				for (int i = 0; i < pair.Value.Count; i++)
				{
					if (i > 0)
					{
						result.Append(effectSeparator);
					}
					result.Append(pair.Value[i].ToString());
				}
			}
			return result.ToString();
		}
	}
}
