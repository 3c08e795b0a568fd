/*
 * A grid slot that holds a reference to a single Item, reports a stack size of 1 or 0, and clears
 * the reference when clicked. Every change through ItemReference refreshes the icon and fires the
 * base reload event. PutItem and RemoveItem also raise OnReferenceItemAdded and
 * OnReferenceItemRemoved, while SetItem and UnsetItem change the reference without them. Dropping
 * a dragged item stores it through PutItem and then cancels the drag.
 */
using UnityEngine;

namespace Game.UI
{
	public class UIInventoryGridReferenceItem : UIInventoryBaseGridItem
	{
		private Item m_itemReference;

		public readonly Onyx.OnyxEvent<UIInventoryGridReferenceItem, Item> OnReferenceItemAdded = new Onyx.OnyxEvent<UIInventoryGridReferenceItem, Item>();

		public readonly Onyx.OnyxEvent<UIInventoryGridReferenceItem, Item> OnReferenceItemRemoved = new Onyx.OnyxEvent<UIInventoryGridReferenceItem, Item>();

		public Item ItemReference
		{
			get
			{
				return m_itemReference;
			}
			set
			{
				// Assigning the item already held does nothing: no icon refresh and no reload
				// event.
				if (m_itemReference != value)
				{
					m_itemReference = value;
					RefreshIcon();
					base.OnItemReload.Trigger(this);
				}
			}
		}

		public override Game.GameData.ItemGameData GetItemData()
		{
			return (m_itemReference == null) ? null : m_itemReference.ItemData;
		}

		public override IInspectable InspectableContent
		{
			get
			{
				return m_itemReference;
			}
		}

		protected override bool FilterMatches
		{
			get
			{
				// An empty slot never matches the filter.
				return null != m_itemReference && UIInventoryFilterManager.Accepts(m_itemReference);
			}
		}

		public override bool IsEmpty
		{
			get
			{
				return null == m_itemReference;
			}
		}

		protected override Onyx.OnyxInt StackSize
		{
			get
			{
				return (!IsEmpty) ? 1 : 0;
			}
		}

		public override float IconBaseAlpha
		{
			get
			{
				return 1f;
			}
		}

		protected override void DoClick()
		{
			RemoveItem();
		}

		/// <summary>
		/// Crew members get the crew tooltip anchored to the hovered sprite; any other item gets
		/// the ability tooltip anchored to the icon.
		/// </summary>
		protected override void ShowTooltip(bool noRecurse = false)
		{
			if (!IsEmpty)
			{
				if (ItemReference is ShipCrewMember)
				{
					UIShipCrewMemberTooltip.GlobalShow(m_HoveredSprite, (ShipCrewMember)ItemReference);
				}
				else
				{
					UIAbilityTooltip.GlobalShow(Icon, ItemReference);
				}
			}
			else
			{
				UIBaseTooltip.GlobalHide();
			}
		}

		protected override void TryDropItemImpl(bool splitStack)
		{
			PutItem(Onyx.SingletonBehavior<UIGlobalInventory>.Instance.DraggedItem);
			Onyx.SingletonBehavior<UIGlobalInventory>.Instance.CancelDrag();
		}

		public void PutItem(Item item)
		{
			// Putting the item already held does nothing. Otherwise the previous item is removed
			// first, so its removal event fires before the addition event; putting null acts like
			// RemoveItem.
			if (m_itemReference != item)
			{
				RemoveItem();
				ItemReference = item;
				if (null != ItemReference)
				{
					OnReferenceItemAdded.Trigger(this, ItemReference);
				}
			}
		}

		public void RemoveItem()
		{
			// The old item is captured before clearing so the removal event can carry it; the
			// setter's reload event fires before that.
			Item itemReference = ItemReference;
			ItemReference = null;
			if (null != itemReference)
			{
				OnReferenceItemRemoved.Trigger(this, itemReference);
			}
		}

		public void SetItem(Item item)
		{
			if (m_itemReference != item)
			{
				ItemReference = item;
			}
		}

		public void UnsetItem()
		{
			ItemReference = null;
		}
	}
}
