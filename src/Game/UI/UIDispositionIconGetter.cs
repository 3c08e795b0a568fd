/*
 * Sets the attached sprite to the circular icon of the disposition picked by the parent selector.
 */
using System.IO;

using Game;
using UnityEngine;

using Onyx;
using GameData=Game.GameData;

namespace Game.UI
{
  [ClassTooltip("Populates the attached sprite with the icon for the selected disposition.")]
  [RequireComponent(typeof(UISprite))]
  public class UIDispositionIconGetter : UIParentSelectorListener<GameData.DispositionGameData>
  {
    protected override void NotifySelectionChanged(GameData.DispositionGameData selection)
    {      
      base.NotifySelectionChanged(selection);
      if (m_sprite == null)
      {
        m_sprite = this.GetComponent<UISprite>();
      }
      // A null selection or empty icon path keeps the previous sprite and alpha, while a valid one
      // also sets alpha to 1, fully opaque.
      if (selection != null && !string.IsNullOrEmpty(selection.CircularIcon))
      {
        m_sprite.spriteName = Path.GetFileNameWithoutExtension(selection.CircularIcon);
        m_sprite.alpha = 1;
      }
    }
    private UISprite m_sprite;
  }
}
