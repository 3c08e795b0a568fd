using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// An action bar button that opens a row of further buttons (a submenu) above it. The row is
	/// placed against PointerSprite and tells the button when it hides.
	/// </summary>
	public class UIAbilityBarSubmenuButton : UIAbilityBarButton
	{
		[Tooltip("The part of the button that the submenu row points at.")]
		public UIWidget PointerSprite;

		/// <summary>
		/// Whether the button's submenu row is shown.
		/// </summary>
		public bool SubrowShown { get; private set; }

		public void NotifySubrowShown()
		{
			SubrowShown = true;
		}

		/// <summary>
		/// Called by the submenu row when it hides.
		/// </summary>
		public void NotifySubrowHidden()
		{
			SubrowShown = false;
		}
	}
}
