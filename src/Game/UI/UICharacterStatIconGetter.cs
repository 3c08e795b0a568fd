using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The icons of the damage types and defenses, as sprite names and as sprite tags for labels.
	/// The sprites are named "icon_damage_&lt;type&gt;" and "icon_defense_&lt;defense&gt;" in lower case.
	/// </summary>
	public class UICharacterStatIconGetter : MonoBehaviour
	{
		public static string GetDamageTypeSprite(DamageType damageType)
		{
			return "icon_damage_" + damageType.ToString().ToLowerInvariant();
		}

		public static string GetDamageTypeSpriteTag(DamageType damageType)
		{
			return TextTagging.CreateSpriteTag(GetDamageTypeSprite(damageType));
		}

		public static string GetDefenseTypeSprite(DefenseType defenseType)
		{
			return "icon_defense_" + defenseType.ToString().ToLowerInvariant();
		}

		/// <summary>
		/// The tint of each defense's icon.
		/// </summary>
		public static Color GetDefenseTypeColor(DefenseType defenseType)
		{
			switch (defenseType)
			{
				case DefenseType.Deflect:
					return new Color(0.8f, 0.8f, 0.75f);
				case DefenseType.Fortitude:
					return new Color(0.85f, 0.45f, 0.3f);
				case DefenseType.Reflex:
					return new Color(0.45f, 0.8f, 0.45f);
				case DefenseType.Will:
					return new Color(0.5f, 0.6f, 0.95f);
				default:
					return Color.white;
			}
		}

		public static string GetDefenseTypeSpriteTag(DefenseType defenseType)
		{
			return TextTagging.CreateSpriteTag(GetDefenseTypeSprite(defenseType), GetDefenseTypeColor(defenseType));
		}
	}
}
