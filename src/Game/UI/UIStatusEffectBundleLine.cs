/*
 * Displays one status effect bundle as a UI row: its name, an optional remaining duration, the
 * icons of counter keywords, one affliction label per affliction, and an icon. Load binds the
 * bundle, fills the affliction populator, rebuilds HasAdvancedContent and renders the text once.
 * While ShowDuration is set, OnyxUpdate re-renders the text every frame. The duration color tag is
 * cached on awake and cached again when values are validated during play. The nearest parent that
 * implements IAdvancedModeCapable decides whether counters show their names or only their icons.
 */
using Game;
using Game.GameData;
using Onyx;
using System.Linq;
using UnityEngine;

namespace Game.UI
{
    public class UIStatusEffectBundleLine : OnyxBehavior, IAdvancedModeContent
    {
        [SerializeField]
        UIPopulator m_afflictionPopulator;

        [SerializeField]
        UISprite m_icon;

        [SerializeField]
        TMPro.TextMeshPro m_nameLabel;

        [Tooltip("Display the duration of the bundle?")]
        public bool ShowDuration = true;

        public Color DurationColor;
        /// <summary>
        /// Markup built from DurationColor by CacheColorTags and put before the duration text.
        /// </summary>
        private string m_durationColorTag;
        private StatusEffectBundle m_bundle;
        private IAdvancedModeCapable m_advancedModeParent;

        /// <summary>
        /// Reset to false only in Load. After that it is only ever OR-ed, so once true it stays
        /// true until the next Load.
        /// </summary>
        public bool HasAdvancedContent { get; private set; }

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            m_advancedModeParent = GetComponentInParent<IAdvancedModeCapable>();

            CacheColorTags();
        }

        protected override void OnyxValidate()
        {
            base.OnyxValidate();

            // Re-caches only during play, so inspector changes to DurationColor take effect on the
            // next refresh.
            if (Application.isPlaying)
            {
                CacheColorTags();
            }
        }

        private void CacheColorTags()
        {
            m_durationColorTag = TextTagging.CreateColorTag(DurationColor);
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();
            // When ShowDuration is false, the text changes only when Load is called.
            if (ShowDuration)
                RefreshDynamic();
        }

        private void RefreshDynamic()
        {
            // With no bundle, or an empty one, the label keeps its current text and color.
            if (m_bundle != null && !m_bundle.IsEmpty)
            {
                string durationStr = IDisplayNameUtilities.GetName(m_bundle);
                if (ShowDuration)
                {
                    float maxDuration = m_bundle.GetMaxDurationLeft();
                    // A remaining time of zero or less adds no suffix. A positive value appends
                    // the formatted seconds wrapped in the cached color tag and closed with
                    // </color>.
                    if (maxDuration > 0)
                    {
                        durationStr += m_durationColorTag + GuiStringTable.Format(1731, GuiStringTable.Seconds(maxDuration)) + "</color>";
                    }
                }

                // counters
                var counters = AbilitySettingsGameData.Instance.GetOpposingKeywords(m_bundle.GetKeywords()).Where(KeywordGameData.HasNameOrIconLambda);
                // The counters are the keywords that oppose the bundle's keywords, kept only if
                // they have a name or an icon. The query is lazy, so it is evaluated again by each
                // Any and FuncJoin call.
                if (counters.Any())
                {
                    durationStr += "\n" + TextTagging.CreateSpriteTag("Tooltip_counterIcon");
                    // Advanced mode joins each counter as an icon plus its name, and otherwise as
                    // an icon alone, separated by commas.
                    if (m_advancedModeParent != null && m_advancedModeParent.IsAdvancedMode)
                    {
                        durationStr += TextUtils.FuncJoin(KeywordGameData.GetInlineIconAndNameLambda, counters, GuiStringTable.Comma());
                    }
                    else
                    {
                        durationStr += TextUtils.FuncJoin(KeywordGameData.GetInlineIconLambda, counters, GuiStringTable.Comma());
                    }
                }

                HasAdvancedContent = HasAdvancedContent || counters.Any(KeywordGameData.HasAdvancedModeLambda);

                m_nameLabel.text = durationStr;
                // Only the first status effect's IsSuspended flag chooses between the suppressed
                // color and white.
                m_nameLabel.color = m_bundle.StatusEffects[0].IsSuspended ? UIGlobalColor.Instance.SuppressedEffect : Color.white;
            }
        }

        public void Load(StatusEffectBundle bundle)
        {
            gameObject.name = IDisplayNameUtilities.GetName(bundle);
            m_bundle = bundle;

            HasAdvancedContent = false;

            // Used as the clone index, so affliction labels fill slots 0, 1, 2 in order and
            // effects without an affliction component take no slot.
            int numAfflictionsLoaded = 0;
            for (int statusIdx = 0; statusIdx < m_bundle.StatusEffects.Count; ++statusIdx)
            {
                if (m_bundle.StatusEffects[statusIdx].AfflictionComponent != null)
                {
                    UIStatusEffectAfflictionLabel label = m_afflictionPopulator.ActivateClone<UIStatusEffectAfflictionLabel>(numAfflictionsLoaded++);
                    label.Load(m_bundle.StatusEffects[statusIdx]);

                    HasAdvancedContent = HasAdvancedContent || label.HasAdvancedContent;
                }
            }

            // Gets the number of clones activated above. For example, 3 effects of which 2 have
            // afflictions pass 2.
            m_afflictionPopulator.Populate(numAfflictionsLoaded);

            // Runs once here so the text is set even when ShowDuration is false.
            RefreshDynamic();

            InGameHUD.SetWidgetIcon(null, m_icon, bundle);
        }
    }
}
