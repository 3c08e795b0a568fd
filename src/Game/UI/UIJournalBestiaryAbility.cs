/*
 * A journal row that holds either an ability or a phrase; clicking it opens the item inspector for
 * whichever one is set.
 */
using UnityEngine;
using TMPro;

using Game.GameData;
using Onyx;

namespace Game.UI
{
	public class UIJournalBestiaryAbility : OnyxBehavior
	{
        public TextMeshPro Label;
        public UISprite Sprite;
        public BoxCollider Collider;

        public GenericAbilityGameData AbilityData { get; set; }
        public PhraseGameData PhraseData { get; set; }

        /// <summary>
        /// AbilityData is checked first, so the phrase is examined only when no ability is set.
        /// </summary>
        void OnClick()
        {
            if (!DataObject.IsNullOrEmpty(AbilityData))
            {
                UIItemInspectManager.Examine(AbilityData);
            }
            else if (!DataObject.IsNullOrEmpty(PhraseData))
            {
                UIItemInspectManager.Examine(PhraseData);
            }
        }
    }

}
