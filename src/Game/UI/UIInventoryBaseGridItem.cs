using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Base of one slot of an inventory screen. It shows its content's icon and stack size, lights
	/// up while hovered (in the drop colours while an item is dragged), and passes clicks and drops
	/// to its subclass: a click while dragging drops the dragged item here, any other click is the
	/// slot's own action. Widgets below it follow it through OnItemReload.
	/// </summary>
	public abstract class UIInventoryBaseGridItem : OnyxBehavior
	{
		/// <summary>
		/// The background glow of an item slot: none for a plain item, one for an item with
		/// enchantments, one for an item whose enchantments include a quality one.
		/// </summary>
		public enum GlowType
		{
			None,
			Enchanted,
			Quality,
		}

		/// <summary>
		/// Alpha of an icon, relative to its base alpha, whose item the inventory filter hides.
		/// </summary>
		public const float FilteredIconAlpha = 0.25f;

		public UITexture Icon;

		[Tooltip("Shows the stack size when more than one item is in the slot.")]
		public TextMeshPro QuantityLabel;

		[Tooltip("The sprite lit while the slot is hovered.")]
		public UISprite m_HoveredSprite;

		[Tooltip("The sprite that shows the glow of an enchanted item.")]
		public UISprite GlowSprite;

		[Tooltip("A blocked slot takes no items and ignores clicks.")]
		public bool Blocked;

		[Tooltip("The crew job of this slot, for ship crew slots.")]
		public ShipCrewJobType ShipCrewSlot;

		[Tooltip("The upgrade slot of this slot, for ship upgrade slots.")]
		public ShipUpgradeSlotType ShipUpgradeSlot;

		public int SlotIndex;

		/// <summary>
		/// Triggered with the slot whenever its content is shown again.
		/// </summary>
		public readonly OnyxEvent<UIInventoryBaseGridItem> OnItemReload = new OnyxEvent<UIInventoryBaseGridItem>();

		/// <summary>
		/// Triggered with the slot and true when the cursor enters it, false when it leaves.
		/// </summary>
		public readonly OnyxEvent<UIInventoryBaseGridItem, bool> OnHovered = new OnyxEvent<UIInventoryBaseGridItem, bool>();

		private bool m_hovered;

		public abstract ItemGameData GetItemData();

		public abstract IInspectable InspectableContent { get; }

		/// <summary>
		/// False when the content is hidden by the inventory filter (the icon is dimmed).
		/// </summary>
		protected abstract bool FilterMatches { get; }

		public abstract bool IsEmpty { get; }

		protected abstract OnyxInt StackSize { get; }

		public virtual float IconBaseAlpha
		{
			get { return 1f; }
		}

		public ShipUpgradeSlotKey GetShipUpgradeSlotKey()
		{
			return new ShipUpgradeSlotKey(ShipUpgradeSlot, SlotIndex);
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			RefreshIcon();
			SetHighlight(false);
		}

		/// <summary>
		/// Shows the content's icon, dimmed when filtered out, its glow and its stack size.
		/// </summary>
		public void RefreshIcon()
		{
			ItemGameData itemData = GetItemData();
			if (Icon != null)
			{
				if (itemData == null)
				{
					Icon.mainTexture = null;
					Icon.alpha = 0f;
				}
				else
				{
					Icon.mainTexture = Item.GetLargeIcon(itemData);
					Icon.alpha = FilterMatches ? IconBaseAlpha : IconBaseAlpha * FilteredIconAlpha;
				}
			}
			if (GlowSprite != null)
			{
				GlowType glow = GetGlowType(InspectableContent as Item);
				GlowSprite.spriteName = GetGlowSpriteName(glow);
				GlowSprite.alpha = (glow == GlowType.None) ? 0f : 1f;
			}
			if (QuantityLabel != null)
			{
				OnyxInt stackSize = StackSize;
				QuantityLabel.text = (stackSize > 1) ? stackSize.ToString() : string.Empty;
			}
		}

		/// <summary>
		/// Drops the dragged item here, if an item is being dragged.
		/// </summary>
		public void TryDropItem()
		{
			TryDropItem(false);
		}

		public void TryDropItem(bool splitStack)
		{
			if (Blocked || !SingletonBehavior<UIGlobalInventory>.Instance || !SingletonBehavior<UIGlobalInventory>.Instance.IsDraggingItem)
			{
				return;
			}
			TryDropItemImpl(splitStack);
			RefreshIcon();
		}

		protected abstract void TryDropItemImpl(bool splitStack);

		/// <summary>
		/// The slot's action for a click while nothing is dragged.
		/// </summary>
		protected abstract void DoClick();

		protected abstract void ShowTooltip(bool noRecurse = false);

		/// <summary>
		/// True when this slot would take the dragged item.
		/// </summary>
		protected virtual bool CanDropDragged()
		{
			string error;
			UIGlobalInventory global = SingletonBehavior<UIGlobalInventory>.Instance;
			return !Blocked && ItemTransferValid(global.DraggedItem, global.DraggedSource, this, out error);
		}

		private void SetHighlight(bool hovered)
		{
			if (m_HoveredSprite == null)
			{
				return;
			}
			UIInventoryManager manager = UISingletonHudWindow<UIInventoryManager>.Instance;
			if (manager == null)
			{
				m_HoveredSprite.alpha = hovered ? 1f : 0f;
				return;
			}
			if (!hovered)
			{
				m_HoveredSprite.color = manager.ItemNormalColor;
			}
			else if (SingletonBehavior<UIGlobalInventory>.Instance && SingletonBehavior<UIGlobalInventory>.Instance.IsDraggingItem)
			{
				m_HoveredSprite.color = CanDropDragged() ? manager.ItemValidDropColor : manager.ItemInvalidDropColor;
			}
			else
			{
				m_HoveredSprite.color = manager.ItemHoveredColor;
			}
		}

		// NGUI event: the cursor entered or left the slot.
		protected virtual void OnHover(bool over)
		{
			m_hovered = over;
			SetHighlight(over);
			OnHovered.Trigger(this, over);
			if (over)
			{
				ShowTooltip();
			}
			else
			{
				UIBaseTooltip.GlobalHide();
			}
		}

		// NGUI event: the slot was clicked.
		protected virtual void OnClick()
		{
			if (Blocked)
			{
				return;
			}
			UIBaseTooltip.GlobalHide();
			if (SingletonBehavior<UIGlobalInventory>.Instance && SingletonBehavior<UIGlobalInventory>.Instance.IsDraggingItem)
			{
				TryDropItem(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
			}
			else
			{
				DoClick();
			}
			SetHighlight(m_hovered);
		}

		// NGUI event: something was released over the slot.
		protected virtual void OnDrop(GameObject dropped)
		{
			TryDropItem();
		}

		/// <summary>
		/// The glow for an item: Quality when one of its enchantments is a quality one, Enchanted
		/// when it has any other, None otherwise (and for anything that takes no enchantments).
		/// </summary>
		public static GlowType GetGlowType(Item item)
		{
			Equippable equippable = item as Equippable;
			if (equippable == null || equippable.AttachedItemMods == null || equippable.AttachedItemMods.Count == 0)
			{
				return GlowType.None;
			}
			for (int i = 0; i < equippable.AttachedItemMods.Count; i++)
			{
				ItemMod mod = equippable.AttachedItemMods[i];
				if (mod != null && mod.ItemModData != null && ItemModManager.IsModQualityMod(mod.ItemModData))
				{
					return GlowType.Quality;
				}
			}
			return GlowType.Enchanted;
		}

		public static string GetGlowSpriteName(GlowType glowType)
		{
			switch (glowType)
			{
				case GlowType.Enchanted:
					return "inventory_glow_enchanted";
				case GlowType.Quality:
					return "inventory_glow_quality";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Whether the item may leave the source slot's zone and, when a destination is given, enter
		/// the destination's zone, at the current access levels and within the zones' item filters
		/// and transfer lists. A move inside one zone checks only its internal-move restriction.
		/// When it may not, error names why.
		/// </summary>
		public static bool ItemTransferValid(Item item, UIInventoryBaseGridItem source, UIInventoryBaseGridItem destination, out string error)
		{
			error = string.Empty;
			if (item == null)
			{
				return false;
			}
			if (UIInventoryItemZone.DebugDisableRestrictions)
			{
				return true;
			}
			UIInventoryItemZone from = (source != null) ? source.GetComponentInParent<UIInventoryItemZone>() : null;
			UIInventoryItemZone to = (destination != null) ? destination.GetComponentInParent<UIInventoryItemZone>() : null;
			ItemFilter filterType = (item.ItemData != null) ? item.ItemData.FilterType : ItemFilter.None;
			AccessLevel access = UIInventoryItemZone.GetCurrentAccessLevel();
			ShipAccessLevel shipAccess = IsShipItem(item) ? UIInventoryItemZone.GetCurrentShipAccessLevel() : ShipAccessLevel.DockedAtShipyard;

			if (from != null && from == to)
			{
				return CheckAccess(from.InternalMoveRestriction, access, shipAccess, out error);
			}
			if (from != null)
			{
				if ((from.RemovalLocked & filterType) != ItemFilter.None)
				{
					error = GuiStringTable.GetEnumText("ItemFilter_", filterType);
					return false;
				}
				if (!CheckAccess(from.ExternalTakeRestriction, access, shipAccess, out error))
				{
					return false;
				}
				if (to != null && !TransferAllowed(from, to))
				{
					return false;
				}
			}
			if (to != null)
			{
				if ((to.InsertionLocked & filterType) != ItemFilter.None)
				{
					error = GuiStringTable.GetEnumText("ItemFilter_", filterType);
					return false;
				}
				if (!CheckAccess(to.ExternalPlaceRestriction, access, shipAccess, out error))
				{
					return false;
				}
			}
			return true;
		}

		private static bool IsShipItem(Item item)
		{
			return item is ShipCrewMember || item is ShipUpgradeItem;
		}

		private static bool CheckAccess(AccessLevelKey key, AccessLevel access, ShipAccessLevel shipAccess, out string error)
		{
			error = string.Empty;
			if (access < key.AccessLevel)
			{
				error = GuiStringTable.GetEnumText("AccessLevel_", key.AccessLevel);
				return false;
			}
			if (shipAccess < key.ShipAccessLevel)
			{
				error = GuiStringTable.GetEnumText("ShipAccessLevel_", key.ShipAccessLevel);
				return false;
			}
			return true;
		}

		/// <summary>
		/// A zone with a RestrictTransferTo list sends only to those zones; one with a
		/// ProhibitTransferTo list never to those.
		/// </summary>
		private static bool TransferAllowed(UIInventoryItemZone from, UIInventoryItemZone to)
		{
			if (from.RestrictTransferTo != null && from.RestrictTransferTo.Length > 0 && System.Array.IndexOf(from.RestrictTransferTo, to) < 0)
			{
				return false;
			}
			if (from.ProhibitTransferTo != null && System.Array.IndexOf(from.ProhibitTransferTo, to) >= 0)
			{
				return false;
			}
			return true;
		}
	}
}
