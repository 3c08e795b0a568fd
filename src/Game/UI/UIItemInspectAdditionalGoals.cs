using Game.GameData;
using Game.Goals;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class UIItemInspectAdditionalGoalItem : MonoBehaviour
    {
        public TextMeshPro GoalLabel;
    }

    /// <summary>
    /// Populates item inspect goal stuff.
    /// </summary>
    public class UIItemInspectAdditionalGoals : UIPopulator
    {
        /// <summary>
        /// Populates the additional goals on the given soulbinds
        /// </summary>
        public void PopulateAdditionalGoals(Soulbind soulbind)
        {
            // Clears earlier entries first, so the early return leaves the list empty.
            Populate(0);

            int actions = soulbind.GetUnlockActionCount();
            // There is nothing extra to list with at most one action, or while the soulbind is
            // unbound.
            if (actions <= 1 || !soulbind.IsBound)
            {
                return;
            }

            // Skip the first entry, that's already been displayed elsewhere.
            for (int i = 1; i < actions; i++)
            {
                // The index is the unlock action index, so with 3 actions this makes entries for 1
                // and 2.
                var newObject = ActivateClone();
                UIItemInspectAdditionalGoalItem goalItem = newObject.GetComponentInChildren<UIItemInspectAdditionalGoalItem>();
                if (goalItem)
                {
                    goalItem.GoalLabel.text = soulbind.GetNextRequirementString(i) + " " + soulbind.GetProgressString(i);
                }
            }
        }
    }
}
