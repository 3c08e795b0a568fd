/*
 * Shows or toggles a HUD window on click, and keeps its button enabled only while the target
 * window exists and can be shown. The target is looked up every frame and on every click. On a map
 * that belongs to a city, the world map overview request becomes that city's map window.
 */
using Onyx;
using UnityEngine;

namespace Game.UI
{
	// Toggles a window based on the mouse.
	public class UIShowWindowButton : OnyxBehavior
	{
		[Tooltip("The window to show. Not all types are supported.")]
		public Game.GameData.WindowType WindowType;

		[Tooltip("If set, suspends other windows before attempting to show this one.")]
		public bool SuspendOthers;

		[Tooltip("If set, toggles the window instead of just showing it.")]
		public bool Toggle;

		private UIIsButton m_button;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_button = GetComponent<UIIsButton>();
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			UIHudWindow window = GetTargetWindow();
			// Because this check runs every frame, the button follows the window's current CanShow
			// result, and a missing window disables it.
			m_button.enabled = window != null && window.CanShow();
		}

		private void OnClick()
		{
			if (!isActiveAndEnabled)
			{
				return;
			}
			// Clicks are ignored while an item is dragged, or when an item was dropped on a
			// receiver this frame.
			if (SingletonBehavior<UIGlobalInventory>.Instance.IsDraggingItem || UIInventoryItemReciever.RecievedThisFrame)
			{
				return;
			}

			UIHudWindow window = GetTargetWindow();
			if (window != null)
			{
				Trigger(window);
			}
		}

		private UIHudWindow GetTargetWindow()
		{
			// When cities are in the loop, get the cities window when trying to get the caravan map
			if (WindowType == Game.GameData.WindowType.WorldMapOverview && !DataObject.IsNullOrEmpty(UICityMapManager.GetCityForMap(GameState.Instance.CurrentMap)))
			{
				// Each lookup of this kind also turns off world map travel, and OnyxUpdate repeats
				// the lookup every frame.
				WorldMapGlobal.Instance.AllowTravel = false;
				return UICityMapManager.GetMapWindowForCity(UICityMapManager.GetCityForMap(GameState.Instance.CurrentMap));
			}
			else
			{
				return UIWindowManager.Instance.GetWindowByType(WindowType);
			}
		}

		private void Trigger(UIHudWindow window)
		{
			// Toggle takes precedence, so SuspendOthers applies only when showing.
			if (Toggle)
			{
				window.Toggle();
			}
			else
			{
				if (SuspendOthers)
				{
					UIWindowManager.Instance.SuspendFor(window);
				}
				window.ShowWindow();
			}
		}
	}
}
