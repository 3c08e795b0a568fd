using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A zone: its main map and the maps in it.
	/// </summary>
	public class ZoneGameData : GameDataObject
	{
		private static ZoneGameData s_empty;

		public static ZoneGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ZoneGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ZoneComponent ZoneComponent { get; private set; }

		public MapGameData ZoneMap { get { return ZoneComponent.ZoneMap; } }
		public Guid ZoneMapID { get { return ZoneComponent.ZoneMapID; } }
		public List<MapGameData> MapsInZone { get { return ZoneComponent.MapsInZone; } }
		public int DisplayName { get { return ZoneComponent.DisplayName; } }
		public string GetDisplayName(Gender gender) { return ZoneComponent.GetDisplayName(gender); }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ZoneComponent = GetComponent(typeof(ZoneComponent)) as ZoneComponent;
			if (ZoneComponent == null)
			{
				ZoneComponent = Game.GameData.ZoneComponent.Empty;
			}
		}
	}
}
