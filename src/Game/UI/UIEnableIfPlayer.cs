/*
 * Turns on one of two GameObjects and turns off the other, depending on whether the selected
 * character has a Player component.
 */
namespace Game.UI
{
    using Onyx;
    using UnityEngine;

    [ClassTooltip("Switches GameObjects on or off based on whether the player " +
        "is the parent selection.")]
    public class UIEnableIfPlayer : UIParentSelectorListener<CharacterStats>
    {
        [SerializeField]
        private GameObject m_playerContent;

        [SerializeField]
        private GameObject m_nonPlayerContent;

        protected override void NotifySelectionChanged(CharacterStats selection)
        {
            base.NotifySelectionChanged(selection);

            // The component reference converts to true only when a Player component was found.
            bool condition = ComponentUtils.GetComponent<Player>(selection);

            // Either object may be left unassigned; that side is then skipped.
            if (this.m_playerContent)
            {
                this.m_playerContent.SetActive(condition);
            }

            if (this.m_nonPlayerContent)
            {
                this.m_nonPlayerContent.SetActive(!condition);
            }
        }
    }
}
