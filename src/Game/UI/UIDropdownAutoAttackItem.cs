/*
 * While an item holding UICharacterAutoAttackDropdownData is hovered, the script tooltip shows the
 * description of that data's auto attack setting. Hover end does nothing.
 */
namespace Game.UI
{
    public class UIDropdownAutoAttackItem : UIDropdownItem
    {
        void OnHover(bool state)
        {
            if (state && (m_Content is UICharacterAutoAttackDropdownData))
            {
                UICharacterAutoAttackDropdownData data = (UICharacterAutoAttackDropdownData)m_Content;
                UIAiCustomizerManager.Instance.SetScriptTooltip(GuiStringTable.GetAutoAttackTypeDesc(data.Setting));
            }
        }
    }
}
