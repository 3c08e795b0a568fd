/*
 * Shows an attribute's glossary entry as a tooltip anchored to a chosen widget. At start it
 * disables the sibling UIIsButton when no parent selector, selected attribute or glossary entry
 * exists, and caches the widget. OnTooltip(true) shows the override attribute's entry when one is
 * set, otherwise the selected attribute's entry; OnTooltip(false) hides the global tooltip.
 */
using Onyx;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	public class UIAttributeGlossaryTooltipTrigger : UIParentSelectorListener<AttributeGameData>
	{
		[SerializeField]
		[Tooltip("The widget to anchor the tooltip to.")]
		private GameObject m_widgetGameObject;
		private IUIWidget m_widget;

		[Tooltip("Use this to manually set the attribute to be displayed, rather than relying on the underlying UIParentSelectorListener behavior on this component.")]
		[SerializeField]
		private AttributeGameDataReference m_attributeOverride = new AttributeGameDataReference();

		protected override void OnyxStart()
		{
			base.OnyxStart();

			// The || chain stops at the first true test, so SelectedObject is never read when
			// ParentSelector is null. The override field is not checked here.
			if (ParentSelector == null || ParentSelector.SelectedObject.IsEmpty() || ParentSelector.SelectedObject.GlossaryEntry.IsEmpty())
			{
				// disable this trigger -- nothing to see here.
				UIIsButton button = GetComponent<UIIsButton>();
				if (button)
				{
					button.enabled = false;
				}
			}

			// allows proper iteration for each attribute
			if (m_widgetGameObject)
			{
				m_widget = m_widgetGameObject.GetComponent<IUIWidget>();
			}
		}

		private void OnTooltip(bool over)
		{
			if (over)
			{
				// Casting to Component uses Unity's null test, so a destroyed widget counts as
				// missing and is looked up again among the children of m_widgetGameObject.
				if (m_widget == null || m_widget as Component == null)
				{
					m_widget = m_widgetGameObject.GetComponentInChildren<IUIWidget>();
				}
				// The override takes priority over the parent selection whenever it is set.
				if (!m_attributeOverride.IsEmpty())
				{
					UIAbilityTooltip.GlobalShow(m_widget, new IAbilityTooltipContent[] { m_attributeOverride.GlossaryEntry });
				}
				else if (!ParentSelector.SelectedObject.GlossaryEntry.IsEmpty())
				{
					UIAbilityTooltip.GlobalShow(m_widget, new IAbilityTooltipContent[] { ParentSelector.SelectedObject.GlossaryEntry });
				}
			}
			else
			{
				UIBaseTooltip.GlobalHide();
			}
		}
	}
}
