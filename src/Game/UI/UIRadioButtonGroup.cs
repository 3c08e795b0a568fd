using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Makes the active buttons below it a radio group: clicking one toggles it on and the others
	/// off, and reports it through OnRadioSelectionChanged. Reinitialize takes in the buttons again
	/// after some were shown or hidden.
	/// </summary>
	public class UIRadioButtonGroup : MonoBehaviour
	{
		public delegate void RadioSelectionChanged(UIMultiSpriteImageButton button);

		public RadioSelectionChanged OnRadioSelectionChanged;

		private readonly List<UIMultiSpriteImageButton> m_buttons = new List<UIMultiSpriteImageButton>();

		public UIMultiSpriteImageButton Selected { get; private set; }

		private void Awake()
		{
			Reinitialize();
		}

		public void Reinitialize()
		{
			for (int i = 0; i < m_buttons.Count; i++)
			{
				if (m_buttons[i] != null)
				{
					m_buttons[i].onClick -= DoSelect;
				}
			}
			m_buttons.Clear();
			foreach (UIMultiSpriteImageButton button in GetComponentsInChildren<UIMultiSpriteImageButton>())
			{
				m_buttons.Add(button);
				button.onClick += DoSelect;
			}
			if (Selected != null && !m_buttons.Contains(Selected))
			{
				Selected = null;
			}
			UpdateToggles();
		}

		/// <summary>
		/// Selects the button on the object.
		/// </summary>
		public void DoSelect(GameObject go)
		{
			UIMultiSpriteImageButton button = (go != null) ? go.GetComponent<UIMultiSpriteImageButton>() : null;
			if (button == null)
			{
				return;
			}
			Selected = button;
			UpdateToggles();
			if (OnRadioSelectionChanged != null)
			{
				OnRadioSelectionChanged(button);
			}
		}

		private void UpdateToggles()
		{
			for (int i = 0; i < m_buttons.Count; i++)
			{
				if (m_buttons[i] != null)
				{
					m_buttons[i].SetToggleState(m_buttons[i] == Selected);
				}
			}
		}
	}
}
