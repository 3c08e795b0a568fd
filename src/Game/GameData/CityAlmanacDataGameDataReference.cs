/*
 * Holds a GUID reference to a city almanac entry and resolves it lazily through ResourceManager on
 * the first read of Data or of the component. A failed lookup caches
 * CityAlmanacDataGameData.Empty, and during play it also clears the ID. Each almanac field
 * forwards to CityAlmanacDataComponent. Text fields come as an int value plus GetX methods with
 * and without a Gender, while religions, races and ruler come as arrays.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

namespace Game.GameData
{
    /// <summary>Reference <see cref="CityAlmanacDataGameData">City Almanac Data</see>. File Path = WorldMap/City/Almanac/ANewAdventure_City_Almanac_Component_Y172_M01_D01.asset </summary>
    [Serializable]
    public class CityAlmanacDataGameDataReference : Onyx.GameDataReference
    {
        /// <summary>
        /// The one data type GUID accepted, returned by GetDataTypes.
        /// </summary>
        private static readonly Guid[] s_dataTypeIDs = new[]
        {
            new Guid("44008e8d-8b01-4171-b357-ec24c0e77782")
        };

        [System.NonSerialized]
        private CityAlmanacDataGameData m_data;

        public CityAlmanacDataGameDataReference()
        {

        }

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override Onyx.GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public CityAlmanacDataGameData Data
        {
            get
            {
                if(m_data != null)
                {
                    return m_data;
                }

                AssignReference();
                return m_data;
            }
        }

        public override void AssignReference()
        {
            base.AssignReference();
            // An unknown ID and an object of another type both give null here and take the Empty
            // fallback.
            m_data = ResourceManager.GetGameDataObject(ID) as CityAlmanacDataGameData;

            if(m_data == null)
            {
                m_data = CityAlmanacDataGameData.Empty;

                if(Application.isPlaying)
                {
                    // Done only in play mode, so outside it the stored ID is kept even though the
                    // lookup failed.
                    ID = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Falls back to AssignReference when nothing is cached; after a failed lookup it reads the
        /// Empty object's component.
        /// </summary>
        public CityAlmanacDataComponent CityAlmanacDataComponent
        {
            get
            {
                if(m_data != null)
                {
                    return m_data.CityAlmanacDataComponent;
                }

                AssignReference();
                return m_data.CityAlmanacDataComponent;
            }
        }

	    /// <summary>
	    /// Name, Classification, GovenmentType, Imports and Exports follow one pattern. The int
	    /// property returns the component's raw value, and the two Get methods ask the component
	    /// for the text, the second passing a Gender.
	    /// </summary>
	    public int Name
        {
			get { return CityAlmanacDataComponent.Name; }
        }

	    public string GetName()
        {
			return CityAlmanacDataComponent.GetName();
        }

	    public string GetName(Gender gender)
        {
			return CityAlmanacDataComponent.GetName(gender);
        }

	    public int Classification
        {
			get { return CityAlmanacDataComponent.Classification; }
        }

	    public string GetClassification()
        {
			return CityAlmanacDataComponent.GetClassification();
        }

	    public string GetClassification(Gender gender)
        {
			return CityAlmanacDataComponent.GetClassification(gender);
        }

	    /// <summary>
	    /// Population is a plain number with no text accessor.
	    /// </summary>
	    public int Population
        {
			get { return CityAlmanacDataComponent.Population; }
        }

	    public int GovenmentType
        {
			get { return CityAlmanacDataComponent.GovenmentType; }
        }

	    public string GetGovenmentType()
        {
			return CityAlmanacDataComponent.GetGovenmentType();
        }

	    public string GetGovenmentType(Gender gender)
        {
			return CityAlmanacDataComponent.GetGovenmentType(gender);
        }

	    /// <summary>
	    /// Religions, Races and Ruler are arrays read from the component; reading any of them can
	    /// trigger resolution through the component accessor.
	    /// </summary>
	    public CyclopediaDatabaseString[] Religions
        {
			get { return CityAlmanacDataComponent.Religions; }
        }

	    public CityAlmanacRatioEntry[] Races
        {
			get { return CityAlmanacDataComponent.Races; }
        }

	    public int Imports
        {
			get { return CityAlmanacDataComponent.Imports; }
        }

	    public string GetImports()
        {
			return CityAlmanacDataComponent.GetImports();
        }

	    public string GetImports(Gender gender)
        {
			return CityAlmanacDataComponent.GetImports(gender);
        }

	    public int Exports
        {
			get { return CityAlmanacDataComponent.Exports; }
        }

	    public string GetExports()
        {
			return CityAlmanacDataComponent.GetExports();
        }

	    public string GetExports(Gender gender)
        {
			return CityAlmanacDataComponent.GetExports(gender);
        }

	    public CityAlmanacRulerStructure[] Ruler
        {
			get { return CityAlmanacDataComponent.Ruler; }
        }
	}
}
