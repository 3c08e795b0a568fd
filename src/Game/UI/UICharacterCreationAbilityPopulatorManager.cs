/*
 * Fills a set of ability-list sub-populators on a character creation screen with ability lines for
 * one character class, and sets the window title from that class. The class comes from a forced
 * class reference if one is set, otherwise from the character's first or second class selection as
 * picked by the class option. It is resolved lazily in the CharacterClass getter, and again
 * whenever a class or subclass change is signalled. Assigning a different class pushes it to every
 * sub-populator, rebuilds the lines and updates the title. Each rebuild clears a populator's
 * clones, adds one line per matching ability, and hides the populator if it ends up with no active
 * children.
 */
using System;

using UnityEngine;

using Onyx;

using Game.GameData;
using TMPro;

namespace Game.UI
{
  public class UICharacterCreationAbilityPopulatorManager : UICharacterCreationElement
  {
    /// <summary>
    /// When this reference is not empty, it overrides the class option in RefreshClass.
    /// </summary>
    [SerializeField] private CharacterClassGameDataReference m_forcedCharacterClass;
    [Header( "Sub-populators" )]
    [SerializeField] private UICharacterCreationAbilityPopulator[] m_unlockPopulators;
    [Header( "Class Window Title" )]
    [SerializeField] private TextMeshPro m_windowTitle;
    /// <summary>
    /// Choose which class's ability unlocks are displayed; the first or second class.
    /// </summary>
    public enum ClassOption
    {
      None,
      FirstClass,
      SecondClass
    }
    [Tooltip( "Displays abilities that the player has selected, rather than the ones they could potentially select." )]
    [SerializeField] [Header( "Options" )] private bool m_selectedAbilitiesOnly = false;
    /// <summary>
    /// Chooses which of the character's class selections RefreshClass reads; with None and no
    /// forced class, RefreshClass leaves the class unchanged. In selected-only mode, None also
    /// turns off the class filter, so lines from every class are shown.
    /// </summary>
    [SerializeField] private ClassOption m_classOption;
    /// <summary>
    /// Only the requirements and visibility checks in ValidateAbility depend on this flag; the
    /// populator's own filter flags still apply when it is off.
    /// </summary>
    [Tooltip( "Ensures that only abilities that the player can actually select at this time are displayed." )]
    [SerializeField] private bool m_validateAbilities = true;

    /// <summary>
    /// Starts as the Empty instance rather than null, so the setter can call Equals on it without a
    /// null check.
    /// </summary>
    private CharacterClassGameData m_characterClass = CharacterClassGameData.Empty;
    
