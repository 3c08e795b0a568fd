/*
 * Shows the selected topic's circular icon in a sprite and hides the sprite through alpha when
 * there is no topic or no icon.
 */
using System.IO;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	public class UITopicGameDataIconGetter : UIParentSelectorListener<TopicGameData>
	{
		private UISprite m_sprite;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_sprite = GetComponent<UISprite>();
		}

		protected override void NotifySelectionChanged(TopicGameData selection)
		{
			base.NotifySelectionChanged(selection);

			// Hiding uses alpha 0 rather than disabling, and the old sprite name is kept.
			if (selection != null && !string.IsNullOrEmpty(selection.CircularIcon))
			{
				m_sprite.spriteName = Path.GetFileNameWithoutExtension(selection.CircularIcon);
				m_sprite.alpha = 1;
			}
			else
			{
				m_sprite.alpha = 0;
			}
		}
	}
}
