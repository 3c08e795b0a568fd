/*
 * Identifies a party member by a member type and two integer indexes, kept in a nested
 * PersistentData struct that the properties read and write directly, and persists them in binary
 * and JSON saves. Binary Load accepts only version 1 and reads the values back in the order Save
 * writes them. Equality, hashing, two integer sort codes and a readable string all derive from the
 * same three values.
 */
using Game.GameData;
using Onyx;
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;


namespace Game
{
    [System.Serializable]
    public struct PartyMemberToken : IPersistentData, IPersistentDataJson, IEquatable<PartyMemberToken>
    {
        /// <summary>
        /// Load rejects any version other than this one, so raising it needs a matching case in
        /// Load's switch.
        /// </summary>
        public const int SaveVersion = 1;
        static public readonly System.Guid TypeID = new System.Guid("99b994e6-d1c2-45d9-b16d-e9014466d283");

        /// <summary>
        /// Used as the empty token; IsTokenValid only checks the member type, so any Undefined
        /// token counts as invalid whatever its indexes.
        /// </summary>
        static public readonly PartyMemberToken InvalidToken = new PartyMemberToken(PartyMemberType.Undefined, -1);

        /// <summary>
        /// Version handed to the last Load call; both constructors set it to zero.
        /// </summary>
        [NonSerialized]
        private int m_loadVersion;

        [HideInInspector]
        private PersistentData m_persistentPartyMemberToken;

        [System.Serializable]
        struct PersistentData
        {
            [NonSerialized]
            public PartyMemberType MemberType;
            [NonSerialized]
            public int PrimaryIndex;
            [NonSerialized]
            public int SecondaryIndex;
        };

        /// <summary>
        /// SecondaryIndex is set to zero, so a token built here equals one built with the
        /// three-argument constructor and an explicit zero.
        /// </summary>
        public PartyMemberToken(PartyMemberType memberType, int primaryIndex)
        {
            m_persistentPartyMemberToken.MemberType = memberType;
            m_persistentPartyMemberToken.PrimaryIndex = primaryIndex;
            m_persistentPartyMemberToken.SecondaryIndex = 0;
            m_loadVersion = 0;

        }

        public PartyMemberToken(PartyMemberType memberType, int primaryIndex, int secondaryIndex)
        {
            m_persistentPartyMemberToken.MemberType = memberType;
            m_persistentPartyMemberToken.PrimaryIndex = primaryIndex;
            m_persistentPartyMemberToken.SecondaryIndex = secondaryIndex;
            m_loadVersion = 0;
        }

        #region IPersistentData
        public Guid GetTypeID() { return TypeID; }
        public int GetSaveVersion() { return SaveVersion; }
        #endregion

        public PartyMemberType MemberType
        {
            get { return m_persistentPartyMemberToken.MemberType; }
            set { m_persistentPartyMemberToken.MemberType = value; }
        }

        public int PrimaryIndex
        {
            get { return m_persistentPartyMemberToken.PrimaryIndex; }
            set { m_persistentPartyMemberToken.PrimaryIndex = value; }
        }

        public int SecondaryIndex
        {
            get { return m_persistentPartyMemberToken.SecondaryIndex; }
            set { m_persistentPartyMemberToken.SecondaryIndex = value; }
        }

        #region IPersistentData

        public void PreSave()
        {
        }

        public void PostLoad()
        {
        }

        public bool ShouldSave() { return true; }

        /// <summary>
        /// The field order here is the format: LoadVersion1 reads the enum, then PrimaryIndex, then
        /// SecondaryIndex, and any change must be made in both.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            // Save the party member type
            PersistentUtils.WriteEnum(writer, m_persistentPartyMemberToken.MemberType);

            // Now save the reset of the information
            PersistentUtils.WriteInt(writer, m_persistentPartyMemberToken.PrimaryIndex);
            PersistentUtils.WriteInt(writer, m_persistentPartyMemberToken.SecondaryIndex);
        }

