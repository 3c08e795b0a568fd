/*
 * Presents one culture to game and UI code. All data accessors forward to CultureComponent, which
 * AssignComponentLinks sets, using the shared empty component when the record lacks one. On top of
 * that it supplies an icon sprite key, tooltip and inspect-window text, and a per-attribute bonus
 * lookup that the stat block hands to RaceGameData. AssignComponentLinks has to run before any
 * accessor, since CultureComponent is null until then.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// A character culture: names, icon and the attribute bonuses it gives.
    /// </summary>
    public class CultureGameData : GameDataObject, IDisplayName, IIcon, IAbilityTooltipContent, IInspectable
    {
        public const string DataTypeID = "86f9c15b-44a1-478c-810b-7ed3686b12e3";
        public const string BundleName = "characters";

        public CultureGameData()
            : base()
        {
        }

        private static CultureGameData s_empty;
        /// <summary>
        /// Built with InitEmptyGameDataObject on first read and then shared by every caller.
        /// </summary>
        public static CultureGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CultureGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public CultureComponent CultureComponent { get; private set; }

        public int DisplayName { get { return CultureComponent.DisplayName; } }
        public string GetDisplayName() { return CultureComponent.GetDisplayName(); }
        public string GetDisplayName(Gender gender) { return CultureComponent.GetDisplayName(gender); }
        public int Description { get { return CultureComponent.Description; } }
        public string GetDescription() { return CultureComponent.GetDescription(); }
        public string GetDescription(Gender gender) { return CultureComponent.GetDescription(gender); }
        public string Icon { get { return CultureComponent.Icon; } }
        public int Might { get { return CultureComponent.Might; } }
        public int Constitution { get { return CultureComponent.Constitution; } }
        public int Dexterity { get { return CultureComponent.Dexterity; } }
        public int Perception { get { return CultureComponent.Perception; } }
        public int Intellect { get { return CultureComponent.Intellect; } }
        public int Resolve { get { return CultureComponent.Resolve; } }
        /// <summary>
        /// Returns the same list object the component holds, not a copy, so changes made through it
        /// show on the component.
        /// </summary>
        public List<BackgroundGameData> CharacterCreationBackgrounds { get { return CultureComponent.CharacterCreationBackgrounds; } }

        /// <summary>
        /// For an Icon of "ui/icons/culture_a.png" the key name is "culture_a"; a null Icon gives a
        /// null name.
        /// </summary>
        public SpriteKey GetSpriteIcon()
        {
            // Only the file name without extension is the sprite key in the system icon atlas.
            return new SpriteKey(SingletonBehavior<Game.UI.UIAtlasManager>.Instance.GameSystemIcons, System.IO.Path.GetFileNameWithoutExtension(Icon));
        }

        public string GetName(Gender gender)
        {
            return GetDisplayName(gender);
        }

        /// <summary>
        /// Ignores owner and advancedMode and returns the description without a gender.
        /// </summary>
        public string GetTooltipContent(GameObject owner, bool advancedMode)
        {
            return GetDescription();
        }

        #region IInspectable interface
        /// <summary>
        /// One line per attribute the culture adjusts, with its adjustment, e.g. "Might +1", in the order
        /// the attributes are loaded (the same lines as a background's skill block).
        /// </summary>
        public string GetStatBlock(GameObject owner)
        {
            // Hands GetAttributeBonus over as the function that gives each attribute's value for
            // this culture.
            return RaceGameData.GetAttributeBonusBlock(GetAttributeBonus);
        }

        public string GetTypeBlock()
        {
            // Always the empty string: a culture contributes no type line.
            return string.Empty;
        }

        public string GetFlavorText()
        {
            return GetDescription();
        }

        /// <summary>
        /// Returns the passed effects unchanged; a culture adds none.
        /// </summary>
        public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
        {
            return stringEffects;
        }

        public InspectWindowType GetInspectWindowType()
        {
            return InspectWindowType.Small;
        }
        #endregion

        /// <summary>
        /// The bonus (or, when negative, penalty) this record gives to one attribute.
        /// </summary>
        public int GetAttributeBonus(AttributeType attribute)
        {
            // Example: with Might 1 and Resolve -1, AttributeType.Might gives 1 and
            // AttributeType.Resolve gives -1. Any AttributeType value other than these six gives
            // 0.
            switch (attribute)
            {
                case AttributeType.Might:
                    return Might;
                case AttributeType.Constitution:
                    return Constitution;
                case AttributeType.Dexterity:
                    return Dexterity;
                case AttributeType.Perception:
                    return Perception;
                case AttributeType.Intellect:
                    return Intellect;
                case AttributeType.Resolve:
                    return Resolve;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            CultureComponent = GetComponent(typeof(CultureComponent)) as CultureComponent;
            if (CultureComponent == null)
            {
                CultureComponent = Game.GameData.CultureComponent.Empty;
            }
        }
    }
}
