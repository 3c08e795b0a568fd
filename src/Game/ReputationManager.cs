using Game.GameData;
using Onyx;
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using System.Text;
using UnityEngine;


namespace Game
{
    /// <summary>
    /// Singleton that owns the player's standing with every faction and maps standing percentages
    /// to named ranks. It saves through both a binary stream and a JSON string, and its binary
    /// format must stay in step with LoadVersion1.
    /// </summary>
    [Serializable]
    public class ReputationManager : SingletonBehavior<ReputationManager>, IPersistentData, IPersistentDataJson
    {
        /// <summary>
        /// GUID to identify the type ReputationManager.
        /// </summary>
        public static readonly Guid TypeID = new Guid("c37e3d6b-74d1-4afb-bb48-aa99e49a52bf");

        /// <summary>
        /// Current save version for the ReputationManager implementation.
        /// </summary>
        public const int SaveVersion = 1;
        /// <summary>
        /// Version number for currently loading data.
        /// </summary>
        [NonSerialized]
        private int m_loadVersion;

        #region Threshold Data

        /// <summary>
        /// Thresholds corresponding to the determining level boundaries for reputation.
        /// </summary>
        public float[][] ThresholdData;

        /// <summary>
        /// Ranks given the current percentage index of each axis.
        /// </summary>
        public ReputationRankGameData[][] ReputationRanks;

        #endregion

        /// <summary>
        /// Holds only the staging lists used while saving and loading. The live state is the
        /// dictionary below, which PreSave copies into these lists and PostLoad copies back out.
        /// </summary>
        [HideInInspector]
        private PersistentData m_persistentReputationManager = new PersistentData();

        /// <summary>
        /// Reputation of each faction.
        /// </summary>
        private Dictionary<FactionGameData, Reputation> m_reptuationDictionary = new Dictionary<FactionGameData, Reputation>();

        /// <summary>
        /// Persistent reputation manager data.
        /// </summary>
        [Serializable]
        private class PersistentData
        {
            /// <summary>
            /// These members are marked NonSerialized, so they reach a save file only through the
            /// explicit Save and SaveJson calls, never through automatic serialization.
            /// </summary>
            [NonSerialized]
            public List<Guid> FactionGuids = new List<Guid>();

            [NonSerialized]
            public List<Reputation> ReputationList = new List<Reputation>();

            [NonSerialized]
            public Disposition PlayerDisposition = new Disposition();
        }

        #region IPersistentData Interface

        /// <summary>
        /// Gets the type ID of the reputation manager object.
        /// </summary>
        /// <returns>GUID for ReputationManager.</returns>
        public virtual Guid GetTypeID()
        {
            return TypeID;
        }

        /// <summary>
        /// Gets the current save version.
        /// </summary>
        /// <returns>Current save version number.</returns>
        public virtual int GetSaveVersion()
        {
            return SaveVersion;
        }

        /// <summary>
        /// Filled by PreSave and drained by PostLoad. Outside a save or load cycle the list is
        /// normally empty, and it must stay index-aligned with ReputationList.
        /// </summary>
        public List<Guid> FactionGuids
        {
            get { return m_persistentReputationManager.FactionGuids; }
            set { m_persistentReputationManager.FactionGuids = value; }
        }

        /// <summary>
        /// List of Reputations
        /// </summary>
        private List<Reputation> ReputationList
        {
            get { return m_persistentReputationManager.ReputationList; }
            set { m_persistentReputationManager.ReputationList = value; }
        }

        /// <summary>
        /// Disposition of the player.
        /// </summary>
        public Disposition PlayerDisposition
        {
            get { return m_persistentReputationManager.PlayerDisposition; }
            set { m_persistentReputationManager.PlayerDisposition = value; }
        }

        /// <summary>
        /// Determines if the reputation manager should save.
        /// </summary>
        /// <returns>True if the object should be saved.</returns>
        public virtual bool ShouldSave()
        {
            return true;
        }

