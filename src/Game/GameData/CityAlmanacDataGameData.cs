/*
 * Exposes a city almanac record's name, classification, population, government type, religions,
 * races, imports, exports and rulers, each read straight through its linked
 * CityAlmanacDataComponent. AssignComponentLinks must run before any of these properties is read,
 * because the component property is null until it does.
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
    /// Record whose values are read through CityAlmanacDataComponent.
    /// </summary>
    public class CityAlmanacDataGameData : GameDataObject
    {
        public CityAlmanacDataGameData()
            : base()
        {
        }

        /// <summary>
        /// Built on the first read of Empty and then shared by every caller, so anything done to it
        /// is seen everywhere Empty is used.
        /// </summary>
        private static CityAlmanacDataGameData s_empty;
        public static CityAlmanacDataGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CityAlmanacDataGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public CityAlmanacDataComponent CityAlmanacDataComponent { get; private set; }

        /// <summary>
        /// These accessors cache nothing and forward on every read, so they always reflect the
        /// component that AssignComponentLinks last linked.
        /// </summary>
        public int Name { get { return CityAlmanacDataComponent.Name; } }
        public int Classification { get { return CityAlmanacDataComponent.Classification; } }
        public int Population { get { return CityAlmanacDataComponent.Population; } }
        public int GovenmentType { get { return CityAlmanacDataComponent.GovenmentType; } }
        public CyclopediaDatabaseString[] Religions { get { return CityAlmanacDataComponent.Religions; } }
        public CityAlmanacRatioEntry[] Races { get { return CityAlmanacDataComponent.Races; } }
        public int Imports { get { return CityAlmanacDataComponent.Imports; } }
        public int Exports { get { return CityAlmanacDataComponent.Exports; } }
        public CityAlmanacRulerStructure[] Ruler { get { return CityAlmanacDataComponent.Ruler; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            // The as-cast gives null both when no such component is attached and when the found
            // one has another type; both cases take the fallback below.
            CityAlmanacDataComponent = GetComponent(typeof(CityAlmanacDataComponent)) as CityAlmanacDataComponent;
            if (CityAlmanacDataComponent == null)
            {
                CityAlmanacDataComponent = Game.GameData.CityAlmanacDataComponent.Empty;
            }
        }
    }
}
