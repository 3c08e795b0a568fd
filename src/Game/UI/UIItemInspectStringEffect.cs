using System.Collections.Generic;
using System.Text;
using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// Writes the effects of an attack or ability on one target for the inspect window.
	/// </summary>
	public static class UIItemInspectStringEffect
	{
		/// <summary>
		/// The effects as one line, in order, separated by the language's comma; an effect made
		/// against a defense names the defense after it, in parentheses. The stats and context are
		/// those of the character whose attack it is.
		/// </summary>
		public static string GetEffectsString(CharacterStats stats, List<StringEffect> effects, StatusEffectContext context)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < effects.Count; i++)
			{
				if (string.IsNullOrEmpty(effects[i].Effect))
				{
					continue;
				}
				if (result.Length > 0)
				{
					result.Append(GuiStringTable.Comma());
				}
				result.Append(effects[i].Effect);
				if (effects[i].DefendedBy != DefenseType.None)
				{
					result.Append(" (");
					result.Append(GuiStringTable.GetDefenseTypeDatabaseString(effects[i].DefendedBy).GetText());
					result.Append(")");
				}
			}
			return result.ToString();
		}
	}
}
