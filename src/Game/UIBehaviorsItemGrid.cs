using UnityEngine;
using System.Collections.Generic;
using Game.UI;
using Game.GameData;
using Game;

namespace Game
{
/// <summary>
/// Used to populate a grid in the behavior window with all the custom AI behaviors
/// available for the current class filter. Also has a method by which users can add new behaviors as well.
/// </summary>
public class UIBehaviorsItemGrid : UIPopulator
{
    private List<CustomAIBehavior> m_behaviors;

    public UIMultiSpriteImageButton AddButton;

    public UIBehaviorsItemGrid()
    {
    }

    protected override void OnyxStart()
    {
        base.OnyxStart();
        AddButton.onClick += OnAddButtonClicked;
    }

    /// <summary>
    /// Sets the behaviors present in this grid
    /// </summary>
    /// <param name="behaviors">The behaviors to display.</param>
    /// <param name="classFilter">the character class to filter the behaviors by.</param>
    /// <param name="classFilter2">the second character class to filter the behaviors by.</param>
    public void SetBehaviors(List<CustomAIBehavior> behaviors, CharacterClass classFilter, CharacterClass classFilter2)
    {
        // Populate the grid for the specified class
        m_behaviors = behaviors;
        // Populate clears the clones before the matching behaviors are added again.
        Populate();
        CustomAIBehavior firstBehavior = null;
        for (int i = 0; i < behaviors.Count; i++)
        {
            // A behavior is listed when it supports either class, so hybrid characters also see
            // the behaviors of their second class.
            if (behaviors[i].SupportedClasses.Contains(classFilter) || behaviors[i].SupportedClasses.Contains(classFilter2))
            {
                UIBehaviorGridItem gridItem = ActivateClone<UIBehaviorGridItem>();
                gridItem.SetBehavior(behaviors[i]);

                // Just show the first behavior in the list
                if (firstBehavior == null)
                {
                    firstBehavior = behaviors[i];
                }
            }
        }

        // Always selects the first match, or null when nothing matches, so any earlier selection
        // is replaced.
        UIAIBehaviorEditor.Instance.SetCurrentBehavior(firstBehavior);
    }

    /// <summary>
    /// Called when the add button is clicked and we need to create a new custom ai behavior from scratch
    /// </summary>
    /// <param name="go">The game object that was clicked</param>
    public void OnAddButtonClicked(GameObject go)
    {
        // Make a new behavior
        CustomAIBehavior newBehavior = new CustomAIBehavior();
        // Init is expected to create at least one conditional action set holding one action set,
        // since index 0 of each is used below.
        newBehavior.Init();

        // Set the class for the behavior to be the class the behaviors are supposed to be for
        // Make sure to make a unique name too
        if (UIAIBehaviorEditor.Instance.CurrentCharacterReference)
        {
            // Get the class from the character
            foreach (CharacterClass charClass in UIAIBehaviorEditor.Instance.CurrentCharacterReference.GetClassesByLevelDescending())
            {
                // None entries are skipped so the behavior only lists real classes.
                if (charClass != CharacterClass.None)
                {
                    newBehavior.SupportedClasses.Add(charClass);
                }
            }

            // The default name is built from the character's class title, and only when a
            // character reference exists.
            newBehavior.GenerateDefaultName(GuiStringTable.GetText(IHasCharacterClassesUtility.GetClassTitleStringID(UIAIBehaviorEditor.Instance.CurrentCharacterReference)));
        }

        // Add the behavior to the list of valid behaviors they have and set a default ability
        // Set their base ability to their first ability
        m_behaviors.Add(newBehavior);
        // Needs at least one valid ability from the reference character; an empty list throws
        // here.
        newBehavior.ConditionalActionSets[0].ActionSets[0].SetAbility(UIAIBehaviorEditor.Instance.ValidAbilitiesToSelectFromReferenceCharacter[0]);
        {
            // A clone is added and selected without a full rebuild, so it shows even if the
            // behavior has no classes, as when no character is set.
            UIBehaviorGridItem gridItem = ActivateClone<UIBehaviorGridItem>();
            gridItem.SetBehavior(newBehavior);
            UIAIBehaviorEditor.Instance.SetCurrentBehavior(newBehavior);
        }
        
    }

    /// <summary>
    /// Set which behavior is the active behavior in the grid
    /// </summary>
    /// <param name="behavior">The behavior that is currently active</param>
    public void SetActiveBehavior(CustomAIBehavior behavior)
    {
        for (int i = 0; i < this.ActiveChildCount; ++i)
        {
            UIBehaviorGridItem gridItem = GetClone(i).GetComponent<UIBehaviorGridItem>();
            // Compares by reference; only the matching item is toggled on.
            gridItem.Button.SetToggleState(gridItem.Behavior == behavior);
        }
    }
}
}
