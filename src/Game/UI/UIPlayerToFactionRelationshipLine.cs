/*
 * Colours and sizes a reputation-sheet line for the selected faction according to the player's
 * reputation rank with it. Good, Mixed and Bad ranks use their own colour with the thick sprite,
 * while the Default rank uses the default colour with the thin sprite. A missing manager,
 * reputation or rank takes the same default styling through an early return. After each change the
 * sprite is made pixel-perfect so its size follows the newly chosen sprite.
 */
namespace Game.UI
{
    using Game.GameData;
    using Onyx;
    using UnityEngine;

    [ClassTooltip("Controls a line on the reputation sheet from the player to " +
        "a faction.")]
    public class UIPlayerToFactionRelationshipLine : UIParentSelectorListener<FactionGameData>
    {
        /// <summary>
        /// The rank colours are built from 24-bit hex values read in BGR order by FromHexBGR24.
        /// </summary>
        public static readonly Color MixedColor
            = ColorUtilities.FromHexBGR24(0x8224C9u);

        public static readonly Color GoodColor
            = ColorUtilities.FromHexBGR24(0x28E6CFu);

        public static readonly Color BadColor
            = ColorUtilities.FromHexBGR24(0xFF410Fu);

        public static readonly Color DefaultColor
            = ColorUtilities.FromHexBGR24(0x7A6B56u);

        /// <summary>
        /// Cached in OnyxAwake; NotifySelectionChanged uses it without a null check.
        /// </summary>
        private UISprite m_sprite;

        /// <summary>
        /// Both sprite names are set in the inspector and are empty by default.
        /// </summary>
        [SerializeField]
        private string m_thickLineSprite = string.Empty;

        [SerializeField]
        private string m_thinLineSprite = string.Empty;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            this.m_sprite = this.GetComponent<UISprite>();
        }

        protected override void NotifySelectionChanged(FactionGameData selection)
        {
            base.NotifySelectionChanged(selection);

            // If no ReputationManager instance exists, the reputation is null and the default
            // styling below applies.
            Reputation reputation = ReputationManager.Instance
                ? ReputationManager.Instance.GetReputation(selection)
                : null;

            var rank = reputation?.GetRank();
            if (rank == null)
            {
                this.m_sprite.color = DefaultColor;
                this.m_sprite.spriteName = this.m_thinLineSprite;
                this.m_sprite.MakePixelPerfect();
                return;
            }

            // A rank type outside these four cases leaves the sprite's colour and name unchanged
            // and only runs MakePixelPerfect.
            switch (reputation.GetRank().RankType)
            {
                case RankType.Good:
                    this.m_sprite.color = GoodColor;
                    this.m_sprite.spriteName = this.m_thickLineSprite;
                    break;

                case RankType.Mixed:
                    this.m_sprite.color = MixedColor;
                    this.m_sprite.spriteName = this.m_thickLineSprite;
                    break;

                case RankType.Bad:
                    this.m_sprite.color = BadColor;
                    this.m_sprite.spriteName = this.m_thickLineSprite;
                    break;

                case RankType.Default:
                    this.m_sprite.color = DefaultColor;
                    this.m_sprite.spriteName = this.m_thinLineSprite;
                    break;
            }

            this.m_sprite.MakePixelPerfect();
        }
    }
}
