/*
 * Holds the filter options for populating abilities and the character class they apply to. Setting
 * CharacterClass rewrites the header label's database string ID, choosing it by progression
 * category and class.
 */
using TMPro;
using UnityEngine;
using Game;
using Game.GameData;
using Onyx;

namespace Game.UI
{
	public class UICharacterCreationAbilityPopulator : UIPopulator
	{
		#region Fields

		[SerializeField]
		private TextMeshPro m_label;

		private CharacterClassGameData m_characterClass = CharacterClassGameData.Empty;

		[EnumFlags] [Header("Options")]
		public ProgressionCategoryFlag ProgressionCategory;
		public bool AutoGrantsOnly;
		public bool SubclassAbilitiesOnly;
		public bool IgnoreVisibility;
		public bool ExcludeAutoGrants = true;
		public bool ExcludePassives = true;
		public bool ExcludeSubclassAbilities = true;

		#endregion

		#region Properties

		public CharacterClassGameData CharacterClass
		{
			get { return m_characterClass; }
			set
			{
				m_characterClass = value;
				RefreshLabel();
			}
		}

		#endregion

		private void RefreshLabel()
		{
			// Custom1 is checked before General, so when both flags are set the Custom1 branch
			// wins. Under Custom1, Druid, Ranger and Chanter each get their own string ID, and
			// every other class falls back to a shared ID.
			if(ProgressionCategory.Has(ProgressionCategoryFlag.Custom1) && m_label)
			{
				// The label changes only if it carries a DatabaseStringLabel. Without one, or with
				// neither flag set, the text stays as it was.
				var dsl = m_label.GetComponent<DatabaseStringLabel>();

				if(dsl)
				{
					if(CharacterClass.Type == Game.GameData.CharacterClass.Druid)
					{
						dsl.DatabaseString.StringID = 1436;
						dsl.RefreshText();
					}
					else if(CharacterClass.Type == Game.GameData.CharacterClass.Ranger)
					{
						dsl.DatabaseString.StringID = 2104;
						dsl.RefreshText();
					}
					else if(CharacterClass.Type == Game.GameData.CharacterClass.Chanter)
					{
						dsl.DatabaseString.StringID = 4021;
						dsl.RefreshText();
					}
					else
					{
						dsl.DatabaseString.StringID = 365;
						dsl.RefreshText();
					}
				}
			}
			else if(ProgressionCategory.Has(ProgressionCategoryFlag.General) && m_label)
			{
				var dsl = m_label.GetComponent<DatabaseStringLabel>();

				if(dsl)
				{
					// Under General only Chanter gets a distinct string, and every other class
					// uses the same fallback ID as the Custom1 branch.
					if(CharacterClass.Type == Game.GameData.CharacterClass.Chanter)
					{
						dsl.DatabaseString.StringID = 1435;
						dsl.RefreshText();
					}
					else
					{
						dsl.DatabaseString.StringID = 365;
						dsl.RefreshText();
					}
				}
			}
		}
	}
}
