/*
 * Describes a city map zone: its city, display name, main map, optional game zone and extra maps,
 * all forwarded from CityMapZoneComponent, which falls back to its Empty when missing.
 * GetMapsInZone merges the game zone's maps, the extra maps and the main map into one deduplicated
 * list that is built once and then cached. GetName and GetDatabaseString choose between the zone's
 * own name and the linked game zone's name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace Game.GameData
{
    public class CityMapZoneGameData : Onyx.GameDataObject, IDisplayName
    {
        public const string DataTypeID = "d4f32d0b-ffce-4dc3-9068-b0dae3a018b2";
        public const string BundleName = "worldmap";
  
        /// <summary>
        /// Filled on the first GetMapsInZone call and never rebuilt afterwards.
        /// </summary>
        private ReadOnlyCollection<MapGameData> m_mapsInZone;

        public CityMapZoneComponent CityMapZoneComponent { get; private set; }
        public CityGameData City { get { return CityMapZoneComponent.City; } }
        public Guid CityID { get { return CityMapZoneComponent.CityID; } }
        public int DisplayName { get { return CityMapZoneComponent.DisplayName; } }
        public string GetDisplayName() { return CityMapZoneComponent.GetDisplayName(); }
        public string GetDisplayName(Gender gender) { return CityMapZoneComponent.GetDisplayName(gender); }
        public MapGameData MainMap { get { return CityMapZoneComponent.MainMap; } }
        public Guid MainMapID { get { return CityMapZoneComponent.MainMapID; } }
        public ZoneGameData GameZone { get { return CityMapZoneComponent.GameZone; } }
        public Guid GameZoneID { get { return CityMapZoneComponent.GameZoneID; } }
        public List<MapGameData> Maps { get { return CityMapZoneComponent.Maps; } }

        private static CityMapZoneGameData s_empty;
        public static CityMapZoneGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CityMapZoneGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();
            CityMapZoneComponent = GetComponent(typeof(CityMapZoneComponent)) as CityMapZoneComponent;
            if (CityMapZoneComponent == null) { CityMapZoneComponent = Game.GameData.CityMapZoneComponent.Empty; }
        }

        public IList<MapGameData> GetMapsInZone()
        {
            if (m_mapsInZone == null)
            {
                // A HashSet drops maps listed in more than one source, such as the main map also
                // appearing in Maps. The order of the resulting list follows set enumeration,
                // which is not guaranteed.
                var mapsInZone = new HashSet<MapGameData>();

                // The game zone is optional; its maps are merged only when it is set and not
                // empty.
                if (Onyx.DataObject.IsNullOrEmpty(GameZone) == false)
                {
                    mapsInZone.AddRange(GameZone.MapsInZone);
                }

                mapsInZone.AddRange(Maps);
                mapsInZone.Add(MainMap);

                m_mapsInZone = new ReadOnlyCollection<MapGameData>(mapsInZone.ToList());
            }

            return m_mapsInZone;
        }

        /// <summary>
        /// Prefers the linked game zone's name whenever one is set, even if this zone has its own
        /// display name.
        /// </summary>
        public string GetName(Gender gender)
        {
            if (Onyx.DataObject.IsNullOrEmpty(GameZone) == false)
            {
                return GameZone.GetDisplayName(gender);
            }
            return GetDisplayName(gender);
        }

        /// <summary>
        /// Picks the string source in order: a DisplayName of 0 or more uses this zone's table,
        /// otherwise the game zone's, and with neither it returns a Maps entry of -1.
        /// </summary>
        public DatabaseString GetDatabaseString()
        {
            if (CityMapZoneComponent.DisplayName >= 0)
            {
                return new DatabaseString(CityMapZoneComponent.DisplayNameStringTable, DisplayName);
            }
            else if (Onyx.DataObject.IsNullOrEmpty(GameZone) == false)
            {
                return new DatabaseString(GameZone.ZoneComponent.DisplayNameStringTable, GameZone.DisplayName);
            }

            return new DatabaseString(StringTableType.Maps, -1);
        }
    }
}