    /// <summary>
    /// Character class of which abilities are meant to be populated and displayed.
    /// </summary>
    public CharacterClassGameData CharacterClass
    {
      get
      {
        // An empty class triggers RefreshClass, which assigns through the setter; if nothing
        // resolves, Empty is returned and the next read tries again.
        if ( DataObject.IsNullOrEmpty( m_characterClass ) )
          RefreshClass();

        return m_characterClass;
      }

      set
      {
        // Null is turned into Empty, so the field never holds null.
        if ( value == null )
          value = CharacterClassGameData.Empty;

        // Assigning the same class does nothing, so repeated RefreshClass calls neither rebuild
        // the lines nor reset the title.
        if ( !m_characterClass.Equals( value ) )
        {
          m_characterClass = value;
          Repopulate();

          for ( int i = 0; i < m_unlockPopulators.Length; i++ )
          {
            m_unlockPopulators[i].CharacterClass = m_characterClass;
          }

          // The title changes only when a title object is assigned and the class is not empty; a
          // class type with no case below keeps the previous title.
          if ( m_windowTitle && !DataObject.IsNullOrEmpty( m_characterClass ) )
          {
            switch ( m_characterClass.Type )
            {
              case Game.GameData.CharacterClass.Barbarian:
                SetWindowTitle( 1669 );
                break;
              case Game.GameData.CharacterClass.Chanter:
                SetWindowTitle( 3587 );
                break;
              case Game.GameData.CharacterClass.Cipher:
                SetWindowTitle( 3588 );
                break;
              case Game.GameData.CharacterClass.Druid:
                SetWindowTitle( 3589 );
                break;
              case Game.GameData.CharacterClass.Fighter:
                SetWindowTitle( 1666 );
                break;
              case Game.GameData.CharacterClass.Monk:
                SetWindowTitle( 1670 );
                break;
              case Game.GameData.CharacterClass.Paladin:
                SetWindowTitle( 1697 );
                break;
              case Game.GameData.CharacterClass.Priest:
                SetWindowTitle( 3590 );
                break;
              case Game.GameData.CharacterClass.Ranger:
                SetWindowTitle( 1698 );
                break;
              case Game.GameData.CharacterClass.Rogue:
                SetWindowTitle( 1668 );
                break;
              case Game.GameData.CharacterClass.Wizard:
                SetWindowTitle( 3591 );
                break;
              default:
                break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Looked up again on each access through the CharacterClass getter, so reading it can first
    /// resolve the class via RefreshClass; a null class falls back to the None type.
    /// </summary>
    private ClassProgressionTableGameData m_progressionTable => ProgressionTableManager.GetClassProgressionTable( CharacterClass == null ? Game.GameData.CharacterClass.None : CharacterClass.Type );

    /// <summary>
    /// Repopulates the sub-populators with the correct abilities.
    /// </summary>
    private void Repopulate()
    {
      // Populate with any proper abilities.
      for ( int i = 0; i < m_unlockPopulators.Length; i++ )
      {
        UICharacterCreationAbilityPopulator populator = m_unlockPopulators[i];

        // The populator's category flag decides which selection states or unlocks belong to it.
        ProgressionCategoryFlag flag = populator.ProgressionCategory;
        
        // Clear clones and reset.
        populator.ClearClones();

        // Select only ones the player has chosen for themself.
        if ( m_selectedAbilitiesOnly )
        {
          // Get character class type based on the class option.
          CharacterClass classType = Game.GameData.CharacterClass.None;

          // classType stays None when the option is None, but that case skips the IsClassAbility
          // check anyway, so the class filter applies only for FirstClass or SecondClass.
          if ( m_classOption != ClassOption.None )
            classType = m_characterClass.Type;

          // Auto grants first
          if ( populator.AutoGrantsOnly )
          {
            // Auto-grant populators read the character's auto-granted list and do not test the
            // category flag.
            for ( int j = 0; j < m_character.AutoGrantedAbilities.Count; j++ )
            {
              // Check class option
              if ( m_classOption == ClassOption.None || m_character.AutoGrantedAbilities[j].IsClassAbility( classType ) )
              {
                // Create only those that are to be shown.
                if ( !m_character.AutoGrantedAbilities[j].HideFromUI() )
                {
                  var line = populator.ActivateClone<UICharacterCreationAbilityLine>();
                  line.SelectedObject = m_character.AutoGrantedAbilities[j];
                }
              }
            }
          }
          // Player selected next
          else
          {
            for ( int j = 0; j < m_character.AbilitySelectionStates.Count; j++ )
            {
              UICharacterCreationManager.AbilitySelectionState state = m_character.AbilitySelectionStates[j];

              // Each selected ability in a matching state gets one line, so an ability selected in
              // two matching states appears twice.
              if ( state.Category.Has( flag ) )
              {
                for ( int k = 0; k < state.SelectedAbilities.Count; k++ )
                {
                  // Check class option
                  if ( m_classOption == ClassOption.None || state.SelectedAbilities[k].IsClassAbility( classType ) )
                  {
                    // Add the required entry.
                    var line = populator.ActivateClone<UICharacterCreationAbilityLine>();
                    line.SelectedObject = state.SelectedAbilities[k];
                  }
                }
              }
            } 
          }
        }
        // Select all abilities that the player could select.
        else
        {
          // Unlocks come from the current class's progression table, which is looked up again on
          // each access inside this loop.
          for ( int j = 0; j < m_progressionTable.AbilityUnlocks.Length; j++ )
          {
            UnlockableAbility ability = m_progressionTable.AbilityUnlocks[j];

            // Check categories.
            if ( ability.Category.Has( flag ) )
            {
              // Validate the ability about to be added, if designated.
              if ( ValidateAbility( ability, populator ) )
              {
                // Add the required entry.
                var line = populator.ActivateClone<UICharacterCreationAbilityLine>();
                line.SelectedObject = ability;
              }
            }
          }
        }

        // Disable if there are no abilities to display.
        populator.gameObject.SetActive( populator.ActiveChildCount > 0 );
      }
    }

    /// <summary>
    /// Retrieves our class from the forced class, if set, or else from the character's selections by its own option.
    /// </summary>
    private void RefreshClass()
    {
      // A forced class wins regardless of the class option.
      if ( !m_forcedCharacterClass.IsEmpty() )
        CharacterClass = m_forcedCharacterClass.Data;
      else
      {
        // There is no case for None, so the current class is kept as it is.
        switch ( m_classOption )
        {
          case ClassOption.FirstClass:
            // A character with a single class selection gets that class here; for SecondClass the
            // same character gets Empty, because the multiclass check or the length check fails.
            if ( m_character.ClassSelections.Length > 0 && m_character.ClassSelections[0] != null )
              CharacterClass = m_character.ClassSelections[0];
            else
              CharacterClass = CharacterClassGameData.Empty;
            break;
          case ClassOption.SecondClass:
            if ( m_character.IsMulticlassCharacter && m_character.ClassSelections.Length > 1 && m_character.ClassSelections[1] != null )
              CharacterClass = m_character.ClassSelections[1];
            else
              CharacterClass = CharacterClassGameData.Empty;
            break;
        }
      }
    }

    /// <summary>
    /// Validates a given ability to ensure the player is allowed to select it.
    /// </summary>
    private bool ValidateAbility( UnlockableAbility ability, UICharacterCreationAbilityPopulator populator )
    {
      // Validate first.
      if ( m_validateAbilities && !ability.RequirementsMet( m_character.CoreData ) )
        return false;

      // Visibility rejects an ability only when validation is on, the conditional evaluates false
      // and the populator does not ignore visibility.
      if ( m_validateAbilities && !ScriptManager.EvaluateExpression( ability.Prerequisites.VisibilityConditional ) && !populator.IgnoreVisibility )
        return false;

      // Hide auto-grants.
      if ( populator.ExcludeAutoGrants && ability.UnlockStyle == AbilityUnlockStyle.AutoGranted )
        return false;

      // Show only auto-grants.
      if ( populator.AutoGrantsOnly && ability.UnlockStyle != AbilityUnlockStyle.AutoGranted )
        return false;

      // These checks apply whether validation is on or off; if a populator sets both
      // ExcludeSubclassAbilities and SubclassAbilitiesOnly, no ability passes.
      if ( populator.ExcludeSubclassAbilities && ability.IsSubclassAbility )
        return false;

      if ( populator.SubclassAbilitiesOnly && !ability.IsSubclassAbility )
        return false;

      // Only abilities whose added ability is a GenericAbilityGameData can be dropped as passive;
      // other types pass this check.
      if ( populator.ExcludePassives && ability.AddAbility as GenericAbilityGameData != null && ( ability.AddAbility as GenericAbilityGameData ).IsPassive )
        return false;

      return true;
    }

    /// <summary>
    /// Sets the title of the current window (matches the class, in many ways.)
    /// </summary>
    private void SetWindowTitle( int stringID )
    {
      // The same string ID goes both to the owner's controller title and to the label on this
      // element's title object.
      Owner.ControllerTitle.StringID = stringID;

      // The label on the title object is fetched or added, then refreshed so that the new string
      // ID is displayed.
      DatabaseStringLabel databaseLabel = ResourceManager.GetOrAddComponent<DatabaseStringLabel>( m_windowTitle.gameObject );
      if ( databaseLabel )
      {
        databaseLabel.DatabaseString.StringID = stringID;
        databaseLabel.RefreshText();
      }
    }

    protected override void OnyxEnable()
    {
      base.OnyxEnable();

      // Hide unlock populators as needed.
      for ( int i = 0; i < m_unlockPopulators.Length; i++ )
      {
        // Sets visibility from the child count left over from the last build; Repopulate then sets
        // each populator's active state again after rebuilding.
        m_unlockPopulators[i].gameObject.SetActive( m_unlockPopulators[i].ActiveChildCount > 0 );
      }

      Repopulate();
    }

    public override void SignalValueChanged( ValueType type )
    {
      base.SignalValueChanged( type );

      // Only class and subclass changes resolve the class again and rebuild the lines; other value
      // types go to the base only.
      if ( type == ValueType.Class || type == ValueType.Subclass )
      {
        RefreshClass();
        Repopulate();
      }
    }

  }
}
