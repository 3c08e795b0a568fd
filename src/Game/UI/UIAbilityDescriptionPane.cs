/*
 * Shows the selected ability's name and tooltip text in two labels. Setting SelectedObject stores
 * the ability, refreshes the labels and then raises OnSelectedObjectChanged, so listeners see
 * labels that are already updated. The text is worked out for the ability selection window's
 * character when that window exists, and with no owner otherwise.
 */
using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Shows the name and description of the selected ability, for the character in the ability
	/// selection window.
	/// </summary>
	public class UIAbilityDescriptionPane : MonoBehaviour, ISelectAnObjectMutable<UnlockableAbility>
	{
		public TextMeshPro NameLabel;
		public TextMeshPro DescriptionLabel;

		private UnlockableAbility m_selectedObject;
		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

		public UnlockableAbility SelectedObject
		{
			get { return m_selectedObject; }
			// There is no equality check, so assigning the same ability again still refreshes and
			// fires the event.
			set
			{
				m_selectedObject = value;
				Refresh();
				m_onSelectedObjectChanged.Trigger();
			}
		}

		private void Refresh()
		{
			// A null selection empties both labels instead of leaving the old text.
			bool hasAbility = m_selectedObject != null;
			GameObject owner = null;
			UIAbilitySelectionManager window = UISingletonHudWindow<UIAbilitySelectionManager>.Instance;
			if (window != null)
			{
				owner = window.Character;
			}
			if (NameLabel)
			{
				NameLabel.text = hasAbility ? m_selectedObject.GetName(Gender.Neuter) : string.Empty;
			}
			if (DescriptionLabel)
			{
				DescriptionLabel.text = hasAbility ? m_selectedObject.GetTooltipContent(owner, false) : string.Empty;
			}
		}
	}
}
