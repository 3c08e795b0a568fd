/*
 * Rebuilds the achievement list each time the grid is enabled. Every achievement data object is
 * fetched from the resource manager and passed to SetAchievements, which calls Populate with zero
 * and then activates and fills one UIAchievementGridItem clone per listed achievement.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.UI
{
    public class UIAchievementItemGrid : UIPopulator
    {
        protected override void OnyxEnable()
        {        
            base.OnyxEnable();
            List<Game.GameData.AchievementGameData> achievements = new List<Game.GameData.AchievementGameData>();
            ResourceManager.GetGameDataObjects( achievements );
            SetAchievements( achievements );
        }

        public void SetAchievements( List<Game.GameData.AchievementGameData> achievements )
        {
            Populate( 0 );

            for( int i = 0; i < achievements.Count; ++i )
            {
                // A hidden achievement appears only once it is unlocked, while visible ones are
                // listed whether completed or not.
                if( achievements[i].Hidden )
                {
                    bool unlocked = GlobalAchievementTracker.IsChallengeUnlocked( achievements[i] );
                    if( !unlocked )
                    {
                        continue;
                    }
                }

                UIAchievementGridItem item = this.ActivateClone<UIAchievementGridItem>();
                item.gameObject.SetActive(true);
                item.SetAchievementData( achievements[i] );
            }
        }
    }
}
