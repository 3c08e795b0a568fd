/*
 * Sets the attached sprite to the selected faction's round or square icon, chosen by Style, and
 * clears it when the selection is null.
 */
using System.IO;

using Game;
using UnityEngine;

using Onyx;
using GameData=Game.GameData;

namespace Game.UI
{
  [ClassTooltip("Populates the attached sprite with the icon for the selected faction.")]
  [RequireComponent(typeof(UISprite))]
  public class UIFactionIconGetter : UIParentSelectorListener<GameData.FactionGameData>
  {
    public enum IconStyle
    {
      Square,
      Round
    }

    private UISprite m_sprite;

    /// <summary>
    /// Chooses which icon field feeds the sprite, and defaults to the round icon.
    /// </summary>
    public IconStyle Style = IconStyle.Round;
    
    protected override void NotifySelectionChanged(GameData.FactionGameData selection)
    {      
      base.NotifySelectionChanged(selection);
      if (m_sprite == null)
      {
        m_sprite = this.GetComponent<UISprite>();
      }

      if (selection == null)
      {
        // An empty sprite name clears the icon instead of keeping the last faction's.
        m_sprite.spriteName = string.Empty;
      }
      else
      {
        switch (Style) 
        {
          case IconStyle.Round: m_sprite.spriteName = Path.GetFileNameWithoutExtension(selection.IconRound); break;
          case IconStyle.Square: m_sprite.spriteName = Path.GetFileNameWithoutExtension(selection.Icon); break;
        }
      }
    }
  }
}
