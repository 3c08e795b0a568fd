using System.Collections.Generic;
using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Fills the attached Label with the name of the selected character's class.
	/// </summary>
	[ClassTooltip("Fills the attached Label with the name of the selected character's class.")]
	[RequireComponent(typeof(TextMeshPro))]
	public class UICharacterCreationClassNameGetterSimple : UIParentCharacterSelectorListener
	{
		/// <summary>
		/// The attached Label object.
		/// </summary>
		private TextMeshPro m_label;

		/// <summary>
		/// Describes the types of character class.
		/// </summary>
		private enum CharacterClassIndex
		{
			First = 0,
			Second,
			Combined
		}

		/// <summary>
		/// Determines whether the displayed icon will belong to the player's first or second class (or combined class name).
		/// </summary>
		[Tooltip("Determines whether the displayed icon will belong to the player's first or second class (or combined class name).")]
		[SerializeField]
		private CharacterClassIndex m_classIndex;

		[SerializeField]
		private bool m_displaySubclassInParens = true;

		[SerializeField]
		private bool m_hideLabelIfEmpty = true;

		/// <summary>
		/// The dataObject (CharacterStats or CharacterCreationCharacter) associated with this UI object (according to the parent character selector)
		/// </summary>
		/// <value>The m_character.</value>
		private CharacterCreationCharacter m_character
		{
			// Looks up the parent creation selector whenever it isn't set yet.
			get
			{
				// Always run CheckFindParent if the parent selector is null.
				if (ParentCreationSelector == null)
				{
					CheckFindParent();
				}
				return ParentCreationSelector.SelectedObject;
			}
		}

		protected override void ReloadCharacter()
		{
			base.ReloadCharacter();

			// Try to get the label if it's not already set up.
			if (m_label == null)
				m_label = GetComponent<TextMeshPro>();
			// Cleared first, so a slot with nothing to show ends empty and, with
			// m_hideLabelIfEmpty set, hidden.
			m_label.text = string.Empty;
			CharacterClassGameData[] selections = m_character.ClassSelections;

			if (m_classIndex == CharacterClassIndex.First)
			{
				var classGameData = selections[0];
				// The subclass is looked up by the class converted from the game data. The
				// dictionary needs an entry for that class.
				var subclassData = m_character.AllClassLevelData[(CharacterClass)classGameData].CharacterSubClass;
				SetClassLabel(classGameData, subclassData, m_label, m_displaySubclassInParens);
			}
			else if (m_classIndex == CharacterClassIndex.Second)
			{
				// The second slot is filled only for a multiclass character with a second class
				// chosen. Otherwise the label stays empty.
				if (m_character.IsMulticlassCharacter && !DataObject.IsNullOrEmpty(selections[1]))
				{
					var classGameData = selections[1];
					var subclassData = m_character.AllClassLevelData[(CharacterClass)classGameData].CharacterSubClass;
					SetClassLabel(classGameData, subclassData, m_label, m_displaySubclassInParens);
				}
			}
			else if (m_classIndex == CharacterClassIndex.Combined && m_character.IsMulticlassCharacter)
			{
				if (m_character.IsMulticlassCharacter)
				{
					// Combined shows the gendered title string for the class pair, without
					// subclasses.
					m_label.text = GuiStringTable.GetText(m_character.GetClassTitleStringID(), (Gender)m_character.Gender);
				}
			}

			if (m_hideLabelIfEmpty)
			{
				// Toggles the label's whole GameObject, not just its text.
				m_label.gameObject.SetActive(!string.IsNullOrEmpty(m_label.text));
			}
		}

		private void SetClassLabel(CharacterClassGameData classData, CharacterSubClassGameData subclassData, TextMeshPro label, bool showSubclass)
		{
			if (classData == null)
				return;

			// Format 3504 takes the class and subclass names. It is used only for a real subclass,
			// never for the NoneSubclass entry.
			if (showSubclass && subclassData != null
				&& !DataObject.IsNullOrEmpty(subclassData)
				&& subclassData != GlobalReferencesGameData.Instance.NoneSubclass)
			{
				int stringID = 3504;
				m_label.text = GuiStringTable.Format(stringID, new object[] { classData.GetDisplayName(), subclassData.GetDisplayName() });
			}
			else
			{
				m_label.text = classData.GetDisplayName();
			}
		}

		/// <summary>
		/// Reusable list buffer.
		/// </summary>
		private static List<CharacterClassGameData> s_selectedClasses = new List<CharacterClassGameData>();

		/// <summary>
		/// Generates a list of classes based on the given class level data list.
		/// </summary>
		private void GetClasses(Dictionary<CharacterClass, CharacterClassLevelData> classData)
		{
			// This is a shared static buffer, cleared and refilled on each call, so it holds only
			// the latest call's classes.
			s_selectedClasses.Clear();

			foreach (var data in classData.Values)
			{
				if (data.HasClass())
				{
					s_selectedClasses.Add(CustomGameDataLookup.GetCharacterClassGameDataObject(data.CharacterClass));
				}
			}
		}
	}
}
