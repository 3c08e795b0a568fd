using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Holds the random encounter under way: the encounter that the world map fired, how the party
	/// meets it (the scenario), and the ship the encounter brings for a duel at sea. Starting an
	/// encounter loads the encounter map; the map's RandomEncounterSpawner then reads the
	/// encounter from here.
	/// </summary>
	public class RandomEncounterManager : SingletonBehavior<RandomEncounterManager>
	{
		/// <summary>
		/// The map loaded for encounters that name no map of their own.
		/// </summary>
		public MapGameDataReference DefaultEncounterMap = new MapGameDataReference();

		/// <summary>
		/// The ship sailed by encounters at sea.
		/// </summary>
		public ShipGameDataReference DefaultEncounterShip = new ShipGameDataReference();

		public WorldMapEncounterGameData ActiveEncounter { get; private set; }

		public EncounterScenarioType Scenario { get; private set; }

		/// <summary>
		/// Makes the encounter the active one, met in the given way (by default, the standard way),
		/// and loads the encounter map.
		/// </summary>
		public void StartEncounter(WorldMapEncounterGameData encounterData, EncounterScenarioType scenario = EncounterScenarioType.Standard)
		{
			ActiveEncounter = encounterData;
			Scenario = scenario;
			if (!DataReference.IsNullOrEmpty(DefaultEncounterMap) && SceneLoadManager.Instance != null)
			{
				GameState.ChangeLevel(DefaultEncounterMap.Data);
			}
		}

		/// <summary>
		/// Sets the encounter of a map that was entered without one (a map placed for testing).
		/// </summary>
		public void SetOverrideEncounter(WorldMapEncounterGameData encounterData)
		{
			ActiveEncounter = encounterData;
		}

		public void EndEncounter()
		{
			ActiveEncounter = null;
			Scenario = EncounterScenarioType.Standard;
		}

		/// <summary>
		/// The ship of the active encounter; null when no encounter is under way.
		/// </summary>
		public ShipGameData GetEncounterShip()
		{
			if (DataObject.IsNullOrEmpty(ActiveEncounter) || DataReference.IsNullOrEmpty(DefaultEncounterShip))
			{
				return null;
			}
			return DefaultEncounterShip.Data;
		}
	}
}
