/*
 * Fills one achievement row. SetAchievementData copies an achievement's name, description, icon
 * and new-game bonus points into the assigned widgets, and dims all of them to half opacity while
 * the achievement is not unlocked.
 */
using UnityEngine;
using Game.GameData;
using TMPro;
using Onyx;

namespace Game.UI
{
    public class UIAchievementGridItem : MonoBehaviour
    {
        public TextMeshPro Title;
        public TextMeshPro Description;
        public UISprite    IconSprite;
        public UISprite    NewGameBonusIconSprite;
        public TextMeshPro NewGameBonusValue;

        public void SetAchievementData( AchievementGameData achievement )
        {
            // Challenges-related achievements are loaded in GlobalAchievementTracker.Load() cycle, so we need to use IsChallengeUnlocked() 
            // instead of AchievementSystem.IsAchievementCompleted().
            bool completed  = GlobalAchievementTracker.IsChallengeUnlocked( achievement );
            float opacity   = completed ? 1f : 0.5f;

            Title.text = achievement.GetDisplayName();
            Title.alpha = opacity;

            Description.text = achievement.GetDisplayDescription();
            Description.alpha = opacity;

            // Only the bare file name of the icon path is kept, with directory and extension
            // dropped, because the sprite is picked by name.
            IconSprite.spriteName = System.IO.Path.GetFileNameWithoutExtension( achievement.Icon );
            IconSprite.alpha = opacity;

            NewGameBonusValue.text = achievement.NewGameBonusPoints.ToString();
            NewGameBonusValue.alpha = opacity;
            NewGameBonusIconSprite.alpha = opacity;
        }
    }
}