        /// <summary>
        /// Saves the ReputationManager to file.
        /// </summary>
        /// <param name="writer">Writer to save data with.</param>
        public virtual void Save(BinaryWriter writer)
        {
            // Binary layout: a count followed by the faction GUIDs, then a count followed by
            // reputations, each written as version, type GUID and data, and finally the
            // disposition written the same way. LoadVersion1 reads these fields in exactly this
            // order.
            PersistentUtils.WriteInt(writer, m_persistentReputationManager.FactionGuids.Count);
            for (int i = 0; i < m_persistentReputationManager.FactionGuids.Count; ++i)
            {
                PersistentUtils.WriteGuid(writer, m_persistentReputationManager.FactionGuids[i]);
            }

            PersistentUtils.WriteInt(writer, m_persistentReputationManager.ReputationList.Count);
            for (int i = 0; i < m_persistentReputationManager.ReputationList.Count; ++i)
            {
                // The version and type GUID come before each record so that the loader can create
                // the concrete type through SaveLoadManager before it reads the record's body.
                PersistentUtils.WriteInt(writer, m_persistentReputationManager.ReputationList[i].GetSaveVersion());
                PersistentUtils.WriteGuid(writer, m_persistentReputationManager.ReputationList[i].GetTypeID());
                m_persistentReputationManager.ReputationList[i].PreSave();
                m_persistentReputationManager.ReputationList[i].Save(writer);
            }

            // Save disposition
            PersistentUtils.WriteInt(writer, m_persistentReputationManager.PlayerDisposition.GetSaveVersion());
            PersistentUtils.WriteGuid(writer, m_persistentReputationManager.PlayerDisposition.GetTypeID());
            m_persistentReputationManager.PlayerDisposition.PreSave();
            m_persistentReputationManager.PlayerDisposition.Save(writer);
        }

        /// <summary>
        /// Saves the reputation manager into the mission file in JSON format.
        /// </summary>
        /// <param name="writer">StringBuilder writer.</param>
        public virtual void SaveJson(StringBuilder writer)
        {
            // Writes three fields one after another, so each one except the last must be followed
            // by a comma for the JSON to stay valid.
            PersistentUtils.WriteJsonArrayBegin(writer, "FactionGuids");
            for (int i = 0; i < m_persistentReputationManager.FactionGuids.Count; ++i)
            {
                if (i != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                PersistentUtils.WriteJsonArrayValue(writer, m_persistentReputationManager.FactionGuids[i].ToString());
            }
            PersistentUtils.WriteJsonArrayEnd(writer);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonArrayBegin(writer, "ReputationList");
            for (int i = 0; i < m_persistentReputationManager.ReputationList.Count; ++i)
            {
                if (i != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                PersistentUtils.WriteJsonObjectBegin(writer);
                m_persistentReputationManager.ReputationList[i].PreSave();
                m_persistentReputationManager.ReputationList[i].SaveJson(writer);
                PersistentUtils.WriteJsonObjectEnd(writer);
            }
            PersistentUtils.WriteJsonArrayEnd(writer);
            PersistentUtils.WriteJsonComma(writer);

            // Save disposition
            PersistentUtils.WriteJsonGuid(writer, "Type", m_persistentReputationManager.PlayerDisposition.GetTypeID());
            m_persistentReputationManager.PlayerDisposition.PreSave();
            m_persistentReputationManager.PlayerDisposition.SaveJson(writer);
        }

        /// <summary>
        /// Loads the ReputationManager state from file with the appropriate data version.
        /// </summary>
        /// <param name="reader">Reader to read data from.</param>
        /// <param name="version">Save version of data to read.</param>
        public virtual void Load(BinaryReader reader, int version)
        {
            // Registration happens before the version check, so the manager is registered even
            // when an unknown version throws.
            m_loadVersion = version;
            
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);

            switch (m_loadVersion)
            {
                case 1:
                    {
                        LoadVersion1(reader);
                        break;
                    }
                default:
                    {
                        throw new Exception("Invalid version number " + version + " passed into ReputationManager.");
                    }
            }
        }

        /// <summary>
        /// Reads the ReputationManager data from JSON.
        /// </summary>
        /// <param name="jsonReader">Newtonsoft.Json.JsonTextReader instance.</param>
        public virtual void LoadJson(JsonTextReader jsonReader)
        {
            // Only registers the manager for post-load handling. No reputation state is read back
            // from JSON here.
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, SaveVersion);
        }

        /// <summary>
        /// Loads reputation manager version 1.
        /// </summary>
        /// <param name="reader">Reader to retrieve data from.</param>
        private void LoadVersion1(BinaryReader reader)
        {
            // Clearing first keeps a repeated load from adding records to lists left over from the
            // previous load.
            FactionGuids.Clear();
            int numberOfDispositions = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < numberOfDispositions; ++i)
            {
                m_persistentReputationManager.FactionGuids.Add(PersistentUtils.ReadGuid(reader));
            }

            ReputationList.Clear();
            int numberOfOwnRepDispositions = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < numberOfOwnRepDispositions; ++i)
            {
                int saveVersion = PersistentUtils.ReadInt(reader);
                Guid guid = PersistentUtils.ReadGuid(reader);
                Type objType = SaveLoadManager.GetObjectTypeForIPersistentGuid(guid);
                // The type comes from the saved type GUID. If the GUID is unknown, or the type
                // does not derive from Reputation, the following Load call fails.
                Reputation rep = Activator.CreateInstance(objType) as Reputation;
                rep.Load(reader, saveVersion);
                m_persistentReputationManager.ReputationList.Add(rep);
            }

