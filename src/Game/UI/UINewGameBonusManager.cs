/*
 * Singleton details panel for new-game bonuses. Enabling blanks the title and description, and
 * HandleHover, called by hovered grid items, fills them with the group's display and description
 * strings.
 */
using UnityEngine;
using Game.GameData;
using TMPro;
using Onyx;

namespace Game.UI
{
    public class UINewGameBonusManager : SingletonBehavior<UINewGameBonusManager>
    {
        public TextMeshPro  BonusTitle;
        public TextMeshPro  DescriptionText;

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            BonusTitle.text         = string.Empty;
            DescriptionText.text    = string.Empty;
        }

        public void HandleHover( NewGameBonusGroupGameData bonus )
        {
            BonusTitle.text         = bonus.GetDisplayString();
            DescriptionText.text    = bonus.GetDescriptionString();
        }
    }
}
