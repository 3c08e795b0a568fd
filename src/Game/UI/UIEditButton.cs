using System;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A small button that edits an entry of a list (delete, duplicate, move up or down). A click
	/// reports the button's Type through OnEditButtonClicked while the button is enabled.
	/// </summary>
	public class UIEditButton : MonoBehaviour
	{
		public enum EditButtonType
		{
			Delete,
			Duplicate,
			MoveUp,
			MoveDown,
		}

		public EditButtonType Type;

		public event Action<EditButtonType> OnEditButtonClicked;

		private bool m_enabled = true;

		/// <summary>
		/// Turns the button on or off; a disabled button ignores clicks and looks disabled.
		/// </summary>
		public void SetEnabled(bool enabled)
		{
			m_enabled = enabled;
			UIMultiSpriteImageButton button = GetComponent<UIMultiSpriteImageButton>();
			if (button != null)
			{
				button.SetEnable(enabled);
			}
		}

		void OnClick()
		{
			if (m_enabled && OnEditButtonClicked != null)
			{
				OnEditButtonClicked(Type);
			}
		}
	}
}
