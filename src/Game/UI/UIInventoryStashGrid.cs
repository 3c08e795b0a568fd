using System;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Loads the player's stash in the appropriate UI grid.
    /// </summary>
    public class UIInventoryStashGrid : OnyxBehavior
    {
        [Tooltip("The grid to load the stash into.")]
        public UIInventoryItemGrid ItemGrid;

        // The filter to run the inventory through for display.
        private GameData.ItemFilter m_currentFilter;

        // This event will trigger when the filter is changed.
        public readonly OnyxEvent OnFilterChanged = new OnyxEvent();

        /// <summary>
        /// property for CurrentFilter
        /// </summary>
        public GameData.ItemFilter CurrentFilter
        {
            get
            {
                return this.m_currentFilter;
            }
            set
            {
                // Don't let the filter exceed the parameters of the original filter.
                m_currentFilter = value & m_allFilter;

                // Fires before Reload and on every assignment, even when the masked value is
                // unchanged.
                OnFilterChanged.Trigger();
                Reload();
            }
        }

        // The widest filter available for this grid.
        [SerializeField]
        [EnumFlags]
        [Tooltip("The widest filter available for this grid.")]
        private GameData.ItemFilter m_allFilter =
            GameData.ItemFilter.Weapons |
            GameData.ItemFilter.Armor |
            GameData.ItemFilter.Clothing |
            GameData.ItemFilter.Consumables |
            GameData.ItemFilter.Ingredients |
            GameData.ItemFilter.Quest |
            GameData.ItemFilter.Misc |
            GameData.ItemFilter.ShipCrew |
            GameData.ItemFilter.FoodOrDrink |
            GameData.ItemFilter.ShipSails |
            GameData.ItemFilter.ShipHulls |
            GameData.ItemFilter.ShipFlags |
            GameData.ItemFilter.ShipCannons |
            GameData.ItemFilter.ShipUpgrades |
            GameData.ItemFilter.ShipPermanentUpgrades |
            GameData.ItemFilter.Artifact;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            
            // Enable swap-adding on this grid.
            ItemGrid.OnItemAdded += OnItemPut;
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            Reload();
        }

        protected override void OnyxDestroy()
        {
            // Unity's null check, because the grid may already be destroyed when this component
            // is.
            if (ItemGrid)
            {
                ItemGrid.OnItemAdded -= OnItemPut;
            }

            base.OnyxDestroy();
        }

        /// <summary>
        /// Set the sort function on the item grid
        /// </summary>
        public void SetSortFunction(Comparison<Item> func)
        {
            // Reload so the new comparison reorders items already shown.
            ItemGrid.SortComparison = func;
            Reload();
        }

        private void OnItemPut(Item baseItem, OnyxInt quantity)
        {
            // Expand the inventory preview to include this item.
            if (CurrentFilter != m_allFilter && CurrentFilter != GameData.ItemFilter.None)
            {
                // Widens the filter rather than replacing it. With Weapons shown, dropping an
                // Armor item gives Weapons | Armor. The setter then masks the result to
                // m_allFilter, raises OnFilterChanged and reloads.
                CurrentFilter = CurrentFilter | baseItem.ItemData.FilterType;
            }
        }

        // Reload the grid.
        protected void Reload()
        {
            ItemGrid.InclusionFilter = ItemInclusionFilter;
            // Without a player character the grid is loaded with null.
            ItemGrid.LoadInventory(GameState.PlayerCharacter ? GameState.PlayerCharacter.Inventory.StashInventory : null);
        }

        private bool ItemInclusionFilter(Item item)
        {
            // None means no category is picked, so everything within m_allFilter is shown rather
            // than nothing.
            if (CurrentFilter == GameData.ItemFilter.None)
            {
                return (item.ItemData.FilterType & m_allFilter) != GameData.ItemFilter.None;
            }
            else
            {
                return (item.ItemData.FilterType & CurrentFilter) != GameData.ItemFilter.None;
            }
        }
    }
}
