/*
 * Displays one accrued resource amount for the selected character, for the class set by
 * SetCharacterClass. The amount is polled every update, but the label is rewritten only when it
 * changes, and the background sprite is chosen from the class name. OnTooltip shows the shared
 * action-bar tooltip with the resource name and amount/max while hovered, and hides it otherwise.
 */
using UnityEngine;

using Onyx;

using Game.GameData;

using TMPro;

namespace Game.UI
{
    public class UICharacterAccruedPowerSourceQuantityLabel :
        UIParentSelectorListener<CharacterStats>
    {
        public TextMeshPro Label;
        public UISprite Background;
        [SerializeField]
        private CharacterClass m_characterClass = CharacterClass.None;
        /// <summary>
        /// Starts at -1 so the first update always writes the label, even when the amount is 0.
        /// </summary>
        private OnyxInt m_lastResourceValue = -1;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            if (Label == null)
            {
                Label = GetComponent<TextMeshPro>();
            }
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();
         
            UpdateQuantityLabel();
        }

        private void OnTooltip(bool over)
        {
            if (over)
            {
                CharacterClassGameData accruedPowerResourceType = CustomGameDataLookup.GetCharacterClassGameDataObject(m_characterClass);

                // Example: an amount of 3 and a max of 6 pass "3/6" into the string-table format,
                // appended after the resource name.
                UIActionBarTooltip.GlobalShow(Background, accruedPowerResourceType.GetAccruedResourceName() + GuiStringTable.Format(1731, GetResourceAmount() + "/" + GetResourceMax()));
            }
            else
            {
                UIBaseTooltip.GlobalHide();
            }
        }

        public void SetCharacterClass(CharacterClass characterClass)
        {
            m_characterClass = characterClass;
            if (Background != null)
            {
                Background.spriteName = GetAccruedResourceSpriteName(m_characterClass);
            }
            UpdateQuantityLabel();
        }

        private static string GetAccruedResourceSpriteName(CharacterClass resourceClass)
        {
            // The sprite name is the prefix followed by the enum member name, so each class needs
            // a matching sprite.
            return "actionbar_resourcetab_" + resourceClass.ToString();
        }

        protected override void NotifySelectionChanged(CharacterStats selection)
        {
            base.NotifySelectionChanged(selection);

            UpdateQuantityLabel();
        }

        private void UpdateQuantityLabel()
        {
            OnyxInt resourceAmount = GetResourceAmount();
            // Comparing against the cached value skips reformatting and re-setting the text on
            // frames where the amount is unchanged.
            if (m_lastResourceValue != resourceAmount)
            {
                m_lastResourceValue = resourceAmount;
                Label.text = resourceAmount.ToStringLocal();
            }
        }

        private OnyxInt GetResourceAmount()
        {
            // With no selected character, both the amount and the max read as 0.
            if (ParentSelector.SelectedObject != null)
            {
                return ParentSelector.SelectedObject.GetAccruedResource(m_characterClass);
            }
            else
            {
                return 0;
            }
        }

        private OnyxInt GetResourceMax()
        {
            if (ParentSelector.SelectedObject != null)
            {
                AccruedResourceTrait trait = ParentSelector.SelectedObject.GetAccruedResourceTrait(m_characterClass);
                if (trait != null)
                { 
                    return trait.GetResourceMax();
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }
    }
}
