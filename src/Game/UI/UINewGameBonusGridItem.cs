/*
 * Shows one bonus group as a toggle button whose cost is the sum of its bonuses' costs. A click
 * adds or removes the group in NewGameBonusManager according to the toggle state, then refreshes
 * every active grid item, since points spent change which groups are affordable. Refresh disables
 * an unpicked group that costs more than the unlocked points minus the points spent, and picks one
 * of six frame sprites from affordability, selection and hover. Hovering in sends the group to
 * UINewGameBonusManager for display.
 */
using UnityEngine;
using Game.GameData;
using Onyx;
using TMPro;

namespace Game.UI
{
    public class UINewGameBonusGridItem : MonoBehaviour
    {
        public GameObject               BonusDetailParent;
        public UIMultiSpriteImageButton FrameButton;
        public TextMeshPro              CostLabel;
        public UISprite                 BonusIcon;

        private NewGameBonusGroupGameData   m_bonus;
        private int                         m_bonusCost;
        private bool                        m_hovered;

        void Start()
        {
            FrameButton.onClick += OnClick;
            FrameButton.OnHoverAlways.Subscribe( OnHoverAlways );
        }

        public void SetBonusData( NewGameBonusGroupGameData bonus )
        {
            m_bonus = bonus;
  
            // Calculate cost
            for( int i = 0; i < bonus.Bonuses.Length; i++ )
            {
                // Costs accumulate into m_bonusCost, which starts at zero. For example, costs 2
                // and 3 give a cost of 5.
                m_bonusCost += bonus.Bonuses[i].Cost;
            }
            CostLabel.text  = m_bonusCost.ToString();
            // The icon comes from the first bonus only, so a group needs at least one bonus.
            BonusIcon.spriteName = System.IO.Path.GetFileNameWithoutExtension( bonus.Bonuses[0].SpriteIcon);
            Refresh();
        }

        public void OnHoverAlways( GameObject go, bool over )
        {
            m_hovered = over;
            // Only hovering in updates the details panel, so hovering out leaves the last text in
            // place.
            if( m_hovered )
            {
                UINewGameBonusManager.Instance.HandleHover( m_bonus );
            }
            Refresh();
        }

        public void OnClick( GameObject go )
        {
            bool NewGameBonusSelected = FrameButton.ToggleState;
   
            if( NewGameBonusSelected )
            {
                NewGameBonusManager.Instance.AddBonus( m_bonus );
            }
            else
            {
                NewGameBonusManager.Instance.RemoveBonus( m_bonus );
            }

            // Refresh all bonuses
            UINewGameBonusGridItem[] bonusItems = FindObjectsOfType<UINewGameBonusGridItem>();
            foreach( UINewGameBonusGridItem i in bonusItems )
            {
                i.Refresh();
            }
        }

        public void Refresh()
        {
            bool bonusPicked             = NewGameBonusManager.Instance.IsBonusSelected( m_bonus );
            if( !bonusPicked )
            {
                int pointsRemaining          = NewGameBonusManager.Instance.GetTotalNewGameBonusPointsUnlocked() - NewGameBonusManager.Instance.GetTotalPointsSpent();
                // For example, 10 points unlocked, 7 spent and a cost of 4 leave 3, so the button
                // is disabled.
                bool notEnoughRemainingPoints   = pointsRemaining < m_bonusCost;
                    
                if( notEnoughRemainingPoints )
                {
                    FrameButton.enabled = false;
                }
                else
                {
                    FrameButton.enabled = true;
                }
            }
            else
            {
                // A picked bonus stays enabled so that it can be clicked to deselect it, even if
                // the points no longer cover it.
                FrameButton.enabled = true;
            }

            string backgroundIconName = string.Empty;
            if( FrameButton.enabled )
            {
                if( !bonusPicked )
                {
                    backgroundIconName = m_hovered ? "blessing_affordable_hover" : "blessing_affordable";
                }
                else
                {
                    backgroundIconName = m_hovered ? "blessing_claimed_hover" : "blessing_claimed";
                }
            }
            else
            {
                backgroundIconName = m_hovered ? "blessing_unaffordable_hover" : "blessing_unaffordable";
            }

            UISprite backgroundSprite           = FrameButton.GetComponentInChildren<UISprite>();
            backgroundSprite.spriteName    = backgroundIconName;
        }
    }
}
