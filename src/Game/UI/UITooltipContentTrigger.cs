using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Shows a tooltip for the content given to it while the cursor is over its object: the shared
	/// ability tooltip for content that has tooltip text, the short text tooltip with the name of
	/// anything else that has a name. Null content shows nothing.
	/// </summary>
	public class UITooltipContentTrigger : MonoBehaviour
	{
		[Tooltip("The character whose view of the content is shown; none when unset.")]
		public GameObject Owner;

		public object Tooltippable { get; private set; }

		private UIWidget m_widget;

		protected UIWidget Widget
		{
			get
			{
				if (m_widget == null)
				{
					m_widget = GetComponent<UIWidget>();
				}
				return m_widget;
			}
		}

		public void SetTooltipContent(object content)
		{
			Tooltippable = content;
		}

		// NGUI event: the cursor rests on the object or leaves it.
		protected virtual void OnTooltip(bool over)
		{
			if (!enabled)
			{
				return;
			}
			if (!over || Tooltippable == null)
			{
				UIBaseTooltip.GlobalHide();
				return;
			}
			IAbilityTooltipContent content = Tooltippable as IAbilityTooltipContent;
			if (content != null)
			{
				if (Widget != null)
				{
					UIAbilityTooltip.GlobalShow(Widget, Owner, content);
				}
				else
				{
					UIAbilityTooltip.GlobalShow(gameObject, new IAbilityTooltipContent[] { content });
				}
				return;
			}
			IDisplayName displayName = Tooltippable as IDisplayName;
			if (displayName != null)
			{
				UIActionBarTooltip.GlobalShow(Widget, displayName.GetName(Gender.Neuter));
			}
		}
	}
}
