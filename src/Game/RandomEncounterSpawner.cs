/*
 * Spawns the creatures of a world-map random encounter when the spawner preactivates, and carries
 * what it spawned across save and load. Preactivate takes the encounter data and scenario type
 * from RandomEncounterManager, or from the inspector overrides. It keeps one RandomEncounter
 * through FindRandomEncounter, picks one matching RandomEncounterScenario at random, and hands it
 * to SpawnCreatures. SpawnCreatures filters each creature with ShouldSpawn and places it through
 * SpawnCreature. Non-passive AI creatures are tracked in m_spawnedEnemies. PreSave turns them into
 * instance GUIDs, Save and Load move those GUIDs with the spawned and emerge flags, and PostLoad
 * resolves them back to controllers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game
{
    [Serializable]
    public class RandomEncounterSpawner : OnyxBehavior, IPersistentData, IPersistentDataJson
    {
        /// <summary>
        /// Version 2 writes the spawned flag, the GUID count, the GUIDs and the emerge flag. Load
        /// also accepts version 1, which holds only the spawned flag, and throws on any other
        /// number.
        /// </summary>
        public const int SaveVersion = 2;
        [NonSerialized]
        private int m_loadVersion;

        public static readonly Guid TypeID = new Guid("029a33e5-6819-42a1-9f38-2a50dbdc21f2");
        public virtual Guid GetTypeID() { return TypeID; }
        public virtual int GetSaveVersion() { return SaveVersion; }

        [Serializable]
        private class PersistentData
        {
            [NonSerialized] public bool m_spawned;
            [NonSerialized] public bool m_shouldEmerge;
            [NonSerialized] public List<Guid> m_spawnedGuids = new List<Guid>();
        }

        /// <summary>
        /// These wrapper properties forward to m_persistentRandomEncounterSpawner, so every read or
        /// write through them lands in the state that gets saved.
        /// </summary>
        private bool m_spawned
        {
            get { return m_persistentRandomEncounterSpawner.m_spawned; }
            set { m_persistentRandomEncounterSpawner.m_spawned = value; }
        }

        private List<Guid> m_spawnedGuids
        {
            get { return m_persistentRandomEncounterSpawner.m_spawnedGuids; }
            set { m_persistentRandomEncounterSpawner.m_spawnedGuids = value; }
        }

        private bool m_shouldEmerge
        {
            get { return m_persistentRandomEncounterSpawner.m_shouldEmerge; }
            set { m_persistentRandomEncounterSpawner.m_shouldEmerge = value; }
        }

        [HideInInspector]
        private PersistentData m_persistentRandomEncounterSpawner = new PersistentData();

        [Tooltip("The Random Encounter Spawner will use this encounter to spawn enemies if there is not an active random encounter")]
        public WorldMapEncounterGameDataReference OverrideEncounter;

        [Tooltip("The Random Encounter Spawner will use this type if there is not an active random encounter")]
        public EncounterScenarioType OverrideStartingPosition;

        /// <summary>
        /// Set in Preactivate, either from RandomEncounterManager or from OverrideStartingPosition,
        /// and used to filter the scenarios.
        /// </summary>
        private EncounterScenarioType m_scenarioType;

        /// <summary>
        /// Holds the runtime controllers of spawned non-passive creatures. It is not written
        /// directly; PreSave converts it to m_spawnedGuids.
        /// </summary>
        private List<AIController> m_spawnedEnemies = new List<AIController>();

        public virtual bool ShouldSave()
        {
            return true;
        }

        /// <summary>
        /// The write order here must stay identical to the read order in LoadVersion2.
        /// </summary>
        public virtual void Save(BinaryWriter writer)
        {
            PersistentUtils.WriteBool(writer, m_persistentRandomEncounterSpawner.m_spawned);
            PersistentUtils.WriteInt(writer, m_persistentRandomEncounterSpawner.m_spawnedGuids.Count);

            for (int i = 0; i < m_persistentRandomEncounterSpawner.m_spawnedGuids.Count; i++)
            {
                PersistentUtils.WriteGuid(writer, m_persistentRandomEncounterSpawner.m_spawnedGuids[i]);
            }

            PersistentUtils.WriteBool(writer, m_persistentRandomEncounterSpawner.m_shouldEmerge);
        }

        /// <summary>
        /// Commas are written by hand. Array elements get one comma between each pair, so three
        /// GUIDs produce two commas.
        /// </summary>
        public virtual void SaveJson(StringBuilder writer)
        {
            PersistentUtils.WriteJsonBool(writer, "m_spawned", m_persistentRandomEncounterSpawner.m_spawned);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonArrayBegin(writer, "m_spawnedGuids");
            for (int i = 0; i < m_persistentRandomEncounterSpawner.m_spawnedGuids.Count; i++)
            {
                if (i != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                PersistentUtils.WriteJsonArrayValue(writer, m_persistentRandomEncounterSpawner.m_spawnedGuids[i].ToString());
            }
            PersistentUtils.WriteJsonArrayEnd(writer);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonBool(writer, "m_shouldEmerge", m_persistentRandomEncounterSpawner.m_shouldEmerge);
        }

        public virtual void Load(BinaryReader reader, int version)
        {
            m_loadVersion = version;

            // Registration happens before the switch, so even a version that then throws has
            // already been registered.
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);

            switch (m_loadVersion)
            {
                case SaveVersion:
                    LoadVersion2(reader);
                    break;
                case 1:
                    LoadVersion1(reader);
                    break;
                default:
                    throw new Exception("Invalid version number " + version + " passed into RandomEncounterSpawner.");
            }
        }

        public virtual void LoadJson(JsonTextReader jsonReader)
        {
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
        }

        private void LoadVersion2(BinaryReader reader)
        {
            m_persistentRandomEncounterSpawner.m_spawned = PersistentUtils.ReadBool(reader);

            // Clearing first makes a load replace the current GUID list instead of appending to
            // it.
            m_spawnedGuids.Clear();
            int numSpawnedGuids = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < numSpawnedGuids; i++)
            {
                m_persistentRandomEncounterSpawner.m_spawnedGuids.Add(PersistentUtils.ReadGuid(reader));
            }

            m_persistentRandomEncounterSpawner.m_shouldEmerge = PersistentUtils.ReadBool(reader);
        }

        private void LoadVersion1(BinaryReader reader)
        {
            // A version 1 save has no GUIDs or emerge flag, so those keep whatever values they
            // already held.
            m_persistentRandomEncounterSpawner.m_spawned = PersistentUtils.ReadBool(reader);
        }

        /// <summary>
        /// Resolves the encounter, deactivates every scenario except one randomly kept match, and
        /// spawns creatures into that one. The candidates are cached first so nothing spawns until
        /// the filtering is done.
        /// </summary>
        protected override void Preactivate()
        {
            base.Preactivate();

            GameState.OnSceneEntered += OnSceneEntered;
            // Stays true until OnSceneEntered clears it; PostLoad restarts emerge animations only
            // while it is true.
            m_shouldEmerge = true;

            m_scenarioType = RandomEncounterManager.Instance.Scenario;

            // find the encounters ...
            WorldMapEncounterGameData encounterData = RandomEncounterManager.Instance.ActiveEncounter;
            // When the manager has no active encounter, the spawner's own inspector values are
            // used instead. They are pushed back to the manager, and the player's start point is
            // moved to this spawner.
            if (DataObject.IsNullOrEmpty(encounterData))
            {
                m_scenarioType = OverrideStartingPosition;
                encounterData = OverrideEncounter.Data;
                RandomEncounterManager.Instance.SetOverrideEncounter(encounterData);
                Player player = GameState.PlayerCharacter;
                if (player != null)
                {
                    player.SetStartPoint(StartPoint.PointLocation.RandomEncounter, this);
                }
            }

            //cache these so if there is a problem we dont spawn creatures
            List<RandomEncounterScenario> spawnedScenarios = new List<RandomEncounterScenario>();

            RandomEncounter defaultEncounter = RandomEncounter.FindRandomEncounter(encounterData, gameObject);
            if (defaultEncounter)
            {
                // Creatures are shuffled onto typed spawn points only for a default encounter, one
                // with no override. A RandomEncounter bound to specific encounter data maps
                // creatures to points by index.
                bool randomize = DataReference.IsNullOrEmpty(defaultEncounter.OverrideEncounter);

                RandomEncounterScenario[] encounterScenarios = defaultEncounter.GetComponentsInChildren<RandomEncounterScenario>(true);
                foreach (RandomEncounterScenario encounterScenario in encounterScenarios)
                {
                    if (encounterScenario.ScenarioType == m_scenarioType)
                    {
                        spawnedScenarios.Add(encounterScenario);
                    }
                    else
                    {
                        encounterScenario.gameObject.SetActive(false);
                    }
                }

                if (spawnedScenarios.Count > 0)
                {
                    // The index picked here is the only matching scenario kept active and spawned
                    // into; every other match is deactivated.
                    int scenarioToKeep = OEIRandom.Index(spawnedScenarios.Count);

                    for (int i = 0; i < spawnedScenarios.Count; i++)
                    {
                        RandomEncounterScenario encounterScenario = spawnedScenarios[i];

                        if (i == scenarioToKeep)
                        {
                            encounterScenario.gameObject.SetActive(true);

                            //start spawning enemies
                            SpawnCreatures(encounterScenario, encounterData, randomize);
                        }
                        else
                        {
                            encounterScenario.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    UIDebug.LogOnScreenWarning("No random encounter scenario for type " + m_scenarioType, UIDebug.Department.Design, 10f);
                }

                // Set even when no scenario matched and nothing spawned. It stays unset only when
                // no RandomEncounter was found.
                m_spawned = true;
            }
        }

        protected override void OnyxDestroy()
        {
            base.OnyxDestroy();
            // Matches the subscription made in Preactivate.
            GameState.OnSceneEntered -= OnSceneEntered;
        }

        /// <summary>
        /// If m_spawned is already true, for example restored by Load, the method returns without
        /// spawning anything.
        /// </summary>
        public void SpawnCreatures(RandomEncounterScenario scenario, WorldMapEncounterGameData encounterData, bool randomize)
        {
            if (m_spawned)
                return;

            if (randomize)
            {
                //rather than using the order returned by the spawn point randomizer, we shuffle it ourselves.
                //This leaves our spawn creatures in the same original order the designer specified, which makes
                //debugging and testing easier. For designers, creatures will appear as expected.

                IList<EncounterSpawnPoint> points = scenario.EncounterSpawns.CloneShuffle();
                for (int i = 0; i < encounterData.CreatureSpawns.Length; i++)
                {
                    bool spawned = false;

                    WorldMapEncounterSpawn creatureSpawn = encounterData.CreatureSpawns[i];
                    if (!ShouldSpawn(creatureSpawn.AppearsInDifficulty))
                    {
                        continue;
                    }

                    // A creature typed ANY is skipped with a warning; only spawn points may use
                    // ANY as a wildcard.
                    if (creatureSpawn.SpawnType == EncounterSpawnType.ANY)
                    {
                        UIDebug.LogOnScreenWarning("Ignoring spawn tagged with type ANY for encounter " + encounterData, UIDebug.Department.Design, 10f);
                        continue;
                    }

                    //loop until we find a spawn point with the same tag as the spawn creature
                    for (int j = 0; j < points.Count; j++)
                    {
                        EncounterSpawnPoint spawnPoint = points[j];

                        if (spawnPoint.Reserved)
                        {
                            continue;
                        }

                        if (spawnPoint.SpawnType == EncounterSpawnType.ANY || creatureSpawn.SpawnType == spawnPoint.SpawnType)
                        {
                            // The first matching point is the only one tried: if SpawnCreature
                            // returns false, the loop still breaks and the warning below fires.
                            spawned = SpawnCreature(creatureSpawn, spawnPoint);
                            break;
                        }
                    }

                    if (!spawned)
                    {
                        UIDebug.LogOnScreenWarning("Could not find a spawn point for " + creatureSpawn.SpawnType, UIDebug.Department.Design, 10f);
                    }
                }
            }
            else
            {
                // Creature entry i goes to spawn point i, ignoring types and the Reserved flag.
                // Entries skipped by difficulty still use up their index. With three entries and
                // two points, the third entry gets no point and logs the warning.
                for (int i = 0; i < encounterData.CreatureSpawns.Length; i++)
                {
                    WorldMapEncounterSpawn creatureSpawn = encounterData.CreatureSpawns[i];

                    if (!ShouldSpawn(creatureSpawn.AppearsInDifficulty))
                    {
                        continue;
                    }

                    bool spawned = false;

                    //if we exceed the number of available spawn locations, the enemy has to disappear
                    if (i < scenario.EncounterSpawns.Length)
                    {
                        spawned = SpawnCreature(creatureSpawn, scenario.EncounterSpawns[i]);
                    }

                    //if we could not find a spawn point, we give up.
                    if (!spawned)
                    {
                        UIDebug.LogOnScreenWarning("Could not find a spawn creature for " + encounterData.DebugName, UIDebug.Department.Design, 10f);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the prefab (or its alternate), places it on the waypoint, and sets up its AI. It
        /// returns false only when the asset fails to load. It returns true both on a real spawn
        /// and on a deliberate no-spawn.
        /// </summary>
        private bool SpawnCreature(WorldMapEncounterSpawn creatureSpawn, EncounterSpawnPoint spawnPoint)
        {
            string spawnString = creatureSpawn.SpawnPrefab;

            //if this spawn has kill spawns and we murdered crew for the ship duel config, then do the kill spawn (or no spawn)
            if (ShipDuelManager.IsInCombatEncounter() && creatureSpawn.CrewKilled > 0)
            {
                //see if this encounter killed any crew, and spawn alternates accordingly
                ShipState playerShip = ShipDuelManager.Instance.GetShipState(ShipDuelParticipant.Opponent);
                // For example, a starting crew of 10, a layout of 8 and 2 injured give 6 alive and
                // 4 lost. With CrewKilled 3, 4 >= 3 selects the alternate prefab, or no spawn when
                // the alternate is empty.
                int playerCrewAlive = playerShip.Configuration.CrewLayout.Count - playerShip.CurrentInjuredCrewCount;
                int crewTotal = ShipDuelManager.Instance.GetShipState(ShipDuelParticipant.Opponent).Configuration.ShipData.GetStartingCrewCount();
                int crewLost = crewTotal - playerCrewAlive;

                if (crewLost >= creatureSpawn.CrewKilled)
                {
                    if (!string.IsNullOrEmpty(creatureSpawn.AlternateSpawnPrefab))
                    {
                        spawnString = creatureSpawn.AlternateSpawnPrefab;
                    }
                    else
                    {
                        // This no-spawn counts as success but leaves the point unreserved, so a
                        // later creature can still use it.
                        return true;
                    }
                }
            }

            GameObject obj = ResourceManager.LoadAsset(spawnString, AssetBundleHint.Characters, true) as GameObject;
            if (obj == null)
            {
                Debug.Log("Unable to load creature \"" + creatureSpawn.SpawnPrefab + "\" for random encounter");
                return false;
            }

            //do the creature spawn
            obj.transform.rotation = spawnPoint.SpawnPoint.transform.rotation;
            obj.transform.position = spawnPoint.SpawnPoint.transform.position;

            AIController aiController = obj.GetComponent<AIController>();
            if (aiController != null)
            {
                // An EmergeIndex above zero starts an emerge sequence. Otherwise the AI is told to
                // use the waypoint object as its scripted target, and its default behavior is
                // rebuilt.
                if (creatureSpawn.EmergeIndex > 0)
                {
                    EmergeController emergeController = ResourceManager.GetOrAddComponent<EmergeController>(obj);
                    emergeController.EmergeIndex = creatureSpawn.EmergeIndex;
                    emergeController.EmergeStart(true);
                }
                else
                {
                    aiController.ScriptedBehavior = ScriptedBehaviorType.UseScriptedObject;
                    aiController.ScriptedUseObject = spawnPoint.SpawnPoint.gameObject;
                    aiController.ReInitializeDefaultBehavior();
                }

                // Passive spawns are left out of m_spawnedEnemies, so ForceAttack and save
                // tracking ignore them.
                if (creatureSpawn.SpawnType != EncounterSpawnType.Passive)
                {
                    m_spawnedEnemies.Add(aiController);
                }
            }

            // Reserving the point keeps the randomized loop from placing a second creature on it.
            spawnPoint.Reserved = true;

            return true;
        }

        /// <summary>
        /// Story Time uses the current map's StoryTimeSpawnSetting, or Normal when there is no map.
        /// The chosen difficulty is then tested against its bit in flags. For example, with Hard
        /// and flags Easy|Normal the AND is zero, so the creature is skipped.
        /// </summary>
        bool ShouldSpawn(SpawnDifficultySettings flags)
        {
            // story time uses the spawn flags of the level it is in.
            GameDifficulty storyTimeMapSetting = GameDifficulty.Normal;
            if (GameState.Instance.CurrentMap != null)
            {
                storyTimeMapSetting = GameState.Instance.CurrentMap.StoryTimeSpawnSetting;
            }
            else
            {
                Debug.LogWarning("CurrentMap was null in encounter spawning.", this);
            }

            GameDifficulty gameDifficultyForSpawn = GameState.Instance.Difficulty;
            if (gameDifficultyForSpawn == GameDifficulty.StoryTime)
            {
                gameDifficultyForSpawn = storyTimeMapSetting;
            }

            switch (gameDifficultyForSpawn)
            {
                case GameDifficulty.Easy: return (flags & SpawnDifficultySettings.Easy) != 0;
                case GameDifficulty.Normal: return (flags & SpawnDifficultySettings.Normal) != 0;
                case GameDifficulty.Hard: return (flags & SpawnDifficultySettings.Hard) != 0;
                case GameDifficulty.PathOfTheDamned: return (flags & SpawnDifficultySettings.PathOfTheDamned) != 0;
            }
            // A difficulty not listed in the switch never spawns.
            return false;
        }





        /// <summary>
        /// Makes every tracked enemy attack the primary party member closest to it, by pushing a
        /// preparing-to-act behavior with a forced attack action.
        /// </summary>
        public void ForceAttack()
        {
            for (int i = 0; i < m_spawnedEnemies.Count; i++)
            {
                AIController ai = m_spawnedEnemies[i];
                PartyMember closestMember = PartyManager.Instance.GetClosestPrimaryMember(ai.transform.position);
                Game.AI.AttackAction attackAction = AIBehaviorManager.AllocateAttackAction(ai.gameObject, closestMember.gameObject);
                AIBehavior preparingToAct = AIBehaviorManager.AllocatePreparingToActBehaviorWithForcedAction(ai, attackAction);
                ai.BehaviorStack.PushBehavior(preparingToAct, true);
            }
        }

        /// <summary>
        /// Once a scene has been entered, PostLoad no longer restarts emerge sequences.
        /// </summary>
        private void OnSceneEntered(string sceneName)
        {
            m_shouldEmerge = false;
        }

        /// <summary>
        /// Rebuilds m_spawnedGuids from the live enemies just before saving, skipping destroyed
        /// ones, so Save writes the current set.
        /// </summary>
        public virtual void PreSave()
        {
            m_spawnedGuids.Clear();

            for (int i = 0; i < m_spawnedEnemies.Count; i++)
            {
                if (m_spawnedEnemies[i] != null)
                {
                    m_spawnedGuids.Add(InstanceID.GetObjectID(m_spawnedEnemies[i].gameObject));
                }
            }
        }

        /// <summary>
        /// Resolves each saved GUID back to its object and appends the AI controllers to
        /// m_spawnedEnemies. Emerge is restarted only when the loaded emerge flag is set and the
        /// creature has an EmergeIndex above zero.
        /// </summary>
        public virtual void PostLoad()
        {
            for (int i = 0; i < m_spawnedGuids.Count; i++)
            {
                GameObject obj = InstanceID.GetObjectByID(m_spawnedGuids[i]);

                AIController ai = ComponentUtils.GetComponent<AIController>(obj);
                if (ai != null)
                {
                    m_spawnedEnemies.Add(ai);

                    EmergeController emergeController = ComponentUtils.GetComponent<EmergeController>(obj);
                    if (m_shouldEmerge && emergeController != null && emergeController.EmergeIndex > 0)
                    {
                        emergeController.EmergeStart(true);
                    }
                }
            }
        }
    }
}
