using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The main menu. While a popup is over it the menu is inactive and its buttons take no
	/// clicks.
	/// </summary>
	public class UIMainMenuManager : MonoBehaviour
	{
		[Tooltip("The menu's buttons.")]
		public UIIsButton[] Buttons = new UIIsButton[0];

		public bool MenuActive { get; set; } = true;

		public void SetButtonsEnabled(bool enabled)
		{
			for (int i = 0; i < Buttons.Length; i++)
			{
				if (Buttons[i] != null)
				{
					Buttons[i].enabled = enabled;
				}
			}
		}
	}
}
