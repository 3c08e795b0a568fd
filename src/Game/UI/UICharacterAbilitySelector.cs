/*
 * Shows the abilities of the character picked by an enclosing selector as a row of clickable icons
 * and raises OnAbilitySelected with the clicked ability's data. The list is rebuilt whenever the
 * parent selection changes or a new filter expression is set. Each usable ability is exposed to
 * the script system before the optional filter is evaluated against it.
 */
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterAbilitySelector : UIParentSelectorListenerPopulator<CharacterStats>
    {
        public delegate void AbilitySelectionCallback(object sender, GenericAbilityGameData abilityData);

        public event AbilitySelectionCallback OnAbilitySelected;
        private OEIFormats.FlowCharts.ConditionalExpression m_filterExpression;

        protected override void NotifySelectionChanged(CharacterStats selection)
        {
            Reload();
        }

        public void SetAbilityFilter(OEIFormats.FlowCharts.ConditionalExpression filter)
        {
            m_filterExpression = filter;
            Reload();
        }

        protected override void InitClone(GameObject clone)
        {
            // Every clone created by the populator gets this click handler once, at creation.
            UIEventListener.Get(clone).onClick += OnChildClick;
        }

        private void OnChildClick(GameObject go)
        {
            UIIconDisplay icon = ComponentUtils.GetComponent<UIIconDisplay>(go);
            if (OnAbilitySelected != null)
            {
                // The icon's tooltip content is cast to ability data. Content of another type is
                // passed on as null.
                OnAbilitySelected(this, icon.Tooltippable as GenericAbilityGameData);
            }
        }

        public void Reload()
        {
            // Runs first, so it still takes effect when the method returns early for a missing
            // character or ability list.
            Populate(0);

            if (ParentSelector.SelectedObject == null
                || ParentSelector.SelectedObject.AbilityList == null)
            {
                return;
            }
            // Registers the selected character under the owner ID so the filter expression below
            // can refer to it.
            InstanceID.AddSpecialObjectID(ParentSelector.SelectedObject.gameObject, SpecialCharacterInstanceID.OwnerGuid);
            var abilities = ParentSelector.SelectedObject.AbilityList.Abilities;

            int index = 0;
            for (int i = 0; i < abilities.Count; ++i)
            {
                GenericAbility ability = abilities[i];
                if (ParentSelector.SelectedObject.CanUseAbilityForScript(ability))
                {
                    // Registers the current ability under the interaction-selected ID before the
                    // filter is evaluated, so one shared expression is checked against each
                    // ability in turn.
                    SpecialGameDataID.Add(ability.GenericAbilityData, SpecialGameDataID.SpecialGameDataType.InteractionSelected);
                    if (m_filterExpression == null || ScriptManager.EvaluateExpression(m_filterExpression))
                    {
                        // The index counts only abilities that pass both checks, so shown icons
                        // take consecutive clone slots with no gaps.
                        GameObject item = ActivateClone(index++);
                        UIIconDisplay icon = item.GetComponent<UIIconDisplay>();
                        icon.Load(ability.GenericAbilityData);
                    }
                }
            }
        }
    }
}
