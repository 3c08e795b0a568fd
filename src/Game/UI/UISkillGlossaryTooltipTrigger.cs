/*
 * Shows the selected skill's glossary entry as a tooltip on hover and hides it on leave. At start
 * it disables the sibling button when the entry is empty.
 */
using Onyx;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	public class UISkillGlossaryTooltipTrigger : UIParentSelectorListener<SkillGameData>
	{
		[SerializeField]
		[Tooltip("The widget to anchor the tooltip to.")]
		private GameObject m_widgetGameObject;
		private IUIWidget m_widget;

		protected override void OnyxStart()
		{
			base.OnyxStart();

			// The parent selector and its selection are read without a null check, so both must
			// exist by Start.
			if (ParentSelector.SelectedObject.GlossaryEntry.IsEmpty())
			{
				// disable this trigger -- nothing to see here.
				UIIsButton button = GetComponent<UIIsButton>();
				if (button)
				{
					button.enabled = false;
				}
			}
		}

		private void OnTooltip(bool over)
		{
			if (over)
			{
				// A destroyed widget fails Unity's null test and is looked up again among the
				// anchor object's children.
				if (m_widget == null || m_widget as Component == null)
				{
					m_widget = m_widgetGameObject.GetComponentInChildren<IUIWidget>();
				}
				if (!ParentSelector.SelectedObject.GlossaryEntry.IsEmpty())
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
