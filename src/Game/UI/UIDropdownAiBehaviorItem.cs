/*
 * While an item whose content is UICharacterBehaviorSelectDropdownData is hovered, its Desc text
 * is shown in the AI customizer's script tooltip. Hover end and other content types do nothing.
 */
namespace Game.UI
{
    public class UIDropdownAiBehaviorItem : UIDropdownItem
    {
        void OnHover(bool state)
        {
            if (state && (m_Content is UICharacterBehaviorSelectDropdownData))
            {
                UICharacterBehaviorSelectDropdownData data = (UICharacterBehaviorSelectDropdownData)m_Content;
                UIAiCustomizerManager.Instance.SetScriptTooltip(data.Desc);
            }
        }
    }
}
