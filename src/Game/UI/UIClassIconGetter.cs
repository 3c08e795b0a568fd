/*
 * Sets the attached sprite to the icon of the class picked by the parent class selector.
 */
using System.IO;

using Game;
using UnityEngine;

using Onyx;
using GameData=Game.GameData;

namespace Game.UI
{
  [RequireComponent(typeof(UISprite))]
  [ClassTooltip("Displays the Icon of the selected Character Class.")]
  public class UIClassIconGetter : UIParentSelectorListener<GameData.CharacterClassGameData>
  {
    #region General Functions
    protected override void NotifySelectionChanged(GameData.CharacterClassGameData selection)
    {
      base.NotifySelectionChanged(selection);
      if (m_sprite == null)
      {
        m_sprite = this.GetComponent<UISprite>();
      }

      // A null selection keeps whatever sprite was shown before.
      if (selection == null)
      {
        return;
      }

      // The sprite name is the icon path's file name without folders or extension, e.g.
      // Icons/fighter.png gives fighter.
      m_sprite.spriteName = Path.GetFileNameWithoutExtension(selection.Icon);
    }
    #endregion

    #region Fields
    private UISprite m_sprite;
    #endregion
  }
}
