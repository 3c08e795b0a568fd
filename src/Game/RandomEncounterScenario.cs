/*
 * Holds a scenario type and the spawn points a RandomEncounterSpawner places creatures on.
 */
using UnityEngine;
using Game.GameData;

namespace Game
{
    public class RandomEncounterScenario : MonoBehaviour
    {
        public EncounterScenarioType ScenarioType;

        public EncounterSpawnPoint[] EncounterSpawns;
    }
}
