/*
 * Rebuilds the behavior picker grid each time it is enabled, with one item for each behavior valid
 * for the picker window's SourceCharacter. The window's Show must therefore set SourceCharacter
 * before this grid becomes active.
 */
namespace Game.UI
{
    public class UIBehaviorPickerItemGrid : UIPopulator
    {
        CustomAIBehavior[] m_behaviors;

        protected override void OnyxEnable()
        {
            base.OnyxEnable();

            m_behaviors = CustomAIBehaviorManager.GetValidBehaviorsForCharacter(UIBehaviorPickerWindow.Instance.SourceCharacter);
            

            Populate(0);

            // Clones are activated and filled in the order of the returned array, one for each
            // behavior.
            for (int i = 0; i < m_behaviors.Length; ++i)
            {
                UIBehaviorPickerGridItem gridItem = ActivateClone<UIBehaviorPickerGridItem>();
                gridItem.SetBehavior(m_behaviors[i]);
            }
        }
    }
}
