/*
 * Links a city map zone to its city, main map, game zone and a list of maps, plus a display-name
 * string ID looked up in the Maps table. Parse stores only the GUIDs, after resetting every link
 * to its empty value. UpdateReferences later swaps those GUIDs for records fetched from the
 * provider, so it must run after Parse. Single links fall back to each type's shared Empty record
 * on a miss, while the map list drops IDs that do not resolve.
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
    /// Parsed part of a CityMapZone record: the values its record and references read.
    /// </summary>
    public class CityMapZoneComponent : GameDataComponent
    {
        private static CityMapZoneComponent s_empty;
        public static CityMapZoneComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CityMapZoneComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CityMapZoneComponent()
        {
        }

        public CityGameData City { get; private set; }
        /// <summary>
        /// InitEmptyComponent does not reset the IDs, so an ID the data omits keeps its earlier
        /// value, which is Guid.Empty on a new instance.
        /// </summary>
        public Guid CityID { get; private set; }
        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Maps; } }
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public MapGameData MainMap { get; private set; }
        public Guid MainMapID { get; private set; }
        public ZoneGameData GameZone { get; private set; }
        public Guid GameZoneID { get; private set; }
        public List<MapGameData> Maps { get; private set; }
        public List<Guid> MapsIDs { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The as-cast makes both an unknown ID and a record of another type null, and that
            // null is swapped for CityGameData.Empty, so readers of City never see null; MainMap
            // and GameZone follow the same pattern.
            City = gameDataManager.GetGameDataObject(CityID) as CityGameData;
            if (City == null)
            {
                City = Game.GameData.CityGameData.Empty;
            }
            MainMap = gameDataManager.GetGameDataObject(MainMapID) as MapGameData;
            if (MainMap == null)
            {
                MainMap = Game.GameData.MapGameData.Empty;
            }
            GameZone = gameDataManager.GetGameDataObject(GameZoneID) as ZoneGameData;
            if (GameZone == null)
            {
                GameZone = Game.GameData.ZoneGameData.Empty;
            }
            // The list is rebuilt on each call and sized for every ID, but only resolved maps are
            // added. Maps can therefore be shorter than MapsIDs, and their indexes need not line
            // up: three IDs with the second unknown give two maps, the first and third, at indexes
            // 0 and 1.
            Maps = new List<MapGameData>(MapsIDs.Count);
            for (int i = 0; i < MapsIDs.Count; ++i)
            {
                MapGameData gameDataObject = gameDataManager.GetGameDataObject(MapsIDs[i]) as MapGameData;
                if (gameDataObject != null)
                {
                    Maps.Add(gameDataObject);
                }
            }
        }

        protected override void InitEmptyComponent()
        {
            City = Game.GameData.CityGameData.Empty;
            DisplayName = -1;
            MainMap = Game.GameData.MapGameData.Empty;
            GameZone = Game.GameData.ZoneGameData.Empty;
            // Both lists start empty rather than null, so UpdateReferences can read MapsIDs.Count
            // when the data has no MapsIDs property.
            MapsIDs = new List<Guid>();
            Maps = new List<MapGameData>();
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("CityID"))
                    {
                        // new Guid throws FormatException on text that is not a GUID and
                        // ArgumentNullException on a JSON null; either one ends Parse with an
                        // exception.
                        CityID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DisplayName"))
                    {
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MainMapID"))
                    {
                        MainMapID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("GameZoneID"))
                    {
                        GameZoneID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("MapsIDs"))
                    {
                        MapsIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
