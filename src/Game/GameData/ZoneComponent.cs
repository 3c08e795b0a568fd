/*
 * Holds a zone's display name ID, its main map and the maps in it. Parse reads only IDs; ZoneMap
 * and MapsInZone are filled from them by UpdateReferences, which takes a data provider and runs
 * after parsing, or by InitEmptyComponent for the shared Empty instance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The name and main map of a zone and the maps in it.
	/// </summary>
	public class ZoneComponent : GameDataComponent
	{
		private static ZoneComponent s_empty;

		public static ZoneComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ZoneComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Maps; } }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public MapGameData ZoneMap { get; private set; }
		public Guid ZoneMapID { get; private set; }
		public List<MapGameData> MapsInZone { get; private set; }
		public List<Guid> MapsInZoneIDs { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// An ID that does not resolve to a MapGameData falls back to MapGameData.Empty, so
			// ZoneMap is non-null after this call.
			ZoneMap = gameDataManager.GetGameDataObject(ZoneMapID) as MapGameData;
			if (ZoneMap == null)
			{
				ZoneMap = MapGameData.Empty;
			}

			// A fresh list on every call, so a second call rebuilds rather than appends; a zone
			// with no MapsInZoneIDs ends with an empty list.
			MapsInZone = new List<MapGameData>();
			if (MapsInZoneIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < MapsInZoneIDs.Count; i++)
				{
					MapGameData data = gameDataManager.GetGameDataObject(MapsInZoneIDs[i]) as MapGameData;
					if (data != null)
					{
						MapsInZone.Add(data);
					}
				}
			}
		}

		protected override void InitEmptyComponent()
		{
			DisplayName = -1;
			ZoneMap = MapGameData.Empty;
			MapsInZone = new List<MapGameData>();
			MapsInZoneIDs = new List<Guid>();
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("DisplayName"))
					{
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("ZoneMapID"))
					{
						// The Guid constructor throws FormatException on a string that is not a
						// GUID and ArgumentNullException on null.
						ZoneMapID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("MapsInZoneIDs"))
					{
						MapsInZoneIDs = GameDataObject.ParseGuidArray(jsonReader);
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
