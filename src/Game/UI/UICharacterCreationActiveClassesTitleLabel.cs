/*
 * Shows how many classes the selected creation character has, as "count/max" with max taken from
 * the progression data, and refreshes whenever the parent selector's selection changes.
 */
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.UI
{
	[RequireComponent(typeof(TMPro.TextMeshPro))]
	public class UICharacterCreationActiveClassesTitleLabel : UIParentSelectorListener<CharacterCreationCharacter>
	{
		private TMPro.TextMeshPro m_label;

		protected override void NotifySelectionChanged(CharacterCreationCharacter selection)
		{
			base.NotifySelectionChanged(selection);

			// The label is fetched lazily on the first selection change.
			if (m_label == null)
				m_label = GetComponent<TMPro.TextMeshPro>();

			int classCount = 0;
			// A null selection shows 0; one class with a maximum of 2 shows "1/2".
			if (selection != null)
				classCount = selection.GetClassCount();
			string classString = classCount + "/" + CharacterProgressionGameData.Instance.MaxClasses.ToStringLocal();
			m_label.text = GuiStringTable.GetText(2906) + GuiStringTable.Format(1731, classString);
		}
	}
}