        /// <summary>
        /// Commas go only between the three properties, none after the last one.
        /// </summary>
        public void SaveJson(StringBuilder writer)
        {
            // Save the party member type
            PersistentUtils.WriteJsonEnum(writer, "MemberType", m_persistentPartyMemberToken.MemberType);
            PersistentUtils.WriteJsonComma(writer);

            // Now save the reset of the information
            PersistentUtils.WriteJsonInt(writer, "PrimaryIndex", m_persistentPartyMemberToken.PrimaryIndex);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "SecondaryIndex", m_persistentPartyMemberToken.SecondaryIndex);
        }

        public void Load(BinaryReader reader, int version)
        {
            m_loadVersion = version;
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);

            switch (m_loadVersion)
            {
                case SaveVersion:
                    LoadVersion1(reader);
                    break;

                default:
                    throw new Exception("Invalid version number " + version.ToString() + " passed into PartyMemberToken.");
            }
        }

        public void LoadJson(JsonTextReader jsonReader)
        {
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, SaveVersion);
        }

        /// <summary>
        /// Reads the three values in the order Save writes them, the type through ReadEnum with the
        /// PartyMemberType type.
        /// </summary>
        private void LoadVersion1(BinaryReader reader)
        {
            // Read the party member type
            m_persistentPartyMemberToken.MemberType = (PartyMemberType)PersistentUtils.ReadEnum(reader, typeof(PartyMemberType));

            // Now import all the rest of the information
            m_persistentPartyMemberToken.PrimaryIndex = PersistentUtils.ReadInt(reader);
            m_persistentPartyMemberToken.SecondaryIndex = PersistentUtils.ReadInt(reader);
        }

        #endregion

        public bool IsTokenValid()
        {
            return MemberType != PartyMemberType.Undefined;
        }

        /// <summary>
        /// Compares all three values, so two summons with the same primary index but different
        /// secondary indexes are different tokens.
        /// </summary>
        public bool Equals(PartyMemberToken other)
        {
            return (MemberType == other.MemberType && PrimaryIndex == other.PrimaryIndex && SecondaryIndex == other.SecondaryIndex);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is PartyMemberToken))
            {
                return false;
            }

            return Equals((PartyMemberToken)obj);
        }

        public override int GetHashCode()
        {
            // Combines the same three values Equals uses, so equal tokens hash alike; for example
            // primary 2 and secondary 1 add 26 + 17 to the type's hash.
            return MemberType.GetHashCode() + (13 * PrimaryIndex) + (17 * SecondaryIndex);
        }

        public int GetFormationSortCode()
        {
            // Leaves out SecondaryIndex, so every summon of one primary index gets the same code;
            // for example type value 2 with primary index 3 gives 20300.
            return ((int)MemberType * 10000 + (PrimaryIndex * 100));
        }

        public int GetPriorityCode()
        {
            // Formation code plus SecondaryIndex, so type 2, primary 3, secondary 1 gives 20301;
            // codes keep types and indexes apart only while both indexes stay within 0 to 99.
            return ((int)MemberType * 10000) + (PrimaryIndex * 100) + SecondaryIndex;
        }

        public static bool operator ==(PartyMemberToken first, PartyMemberToken second)
        {
            return first.Equals(second);
        }

        public static bool operator !=(PartyMemberToken first, PartyMemberToken second)
        {
            return !first.Equals(second);
        }

        public override string ToString()
        {
            if (MemberType == PartyMemberType.Undefined)
            {
                return "Undefined";
            }

            // Gives keys such as Summon_2_1; only Summon tokens get the secondary index appended,
            // other types stop at the primary index.
            string ret = MemberType.ToString() + "_" + PrimaryIndex.ToString();

            if (MemberType == PartyMemberType.Summon)
            {
                ret += "_" + SecondaryIndex.ToString();
            }

            return ret;
        }

    }
}
