/*
 * Writes the money value of the parent slot's item into a TextMeshPro label, using the single-item
 * store buy or sell price according to Mode. Reload clears the label for a missing or empty slot
 * and otherwise formats the Cost property.
 */
using System;
using TMPro;

namespace Game.UI
{
    public class UIInventoryGridItemCost : UIInventoryGridItemDependentBehavior
    {
        public enum BuySellMode
        {
            Buy,
            Sell
        }

        public TextMeshPro Label;

        public BuySellMode Mode;

        /// <summary>
        /// Empty slots cost 0. UIInventoryGridItem slots are priced for one item against the store
        /// of the current store window; any other slot kind falls back to the item data's base
        /// value.
        /// </summary>
        private Onyx.OnyxInt Cost
        {
            get
            {
                UIInventoryGridItem uIInventoryGridItem = ParentGridItem as UIInventoryGridItem;
                if (ParentGridItem.IsEmpty)
                {
                    return 0;
                }
                if (uIInventoryGridItem != null)
                {
                    if (Mode == BuySellMode.Buy)
                    {
                        return uIInventoryGridItem.Item.GetSingleItemBuyValue(UISingletonHudWindow<UIStoreManager>.Instance.Store);
                    }
                    // Any Mode other than Buy or Sell throws.
                    if (Mode != BuySellMode.Sell)
                    {
                        throw new NotImplementedException();
                    }
                    return uIInventoryGridItem.Item.GetSingleItemSellValue(UISingletonHudWindow<UIStoreManager>.Instance.Store);
                }
                return ParentGridItem.GetItemData().GetValue();
            }
        }

        protected override void OnyxAwake()
        {
            // Uses the inspector-assigned label when set and otherwise takes the TextMeshPro on
            // the same GameObject, before the base Awake runs.
            if (Label == null)
            {
                Label = GetComponent<TextMeshPro>();
            }
            base.OnyxAwake();
        }

        protected override void Reload(UIInventoryBaseGridItem item)
        {
            if (item && !item.IsEmpty)
            {
                Label.text = GuiStringTable.FormatMoney(Cost);
            }
            else
            {
                Label.text = string.Empty;
            }
        }
    }
}
