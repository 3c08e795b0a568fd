/*
 * While an item holding an AIDecisionTreeDropdownItem is hovered, the AI customizer's script
 * tooltip shows that tree's description, or the none description for the empty option.
 */
namespace Game.UI
{
    public class UIDropdownAiScriptItem : UIDropdownItem
    {
        void OnHover(bool state)
        {
            if (state && (m_Content is UICharacterAiScriptDropdown.AIDecisionTreeDropdownItem))
            {
                UICharacterAiScriptDropdown.AIDecisionTreeDropdownItem data = (UICharacterAiScriptDropdown.AIDecisionTreeDropdownItem)m_Content;
                // A non-null tree can still show the none description, because
                // GetDisplayDescription falls back to it when the tree has no matching component.
                if (data.DecisionTree != null)
                {
                    UIAiCustomizerManager.Instance.SetScriptTooltip(data.GetDisplayDescription());
                }
                else
                {
                    UIAiCustomizerManager.Instance.SetScriptTooltip(GuiStringTable.GetText(GuiStringTable.Strings.CharacterSheetLabelNoneDesc));
                }
            }
        }
    }
}
