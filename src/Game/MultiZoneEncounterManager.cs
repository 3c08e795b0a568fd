using System.Collections.Generic;
using Onyx;

namespace Game
{
    /// <summary>
    /// Handles spawning random encounters for world map triggers that allow for their use.
    /// Useful when you want a group of encounters to spawn in multiple zones, effectively
    /// increasing the pool of available encounters in those zones. Authoring - drop this 
    /// component into your loaded level scenes.
    /// </summary>
    public class MultiZoneEncounterManager : UnityEngine.MonoBehaviour
    {
        [UnityEngine.Tooltip("List of encounter lists that are made available to multiple zones.")]
        public MultiZoneEncounterList[] MultizoneEncounters;

        public static MultiZoneEncounterManager Instance { get; private set; }


        //Serializable nested class
        [System.Serializable]
        public class MultiZoneEncounterList
        {
            [UnityEngine.Tooltip("List of triggers that the specified encounters are valid in.")]
            public WorldMapEncounterTrigger[] Triggers;
            [UnityEngine.Tooltip("List of encounters that are made available to the listed triggers.")]
            public RandomEncounterData[] Encounters;  
            public string DesignNote = string.Empty;
        }

        /// <summary>
        /// Called by MonoBehaviours.
        /// </summary>
        void Awake()
        {
            // The last manager to wake becomes the instance, so only one should be loaded at a
            // time.
            Instance = this;
        }

        /// <summary>
        /// Called by MonoBehaviours.
        /// </summary>
        void OnDestroy()
        {
            // Clears the instance only when it is this object, so a newer manager is not
            // unregistered by an older one being destroyed.
            if(Instance == this)
            {
                Instance = null;
            }

            ComponentUtils.NullOutObjectReferences(this);
        }

        /// <summary>
        /// Returns all possible multizone encounters that a specified zone can use.
        /// </summary>
        public System.Collections.Generic.IEnumerable<RandomEncounterData> GetMultizoneEncountersForZone(Game.WorldMapEncounterTrigger zone)
        {
            // Null lists count as empty. One trigger listed in several lists gets every list's
            // encounters, and any encounter shared across those lists comes back once per list.
            for (int listIndex = 0; listIndex < MultizoneEncounters.NullSafeLength(); ++listIndex)
            {
                // Each list's Triggers array is used without a null check, so it must be assigned.
                if (MultizoneEncounters[listIndex].Triggers.Contains(zone))
                {
                    for (int encIndex = 0; encIndex < MultizoneEncounters[listIndex].Encounters.NullSafeLength(); ++encIndex)
                    {
                        yield return MultizoneEncounters[listIndex].Encounters[encIndex];
                    }
                }
            }
        }
    }
}
