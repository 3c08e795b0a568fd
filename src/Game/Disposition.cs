/*
 * Keeps the player's rank for each disposition type in a dictionary keyed by the disposition game
 * data objects, and saves and loads it in a binary form and a JSON form. Init gives every
 * disposition type known to the game data a None rank and leaves ranks already set; GetRank reads
 * them back. Both save forms write each rank under its disposition's ID, and both loads clear the
 * dictionary first and look each ID up again in the game data. Types missing from a loaded save
 * stay unlisted until Init runs again, though GetRank still reports them as None.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Game.GameData;
using Newtonsoft.Json;
using Onyx;

namespace Game
{
    /// <summary>
    /// The player's disposition: a rank for each disposition type (honest, cruel, ...), saved with
    /// the reputation manager. A disposition not yet ranked is at Rank.None.
    /// </summary>
    public class Disposition : IPersistentData, IPersistentDataJson
    {
        public enum Rank
        {
            None = 0,
            Rank1 = 1,
            Rank2 = 2,
            Rank3 = 3,
        }

        /// <summary>
        /// GetTypeID returns this ID as the identity of this saved data.
        /// </summary>
        public static readonly Guid TypeID = new Guid("0d1a3e5c-2b7f-4c6e-9a31-5f0e2d8b4c17");
        /// <summary>
        /// Load accepts only this version and throws on any other.
        /// </summary>
        private const int SaveVersion = 1;

        private Dictionary<DispositionGameData, int> m_dispositions = new Dictionary<DispositionGameData, int>();

        /// <summary>
        /// The rank of each disposition, as an int of Rank.
        /// </summary>
        public Dictionary<DispositionGameData, int> Dispositions
        {
            // This is the live dictionary, so changes made through it are what Save writes.
            get { return m_dispositions; }
        }

        /// <summary>
        /// Gives every disposition type in the game data a rank, None unless it already has one.
        /// </summary>
        public void Init()
        {
            List<DispositionGameData> dispositions = new List<DispositionGameData>();
            ResourceManager.GetGameDataObjects(dispositions);
            for (int i = 0; i < dispositions.Count; ++i)
            {
                if (!m_dispositions.ContainsKey(dispositions[i]))
                {
                    // Ranks are stored as ints, so Rank.None goes in as 0.
                    m_dispositions.Add(dispositions[i], (int)Rank.None);
                }
            }
        }

        public int GetRank(DispositionGameData disposition)
        {
            int rank;
            // The null check comes first because TryGetValue throws on a null key.
            if (disposition != null && m_dispositions.TryGetValue(disposition, out rank))
            {
                return rank;
            }
            return (int)Rank.None;
        }

        #region IPersistentData
        public virtual Guid GetTypeID()
        {
            return TypeID;
        }

        public virtual int GetSaveVersion()
        {
            return SaveVersion;
        }

        public virtual void PreSave()
        {
        }

        public virtual void PostLoad()
        {
        }

        public virtual bool ShouldSave()
        {
            return true;
        }

        public virtual void Save(BinaryWriter writer)
        {
            // Writes the count, then a GUID and an int rank per entry; for two dispositions that
            // is 2, id1, rank1, id2, rank2. Load reads back this same sequence.
            PersistentUtils.WriteInt(writer, m_dispositions.Count);
            foreach (KeyValuePair<DispositionGameData, int> disposition in m_dispositions)
            {
                PersistentUtils.WriteGuid(writer, disposition.Key.ID);
                PersistentUtils.WriteInt(writer, disposition.Value);
            }
        }

        public virtual void Load(BinaryReader reader, int version)
        {
            if (version != SaveVersion)
            {
                throw new Exception("Invalid version number " + version + " passed into Disposition.");
            }
            // Clearing first stops ranks that are not in the save from lingering.
            m_dispositions.Clear();
            int count = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < count; ++i)
            {
                Guid id = PersistentUtils.ReadGuid(reader);
                int rank = PersistentUtils.ReadInt(reader);
                // Dispositions no longer in the game data are dropped.
                DispositionGameData disposition = ResourceManager.GetGameDataObject<DispositionGameData>(id);
                if (disposition != null)
                {
                    // The indexer is used rather than Add, so a repeated ID overwrites the earlier
                    // rank instead of throwing.
                    m_dispositions[disposition] = rank;
                }
            }
        }
        #endregion

        #region IPersistentDataJson
        public virtual void SaveJson(StringBuilder writer)
        {
            // Writes a separating comma first, so the array follows earlier output in the same
            // object.
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonArrayBegin(writer, "Dispositions");
            bool first = true;
            foreach (KeyValuePair<DispositionGameData, int> disposition in m_dispositions)
            {
                // The first flag puts commas between objects only, never before the first.
                if (!first)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                first = false;
                PersistentUtils.WriteJsonObjectBegin(writer);
                PersistentUtils.WriteJsonGuid(writer, "ID", disposition.Key.ID);
                PersistentUtils.WriteJsonComma(writer);
                PersistentUtils.WriteJsonInt(writer, "Rank", disposition.Value);
                PersistentUtils.WriteJsonObjectEnd(writer);
            }
            PersistentUtils.WriteJsonArrayEnd(writer);
        }

        /// <summary>
        /// Reads the objects of a "Dispositions" array ({"ID": ..., "Rank": ...}).
        /// </summary>
        public virtual void LoadJson(JsonTextReader jsonReader)
        {
            m_dispositions.Clear();
            // The ID is kept across tokens because it arrives as its own property before the
            // matching Rank.
            Guid id = Guid.Empty;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string name = jsonReader.Value as string;
                    if (name == "ID")
                    {
                        id = new Guid(jsonReader.ReadAsString());
                    }
                    else if (name == "Rank")
                    {
                        // The rank is filed under the ID read most recently, so each object's ID
                        // must come before its Rank, the order SaveJson writes.
                        int rank = jsonReader.ReadAsInt32().Value;
                        DispositionGameData disposition = ResourceManager.GetGameDataObject<DispositionGameData>(id);
                        if (disposition != null)
                        {
                            m_dispositions[disposition] = rank;
                        }
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndArray)
                {
                    // Reading stops at the first array end; the end of each object is passed over.
                    break;
                }
            }
        }
        #endregion
    }
}
