/*
 * Colors a topic pip to show whether the selected companion leans positive or negative on the
 * selected topic, and fills the reputation description box with the matching text. Two parent
 * selectors, one for the topic and one for the character, are hooked at start, and a change in
 * either reruns Reload. OnyxDestroy unhooks both.
 */
using Game;
using UnityEngine;

using Onyx;
using GameData=Game.GameData;

namespace Game.UI
{
  public class UICompanionTopicWidget : OnyxBehavior, IParentDependentBehaviour
  {
    #region Inspector Fields
    [SerializeField]
    private UISprite m_pipSprite;
    [SerializeField]
    private Color m_positiveColor = Color.black;
    [SerializeField]
    private Color m_negativeColor = Color.black;
    #endregion
    
    #region Fields
    private ISelectAnObject<GameData.TopicGameData> m_topicSelector;
    private ISelectAnObject<CharacterStats> m_characterStatsSelector;
    #endregion

    #region General Functions
    protected override void OnyxStart()
    {
      base.OnyxStart();

      FindParent();
    }

    protected override void OnyxDestroy()
    {
      if (m_topicSelector != null)
      {
        OnyxEventUtility.UnsubscribeSafe(m_topicSelector.OnSelectedObjectChanged, NotifyTopicChanged);
      }
      if (m_characterStatsSelector != null)
      {
        OnyxEventUtility.UnsubscribeSafe(m_characterStatsSelector.OnSelectedObjectChanged, NotifyCharacterStatsChanged);
      }

      base.OnyxDestroy();
    }

    public void FindParent()
    {
      UIParentSelectorListener<GameData.TopicGameData>.FindAndSubscribe(
        ref m_topicSelector,
        this.transform,
        NotifyTopicChanged);
      
      UIParentSelectorListener<CharacterStats>.FindAndSubscribe(
        ref m_characterStatsSelector,
        this.transform,
        NotifyCharacterStatsChanged);
    }
    
    private void NotifyTopicChanged()
    {
      Reload();
    }
    
    private void NotifyCharacterStatsChanged()
    {
      Reload();
    }

    private void Reload()
    {
      // Until both selectors are found there is nothing to compare, so the pip keeps its current
      // color.
      if (m_characterStatsSelector == null || m_topicSelector == null)
      {
        return;
      }
      
      GameData.CompanionGameData companionData = CompanionManager.GetCompanionData(m_characterStatsSelector.SelectedObject.GameObject());
      // With no companion data, or no entry for this topic, the color is left unchanged.
      GameData.CompanionTopic companionTopic = companionData == null ? null : companionData.GetDataForTopic(m_topicSelector.SelectedObject);
      if (companionTopic != null)
      {
        // An axis that is neither Positive nor Negative also leaves the color unchanged.
        if (companionTopic.Axis == GameData.Axis.Positive)
        {
          m_pipSprite.color = m_positiveColor;
        }
        else if (companionTopic.Axis == GameData.Axis.Negative)
        {
          m_pipSprite.color = m_negativeColor;
        }
      }
    }
    
    private void OnHover(bool over)
    {
      // Acts only when the description box singleton exists; the hover flag is not read, so
      // entering and leaving both set the box.
      if (UICharacterSheetReputationDescriptionBox.Instance != null)
      {
        string title;
        string description = string.Empty;
      
        GameData.TopicGameData data = m_topicSelector.SelectedObject;
      
        title = data.GetDisplayName();
      
        GameData.Gender gender = CharacterStatsUtility.GetGender(m_characterStatsSelector.SelectedObject);
        GameData.CompanionGameData companionData = CompanionManager.GetCompanionData(m_characterStatsSelector.SelectedObject.GameObject());
        GameData.CompanionTopic companionTopic = companionData.GetDataForTopic(data);
            
        if (companionTopic != null) //This is the topic they are attuned to
        {
          if (companionTopic.Axis == GameData.Axis.Positive) //positive axis
          {
            // Text is produced only when the description id for the companion's axis is
            // non-negative; otherwise the box gets the title and an empty description.
            if (data.PositiveDescription >= 0)
            {
              // Fills the gendered description through CharacterFormatProvider, with the selected
              // character's stats as the format argument.
              description = StringUtility.Format(CharacterFormatProvider.Instance, data.GetPositiveDescription(gender), m_characterStatsSelector.SelectedObject);
            }
          }
          else if (companionTopic.Axis == GameData.Axis.Negative)
          {
            if (data.NegativeDescription >= 0)
            {
              description = StringUtility.Format(CharacterFormatProvider.Instance, data.GetNegativeDescription(gender), m_characterStatsSelector.SelectedObject);
            }
          }
        }
      
        UICharacterSheetReputationDescriptionBox.Instance.Set(title, description);
      }
    }
    #endregion
  }
}
