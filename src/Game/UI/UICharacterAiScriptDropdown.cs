/*
 * Dropdown that lists the AI decision trees for the selected character's classes, with a "none"
 * option first. On a selection change it gathers trees for each class the character has, wraps
 * each one as an AIDecisionTreeDropdownItem, and preselects an option that matches a tree in the
 * party member's AutoAttackSettings. Picking an option stores its tree in Setting. When Set is
 * true and there is a party member, the pick also replaces that member's tree array.
 */
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
    [RequireComponent(typeof(UIDropdownMenu))]
    public class UICharacterAiScriptDropdown : UIParentSelectorListener<CharacterStats>
    {
        private PartyMember m_SelectedPartyMember;
        private UIDropdownMenu m_Dropdown;

        [TooltipAttribute("Control whether this dropdown should propagate changes back to the AI itself.")]
        public bool Set = true;
        /// <summary>
        /// Reset to null at the start of every selection change; OnDropdownOptionChanged sets it
        /// from the option the player picks.
        /// </summary>
        public Onyx.AIDecisionTreeData Setting { get; private set; }

        /// <summary>
        /// Wraps a tree that may be null; a null tree stands for the none option and gives the none
        /// label and description.
        /// </summary>
        public struct AIDecisionTreeDropdownItem
        {
            public AIDecisionTreeDropdownItem(Onyx.AIDecisionTreeData decisionTree) : this()
            {
                DecisionTree = decisionTree;

                if (decisionTree != null)
                {
                    // Filled only when the tree's Component is an AIDecisionTreeDataComponent;
                    // otherwise the none texts are shown even though DecisionTree is set.
                    m_decisionTreeComponent = DecisionTree.Component as AIDecisionTreeDataComponent;
                }
                else
                {
                    m_decisionTreeComponent = null;
                }
            }

            public Onyx.AIDecisionTreeData DecisionTree { get; private set; }

            public override string ToString()
            {
                return GetDisplayName();
            }

            public string GetDisplayName()
            {
                if (m_decisionTreeComponent != null)
                {
                    return m_decisionTreeComponent.GetDisplayName();
                }

                return GuiStringTable.GetText(GuiStringTable.Strings.CharacterSheetLabelNone);
            }

            public string GetDisplayDescription()
            {
                if (m_decisionTreeComponent != null)
                {
                    return m_decisionTreeComponent.GetDisplayDescription();
                }

                return GuiStringTable.GetText(GuiStringTable.Strings.CharacterSheetLabelNoneDesc);
            }

            private AIDecisionTreeDataComponent m_decisionTreeComponent;
        }
        /// <summary>
        /// Option 0 and the fallback selection both use this none item.
        /// </summary>
        private AIDecisionTreeDropdownItem m_noDecisionTreeItem = new AIDecisionTreeDropdownItem(null);

        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            m_Dropdown = GetComponent<UIDropdownMenu>();
            m_Dropdown.OnDropdownOptionChanged += OnDropdownOptionChanged;
        }

        protected override void NotifySelectionChanged(CharacterStats selection)
        {
            Setting = null;
            if (!selection)
            {
                m_Dropdown.SelectedItem = null;
                m_SelectedPartyMember = null;
                return;
            }

            m_SelectedPartyMember = selection.GetComponent<PartyMember>();

            System.Collections.Generic.List<Onyx.AIDecisionTreeData> decisionTrees = new System.Collections.Generic.List<Onyx.AIDecisionTreeData>();
            // Only classes whose level data HasClass contribute, and each class's trees are
            // appended to the one shared list.
            foreach (var character in selection.GetAllClassLevelData())
            {
                if (character.Value.HasClass())
                {
                    PartyDecisionTreeManager.Instance.GetClassDecisionTrees(decisionTrees, character.Key);
                }
            }

            // One extra slot holds the none item at index 0; for example, 3 trees give 4 options,
            // with the trees at indices 1 to 3.
            object[] decisionTreeDropdownOptions = new object[decisionTrees.Count + 1];
            decisionTreeDropdownOptions[0] = m_noDecisionTreeItem;
            for (int i = 0; i < decisionTrees.Count; ++i)
            {
                decisionTreeDropdownOptions[i + 1] = new AIDecisionTreeDropdownItem(decisionTrees[i]);
            }

            m_Dropdown.Options = decisionTreeDropdownOptions;

            bool found = false;
            // With no party member, or an empty tree array, nothing is searched and the none item
            // is selected.
            if (m_SelectedPartyMember != null && m_SelectedPartyMember.AutoAttackSettings.DecisionTrees != null && m_SelectedPartyMember.AutoAttackSettings.DecisionTrees.Length > 0)
            {
                // search through the list to highlight the set item
                for (int i = 0; i < m_SelectedPartyMember.AutoAttackSettings.DecisionTrees.Length; ++i)
                {
                    // The break leaves only the inner loop, so when several entries match, the
                    // last matching entry in DecisionTrees ends up selected.
                    for (int j = 0; j < decisionTreeDropdownOptions.Length; ++j)
                    {
                        // A null entry in DecisionTrees matches option 0, whose tree is null.
                        if (((AIDecisionTreeDropdownItem)decisionTreeDropdownOptions[j]).DecisionTree == m_SelectedPartyMember.AutoAttackSettings.DecisionTrees[i])
                        {
                            m_Dropdown.SelectedItem = decisionTreeDropdownOptions[j];
                            found = true;
                            break;
                        }
                    }
                }
            }

            if (!found)
            {
                m_Dropdown.SelectedItem = m_noDecisionTreeItem;
            }
        }

        private void OnDropdownOptionChanged(object selection)
        {
            // The cast holds because every option built above is an AIDecisionTreeDropdownItem.
            // Picking none sets Setting to null. With Set on, the pick becomes the party member's
            // only tree, or leaves it none.
            Setting = ((AIDecisionTreeDropdownItem)selection).DecisionTree;
            if (Set && m_SelectedPartyMember != null)
            {
                m_SelectedPartyMember.AutoAttackSettings.DecisionTrees = Setting != null ? new Onyx.AIDecisionTreeData[] { Setting } : new Onyx.AIDecisionTreeData[0];
            }
        }
    }
}
