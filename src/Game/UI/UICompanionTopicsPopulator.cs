/*
 * Rebuilds a list of child clones with one clone for each topic the selected companion has data
 * for. Each clone's mutable selector is then set to its topic. It runs on every character
 * selection change.
 */
using System.Collections.Generic;

using Game;
using UnityEngine;

using Onyx;
using GameData=Game.GameData;

namespace Game.UI
{
  [ClassTooltip("Populates the child for each TopicGameData the selected companion cares about.")]
  public class UICompanionTopicsPopulator : UIParentSelectorListenerPopulator<CharacterStats>
  {
    #region General Functions    
    protected override void NotifySelectionChanged(CharacterStats selection)
    {
      base.NotifySelectionChanged(selection);
      
      // The reused list is cleared first so topics gathered for an earlier selection are not added
      // again.
      m_allTopics.Clear();
      ResourceManager.GetGameDataObjects<GameData.TopicGameData>(m_allTopics);
      
      // Populate(0) runs before the loop adds clones, so a character with no companion data ends
      // with none.
      Populate(0);
      
      GameData.CompanionGameData companionData = CompanionManager.GetCompanionData(selection.GameObject());
      
      if (companionData != null)
      {
        foreach (GameData.TopicGameData t in m_allTopics)
        {
          if (companionData.GetDataForTopic(t) != null)
          {
            ISelectAnObjectMutable<GameData.TopicGameData> data = ActivateClone<ISelectAnObjectMutable<GameData.TopicGameData>>();
            data.SelectedObject = t;
          }
        }
      }
    }
    #endregion
    
    #region Fields
    /// <summary> Value set when gathering topics in NotifySelectionChanged. </summary>
    private List<GameData.TopicGameData> m_allTopics = new List<GameData.TopicGameData>();
    #endregion
  }
}
