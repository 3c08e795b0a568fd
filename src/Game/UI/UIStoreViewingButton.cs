/*
 * Switches the store page's player inventory view to Action when clicked, is shown only on the
 * store page, and lights its toggle when the viewed tab matches Action.
 */
namespace Game.UI
{
	public class UIStoreViewingButton : UnityEngine.MonoBehaviour
	{
		public PartyInventoryType Action;

		private UIMultiSpriteImageButton m_button;

		private void Awake()
		{
			m_button = GetComponent<UIMultiSpriteImageButton>();

			UISingletonHudWindow<UIStoreManager>.Instance.OnPageChanged += OnPageChanged;
			UISingletonHudWindow<UIStoreManager>.Instance.StorePage.OnViewingChanged += OnViewingChanged;
			// Called once directly so the toggle matches the current view before any change event
			// arrives.
			OnViewingChanged(UISingletonHudWindow<UIStoreManager>.Instance.StorePage.ViewingPage);
		}

		private void OnPageChanged(UIStorePageType page)
		{
			gameObject.SetActive(page == UIStorePageType.Store);
		}

		private void OnClick()
		{
			UISingletonHudWindow<UIStoreManager>.Instance.StorePage.ChangePlayerViewing(Action);
		}

		private void OnViewingChanged(PartyInventoryType tab)
		{
			if (m_button)
			{
				m_button.SetToggleState(tab == Action);
			}
		}
	}
}
