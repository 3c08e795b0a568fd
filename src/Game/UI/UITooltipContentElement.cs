using Game.GameData;
using TMPro;
using UnityEngine;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// Component which sets the variables in a default ability tooltip from another component which can supply an IAbilityTooltipContent.
	/// </summary>
	public class UITooltipContentElement : OnyxBehavior
	{
		[SerializeField]
		private TextMeshPro				m_nameLabel;

		[SerializeField]
		private UISprite				m_iconSprite;

		[SerializeField]
		private UITooltipContentTrigger m_tooltipTrigger;

		/// <summary>
		/// Each target is optional, and unassigned ones are skipped. When an icon sprite is
		/// assigned, content must also implement IIcon or the cast throws.
		/// </summary>
		public void Load(IAbilityTooltipContent content)
		{
			if(m_nameLabel)
				m_nameLabel.text = IDisplayNameUtilities.GetName(content);

			if(m_iconSprite) {
				InGameHUD.SetWidgetIcon(null, m_iconSprite, (IIcon)content);
			}

			if(m_tooltipTrigger) {
				m_tooltipTrigger.SetTooltipContent(content);
			}
		}
	}
}
