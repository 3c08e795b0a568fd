/*
 * While an item holding UIAIDecisionTreeSelectionTypeDropdownData is hovered, the tooltip shows a
 * description looked up in the string table from the data's DescStringTable and DescStringID.
 * Hover end does nothing.
 */
namespace Game.UI
{
    public class UIDropdownAiBehaviorPriorityItem : UIDropdownItem
    {
        void OnHover(bool state)
        {
            if (state && (m_Content is UIAIDecisionTreeSelectionTypeDropdownData))
            {
                UIAIDecisionTreeSelectionTypeDropdownData data = (UIAIDecisionTreeSelectionTypeDropdownData)m_Content;
                UIAiCustomizerManager.Instance.SetScriptTooltip(StringTableManager.GetText(data.DescStringTable, data.DescStringID));
            }
        }
    }
}
