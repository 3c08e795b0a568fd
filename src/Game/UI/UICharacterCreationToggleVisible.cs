/*
 * Shows or hides ShowElement to match the button's toggle state; the handler is subscribed on
 * awake and unsubscribed on destroy so the button stops calling into this object once it is gone.
 */
using UnityEngine;

using Onyx;

namespace Game.UI
{
	public class UICharacterCreationToggleVisible : OnyxBehavior
	{
		[Tooltip("The button that triggers the dropdown to expand when clicked.")]
		[SerializeField]private UIMultiSpriteImageButton	m_button;
		public GameObject ShowElement;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_button.OnToggleStateChanged.Subscribe(ToggleDropdown);
		}

		protected override void OnyxDestroy()
		{
			OnyxEventUtility.UnsubscribeSafe(m_button.OnToggleStateChanged, ToggleDropdown);

			base.OnyxDestroy();
		}

		private void ToggleDropdown(UIMultiSpriteImageButton button, bool toggleState)
		{
			ShowElement.SetActive(toggleState);
		}
	}
}
