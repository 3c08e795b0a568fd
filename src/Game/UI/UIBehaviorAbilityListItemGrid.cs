using Game;
using UnityEngine;
using System.Collections.Generic;
using Game.GameData;

namespace Game.UI
{
	/// <summary>
    /// The grid used to show the list of abilities that can be selected by users when editing custom behaviors
    /// </summary>
    public class UIBehaviorAbilityListItemGrid : UIPopulator
    {
        // The list of generic abilities that should be displayed on this window
        List<GenericAbilityGameData> m_genericAbilities = new List<GenericAbilityGameData>();

        public UIBehaviorAbilityListItemGrid()
        {
        }

        /// <summary>
        /// Specifies the list of abilities to display in this window
        /// </summary>
        /// <param name="abilities">The abilities that should be displayed on this window</param>
        public void SetAbilitiesToUse(List<GenericAbilityGameData> abilities)
        {
            // Holds the passed list itself, so it is the editor's live list, which changes when
            // the character changes.
            m_genericAbilities = abilities;
            // Populate clears the old buttons before one is made for each ability.
            Populate();

           // Now assign these buttons to the show the correct choice options
           for (int i = 0; i < m_genericAbilities.Count; i++)
            {
                UIBehaviorAbilityListGridItem gridItem = ActivateClone<UIBehaviorAbilityListGridItem>();
                gridItem.SetAbility(m_genericAbilities[i]);
            }
        }
    }   
}
