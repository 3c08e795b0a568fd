/*
 * One selectable node in the character-creation ability tree. Setting SelectedObject binds an
 * UnlockableAbility to the node and forwards it to the ability setter, tooltip and button.
 * UpdateSelectionState works out whether the character already has the ability and toggles the
 * selected and already-have visuals and the button. It then walks up the tree, marking ancestors
 * as already had and switching line receivers. OnAbilitySelectionChanged uses the selection
 * manager, the parent's selection and any mutually exclusive siblings to decide whether the node
 * is enabled. CacheComponents must run before SelectedObject is set or state is updated, because
 * both use the cached button, setter and node.
 */
using UnityEngine;
using System.Linq;

using Onyx;

using Game.GameData;

namespace Game.UI
{
    public class UICharacterCreationAbilityTreeNode : 
        UIParentCharacterSelectorListener,
        ISelectAnObjectMutable<UnlockableAbility>
    {
        [SerializeField]
        [Tooltip("GameObject to show only when this ability is available.")]
        GameObject m_available = null;
        [SerializeField]
        [Tooltip("GameObject to show only when this ability is selected.")]
        GameObject m_selected = null;
        [SerializeField]
        [Tooltip("GameObject to show only when we already have this ability.")]
        GameObject m_alreadyHave = null;
        [SerializeField]
        [Tooltip("GameObject to show only when we already have this ability, and it has a parent")]
        GameObject m_lineRecieverActive = null;
        [SerializeField]
        [Tooltip("GameObject to show only when we don't have this ability, and it has a parent")]
        GameObject m_lineRecieverDeactive = null;

        private UITreeNode m_node = null;
        private UnlockableAbility m_selectedObject = null;

        private UIMultiSpriteImageButton m_button = null;
        private UIAbilitySelectionAbilitySetter m_setter = null;
        /// <summary>
        /// Set by UpdateSelectionState and by descendants during their tree walk; cleared by
        /// ResetAbilityData.
        /// </summary>
        private bool m_alreadyHasAbility = false;

        private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

        public UnlockableAbility SelectedObject
        {
            get
            {
                return m_selectedObject;
            }
            set
            {
                // Assigning the same ability again does nothing, so the event and refreshes fire
                // only on a real change.
                if (m_selectedObject != value)
                {
                    m_selectedObject = value;

                    m_setter.SelectedObject = m_selectedObject;

                    OnSelectedObjectChanged.Trigger();

                    // The tooltip is rebuilt from the ability plus both the live character
                    // selection and the creation selection.
                    UITooltipContentTrigger treeTooltipContentTrigger = GetComponentInChildren<UITooltipContentTrigger>();
                    if (treeTooltipContentTrigger)
                    {
                        treeTooltipContentTrigger.SetTooltipContent(new UICharacterCreationAbilityTooltip(m_selectedObject, ParentInstanceSelector.SelectedObject, ParentCreationSelector.SelectedObject));
                    }

                    UpdateSelectionState();
                    m_button.UpdateAllImages();

                    // Names the GameObject after the ability so nodes can be told apart in the
                    // hierarchy, falling back to fixed names when the ability or its AddAbility is
                    // null.
                    if (m_selectedObject == null)
                    {
                        name = "NullUnlockableAbility";
                    }
                    else if (m_selectedObject.AddAbility == null)
                    {
                        name = "NullAddAbility";
                    }
                    else
                    {
                        name = m_selectedObject.AddAbility.DebugName;
                    }
                }
            }
        }

        public OnyxEvent OnSelectedObjectChanged
        {
            get
            {
                return m_onSelectedObjectChanged;
            }
        }

        public override void CacheComponents()
        {
            base.CacheComponents();
            m_button = GetComponent<UIMultiSpriteImageButton>();
            m_setter = GetComponent<UIAbilitySelectionAbilitySetter>();
            m_node = GetComponent<UITreeNode>();
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            if (m_button)
            {
                m_button.enabled = true;
            }

            UpdateSelectionState();
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();
            if (m_button)
            {
                m_button.enabled = false;
            }
            m_lineRecieverActive.SetActive(false);
            m_lineRecieverDeactive.SetActive(false);
            UpdateSelectionState();
        }

        /// <summary>
        /// Clears the line receivers and the already-have flag, which descendant nodes' tree walks
        /// can set but never clear, then re-caches components.
        /// </summary>
        public void ResetAbilityData()
        {
            m_lineRecieverActive.SetActive(false);
            m_lineRecieverDeactive.SetActive(false);
            m_alreadyHasAbility = false;
            CacheComponents();
        }

        public bool AlreadyHasAbility
        {
            get { return m_alreadyHasAbility; }
            private set { m_alreadyHasAbility = value; }
        }

        public void OnAbilitySelectionChanged(UnlockableAbility ability)
        {
            // The node is valid when the manager accepts the ability, or when level requirements
            // pass, more than 1 point is available and the parent's ability is selected. In either
            // case, no selected sibling may be a mutually exclusive upgrade.
            bool abilityValid = (UIAbilitySelectionManager.Instance.IsAbilityValid(SelectedObject) || CheckParentSelection()) && CheckSiblingSelection();

            // State is refreshed here only when enabled stays the same; OnyxEnable and OnyxDisable
            // each call UpdateSelectionState as well.
            if (abilityValid != this.enabled)
            {
                this.enabled = abilityValid;
            }
            else
            { 
                UpdateSelectionState();
            }
        }

        public void UpdateSelectionState()
        {
            // With no ability bound, the node shows nothing as selected or owned, and its button
            // is disabled.
            if (SelectedObject == null)
            {
                m_selected.SetActive(false);
                m_button.SetToggleState(false);
                m_alreadyHave.SetActive(false);
                m_button.enabled = false;
                return;
            }

            CharacterStats character = null;
            // For a live character, ownership counts the character's own abilities, its animal
            // companion's abilities, and the companion manager's ability list.
            if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
            {
                character = ParentInstanceSelector.SelectedObject;
                AlreadyHasAbility = BaseProgressionTableGameData.CharacterHasAbility(SelectedObject.AddAbility, character);

                GameObject companion = GameUtilities.FindAnimalCompanion(character.gameObject);
                if (companion != null)
                {
                    CharacterStats companionCharStats = companion.GetComponent<CharacterStats>();
                    if (companionCharStats)
                    {
                        AlreadyHasAbility |= BaseProgressionTableGameData.CharacterHasAbility(SelectedObject.AddAbility, companionCharStats);
                    }
                }
                AnimalCompanionManager animalManager = character.GetComponent<AnimalCompanionManager>();
                if (animalManager != null && SelectedObject.AddAbility is GenericAbilityGameData)
                {
                    AlreadyHasAbility |= animalManager.Abilities.Contains(SelectedObject.AddAbility as GenericAbilityGameData);
                }

            }
            else if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
            {
                // Without a live character, ownership comes from the creation data's known
                // unlockables. If neither selection is set, the flag keeps its previous value.
                AlreadyHasAbility = ParentCreationSelector.SelectedObject.CoreData.KnownUnlockables.Contains(SelectedObject.AddAbility);
            }

            if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
            {
                AlreadyHasAbility |= ParentCreationSelector.SelectedObject.AutoGrantedAbilities.Contains(SelectedObject);
            }

            // An ability selected in another tree also counts as owned, which disables its button
            // here.
            AlreadyHasAbility |= UIAbilitySelectionManager.Instance.IsAbilitySelectedInOtherTree(SelectedObject);

            bool selected = UIAbilitySelectionManager.Instance.IsAbilitySelected(SelectedObject);

            m_selected.SetActive(selected);
            m_button.SetToggleState(selected);

            m_alreadyHave.SetActive(AlreadyHasAbility);

            // The button is clickable only when the ability is not already had and this component
            // is enabled.
            m_button.enabled = !AlreadyHasAbility && this.enabled;


            // go up tree checking for parents we already have
            // so we can turn on already have

            UITreeNode parent = m_node.Parent;            
            // Walks from this node to the root one child-parent pair at a time. A child that is
            // owned or selected marks its parent as owned, shows the parent's already-have object
            // and flags its tooltip as upgraded. Because the next step reads the parent's updated
            // flag, the mark climbs the chain: a selected grandchild marks its parent, then the
            // grandparent. Flags are only ever set here, never cleared.
            UITreeNode child = m_node;
            while (parent != null)
            {
                UICharacterCreationAbilityTreeNode parentAbility = parent.GetComponent<UICharacterCreationAbilityTreeNode>();
                UICharacterCreationAbilityTreeNode childAbility = child.GetComponent<UICharacterCreationAbilityTreeNode>();

                bool alreadySelected = UIAbilitySelectionManager.Instance.IsAbilitySelected(childAbility.SelectedObject);

                // update parents already have
                if (parentAbility != null)
                {
                    if (childAbility.AlreadyHasAbility || alreadySelected)
                    {
                        parentAbility.m_alreadyHasAbility = true;
                        parentAbility.m_alreadyHave.SetActive(true);

                        UITooltipContentTrigger tooltipContentTrigger = parentAbility.GetComponentInChildren<UITooltipContentTrigger>();
                        if (tooltipContentTrigger)
                        {
                            UICharacterCreationAbilityTooltip abilityTooltip = tooltipContentTrigger.Tooltippable as UICharacterCreationAbilityTooltip;
                            if (abilityTooltip != null)
                                abilityTooltip.Upgraded = true;
                        } 
                    }
                }

                // update the UITreeNodeLine
                if (childAbility.AlreadyHasAbility || alreadySelected)
                {
                    // The child's line receiver shows active when the child is owned or selected,
                    // and inactive otherwise. The root is never the child in any step, so its
                    // receivers are left alone.
                    childAbility.m_lineRecieverActive.SetActive(true);
                    childAbility.m_lineRecieverDeactive.SetActive(false);
                }
                else
                {
                    childAbility.m_lineRecieverActive.SetActive(false);
                    childAbility.m_lineRecieverDeactive.SetActive(true);
                }

                child = parent;
                parent = parent.Parent;
            }                      
        }

        /// <summary>
        /// True only when level requirements pass, the current selection has more than 1 point, and
        /// the parent node's ability is already selected. For example, 2 points with the parent
        /// selected gives true, while 1 point always gives false.
        /// </summary>
        private bool CheckParentSelection()
        {
            if (!UIAbilitySelectionManager.Instance.DoesAbilityPassLevelRequirements(SelectedObject))
            {
                return false;
            }

            if (UIAbilitySelectionManager.Instance.CurrentSelectionState != null &&
                UIAbilitySelectionManager.Instance.CurrentSelectionState.Points > 1)
            {
                UITreeNode parent = m_node.Parent;
                if (parent != null)
                {
                    UICharacterCreationAbilityTreeNode parentNode = parent.GetComponent<UICharacterCreationAbilityTreeNode>();
                    if (parentNode != null && UIAbilitySelectionManager.Instance.IsAbilitySelected(parentNode.SelectedObject))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false only when more than 1 point is available and a sibling, reached through
        /// the parent's active lines, has its ability selected and marked as a mutually exclusive
        /// upgrade. With 1 point or fewer, or with no parent, it returns true.
        /// </summary>
        private bool CheckSiblingSelection()
        {
            if (UIAbilitySelectionManager.Instance.CurrentSelectionState != null &&
                UIAbilitySelectionManager.Instance.CurrentSelectionState.Points > 1)
            {
                UITreeNode parent = m_node.Parent;
                if (parent != null)
                {
                    foreach (GameObject treeLineObject in parent.Lines.ActiveChildren)
                    {
                        UITreeLine treeLine = treeLineObject.GetComponent<UITreeLine>();
                        UICharacterCreationAbilityTreeNode siblingNode = treeLine.Child.GetComponent<UICharacterCreationAbilityTreeNode>();
                        if (siblingNode && siblingNode != this &&
                            UIAbilitySelectionManager.Instance.IsAbilitySelected(siblingNode.SelectedObject) &&
                            siblingNode.SelectedObject.Prerequisites.IsMutuallyExclusiveUpgrade)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        protected override void ReloadCharacter()
        {
            base.ReloadCharacter();

            // Reloading the character changes what counts as already owned, so the visuals are
            // recomputed.
            UpdateSelectionState();
        }
    }
}
