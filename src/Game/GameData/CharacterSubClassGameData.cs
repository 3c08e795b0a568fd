using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Subclass record; its values are read through CharacterSubClassComponent. Paladin and priest subclasses derive from it.
    /// </summary>
    public class CharacterSubClassGameData : GameDataObject, IInspectable, IDisplayName
    {
        public CharacterSubClassGameData()
            : base()
        {
        }

        private static CharacterSubClassGameData s_empty;
        public static CharacterSubClassGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CharacterSubClassGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public CharacterSubClassComponent CharacterSubClassComponent { get; private set; }

        public int DisplayName { get { return CharacterSubClassComponent.DisplayName; } }
        public string GetDisplayName() { return CharacterSubClassComponent.GetDisplayName(); }
        public string GetDisplayName(Gender gender) { return CharacterSubClassComponent.GetDisplayName(gender); }
        public int SummaryText { get { return CharacterSubClassComponent.SummaryText; } }
        public string GetSummaryText() { return CharacterSubClassComponent.GetSummaryText(); }
        public int DescriptionText { get { return CharacterSubClassComponent.DescriptionText; } }
        public string GetDescriptionText() { return CharacterSubClassComponent.GetDescriptionText(); }
        public CharacterClassGameData ForClass { get { return CharacterSubClassComponent.ForClass; } }
        public bool HideInCharacterCreation { get { return CharacterSubClassComponent.HideInCharacterCreation; } }
        public CharacterSubClassEnum Subclass { get { return CharacterSubClassComponent.Subclass; } }
        public List<CharacterSubClassGameData> BannedSubclasses { get { return CharacterSubClassComponent.BannedSubclasses; } }

        public string GetName(Gender gender)
        {
            return GetDisplayName(gender);
        }

        /// <summary>
        /// The subclasses a character who took this one may not take for another class; none for
        /// no subclass.
        /// </summary>
        public static List<CharacterSubClassGameData> GetBannedSubclasses(CharacterSubClassGameData subclass)
        {
            if (IsNullOrEmpty(subclass))
            {
                return new List<CharacterSubClassGameData>();
            }
            return subclass.BannedSubclasses;
        }

        /// <summary>
        /// Two subclasses may be combined unless either bans the other.
        /// </summary>
        public static bool SubclassesAreCompatible(CharacterSubClassGameData a, CharacterSubClassGameData b)
        {
            return !GetBannedSubclasses(a).Contains(b) && !GetBannedSubclasses(b).Contains(a);
        }

        #region IInspectable interface
        public string GetStatBlock(GameObject owner)
        {
            return string.Empty;
        }

        /// <summary>
        /// The type line names the class the subclass belongs to.
        /// </summary>
        public string GetTypeBlock()
        {
            return ForClass.GetDisplayName();
        }

        /// <summary>
        /// A subclass without a description shows its summary.
        /// </summary>
        public string GetFlavorText()
        {
            return DescriptionText < 0 ? GetSummaryText() : GetDescriptionText();
        }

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
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            CharacterSubClassComponent = GetComponent(typeof(CharacterSubClassComponent)) as CharacterSubClassComponent;
            if (CharacterSubClassComponent == null)
            {
                CharacterSubClassComponent = Game.GameData.CharacterSubClassComponent.Empty;
            }
        }
    }
}
