/*
 * Wraps a parsed background record and serves its BackgroundComponent's values as the name, icon,
 * tooltip and inspect-panel text that the implemented UI interfaces ask for. AssignComponentLinks
 * must run before any forwarding property is read, because each of those properties dereferences
 * BackgroundComponent. When no such component is attached, it swaps in BackgroundComponent.Empty,
 * so later lookups never see null. The text getters treat a negative string id as "no text" and
 * either fall back or return empty. GetSkillBonus scans SkillsList for a per-skill modifier.
 */
using UnityEngine;
using Onyx;
using Newtonsoft.Json;
using System;
using System.IO;

namespace Game.GameData
{
    public class BackgroundGameData : GameDataObject, IAbilityTooltipContent, IInspectableWithShort, IDisplayName, IIcon, IInspectable
    {
        public const string DataTypeID = "ee60e785-dd39-48ee-a8b1-a63c6a6be146";
        public const string BundleName = "characters";

        public BackgroundGameData()
            : base()
        { }

        private static BackgroundGameData s_empty;
        /// <summary>
        /// Hides the base Empty to return a typed placeholder. It is built and initialised on first
        /// read, then reused on every later read.
        /// </summary>
        public new static BackgroundGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BackgroundGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }
        #region Game Data Components

        public BackgroundComponent BackgroundComponent { get; private set; }

        public Background Type { get { return BackgroundComponent.Type; } }

        public int DisplayName { get { return BackgroundComponent.DisplayName; } }
        public string GetDisplayName() { return BackgroundComponent.GetDisplayName(); }
        public string GetDisplayName(Gender gender) { return BackgroundComponent.GetDisplayName(gender); }

        public int SummaryText { get { return BackgroundComponent.SummaryText; } }
        public string GetSummaryText() { return BackgroundComponent.GetSummaryText(); }
        public string GetSummaryText(Gender gender) { return BackgroundComponent.GetSummaryText(gender); }

        public int DescriptionText { get { return BackgroundComponent.DescriptionText; } }
        public string GetDescriptionText() { return BackgroundComponent.GetDescriptionText(); }
        public string GetDescriptionText(Gender gender) { return BackgroundComponent.GetDescriptionText(gender); }

        public string Icon { get { return BackgroundComponent.Icon; } }

        public SkillValue[] SkillsList { get { return BackgroundComponent.SkillsList; } }
        #endregion

        #region GameDataObject Overrides

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            // The as-cast yields null both when the component is missing and when it has another
            // type. In either case the Empty placeholder is used.
            BackgroundComponent = GetComponent(typeof(BackgroundComponent)) as BackgroundComponent;
            if (BackgroundComponent == null)
            {
                BackgroundComponent = Game.GameData.BackgroundComponent.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Linear scan that returns the Value of the first entry whose Skill == skill, or 0 when
        /// nothing matches. For example, with entries {A:+1, B:+2}, asking for B returns 2 and
        /// asking for C returns 0.
        /// </summary>
        public int GetSkillBonus(SkillGameData skill)
        {
            for (var i = 0; i < SkillsList.Length; i++)
            {
                if (SkillsList[i].Skill == skill)
                {
                    return SkillsList[i].Value;
                }
            }
            return 0;
        }

        public string GetName(Gender gender)
        {
            return GetDisplayName(gender);
        }

        public SpriteKey GetSpriteIcon()
        {
            // Path.GetFileNameWithoutExtension drops the folder and the extension. So an Icon of
            // "gui/bg_scholar.png" becomes the sprite name "bg_scholar", which is looked up in the
            // GameSystemIcons atlas.
            return new SpriteKey(SingletonBehavior<Game.UI.UIAtlasManager>.Instance.GameSystemIcons, Path.GetFileNameWithoutExtension(Icon));
        }

        public string GetTooltipContent(UnityEngine.GameObject owner, bool advancedMode)
        {
            return TextUtils.Join("\n\n", GetStatBlock(owner), GetSummaryText());
        }
        public string GetStatBlock(GameObject owner)
        {
            return IInspectableUtility.GenerateSkillBlock(SkillsList, false);
        }

        public string GetTypeBlock()
        {
            return GuiStringTable.GetText(307);
        }
        public string GetFlavorText()
        {
            // A negative id means there is no description text, so a DescriptionText of -1 falls
            // back to the summary.
            return DescriptionText < 0 ? GetSummaryText() : GetDescriptionText();
        }

        public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
        {
            return stringEffects;
        }

        public string GetShortDescription()
        {
            return SummaryText < 0 ? String.Empty : GetSummaryText();
        }

        public InspectWindowType GetInspectWindowType()
        {
            return InspectWindowType.Small;
        }
    }
}
