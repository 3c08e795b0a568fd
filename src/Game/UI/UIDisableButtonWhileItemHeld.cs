using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Switches the button on its object off while an inventory item is being dragged, so a click
	/// meant as a drop does not press it.
	/// </summary>
	public class UIDisableButtonWhileItemHeld : MonoBehaviour
	{
		private UIIsButton m_button;

		private void Update()
		{
			if (m_button == null)
			{
				m_button = GetComponent<UIIsButton>();
				if (m_button == null)
				{
					return;
				}
			}
			UIGlobalInventory global = SingletonBehavior<UIGlobalInventory>.Instance;
			m_button.enabled = global == null || !global.IsDraggingItem;
		}
	}
}
