/*
 * Shows a reputation nugget sprite and a signed number. For a selected faction it shows the
 * player's rank with that faction. When m_includePartyMember is set, it can also show the
 * relationship with the party member picked by a parent selector. Faction selections arrive
 * through the base listener, and member selections through a subscription made in OnyxAwake. Both
 * end in one two-argument method that gives the faction precedence and falls back to a neutral 0
 * when data is missing.
 */
using Game;
using TMPro;
using UnityEngine;

using Onyx;

namespace Game.UI
{
  public class UIFactionReputationGetter : UIParentSelectorListener<GameData.FactionGameData>
  {
    #region Inspector Fields
    [SerializeField]
    private UISprite m_nuggetSprite;
    [SerializeField]
    private TextMeshPro m_label;
    [SerializeField]
    private bool m_includePartyMember;
    #endregion
    
    #region Fields
    /// <summary>
    /// Sprite names for the nugget; the mixed one is used only for faction ranks, never for party
    /// relationships.
    /// </summary>
    private string m_badRepSpriteName = "repNugget_Negative";
    private string m_neutralRepSpriteName = "repNugget_Neutral";
    private string m_goodRepSpriteName = "repNugget_Positive";
    private string m_mixedRepSpriteName = "repNugget_Mixed";
    
    //Our stored initial selection may have gotten updated, so we need to retest it in awake.
    //Unfortunately since the set functions were called before we hit awake.
    private GameData.FactionGameData m_factionSelection;
    private PartyMemberData m_memberSelection;
    /// <summary>
    /// Found only when m_includePartyMember is set; the parameterless handler does nothing while it
    /// is null.
    /// </summary>
    private ISelectAnObject<PartyMemberData> m_parentListener;
    #endregion
    
    #region General Functions    
    protected override void OnyxAwake()
    {
      base.OnyxAwake();
      // Replays the stored selections, and with both still null this clears the nugget and label.
      NotifySelectionChanged(m_factionSelection, m_memberSelection);
      
      if (m_includePartyMember)
      {
        m_parentListener = UIWindowManager.FindParentISelectAnObject<PartyMemberData>(this.transform);
        m_parentListener.OnSelectedObjectChanged.Subscribe(NotifySelectionChanged);
      }
    }

    protected override void OnyxEnable()
    {
      base.OnyxEnable();
      // Enabling refreshes only from the party member selector; the stored faction is not re-read
      // here.
      NotifySelectionChanged();
    }
    
    protected override void OnyxDestroy()
    {
      base.OnyxDestroy();
      
      if (m_includePartyMember && m_parentListener != null)
      {
        m_parentListener.OnSelectedObjectChanged.Unsubscribe(NotifySelectionChanged);
      }
    }
    
    protected override void NotifySelectionChanged(GameData.FactionGameData selection)
    {
      base.NotifySelectionChanged(selection);
      // Kept so OnyxAwake can replay it; the member argument is passed as null, so the faction
      // branch runs.
      m_factionSelection = selection;
      NotifySelectionChanged(selection, null);
    }

    private void NotifySelectionChanged()
    {
      if (m_parentListener != null)
      {
        // The faction is passed as null so the member branch runs.
        NotifySelectionChanged(null, m_parentListener.SelectedObject);
      }
    }
    
    private void NotifySelectionChanged(GameData.FactionGameData factionSelection, PartyMemberData memberSelection)
    {
      // The faction takes precedence: when both are given, the member is ignored.
      if (factionSelection == null && memberSelection == null)
      {
        m_nuggetSprite.spriteName = string.Empty;
        m_label.text = string.Empty;
      }
      else if (factionSelection != null)
      {
        Reputation reputation = ReputationManager.Instance.GetReputation(factionSelection);
        if (reputation == null)
        {
          // Missing reputation or an empty rank shows the neutral nugget with 0.
          SetDefaultValues(0);
          return;
        }
        
        GameData.ReputationRankGameData rank = reputation.GetRank();
        if (DataObject.IsNullOrEmpty(rank))
        {
          SetDefaultValues(0);
          return;
        }

        switch (rank.RankType)
        {
          case GameData.RankType.Bad:
          {
            
            m_nuggetSprite.spriteName = m_badRepSpriteName;
            // The value is negated: Rank 2 displays as "-2".
            m_label.text = (-rank.Rank).ToString();

            break;
          } 
          case GameData.RankType.Default:
          {
            SetDefaultValues(rank.Rank);

            break;
          }
          case GameData.RankType.Good:
          {
                    
            m_nuggetSprite.spriteName = m_goodRepSpriteName;
            m_label.text = rank.Rank.ToString();

            break;
          }
          case GameData.RankType.Mixed:
          {
                
            m_nuggetSprite.spriteName = m_mixedRepSpriteName;
            m_label.text = rank.Rank.ToString();

            break;
          }
        }
      }
      else
      {
        GameData.CompanionGameData companionSelectedData = CompanionManager.GetCompanionData(memberSelection);
        if (DataObject.IsNullOrEmpty(companionSelectedData))
        {
          SetDefaultValues(0);
          return;
        }
        
        GameData.RelationshipThreshold relationshipThreshold = GameData.RelationshipThreshold.Neutral;
        // When the character sheet shows the player, this is the player's relationship with the
        // companion; otherwise it is between the shown character's companion data and the
        // member's.
        if (UISingletonHudWindow<UICharacterSheetManager>.Instance.SelectedObject == GameState.PlayerCharacter.Stats)
        {
          relationshipThreshold = PartyManager.Instance.GetPlayerRelationship(companionSelectedData);
        }
        else
        {
          relationshipThreshold = PartyManager.Instance.GetRelationship(CompanionManager.GetCompanionData(UISingletonHudWindow<UICharacterSheetManager>.Instance.SelectedObject.gameObject), companionSelectedData);
        }

        int repValue = CompanionRelationship.RelationThresholdToInt(relationshipThreshold);
        switch (relationshipThreshold)
        {
          case GameData.RelationshipThreshold.Negative:
          case GameData.RelationshipThreshold.VeryNegative:
          {
            
            m_nuggetSprite.spriteName = m_badRepSpriteName;
            // -Mathf.Abs forces a minus sign whatever the sign of repValue: 3 and -3 both display
            // "-3".
            m_label.text = (-Mathf.Abs(repValue)).ToString();
                    
            break;
          } 
          case GameData.RelationshipThreshold.Neutral:
          {
            SetDefaultValues(repValue);
            break;
          }
          case GameData.RelationshipThreshold.Positive:
          case GameData.RelationshipThreshold.VeryPositive:
          {
          
            m_nuggetSprite.spriteName = m_goodRepSpriteName;
            // Positive thresholds print repValue unchanged.
            m_label.text = repValue.ToString();
          
            break;
          }
        }
      }
    }
    
    private void SetDefaultValues(int value)
    {
      // The neutral nugget with the given number; it is used for neutral ranks and thresholds and
      // as the fallback when data is missing.
      m_nuggetSprite.spriteName = m_neutralRepSpriteName;
      m_label.text = value.ToString();
    }
    #endregion
  }
}
