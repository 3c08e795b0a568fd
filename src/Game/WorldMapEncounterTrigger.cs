using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game
{
    /// <summary>
    /// Abstraction of a world map random encounter trigger, which is an invisible trigger that causes random
    /// encounters to occur whenever you win some dice rolls inside of it. Configurable for encounter frequency,
    /// as well as what encounters can occur inside it.
    /// </summary>
    public class WorldMapEncounterTrigger : UnityEngine.MonoBehaviour
    {
        [UnityEngine.Tooltip("List of encounters that can be chosen in this volume.")]
        public RandomEncounterData[] Encounters;

        [UnityEngine.Tooltip("The minimum time spent in this trigger before an encounter will fire (in world hours).")]
        public float MinTimeToEncounter = 1;
        [UnityEngine.Tooltip("The maximum time spent in this trigger before which an encounter will fire (in world hours).")]
        public float MaxTimeToEncounter = 2;
        [UnityEngine.Tooltip("This trigger will only be used when the character is in the specified transit mode.")]
        public GameData.WorldMapTransitMode TransitMode = GameData.WorldMapTransitMode.Sailing;

        [UnityEngine.SerializeField, UnityEngine.HideInInspector]
        private System.Guid m_guid = System.Guid.Empty;
        private bool m_playerInTrigger = false;
        private bool m_playerInTriggerAndValidTransitMode = false;
        private GameDateTime m_nextEncounterTime;

        
        /// <summary>
        /// Called by Unity.
        /// Generate a GUID for this trigger if it doesn't have one already.
        /// </summary>
        void OnValidate()
        {
            // Fills in a GUID only once, so the hit count saved for this trigger stays tied to it
            // across edits.
            if(m_guid == System.Guid.Empty)
            {
                m_guid = System.Guid.NewGuid();
            }
        }

        /// <summary>
        /// Called by Unity.
        /// Called every frame.
        /// Checks if the player is in this trigger and rolls for random encounters.
        /// </summary>
        void Update()
        {
            // The encounter timer starts only on the frame when the player, already inside,
            // matches the transit mode.
            if(m_playerInTrigger)
            {
                if(m_playerInTriggerAndValidTransitMode)
                {
                    // A mode change clears the valid flag, and the next matching frame replans
                    // from the current time. Leaving and re-entering the mode therefore resets the
                    // countdown.
                    if(TransitMode != GameData.WorldMapTransitMode.Any &&
                       WorldMapController.Instance.Player.CurrentTransitMode != TransitMode)
                    {
                        m_playerInTriggerAndValidTransitMode = false;
                    }
                    else if(WorldTime.Instance.CurrentTime >= m_nextEncounterTime)
                    {
                        FireNextEncounter();
                    }
                }
                else if(TransitMode == GameData.WorldMapTransitMode.Any ||
                        WorldMapController.Instance.Player.CurrentTransitMode == TransitMode)
                {
                    m_playerInTriggerAndValidTransitMode = true;

                    PlanNextEncounter();
                }
            }
        }

        /// <summary>
        /// Called by Unity.
        /// Checks if the player has entered this trigger, and commences checking for
        /// switching to its valid transit mode.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject == WorldMapController.Instance.Player.gameObject)
            {
                m_playerInTrigger = true;
            }
        }

        /// <summary>
        /// Called by Unity.
        /// Checks if the player has exited this trigger, and cancels checking for
        /// switching to its valid transit mode while in it.
        /// </summary>
        void OnTriggerExit(Collider other)
        {
            if (other.gameObject == WorldMapController.Instance.Player.gameObject)
            {
                m_playerInTrigger = false;
                m_playerInTriggerAndValidTransitMode = false;
            }
        }

        /// <summary>
        /// Delays the next encounter for this trigger by the specified time.
        /// </summary>
        public void DelayTriggerTime(GameTimeInterval time)
        {
            // Pushes back only the timer already planned. Replanning on re-entry overwrites the
            // delay.
            m_nextEncounterTime += time;
        }

        /// <summary>
        /// Picks a time for the next random encounter to potentially fire.
        /// </summary>
        void PlanNextEncounter()
        {
            // Seeded from the transform and the hit count, so the same trigger with the same hit
            // count always picks the same delay and encounter. The factor 31 spaces the seeds out
            // between hits.
            int seed = transform.GetGenericRandomSeed() + WorldMapGlobal.Instance.GetTriggerHitCount(m_guid) * 31; 
            OEIRandom.Seed(seed);
            // PopSeed in finally restores the previous random state even if the roll throws.
            try
            {
                // Hours become game seconds. For example, 1.5 h × 60 s × 60 min = 5400 seconds,
                // truncated to whole seconds.
                float timeToEncounterHours = OEIRandom.RangeInclusive(MinTimeToEncounter, MaxTimeToEncounter);
                //Encounters occur every X hours
                //X = timeToEncounterHours
                //The conversion below, (float) WorldTime.Instance.SecondsPerMinute * WorldTime.Instance.MinutesPerHour, would translate your hours into seconds for use in our system.
                m_nextEncounterTime = new GameDateTime(WorldTime.Instance.CurrentTime) + new GameTimeInterval((int)(timeToEncounterHours * WorldTime.Instance.SecondsPerMinute * WorldTime.Instance.MinutesPerHour));
            }
            finally
            {
                OEIRandom.PopSeed();
            }
        }

        /// <summary>
        /// Picks an encounter for this trigger.
        /// </summary>
        Game.GameData.WorldMapEncounterGameData GetNextEncounter()
        {
            //Retrieve the list of encounters that fit our predicates 
            System.Collections.Generic.List<RandomEncounterData> validEncounters = new System.Collections.Generic.List<RandomEncounterData>();
            // Encounters must be non-null. Invalid entries, such as ones whose conditions fail,
            // are dropped before weighting.
            for(int encounter = 0; encounter < Encounters.Length; ++encounter)
            {
                if(Encounters[encounter].IsValid())
                {
                    validEncounters.Add(Encounters[encounter]);
                }
            }
            // Needs a MultiZoneEncounterManager in a loaded scene, because Instance is used
            // without a null check.
            foreach (var multizoneEncounter in MultiZoneEncounterManager.Instance.GetMultizoneEncountersForZone(this))
            {
                if (multizoneEncounter.IsValid())
                {
                    validEncounters.Add(multizoneEncounter);
                }
            }

            //Roll for an encounter
            int seed = transform.GetGenericRandomSeed() + WorldMapGlobal.Instance.GetTriggerHitCount(m_guid) * 31;
            OEIRandom.Seed(seed);
            try
            {
                RandomEncounterData nextEncounterData = OEIRandom.WeightedElement(validEncounters,
                (encounter) => { return encounter.Weight; }); 

                // An empty candidate list yields null, and then no encounter fires.
                return (nextEncounterData != null) ? nextEncounterData.GameData.Data : null;
            }
            finally
            {
                OEIRandom.PopSeed();
            }
        }

        /// <summary>
        /// Fires off the next encounter.
        /// </summary>
        void FireNextEncounter()
        {
            GameData.WorldMapEncounterGameData nextEncounter = GetNextEncounter();
            // The hit count does not change when no encounter fires, so the next plan reuses the
            // same seed and therefore the same delay.
            if (!Onyx.DataObject.IsNullOrEmpty(nextEncounter))
            {
                FireEncounter(nextEncounter);
            }

            PlanNextEncounter();
        }

        /// <summary>
        /// Fires off the specified encounter.
        /// </summary>
        void FireEncounter(GameData.WorldMapEncounterGameData encounterData)
        {
            // Raising the hit count before firing changes the seed for the next plan and pick.
            WorldMapGlobal.Instance.IncrementTriggerHitCount(m_guid);
            WorldMapGlobal.Instance.FireEncounter(encounterData);
        }
    }
}
