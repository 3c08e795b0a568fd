using UnityEngine;
using System.Collections.Generic;
using Game.UI;
using Game.GameData;

namespace Game
{
/// <summary>
/// Used to populate a grid in the behavior window with all the various conditional action sets a behavior
/// will go through on deciding what to do. Also has a method by which users can add new Conditional ActionSets as well
/// </summary>
public class UIBehaviorConditionalActionSetItemGrid : UIPopulator
{
    private CustomAIBehavior m_parentBehavior;
    private List<AIConditionalActionSet> m_conditionalActionSets;

    public UIMultiSpriteImageButton AddButton;

    public UIBehaviorConditionalActionSetItemGrid()
    {
    }

    protected override void OnyxStart()
    {
        base.OnyxStart();
        AddButton.onClick += OnAddButtonClicked;
    }

    /// <summary>
    /// Refreshes this instance.
    /// </summary>
    private void Refresh()
    {
        SetConditionalActionSets(m_parentBehavior, m_conditionalActionSets);
    }

    /// <summary>
    /// Sets the ConditionalActionSets present in this grid
    /// </summary>
    /// <param name="parentBehavior">The parent custom ai behavior these conditional action sets come from.</param>
    /// <param name="conditionalActionSets">The conditional action sets to display.</param>
    public void SetConditionalActionSets(CustomAIBehavior parentBehavior, List<AIConditionalActionSet> conditionalActionSets)
    {
        m_parentBehavior = parentBehavior;
        m_conditionalActionSets = conditionalActionSets;

        Populate();
        // A null list gives an empty grid, which is what the editor uses for a null behavior.
        for (int i=0; conditionalActionSets != null && i < conditionalActionSets.Count; i++)
        {
            UIBehaviorConditionalActionSetGridItem itemGridItem = this.ActivateClone<UIBehaviorConditionalActionSetGridItem>();
            itemGridItem.SetConditionalActionSet(this, conditionalActionSets[i]);

            // Needs a current behavior; this is only reached when the list is not null, which
            // means a behavior was passed.
            if (UIAIBehaviorEditor.Instance.GetCurrentBehavior().CanEdit)
            {
                // disable buttons if there's only one action set that will be duplicated
                itemGridItem.SetNonDuplicateEditButtonsEnabled(conditionalActionSets.Count > 1);
            }
        }

        // make them visible or not if necessary depending on if the behavior can be edited
        CustomAIBehavior currentBehavior = UIAIBehaviorEditor.Instance.GetCurrentBehavior();
        AddButton.gameObject.SetActive(currentBehavior != null && currentBehavior.CanEdit);
    }

    /// <summary>
    /// Called when the add button is clicked and we need to create a new ConditionalActionSet from scratch
    /// </summary>
    /// <param name="go">The game object that was clicked</param>
    public void OnAddButtonClicked(GameObject go)
    {
        // Make a new conditional action set based off the one the parent set
        AIConditionalActionSet newConditionalSet = new AIConditionalActionSet();
        // Init is expected to give the set at least one action set, because index 0 is used next.
        newConditionalSet.Init(m_parentBehavior);

        // Set a default ability
        newConditionalSet.ActionSets[0].SetAbility(UIAIBehaviorEditor.Instance.ValidAbilitiesToSelectFromReferenceCharacter[0]);

        // Add the ConditionalActionSet to the custom ai behavior
        m_conditionalActionSets.Add(newConditionalSet);

        // This clone is discarded right away by Refresh, which rebuilds every item so the button
        // states fit the new count.
        UIBehaviorConditionalActionSetGridItem itemGridItem = this.ActivateClone<UIBehaviorConditionalActionSetGridItem>();
        itemGridItem.SetConditionalActionSet(this, newConditionalSet);

        // Refresh UIBehaviorActionSetGridItem to allow duplications/deletions
        Refresh();
    }

    /// <summary>
    /// Removes the conditional action set from the list
    /// </summary>
    /// <param name="conditionalActionSet">the conditional actions set to remove.</param>
    public void RemoveConditionalActionSet(AIConditionalActionSet conditionalActionSet)
    {
        // The last remaining set is never removed, so a behavior always keeps at least one.
        if (m_conditionalActionSets.Count > 1)
        {
            m_conditionalActionSets.Remove(conditionalActionSet);
        }
        // Refresh UIBehaviorActionSetGridItem to allow duplications/deletions
        Refresh();
    }

    /// <summary>
    /// Moves the conditional action set up one slot in priority to make it more likely to be used.
    /// </summary>
    /// <param name="conditionalActionSet">the conditional action set to move.</param>
    public void MoveConditionalActionSetUp(AIConditionalActionSet conditionalActionSet)
    {
        // Removing and reinserting one slot lower clamps at 0, so moving the top set up leaves it
        // in place.
        int order = m_conditionalActionSets.IndexOf(conditionalActionSet);
        m_conditionalActionSets.Remove(conditionalActionSet);
        m_conditionalActionSets.Insert(Mathf.Max(0, order - 1), conditionalActionSet);
        // Refresh UIBehaviorActionSetGridItem to allow duplications/deletions
        Refresh();
    }

    /// <summary>
    /// Moves the conditional action set down one slot in priority to make it less likely to be used.
    /// </summary>
    /// <param name="conditionalActionSet">the conditional action set to move.</param>
    public void MoveConditionalActionSetDown(AIConditionalActionSet conditionalActionSet)
    {
        int order = m_conditionalActionSets.IndexOf(conditionalActionSet);
        m_conditionalActionSets.Remove(conditionalActionSet);
        // The clamp uses the count after removal, so moving the last set down puts it back at the
        // end. For example, with 3 sets the last is index 2, and after removal the count is 2, so
        // it goes back to 2.
        m_conditionalActionSets.Insert(Mathf.Min(m_conditionalActionSets.Count, order + 1), conditionalActionSet);
        // Refresh UIBehaviorActionSetGridItem to allow duplications/deletions
        Refresh();
    }

    /// <summary>
    /// Duplicates the conditional action set down.
    /// </summary>
    /// <param name="conditionalActionSet">The conditional action set.</param>
    public void DuplicateConditionalActionSetDown(AIConditionalActionSet conditionalActionSet)
    {
        // Make a new conditional action set based off the one the parent set
        AIConditionalActionSet newConditionalSet = conditionalActionSet.Duplicate(m_parentBehavior);

        // Add the ConditionalActionSet to the custom ai behavior
        m_conditionalActionSets.Add(newConditionalSet);

        UIBehaviorConditionalActionSetGridItem itemGridItem = this.ActivateClone<UIBehaviorConditionalActionSetGridItem>();
        itemGridItem.SetConditionalActionSet(this, newConditionalSet);

        // Refresh UIBehaviorConditionalActionSetGridItem to allow duplications/deletions
        Refresh();
    }
}
}
