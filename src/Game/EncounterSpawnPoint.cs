/*
 * Holds the data for one encounter spawn slot: a waypoint, its spawn type, and a runtime
 * reservation flag.
 */
using System;
using UnityEngine;
using Game.GameData;

namespace Game
{
    [Serializable]
    public class EncounterSpawnPoint
    {
        public Waypoint SpawnPoint;
        public EncounterSpawnType SpawnType;

        public bool Reserved { get; set; }
    }
}
