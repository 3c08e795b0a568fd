/*
 * Shows one proficiency: setting SelectedObject writes its neuter name to the label, or empty text
 * for null, and then raises the change event.
 */
using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// One line of a list of proficiencies: shows the proficiency's name.
	/// </summary>
	public class UICharacterProficiencyLine : MonoBehaviour, ISelectAnObjectMutable<UnlockableAbility>
	{
		public TextMeshPro Label;

		private UnlockableAbility m_selectedObject;
		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

		public UnlockableAbility SelectedObject
		{
			get { return m_selectedObject; }
			set
			{
				m_selectedObject = value;
				if (Label)
				{
					Label.text = m_selectedObject != null ? m_selectedObject.GetName(Gender.Neuter) : string.Empty;
				}
				// Raised on every assignment, including the same ability again, and only after the
				// label is updated.
				m_onSelectedObjectChanged.Trigger();
			}
		}
	}
}
