/*
 * On start, fetches every new-game bonus group from the resource manager. SetBonuses then calls
 * Populate with zero and activates and fills one UINewGameBonusGridItem clone per group, with no
 * filtering.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.UI
{
    public class UINewGameBonusItemGrid : UIPopulator
    {
        protected override void OnyxStart()
        {
            base.OnyxStart();

            List<Game.GameData.NewGameBonusGroupGameData> bonusGroups = new List<Game.GameData.NewGameBonusGroupGameData>();
            ResourceManager.GetGameDataObjects(bonusGroups);
            SetBonuses( bonusGroups );
        }

        public void SetBonuses( List<Game.GameData.NewGameBonusGroupGameData> bonuses )
        {
            Populate( 0 );

            for( int i = 0; i < bonuses.Count; ++i )
            {
                UINewGameBonusGridItem item = this.ActivateClone<UINewGameBonusGridItem>();
                item.gameObject.SetActive(true);
                item.SetBonusData( bonuses[i] );
            }
        }
    }
}
