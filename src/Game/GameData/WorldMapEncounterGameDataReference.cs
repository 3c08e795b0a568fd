using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Serializable link to a WorldMapEncounterGameData that resolves on first use and falls back to WorldMapEncounterGameData.Empty.
	/// </summary>
	[Serializable]
	public class WorldMapEncounterGameDataReference : GameDataReference
	{
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid(WorldMapEncounterGameData.DataTypeID) };

		private WorldMapEncounterGameData m_data;

		public WorldMapEncounterGameDataReference()
		{
		}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();

			m_data = ResourceManager.GetGameDataObject(ID) as WorldMapEncounterGameData;
			if (m_data == null)
			{
				m_data = WorldMapEncounterGameData.Empty;

				// At play time an unresolved ID is cleared; the editor keeps the authored value.
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		/// <summary>
		/// The encounter's name for its icon on the map.
		/// </summary>
		public string GetMapIconName()
		{
			return GetMapIconName(Gender.Neuter);
		}

		public string GetMapIconName(Gender gender)
		{
			return Data.GetName(gender);
		}

		public bool IsHostile
		{
			get { return Data.IsHostile; }
		}

		public WorldMapEncounterGameData Data
		{
			get
			{
				if (m_data != null)
				{
					return m_data;
				}

				AssignReference();

				return m_data;
			}
		}

		public WorldMapEncounterComponent WorldMapEncounterComponent
		{
			get
			{
				return Data.WorldMapEncounterComponent;
			}
		}

		public string EncounterType { get { return WorldMapEncounterComponent.EncounterType; } }
		public EncounterBiomeGameData Biome { get { return WorldMapEncounterComponent.Biome; } }
		public Guid BiomeID { get { return WorldMapEncounterComponent.BiomeID; } }
		public WorldMapEncounterSpawn[] CreatureSpawns { get { return WorldMapEncounterComponent.CreatureSpawns; } }
	}
}
