/*
 * Glossary category record that exposes DisplayName and SortOrder by reading through its
 * GlossaryCategoryComponent. AssignComponentLinks must run before those accessors are used: until
 * it does, the component property is null and reading either value throws.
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
    /// Record whose values are read through GlossaryCategoryComponent.
    /// </summary>
    public class GlossaryCategoryGameData : GameDataObject
    {
        public GlossaryCategoryGameData()
            : base()
        {
        }

        private static GlossaryCategoryGameData s_empty;
        public static GlossaryCategoryGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GlossaryCategoryGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public GlossaryCategoryComponent GlossaryCategoryComponent { get; private set; }

        public int DisplayName { get { return GlossaryCategoryComponent.DisplayName; } }
        public int SortOrder { get { return GlossaryCategoryComponent.SortOrder; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            // The base class's links are assigned first, before this type looks up its own
            // component.
            base.AssignComponentLinks();

            // `as` turns a missing component, or one of another type, into null. The lines below
            // replace that null with the shared Empty component.
            GlossaryCategoryComponent = GetComponent(typeof(GlossaryCategoryComponent)) as GlossaryCategoryComponent;
            if (GlossaryCategoryComponent == null)
            {
                GlossaryCategoryComponent = Game.GameData.GlossaryCategoryComponent.Empty;
            }
        }
    }
}
