using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A slot that holds an item of its inventory zone (the zone found above it). Clicking a filled
	/// slot picks its item up for dragging; dropping the dragged item here moves it from its
	/// source slot into this zone, swapping with what is here; a double click equips the item on
	/// the character shown in the inventory window.
	/// </summary>
	public class UIInventoryGridItem : UIInventoryBaseGridItem
	{
		/// <summary>
		/// Alpha of the icon of an item that is only linked here (a ghost), not held.
		/// </summary>
		public const float GhostedIconAlpha = 0.5f;

		[Tooltip("The equipment slot this slot stands for, in an equipment zone.")]
		public EquipmentSlot EquipmentSlot;

		public Item Item { get; private set; }

		public UIInventoryItemZone Owner { get; private set; }

		public bool IsItemGhosted
		{
			get
			{
				return Owner != null && Item != null && Owner.IsItemGhosted(this);
			}
		}

		public override ItemGameData GetItemData()
		{
			return (Item == null) ? null : Item.ItemData;
		}

		public override IInspectable InspectableContent
		{
			get
			{
				return Item;
			}
		}

		protected override bool FilterMatches
		{
			get
			{
				return Item != null && UIInventoryFilterManager.Accepts(Item);
			}
		}

		public override bool IsEmpty
		{
			get
			{
				return Item == null;
			}
		}

		protected override OnyxInt StackSize
		{
			get
			{
				return (Item == null) ? 0 : Item.StackSize;
			}
		}

		public override float IconBaseAlpha
		{
			get
			{
				return IsItemGhosted ? GhostedIconAlpha : 1f;
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			Owner = GetComponentInParent<UIInventoryItemZone>();
			if (Owner != null)
			{
				Owner.RegisterChild(this);
			}
		}

		protected override void OnyxDestroy()
		{
			if (Owner != null)
			{
				Owner.UnregisterChild(this);
			}
			base.OnyxDestroy();
		}

		/// <summary>
		/// Shows the item (or nothing) here; the zone calls it when it reloads.
		/// </summary>
		public void SetItem(Item item)
		{
			Item = item;
			RefreshIcon();
			OnItemReload.Trigger(this);
		}

		protected override void DoClick()
		{
			if (!IsEmpty)
			{
				SingletonBehavior<UIGlobalInventory>.Instance.BeginDrag(this);
			}
		}

		// NGUI event: a double click equips the item on the inventory window's character.
		protected virtual void OnDoubleClick()
		{
			UIInventoryManager manager = UISingletonHudWindow<UIInventoryManager>.Instance;
			if (!IsEmpty && !Blocked && manager != null && manager.WindowActive())
			{
				if (SingletonBehavior<UIGlobalInventory>.Instance && SingletonBehavior<UIGlobalInventory>.Instance.IsDraggingItem)
				{
					SingletonBehavior<UIGlobalInventory>.Instance.CancelDrag();
				}
				manager.TryEquipFrom(this);
			}
		}

		protected override void ShowTooltip(bool noRecurse = false)
		{
			if (!IsEmpty)
			{
				UIAbilityTooltip.GlobalShow(Icon, Item);
			}
			else
			{
				UIBaseTooltip.GlobalHide();
			}
		}

		/// <summary>
		/// Moves the dragged item here from its source slot (half of the stack when splitting). A
		/// filled slot swaps with the source; a ghost is linked without leaving its source. What
		/// does not fit goes back to the source. The drag ends either way; a refused drop names why.
		/// </summary>
		protected override void TryDropItemImpl(bool splitStack)
		{
			UIGlobalInventory global = SingletonBehavior<UIGlobalInventory>.Instance;
			Item item = global.DraggedItem;
			UIInventoryGridItem source = global.DraggedSource as UIInventoryGridItem;
			string error;
			if (source == this)
			{
				global.CancelDrag();
				return;
			}
			if (!ItemTransferValid(item, global.DraggedSource, this, out error))
			{
				global.CancelDrag();
				global.PostMessage(error, Icon);
				return;
			}
			if (Owner == null || !Owner.CanAddItem(item, this))
			{
				global.CancelDrag();
				return;
			}
			if (global.IsDraggingGhostItem)
			{
				global.CancelDrag();
				Owner.AddItem(item, this);
				return;
			}
			if (!IsEmpty)
			{
				global.CancelDrag();
				if (source != null)
				{
					TrySwap(source);
				}
				return;
			}

			Item moving = item;
			if (source != null && source.Owner != null)
			{
				if (splitStack && item.StackSize > 1)
				{
					moving = item.SplitStack(item.StackSize / 2);
					source.Owner.Reload();
				}
				else
				{
					moving = source.Owner.RemoveItem(item, source);
				}
			}
			global.CancelDrag();
			Item leftover = Owner.AddItem(moving, this);
			if (leftover != null && source != null && source.Owner != null)
			{
				source.Owner.AddItem(leftover, source);
			}
		}

		/// <summary>
		/// Exchanges the items of this slot and the other one (either may be empty), when both
		/// moves are allowed. Returns whether they were exchanged.
		/// </summary>
		public bool TrySwap(UIInventoryGridItem other)
		{
			if (other == null || other == this || Owner == null || other.Owner == null || Blocked || other.Blocked)
			{
				return false;
			}
			Item mine = Item;
			Item theirs = other.Item;
			string error;
			if (mine != null && (!ItemTransferValid(mine, this, other, out error) || !other.Owner.CanAddItem(mine, other)))
			{
				return false;
			}
			if (theirs != null && (!ItemTransferValid(theirs, other, this, out error) || !Owner.CanAddItem(theirs, this)))
			{
				return false;
			}
			Item removedMine = (mine != null) ? Owner.RemoveItem(mine, this) : null;
			Item removedTheirs = (theirs != null) ? other.Owner.RemoveItem(theirs, other) : null;
			if (removedMine != null)
			{
				Item leftover = other.Owner.AddItem(removedMine, other);
				if (leftover != null)
				{
					Owner.AddItem(leftover, this);
				}
			}
			if (removedTheirs != null)
			{
				Item leftover = Owner.AddItem(removedTheirs, this);
				if (leftover != null)
				{
					other.Owner.AddItem(leftover, other);
				}
			}
			return true;
		}
	}
}
