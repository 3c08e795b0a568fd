using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Writes status effects as text. An effect with a description string in its data uses it,
	/// with its value ({0}) and extra value ({1}) formatted by the format provider; any other
	/// effect is written as its type and its value as a bonus, e.g. "Deflection +5".
	/// </summary>
	public static class StatusEffectTextUtility
	{
		public static string GetDisplayString(StatusEffectFormatProvider formatProvider, StatusEffectInstance effect)
		{
			if (effect == null || effect.GameData == null)
			{
				return string.Empty;
			}
			return BuildString(formatProvider, effect.GameData, (float)effect.CalculateValue(), effect.ExtraValue);
		}

		public static string GetDisplayString(StatusEffectFormatProvider formatProvider, StatusEffectGameData effect)
		{
			if (DataObject.IsNullOrEmpty(effect))
			{
				return string.Empty;
			}
			IStatusEffectOrigin origin = formatProvider != null ? formatProvider.Origin : null;
			return BuildString(formatProvider, effect, (float)effect.CalculateValue(origin, null, false), effect.ExtraValue);
		}

		private static string BuildString(StatusEffectFormatProvider formatProvider, StatusEffectGameData data, float value, float extraValue)
		{
			if (data.OverrideDescriptionString >= 0)
			{
				string format = data.GetOverrideDescriptionString();
				try
				{
					return string.Format((IFormatProvider)formatProvider ?? new StatusEffectFormatProvider(null), format, value, extraValue, data.GetStatusEffectsValueString(formatProvider));
				}
				catch (FormatException)
				{
					return format;
				}
			}
			return GetTypeName(data.StatusEffectTypeValue) + " " + TextUtils.NumberBonus(value);
		}

		/// <summary>
		/// The type's name as the data editor shows it (its Description), or its identifier.
		/// </summary>
		private static string GetTypeName(StatusEffectType type)
		{
			FieldInfo field = typeof(StatusEffectType).GetField(type.ToString());
			if (field != null)
			{
				DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
				if (description != null)
				{
					return description.Description;
				}
			}
			return type.ToString();
		}

		/// <summary>
		/// One line per effect that is shown in the list's place.
		/// </summary>
		public static string ListToString(StatusEffectListFormatProvider listFormat, IList<StatusEffectInstance> effects)
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; effects != null && i < effects.Count; i++)
			{
				StatusEffectInstance effect = effects[i];
				if (effect == null || !effect.GetShowInUI(listFormat.Mode, listFormat.AdvancedMode))
				{
					continue;
				}
				string text = effect.GetDisplayString(listFormat.FormatProvider);
				if (string.IsNullOrEmpty(text))
				{
					continue;
				}
				if (builder.Length > 0)
				{
					builder.Append('\n');
				}
				builder.Append(text);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Adds a stat block line for each effect that is shown in the list's place, under the
		/// target's text (for targets chosen by selectFrom), with the qualifier after the effect.
		/// Nothing is added without a StringEffects to add to.
		/// </summary>
		public static void ListToStringEffects(StatusEffectListFormatProvider listFormat, IList<StatusEffectGameData> effects, GameDataObject source, FormattableTarget target, string qualifier, TargetType selectFrom, StringEffects stringEffects)
		{
			if (stringEffects == null || effects == null)
			{
				return;
			}
			string targetText = target != null ? target.GetText(selectFrom) : string.Empty;
			for (int i = 0; i < effects.Count; i++)
			{
				StatusEffectGameData effect = effects[i];
				if (DataObject.IsNullOrEmpty(effect) || !effect.GetShowInUI(listFormat.Mode, listFormat.AdvancedMode))
				{
					continue;
				}
				string text = effect.GetDisplayString(listFormat.FormatProvider);
				if (string.IsNullOrEmpty(text))
				{
					continue;
				}
				if (!string.IsNullOrEmpty(qualifier))
				{
					text += " " + qualifier;
				}
				StatBlockUtils.AddStringEffect(targetText, new StringEffect(text, source, effect.IsHostile), stringEffects);
			}
		}
	}
}
