/*
 * Chooses which RandomEncounter under an object's root container serves a given world-map
 * encounter, and leaves only that one active.
 */
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game
{
    public class RandomEncounter : OnyxBehavior
    {
        [Tooltip("This random encounter will only be valid for this encounter data")]
        public WorldMapEncounterGameDataReference OverrideEncounter;

        /// <summary>
        /// Scans every RandomEncounter under the root container, inactive ones included. An entry
        /// whose OverrideEncounter matches encounterData wins at once. Otherwise the last entry
        /// with no override is used. For example, with children [A no override, X overriding Y, B
        /// no override] and data Z, the result is B. With no root container the method returns
        /// null, deactivates nothing and logs the warning.
        /// </summary>
        public static RandomEncounter FindRandomEncounter(WorldMapEncounterGameData encounterData, GameObject gameObject)
        {
            RandomEncounter activeEncounter = null;
            RandomEncounter defaultEncounter = null;

            RootObjectContainer rootObjectContainer = RootObjectContainer.GetParentRootObjectContainer(gameObject);
            if (rootObjectContainer)
            {
                RandomEncounter[] encounterList = rootObjectContainer.GetComponentsInChildren<RandomEncounter>(true);

                for (int i = 0; i < encounterList.Length; i++)
                {
                    RandomEncounter randomEncounter = encounterList[i];
                    if (DataReference.IsNullOrEmpty(randomEncounter.OverrideEncounter))
                    {
                        defaultEncounter = randomEncounter;
                    }
                    else if (randomEncounter.OverrideEncounter.Data == encounterData)
                    {
                        activeEncounter = randomEncounter;
                        break;
                    }
                }

                if (activeEncounter == null)
                {
                    activeEncounter = defaultEncounter;
                }

                // This runs even when no match or default was found, and in that case it
                // deactivates every entry.
                DeactivateOtherEncounters(encounterList, activeEncounter);
            }

            if (activeEncounter == null)
            {
                UIDebug.LogOnScreenWarning("Unable to find default encounter object", UIDebug.Department.Design, 10f);
            }

            return activeEncounter;
        }

        /// <summary>
        /// Compares by reference, so exactly the passed instance stays active; a null
        /// activeEncounter deactivates the whole list.
        /// </summary>
        public static void DeactivateOtherEncounters(RandomEncounter[] encounterList, RandomEncounter activeEncounter)
        {
            for (int i = 0; i < encounterList.Length; i++)
            {
                RandomEncounter randomEncounter = encounterList[i];
                if (randomEncounter == activeEncounter)
                {
                    randomEncounter.gameObject.SetActive(true);
                }
                else
                {
                    randomEncounter.gameObject.SetActive(false);
                }
            }
        }
    }
}
