/*
 * Shows how many picks remain for one category of abilities during character creation, as a number
 * on a TextMeshPro label on the same object. A refresh runs when the object is enabled and
 * whenever an Ability value change reaches SignalValueChanged. A refresh also runs when code
 * assigns AbilityCategory. Each refresh walks the active character's ability selection states and
 * takes the first one that matches the category, and for a multiclass character it also matches
 * the configured class slot. It writes that state's remaining points to the label.
 */
namespace Game.UI
{
    using Game.GameData;
    using System.Linq;
    using TMPro;
    using UnityEngine;

    /// <summary>
    /// Monobehavior that counts the number of available Skills of a given type so you know how many spells to show
    /// </summary>
    public class UICharacterCreationAbilitySelectionCounter : UICharacterCreationElement
    {
        #region Members

        /// <summary>
        /// Used only for multiclass characters: FirstClass and SecondClass limit the counter to
        /// states of ClassSelections[0] or [1], and any other option takes the first state that
        /// matches the category.
        /// </summary>
        [SerializeField] public UICharacterCreationAbilityPopulatorManager.ClassOption m_classOption;
        /// <summary>
        /// Read only after the AbilityCategory setter has run; until then m_abilityCategorySet is
        /// false and UpdateCounter filters by ForcedAbilityCategory.
        /// </summary>
        private ProgressionCategoryFlag m_abilityCategory = ProgressionCategoryFlag.General;
        public ProgressionCategoryFlag ForcedAbilityCategory = ProgressionCategoryFlag.General;
        /// <summary>
        /// Fetched lazily by PopulateLabel on first use and cached after that.
        /// </summary>
        private TextMeshPro m_label;
        /// <summary>
        /// Becomes true on the first assignment to AbilityCategory and never goes back to false.
        /// </summary>
        private bool m_abilityCategorySet;
        #endregion

        /// <summary>
        /// If you dont set the category, it uses the Forced Category, otherwise it uses whatever the category is set to
        /// This is basically just a work around so prefabs can set the categories, and the designers dont need to mess with it.
        /// </summary>
        public ProgressionCategoryFlag AbilityCategory
        {
            get
            {
                return m_abilityCategory;
            }
            // Assigning the category also raises an Ability change, which reaches the override
            // below and refreshes the label right away.
            set
            {
                m_abilityCategory = value;
                m_abilityCategorySet = true;
                SignalValueChanged( UICharacterCreationElement.ValueType.Ability );
            }
        }

        #region External Events

        public override void SignalValueChanged( UICharacterCreationElement.ValueType type )
        {
            base.SignalValueChanged( type );

            switch( type )
            {
                // When a skill changes, update how many we can have left
                case UICharacterCreationElement.ValueType.Ability:
                    // Any other value type goes to the base class only and leaves the label as it
                    // is.
                    UpdateCounter();
                    break;
            }
        }

        #endregion

        #region Monobehavior Functions

        protected override void OnyxEnable()
        {                    
            base.OnyxEnable();
            // Refreshes on every enable, so the number is current each time the page is shown
            // again.
            UpdateCounter();
        }

        #endregion

        #region Private Methods

        private void UpdateCounter()
        {
            // The first state that passes the filters ends the loop. If no state passes, the label
            // keeps whatever text it had before.
            foreach( var state in this.m_character.AbilitySelectionStates  )
            {          
                // Flag test against the chosen category. For example, with nothing assigned and
                // ForcedAbilityCategory left at General, only states whose Category has General
                // are considered.
                if( state.Category.Has ( m_abilityCategorySet ? this.AbilityCategory : ForcedAbilityCategory ) )
                {
                    if( this.m_character.IsMulticlassCharacter )
                    {
                        switch( this.m_classOption )
                        {
                        case UICharacterCreationAbilityPopulatorManager.ClassOption.FirstClass:
                            // A state of another class, or a character with no first class, skips
                            // to the next state instead of ending the loop.
                            if( this.m_character.ClassSelections.Length > 0 && 
                                (CharacterClass)this.m_character.ClassSelections[0] == state.CharacterClass )
                            {
                                this.PopulateLabel( state );
                            }
                            else
                            {
                                continue;                                            
                            }
                            break;
                        
                        case UICharacterCreationAbilityPopulatorManager.ClassOption.SecondClass:
                            // Same as the first-class case, but it needs at least two class
                            // selections and matches index 1.
                            if( this.m_character.ClassSelections.Length > 1 && 
                                (CharacterClass)this.m_character.ClassSelections[1] == state.CharacterClass )
                            {
                                this.PopulateLabel( state );
                            }
                            else
                            {
                                continue;                                            
                            }
                            break;
                        
                        default:
                            this.PopulateLabel( state );
                            break;
                        } 

                        break;
                    }
                    else
                    {
                        this.PopulateLabel( state );   
                    }

                    break;
                }             
            }
        }

        private void PopulateLabel( UICharacterCreationManager.AbilitySelectionState selectionState )
        {
            if( this.m_label == null )
            {
                // GetComponent runs only until a label is found; after that the cached reference
                // is reused.
                this.m_label = this.GetComponent<TextMeshPro>();
            }

            // Remaining picks equal granted points minus picks made. For example, 3 points with 1
            // selected ability shows "2". The value is not clamped, so more selections than points
            // would show a negative number.
            this.m_label.text = (selectionState.Points - selectionState.SelectedAbilities.Count).ToString();
        }

        #endregion
    }
}
