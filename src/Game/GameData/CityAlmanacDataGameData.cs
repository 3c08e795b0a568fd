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
        public const string DataTypeID = "44008e8d-8b01-4171-b357-ec24c0e77782";
        public const string BundleName = "world";

        public CityAlmanacDataGameData()
            : base()
        {
        }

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

        public int Name { get { return CityAlmanacDataComponent.Name; } }
        public string GetName() { return CityAlmanacDataComponent.GetName(); }
        public string GetName(Gender gender) { return CityAlmanacDataComponent.GetName(gender); }
        public int Classification { get { return CityAlmanacDataComponent.Classification; } }
        public string GetClassification() { return CityAlmanacDataComponent.GetClassification(); }
        public string GetClassification(Gender gender) { return CityAlmanacDataComponent.GetClassification(gender); }
        public int Population { get { return CityAlmanacDataComponent.Population; } }
        public int GovenmentType { get { return CityAlmanacDataComponent.GovenmentType; } }
        public string GetGovenmentType() { return CityAlmanacDataComponent.GetGovenmentType(); }
        public string GetGovenmentType(Gender gender) { return CityAlmanacDataComponent.GetGovenmentType(gender); }
        public CyclopediaDatabaseString[] Religions { get { return CityAlmanacDataComponent.Religions; } }
        public CityAlmanacRatioEntry[] Races { get { return CityAlmanacDataComponent.Races; } }
        public int Imports { get { return CityAlmanacDataComponent.Imports; } }
        public string GetImports() { return CityAlmanacDataComponent.GetImports(); }
        public string GetImports(Gender gender) { return CityAlmanacDataComponent.GetImports(gender); }
        public int Exports { get { return CityAlmanacDataComponent.Exports; } }
        public string GetExports() { return CityAlmanacDataComponent.GetExports(); }
        public string GetExports(Gender gender) { return CityAlmanacDataComponent.GetExports(gender); }
        public CityAlmanacRulerStructure[] Ruler { get { return CityAlmanacDataComponent.Ruler; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            CityAlmanacDataComponent = GetComponent(typeof(CityAlmanacDataComponent)) as CityAlmanacDataComponent;
            if (CityAlmanacDataComponent == null)
            {
                CityAlmanacDataComponent = Game.GameData.CityAlmanacDataComponent.Empty;
            }
        }
    }
}
