/*
 * Holds a glossary entry and forwards every term, description, category, flag and link to the
 * GlossaryEntryComponent found among its components. As ability-tooltip content it is built from
 * the term and the description. AssignComponentLinks must run before any accessor is read: until
 * then GlossaryEntryComponent is null, and each forwarding member would throw a
 * NullReferenceException. Afterwards it holds either the record's own component or the shared
 * GlossaryEntryComponent.Empty.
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
    /// Record whose values are read through GlossaryEntryComponent. As tooltip content it shows its
    /// term as the title and its description as the text.
    /// </summary>
    public class GlossaryEntryGameData : GameDataObject, IAbilityTooltipContent
    {
        public GlossaryEntryGameData()
            : base()
        {
        }

        private static GlossaryEntryGameData s_empty;
        public static GlossaryEntryGameData Empty
        {
            get
            {
                // Built on first read and cached, so every later read returns the same instance;
                // InitEmptyGameDataObject fills it as the record with no data.
                if (s_empty == null)
                {
                    s_empty = new GlossaryEntryGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public GlossaryEntryComponent GlossaryEntryComponent { get; private set; }

        public int TermCyclopedia { get { return GlossaryEntryComponent.TermCyclopedia; } }
        public int TermGui { get { return GlossaryEntryComponent.TermGui; } }
        public string GetTermGui() { return GlossaryEntryComponent.GetTermGui(); }
        /// <summary>
        /// GetName uses this gendered overload, so tooltip titles follow the gender passed in.
        /// </summary>
        public string GetTermGui(Gender gender) { return GlossaryEntryComponent.GetTermGui(gender); }
        public int DescriptionCyclopedia { get { return GlossaryEntryComponent.DescriptionCyclopedia; } }
        public int DescriptionGui { get { return GlossaryEntryComponent.DescriptionGui; } }
        public string GetDescriptionGui() { return GlossaryEntryComponent.GetDescriptionGui(); }
        public GlossaryCategoryGameData Category { get { return GlossaryEntryComponent.Category; } }
        public bool ShowInJournal { get { return GlossaryEntryComponent.ShowInJournal; } }
        public bool CaseSensitive { get { return GlossaryEntryComponent.CaseSensitive; } }
        public bool AutomaticallyAddLinks { get { return GlossaryEntryComponent.AutomaticallyAddLinks; } }
        public List<GlossaryEntryGameData> LinkedEntries { get { return GlossaryEntryComponent.LinkedEntries; } }
        public GlossaryEntryGameData ParentObject { get { return GlossaryEntryComponent.ParentObject; } }

        public string GetName(Gender gender)
        {
            return GetTermGui(gender);
        }

        /// <summary>
        /// The text depends only on the record: owner and advancedMode are not consulted, so every
        /// owner sees the same description.
        /// </summary>
        public string GetTooltipContent(GameObject owner, bool advancedMode)
        {
            return GetDescriptionGui();
        }

        /// <summary>
        /// A glossary entry shows no icon.
        /// </summary>
        public SpriteKey GetSpriteIcon()
        {
            return SpriteKey.Empty;
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            // The as cast gives null both when no such component exists and when GetComponent
            // returns some other type; either case takes the fallback below.
            GlossaryEntryComponent = GetComponent(typeof(GlossaryEntryComponent)) as GlossaryEntryComponent;
            if (GlossaryEntryComponent == null)
            {
                GlossaryEntryComponent = Game.GameData.GlossaryEntryComponent.Empty;
            }
        }
    }
}