            // Load Disposition
            int savedVersion = PersistentUtils.ReadInt(reader);
            Guid id = PersistentUtils.ReadGuid(reader);
            Type dispositionType = SaveLoadManager.GetObjectTypeForIPersistentGuid(id);
            // Replaces the current disposition object rather than loading into it, so the saved
            // type GUID decides which Disposition subclass is used.
            m_persistentReputationManager.PlayerDisposition = Activator.CreateInstance(dispositionType) as Disposition;
            m_persistentReputationManager.PlayerDisposition.Load(reader, savedVersion);
        }

        #endregion

        /// <summary>
        /// Gets the reputation object for each faction.
        /// </summary>
        public Dictionary<FactionGameData, Reputation> Reputations
        {
            get { return m_reptuationDictionary; }
        }

        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            GameState.OnReset.Subscribe(OnGameStateReset);
        }

        /// <summary>
        /// Cleans up the manager for garbage collection.
        /// </summary>
        protected override void OnyxDestroy()
        {
            // Remove event triggers
            OnyxEventUtility.UnsubscribeSafe(GameState.OnReset, OnGameStateReset);

            base.OnyxDestroy();
        }

        /// <summary>
        /// Initializes default values for prefab level data.
        /// The initialization may be overridden for the object's instance data if
        /// the object instance is unloaded.
        /// </summary>
        protected override void InitializeDefaultValues()
        {
            // Every faction known to ResourceManager starts with a fresh Reputation. Because Add
            // is used, calling this twice without clearing the dictionary throws on a duplicate
            // faction.
            base.InitializeDefaultValues();

            List<FactionGameData> factions = new List<FactionGameData>();
            ResourceManager.GetGameDataObjects(factions);

            for (int i = 0; i < factions.Count; ++i)
            {
                FactionGameData faction = factions[i];
                Reputation rep = new Reputation(faction);
                m_reptuationDictionary.Add(faction, rep);
            }

            // Add threshold data
            ThresholdData = new float[Enum.GetNames(typeof(Axis)).Length][];
            List<ReputationThresholdGameData> datas = new List<ReputationThresholdGameData>();
            ResourceManager.GetGameDataObjects(datas);

            for(int i = 0; i < datas.Count; ++i)
            {
                ReputationThresholdGameData data = datas[i];
                int index = (int)data.Axis;
                ThresholdData[index] = data.Thresholds.ToArray();
            }

            // Add disposition thresholds
            int positiveThresholdSize = ThresholdData[(int)Axis.Positive].Length;
            int negativeThresholdSize = ThresholdData[(int)Axis.Negative].Length;

            // Add names
            ReputationRanks = new ReputationRankGameData[positiveThresholdSize][];
            for (int i = 0; i < ReputationRanks.Length; ++i)
            {
                if (ReputationRanks[i] == null)
                {
                    ReputationRanks[i] = new ReputationRankGameData[negativeThresholdSize];
                }
            }

            List<ReputationRankGameData> ranks = new List<ReputationRankGameData>();
            ResourceManager.GetGameDataObjects(ranks);
            for (int i = 0; i < ranks.Count; ++i)
            {
                ReputationRankGameData rank = ranks[i];

                // Ranks whose indices fall outside the grid are dropped silently. Any cell with no
                // matching rank stays null.
                if(rank.PositiveValue < positiveThresholdSize && rank.NegativeValue < negativeThresholdSize)
                    ReputationRanks[rank.PositiveValue][rank.NegativeValue] = rank;
            }

            PlayerDisposition.Init();
        }

        /// <summary>
        /// Initializes the reset level of the reputable object.
        /// </summary>
        /// <param name="resetStyle">The style of the reset that has occurred.</param>
        private void OnGameStateReset(GameState.ResetStyle resetStyle)
        {
            // A reset puts each faction's values back to the defaults stored on its
            // FactionGameData.
            foreach (KeyValuePair<FactionGameData, Reputation> rep in m_reptuationDictionary)
            {
                var reputation = rep.Value;
                var faction = reputation.Faction;
                reputation.Positive = faction.Positive;
                reputation.Negative = faction.Negative;
            }
        }

        /// <summary>
        /// Gets the reputation for a faction.
        /// </summary>
        /// <param name="faction">The faction to query.</param>
        /// <returns>The faction's reputation value.</returns>
        public Reputation GetReputation(FactionGameData faction)
        {
            if (faction == null)
            {
                return null;
            }

            Reputation result = null;
            if (m_reptuationDictionary.TryGetValue(faction, out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Changes reputation for other's of a faction type.
        /// </summary>
        /// <param name="target">Target with a faction game data to change reputation with.</param>
        /// <param name="axis">Axis to change reputation with.</param>
        /// <param name="strength">Strength to change reputation with.</param>
        /// <returns>True if the reputation could successfully change.</returns>
        public bool AddReputation(GameObject target, Axis axis, ChangeStrengthGameData strength)
        {
            // get faction
            Faction faction = target.GetComponent<Faction>();
            // Returns false when the target has no Faction component, or when that component's
            // reputation is null.
            return faction != null && AddReputation(faction.Reputation, axis, strength);
        }

        /// <summary>
        /// Changes reputation with other's based on the amount.
        /// </summary>
        /// <param name="id">The Faction to change reputation with.</param>
        /// <param name="axis">Axis to change reputation with.</param>
        /// <param name="strength">Strength to change reputation with.</param>
        /// <returns>True if the reputation could successfully change.</returns>
        public bool AddReputation(FactionGameData id, Axis axis, ChangeStrengthGameData strength)
        {
            // The boolean result is ignored, so this overload returns true even when the faction
            // has no reputation entry.
            AddReputation(GetReputation(id), axis, strength);
            return true;
        }

        /// <summary>
        /// Add to the reputation based on the strengnth and the axis.
        /// </summary>
        /// <param name="rep">The Reputation to change.</param>
        /// <param name="axis">The axoo to change reputation with.</param>
        /// <param name="strength">Strength to change reputation with.</param>
        /// <returns>True if the reputation could successfully change.</returns>
        public bool AddReputation(Reputation rep, Axis axis, ChangeStrengthGameData strength)
        {
            if (rep == null)
            {
                return false;
            }

            rep.AddReputation(axis, strength);
            return true;
        }

        /// <summary>
        /// May return null when no rank data filled the matching grid cell.
        /// </summary>
        public ReputationRankGameData GetRankInfo(float goodPct, float badPct)
        {
            var goodIndex = GetAxisIndex(Axis.Positive, goodPct);
            var badIndex = GetAxisIndex(Axis.Negative, badPct);
            return ReputationRanks[goodIndex][badIndex];
        }

        /// <summary>
        /// Calculates an axises index based on the percentage given.
        /// </summary>
        /// <param name="axis">Axis to index.</param>
        /// <param name="percentage">The current percentage of an axis.</param>
        /// <returns>The index of the axis's current percentage</returns>
        public int GetAxisIndex(Axis axis, float percentage)
        {
            // Returns the highest threshold index whose value is at or below the percentage, and 0
            // when the percentage is below every threshold. For example, with thresholds {0, 25,
            // 50}, an input of 30 gives 1 and an input of -5 gives 0.
            int result = 0;
            int max = ThresholdData[(int)axis].Length;
            for (int i = (max - 1); i >= 0; --i)
            {
                // Check for higher percentages and set our index.
                if (percentage >= ThresholdData[(int)axis][i])
                {
                    result = i;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Copies the dictionary into parallel lists so that Save can write them. The order of
        /// dictionary enumeration becomes the order in the save file.
        /// </summary>
        public void PreSave()
        {
            FactionGuids.Clear();
            ReputationList.Clear();
            var iter = m_reptuationDictionary.GetEnumerator();
            while (iter.MoveNext())
            {
                FactionGuids.Add(iter.Current.Key.ID);
                ReputationList.Add(iter.Current.Value);
            }
        }

        public void PostLoad()
        {
            // The two lists are paired by index, so a length mismatch means no pairing can be
            // trusted and the whole restore is skipped.
            int count = FactionGuids.Count;
            if (count != ReputationList.Count)
            {
                Debug.LogError("Count mismatch between faction guids and reputations");
                return;
            }

            for (int i = 0; i < count; i++)
            {
                var faction = ResourceManager.GetGameDataObject<FactionGameData>(FactionGuids[i]);

                // The faction is assigned even when it is missing, so an orphaned reputation is
                // left holding a null or empty faction and is never added to the dictionary.
                ReputationList[i].Faction = faction;

                if (DataObject.IsNullOrEmpty(faction))
                {
                    Debug.LogError("The save file references faction '" + FactionGuids[i].ToString() + "', which is missing.");
                    continue;
                }

                // Uses the indexer so that a saved reputation replaces the default entry created
                // in InitializeDefaultValues.
                m_reptuationDictionary[faction] = ReputationList[i];
            }

            FactionGuids.Clear();
            ReputationList.Clear();
        }
    }
}
