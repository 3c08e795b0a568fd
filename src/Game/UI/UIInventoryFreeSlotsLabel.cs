/*
 * Shows the selected character's free inventory space and switches between a full and a free
 * indicator. On each selection change it moves its change subscription from the old inventory to
 * the new one and redraws, so later inventory changes redraw the label through the same path.
 */
using UnityEngine;
using System;
using TMPro;

using Onyx;

namespace Game.UI
{
	/// <summary>
	/// A simple label that displays the remaining number of spaces in a character's inventory.
	/// </summary>
	public class UIInventoryFreeSlotsLabel : UIParentSelectorListener<CharacterStats>
	{
		public TextMeshPro FreeSpace;
		public GameObject Full;
		public GameObject Free;

		private Inventory m_selectedInventory;

		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			base.NotifySelectionChanged(selection);

			// Unsubscribe first so the previous character's inventory stops redrawing this label.
			if (m_selectedInventory)
			{
				m_selectedInventory.OnChanged.Unsubscribe(OnInventoryChanged);
			}

			m_selectedInventory = ComponentUtils.GetComponent<Inventory>(selection);

			if (m_selectedInventory)
			{
				m_selectedInventory.OnChanged.Subscribe(OnInventoryChanged);
			}

			UpdateLabel();
		}

		private void OnInventoryChanged(BaseInventory sender)
		{
			UpdateLabel();
		}

		private void UpdateLabel()
		{
			if (m_selectedInventory == null)
			{
				Full.SetActive(false);
				Free.SetActive(false);
			}
			else
			{
				OnyxInt free = m_selectedInventory.GetFreeSpace();
				FreeSpace.text = free.ToString();
				// Zero or less counts as full, so 0 shows Full and hides Free.
				if (free <= 0)
				{
					Full.SetActive(true);
					Free.SetActive(false);
				}
				else
				{
					Full.SetActive(false);
					Free.SetActive(true);
				}
			}
		}

	}
}
