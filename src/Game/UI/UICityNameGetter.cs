/*
 * Writes the selected city's name into the attached TextMeshPro label and clears it for a null
 * selection; ExecuteInEditMode makes this run in the editor as well.
 */
using Game;
using TMPro;
using UnityEngine;

using Onyx;
using GameData=Game.GameData;

namespace Game.UI
{
  [ExecuteInEditMode]
  [RequireComponent(typeof(TextMeshPro))]
  public class UICityNameGetter : UIParentSelectorListener<GameData.CityGameData>
  {
    protected override void NotifySelectionChanged(GameData.CityGameData selection)
    {
      base.NotifySelectionChanged(selection);
      if (m_label == null)
      {
        m_label = this.GetComponent<TextMeshPro>();
      }

      m_label.text = (selection != null) ? selection.GetName() : string.Empty;
    }
    private TextMeshPro m_label;
  }
}
