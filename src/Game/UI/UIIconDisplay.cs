/*
 * A tooltip trigger whose Load caches the required UISprite on first use, sets the tooltip content
 * and copies the content's sprite icon onto the sprite.
 */
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
    [RequireComponent(typeof(UISprite))]
    public class UIIconDisplay : UITooltipContentTrigger
    {
        UISprite m_sprite;

        public void Load(IIcon content)
        {
            if (m_sprite == null)
            {
                m_sprite = GetComponent<UISprite>();
            }
            SetTooltipContent(content);
            content.GetSpriteIcon().CopyDataToSprite(m_sprite);
        }
    }
}
