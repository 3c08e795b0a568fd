using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// An attribute as the character creation description window shows it: its description, and
	/// the score the character being created has in it.
	/// </summary>
	public class CharacterCreationAttributeDescription : IInspectable, IDisplayName
	{
		private readonly AttributeGameData m_attribute;
		private readonly CharacterCreationCharacter m_character;

		public CharacterCreationAttributeDescription(AttributeGameData attribute, CharacterCreationCharacter character)
		{
			m_attribute = attribute;
			m_character = character;
		}

		public string GetName(Gender gender)
		{
			return m_attribute.GetDisplayName(gender);
		}

		/// <summary>
		/// The attribute and the character's base score in it, e.g. "Might: 12".
		/// </summary>
		public string GetStatBlock(GameObject owner)
		{
			if (m_character == null || m_character.CoreData == null)
			{
				return string.Empty;
			}
			int index = (int)m_attribute.Type;
			if (index < 0 || index >= m_character.BaseStats.Length)
			{
				return string.Empty;
			}
			return m_attribute.GetDisplayName() + ": " + m_character.BaseStats[index].ToString();
		}

		public string GetTypeBlock()
		{
			return string.Empty;
		}

		public string GetFlavorText()
		{
			return m_attribute.GetDescription();
		}

		public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
		{
			return stringEffects;
		}

		public InspectWindowType GetInspectWindowType()
		{
			return InspectWindowType.Small;
		}
	}
}
