/*
 * Keeps the party roster. Every member ever added is registered by GUID with its PartyMemberData
 * and a status, and members whose status counts as active also sit in ordered active lists. Those
 * lists drive selection, portrait tokens, formation slots, XP sharing and item queries. Status
 * changes go through SetPartyMemberStatus, which adds members to or removes them from the active
 * lists, and each such change rebuilds the token map in CalculatePartyMemberTokens. The same
 * singleton also holds companion attitudes, a queue of pending companion conversations played on a
 * timer, a pushed party that can be stored and restored, and the best spyglass values among
 * carried items. For saving, PreSave copies the live dictionaries into flat lists that Save or
 * SaveJson write; Load reads those lists back, and PostLoad re-registers each member, rebuilds
 * tokens and swaps members until the saved token order returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.AI;
using Game.GameData;
using Game.UI;
using Newtonsoft.Json;
using Onyx;

namespace Game
{
    /// <summary>
    /// Saves through two paths: the Save/Load pair writes a version-tagged binary stream, and
    /// SaveJson writes the same sections as named JSON arrays. Runtime lookups live in plain
    /// dictionaries and lists on the instance, while anything that must reach a save file goes
    /// through the single PersistentData container below.
    /// </summary>
    [System.Serializable]
    public class PartyManager : Onyx.SingletonBehavior<PartyManager>, Onyx.IPersistentData, Onyx.IPersistentDataJson
    {
        //  Save Data Version Number:
        public const int SaveVersion = 2;
        /// <summary>
        /// Version handed to the last Load call, kept so the switch there can dispatch on it. It is
        /// marked NonSerialized because persistence goes through the explicit Save and Load
        /// methods.
        /// </summary>
        [System.NonSerialized]
        private int m_loadVersion;

        public const int MaxAdventurers = 8;
        /// <summary>
        /// Cap on members that are both Primary and in an active status. AddToParty refuses another
        /// such member once the active primary list holds this many, and AddPartySizeBonusXP grants
        /// bonus XP for each slot below it.
        /// </summary>
        public const int MaxPrimaryPartyMembers = 5;
        public const int MaxPetsPerParty = 1;
        public const int MaxSummonsPerPartyMember = 4;
        /// <summary>
        /// Used only as the starting capacity of the selection and active lists, so it sizes their
        /// buffers but does not limit how many entries they can hold.
        /// </summary>
        public const int MaxPartyMembers = 21;

        /// <summary>
        /// Key under which OnyxUpdate writes the party overlay into UIDebug each frame; the
        /// PartyDebugEnabled setter removes it when the overlay is turned off.
        /// </summary>
        private const string DebugTextName = "Party Debug";
        /// <summary>
        /// Key for the relationship overlay, written by OnyxUpdate and removed by the
        /// RelationshipDebugEnabled setter.
        /// </summary>
        private const string RelationshipText = "Relationships";

        /// <summary>
        /// Identifier returned by GetTypeID so the save system can tie a stored block back to this
        /// class.
        /// </summary>
        public static readonly System.Guid TypeID = new System.Guid("d839d70a-168d-449b-be08-c0d2e7c56f58");

        /// <summary>
        /// Raised by NotifyPartyAcquiredItem, and its partner by NotifyPartyLostItem, before the
        /// spyglass values are updated, so subscribers see the item change first.
        /// </summary>
        public static readonly Onyx.OnyxEvent<Item> OnPartyAcquiredItem = new Onyx.OnyxEvent<Item>();
        public static readonly Onyx.OnyxEvent<Item> OnPartyLostItem    = new Onyx.OnyxEvent<Item>();

        /// <summary>
        /// Container for every value that reaches a save file. Its fields are NonSerialized so
        /// Unity's serializer leaves them alone; the explicit Save and Load methods write and read
        /// them instead. Member data, token keys and values, companion data and attitudes are
        /// staging lists filled by PreSave and drained by PostLoad. Pending conversations, the
        /// pushed party and the blocked flag are used directly as live state.
        /// </summary>
        [System.Serializable]
        private class PersistentData {
            [System.NonSerialized]
            public bool m_blockedCompanionConversations;
            [System.NonSerialized]
            public List<PartyMemberData> m_serializedPartyMemberDataList = new List<PartyMemberData>();
            [System.NonSerialized]
            public List<PartyMemberToken> m_serializedTokenToPartyMemberDictionaryKeys = new List<PartyMemberToken>();
            [System.NonSerialized]
            public List<System.Guid> m_serializedTokenToPartyMemberDictionaryValues = new List<System.Guid>();
            [System.NonSerialized]
            public List<CompanionGameData> m_serializedCompanionData = new List<CompanionGameData>();
            [System.NonSerialized]
            public List<CompanionAttitude> m_serializedCompanionAttitudes = new List<CompanionAttitude>();
            [System.NonSerialized]
            public List<CompanionConversation> m_pendingConversations = new List<CompanionConversation>();
            [System.NonSerialized]
            public List<System.Guid> m_pushedParty = new List<System.Guid>();
        }

        /// <summary>
        /// The one PersistentData instance. The private properties below read and write its fields,
        /// so code that assigns through them, as PreSave does for the token keys, swaps the list
        /// inside this container.
        /// </summary>
        [HideInInspector]
        private PersistentData m_persistentPartyManager = new PersistentData();
        private List<PartyMemberData> m_serializedPartyMemberDataList {
            get { return m_persistentPartyManager.m_serializedPartyMemberDataList;      }
            set { m_persistentPartyManager.m_serializedPartyMemberDataList = value;     }
        }
        private List<PartyMemberToken> m_serializedTokenToPartyMemberDictionaryKeys {
            get { return m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys; }
            set { m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys = value; }
        }
        private List<System.Guid> m_serializedTokenToPartyMemberDictionaryValues {
            get { return m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryValues; }
            set { m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryValues = value; }
        }
        private List<CompanionGameData> m_serializedCompanionData {
            get { return m_persistentPartyManager.m_serializedCompanionData; }
            set { m_persistentPartyManager.m_serializedCompanionData = value; }
        }
        private List<CompanionAttitude> m_serializedCompanionAttitudes {
            get { return m_persistentPartyManager.m_serializedCompanionAttitudes; }
            set { m_persistentPartyManager.m_serializedCompanionAttitudes = value; }
        }
        private List<CompanionConversation> m_pendingConversations {
            get { return m_persistentPartyManager.m_pendingConversations; }
            set { m_persistentPartyManager.m_pendingConversations = value; }
        }
        private List<System.Guid> m_pushedParty {
            get { return m_persistentPartyManager.m_pushedParty; }
            set { m_persistentPartyManager.m_pushedParty = value; }
        }
        private bool m_blockedCompanionConversations {
            get { return m_persistentPartyManager.m_blockedCompanionConversations; }
            set { m_persistentPartyManager.m_blockedCompanionConversations = value; }
        }
        /// <summary>
        /// Registry of every member in any status, keyed by the GUID given to AddToParty. A key
        /// already present makes AddToParty return false, and GetPartyMemberData retries through
        /// InstanceID when the direct key misses.
        /// </summary>
        private Dictionary<System.Guid, PartyMemberData> m_guidToPartyMemberDataDictionary = new Dictionary<System.Guid, PartyMemberData>();
        /// <summary>
        /// Token for each active member, rebuilt from scratch by CalculatePartyMemberTokens
        /// whenever the active lists change or members are swapped. Members outside the active
        /// lists have no entry.
        /// </summary>
        private Dictionary<PartyMemberToken, PartyMember> m_tokenToPartyMemberDictionary   = new Dictionary<PartyMemberToken, PartyMember>();
        
        // timer store Enemies spotted autopause.
        public static HashSet<GameObject> s_enemiesSpotted = new HashSet<GameObject>();
        /// <summary>
        /// Cooldown in seconds between EnemySpotted auto-pauses. It starts at -1 so the first
        /// sighting pauses at once. UpdateEnemySpottedAutoPause sets it to 7,
        /// UpdateEnemySpottedTimer counts it down while the game is unpaused, and ResetGameState
        /// puts it back to -1. Despite the s_ prefix it is an instance field.
        /// </summary>
        private float s_enemySpottedTimer = -1f;

        #region Gameplay members
        public delegate void PartyMembersChangedEventHandle(bool added);

        /// <summary>
        /// Fired after each successful SelectPartyMember or DeselectPartyMember; calls that return
        /// early because nothing changed fire nothing.
        /// </summary>
        public static readonly Onyx.OnyxEvent OnAnySelectionChanged = new Onyx.OnyxEvent();

        /// <summary>
        /// Fired by SwapPartyMembersAtTokens once tokens have been rebuilt for the new order.
        /// </summary>
        public static readonly Onyx.OnyxEvent OnPartyOrderChanged = new Onyx.OnyxEvent();

        /// <summary>
        /// Carries the member's GameObject with true when it enters the active lists and false when
        /// it leaves them.
        /// </summary>
        public static readonly Onyx.OnyxEvent<GameObject, bool> OnActivePartyMembersChanged = new Onyx.OnyxEvent<GameObject, bool>();

        /// <summary>
        /// Triggered by NotifyPartyMemberPermanentDeath for any non-null member.
        /// </summary>
        public static readonly Onyx.OnyxEvent<GameObject> OnPartyMemberPermanentDeath = new Onyx.OnyxEvent<GameObject>();

        /// <summary>
        /// Token of the member most recently selected. CalculatePartyMemberTokens re-derives it
        /// from the member it pointed at before the rebuild, and SwapPartyMembersAtTokens exchanges
        /// it between the two swapped tokens.
        /// </summary>
        private PartyMemberToken m_lastSelectedMemberToken = PartyMemberToken.InvalidToken;

        /// <summary>
        /// Selected members in the order they were selected. GetHighestPrioritySelectedPartyMember
        /// returns the first live entry, and m_selectedPartyMembersGameObjects holds the matching
        /// objects in the same order.
        /// </summary>
        private List<PartyMember> m_selectedPartyMembers = new List<PartyMember>(MaxPartyMembers);

        /// <summary>
        /// Selected members keyed by their token's priority code, rebuilt after every selection
        /// change. SortedList.Add throws on a repeated key, so two selected members must never
        /// share a priority code.
        /// </summary>
        private SortedList m_selectedPartyMembersInPriorityOrder = new SortedList();

        private List<GameObject> m_selectedPartyMembersGameObjects = new List<GameObject>(MaxPartyMembers);

        /// <summary>
        /// GameObjects of the active members, kept in step with m_activePartyMembers. The
        /// GameObject and MonoBehaviour overloads of IsActivePartyMember test membership here.
        /// </summary>
        private List<GameObject> m_activePartyMembersObjects = new List<GameObject>(MaxPartyMembers);

        /// <summary>
        /// Every active member, primary and secondary, in the order CalculatePartyMemberTokens
        /// turns into token indices. New members are appended, removed ones close the gap, and
        /// SwapPartyMembersAtTokens exchanges positions.
        /// </summary>
        private List<PartyMember> m_activePartyMembers = new List<PartyMember>(MaxPartyMembers);
        /// <summary>
        /// Active members whose MemberType is Primary, a subset of m_activePartyMembers kept in the
        /// same relative order. A secondary member's token takes its master's index in this list.
        /// </summary>
        private List<PartyMember> m_activePrimaryPartyMembers = new List<PartyMember>(MaxPartyMembers);
        /// <summary>
        /// CharacterStats cached per active primary member for the XP methods. Members without the
        /// component are never added here, so AssignXPToParty gives them no XP.
        /// </summary>
        private Dictionary<PartyMember, CharacterStats> m_activePrimaryPartyMemberStats = new Dictionary<PartyMember, CharacterStats>();

        /// <summary>
        /// Number of selected members, raised and lowered together with m_selectedPartyMembers.
        /// ProcessSelection reads it so a modifier click cannot deselect the last selected member.
        /// </summary>
        private int m_selectionCount = 0;
        /// <summary>
        /// Seconds left before TryPlayPendingConversation runs. TriggerPendingConversations sets
        /// it, and OnyxUpdate counts it down only while ShouldUpdatePendingConversations holds.
        /// </summary>
        private float m_pendingConversationTimer = 0;

        /// <summary>
        /// Returns the live sorted list, so callers see later selection changes.
        /// </summary>
        public SortedList GetSelectedPartyMembersInPriorityOrder()
        {
            return m_selectedPartyMembersInPriorityOrder;
        }

        /// <summary>
        /// One attitude per companion. InitializeDefaultValues fills it with fresh attitudes,
        /// PostLoad replaces or adds the saved ones, and ResetGameState empties it. For a companion
        /// with no entry, queries fall back to 0 or Neutral and changes are dropped.
        /// </summary>
        private Dictionary<CompanionGameData, CompanionAttitude> m_companionRelationships = new Dictionary<CompanionGameData, CompanionAttitude>();

        /// <summary>
        /// Scratch list shared by every GetRelativeFormationIndex call and cleared at the start of
        /// each; being static, it holds whatever the last call left.
        /// </summary>
        private static SortedList s_partyMembersSortedByToken = new SortedList();

        /// <summary>
        /// Static buffers for companion topic reactions. RecordTopicTrigger appends to the positive
        /// or negative buffer, and GetTopicTriggers cancels opposing pairs, rebuilds
        /// m_topicTriggerBuffer and empties the other two.
        /// </summary>
        private static List<CompanionTopicTriggerEvent> m_topicTriggerBuffer = new List<CompanionTopicTriggerEvent>();
        private static List<CompanionTopicTriggerEvent> m_positiveTriggerBuffer = new List<CompanionTopicTriggerEvent>();
        private static List<CompanionTopicTriggerEvent> m_negativeTriggerBuffer = new List<CompanionTopicTriggerEvent>();

        /// <summary>
        /// Companion GUIDs waiting to join. Because this is a Stack, ProcessPendingPartyAdds
        /// handles the most recently pushed GUID first, one per call.
        /// </summary>
        private Stack<System.Guid> m_pendingPartyAdds = new Stack<System.Guid>();

        /// <summary>
        /// Turns on the party overlay in OnyxUpdate; set through PartyDebugEnabled.
        /// </summary>
        private bool m_showDebugInfo;
        
        /// <summary>
        /// Turns on the relationship overlay in OnyxUpdate; set through RelationshipDebugEnabled.
        /// </summary>
        private bool m_showRelationshipDebugInfo;

        #endregion

        public PartyManager()
        {
            
        }

        /// <summary>
        /// Returned to the save system for this block. LoadVersion2 does the reverse lookup for
        /// nested entries, passing the GUID written by each entry's GetTypeID to
        /// SaveLoadManager.GetObjectTypeForIPersistentGuid.
        /// </summary>
        public virtual System.Guid GetTypeID()
        {
            return PartyManager.TypeID;
        }

        public virtual int GetSaveVersion()
        {
            return PartyManager.SaveVersion;
        }

        /// <summary>
        /// Always true, so the party block is written on every save.
        /// </summary>
        public virtual bool ShouldSave()
        {
            return true;
        }

        /// <summary>
        /// Writes seven lists in a fixed order that LoadVersion2 mirrors exactly, each prefixed by
        /// an int count: member data, token keys, token values, companion data, attitudes, pending
        /// conversations and pushed party. The blocked-conversation bool comes last. Polymorphic
        /// entries (member data, attitudes, conversations) carry their own version and type GUID so
        /// the loader can recreate the right class; token keys carry only a version, and GUID lists
        /// carry bare GUIDs. The staging lists are written as PreSave last filled them.
        /// </summary>
        public virtual void Save(System.IO.BinaryWriter writer)
        {
            PersistentUtils.WriteInt(writer, m_persistentPartyManager.m_serializedPartyMemberDataList.Count);
            for(int index = 0; index < m_persistentPartyManager.m_serializedPartyMemberDataList.Count; index++)
            {
                // Version and type GUID come before the payload, and PreSave runs on each entry
                // just before it writes itself.
                PersistentUtils.WriteInt (writer, m_persistentPartyManager.m_serializedPartyMemberDataList[index].GetSaveVersion());
                PersistentUtils.WriteGuid(writer, m_persistentPartyManager.m_serializedPartyMemberDataList[index].GetTypeID());
                m_persistentPartyManager.m_serializedPartyMemberDataList[index].PreSave();
                m_persistentPartyManager.m_serializedPartyMemberDataList[index].Save(writer);
            }

            PersistentUtils.WriteInt(writer, m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys.Count);
            for(int index = 0; index < m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys.Count; index++) {
                PersistentUtils.WriteInt (writer, m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys[index].GetSaveVersion());
                // The token is copied out, PreSave runs on the copy, and the copy is stored back
                // before saving, so the change persists even when PartyMemberToken is a value
                // type.
                PartyMemberToken token = m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys[index];
                token.PreSave();
                m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys[index] = token;
                m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys[index].Save(writer);
            }

            PersistentUtils.WriteInt(writer, m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryValues.Count);
            for(int index = 0; index < m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryValues.Count; index++) {
                PersistentUtils.WriteGuid(writer, m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryValues[index]);
            }

            PersistentUtils.WriteInt(writer, m_persistentPartyManager.m_serializedCompanionData.Count);
            for(int index = 0; index < m_persistentPartyManager.m_serializedCompanionData.Count; index++) {
                // Only the ID is written; LoadVersion2 resolves it back through ResourceManager.
                PersistentUtils.WriteGuid(writer, m_persistentPartyManager.m_serializedCompanionData[index].ID);
            }

            PersistentUtils.WriteInt(writer, m_persistentPartyManager.m_serializedCompanionAttitudes.Count);
            for(int index = 0; index < m_persistentPartyManager.m_serializedCompanionAttitudes.Count; index++)
            {
                PersistentUtils.WriteInt (writer, m_persistentPartyManager.m_serializedCompanionAttitudes[index].GetSaveVersion());
                PersistentUtils.WriteGuid(writer, m_persistentPartyManager.m_serializedCompanionAttitudes[index].GetTypeID());
                m_persistentPartyManager.m_serializedCompanionAttitudes[index].PreSave();
                m_persistentPartyManager.m_serializedCompanionAttitudes[index].Save(writer);
            }

            PersistentUtils.WriteInt(writer, m_persistentPartyManager.m_pendingConversations.Count);
            for (int index = 0; index < m_persistentPartyManager.m_pendingConversations.Count; ++index)
            {
                PersistentUtils.WriteInt(writer, m_persistentPartyManager.m_pendingConversations[index].GetSaveVersion());
                PersistentUtils.WriteGuid(writer, m_persistentPartyManager.m_pendingConversations[index].GetTypeID());
                m_persistentPartyManager.m_pendingConversations[index].PreSave();
                m_persistentPartyManager.m_pendingConversations[index].Save(writer);
            }

            PersistentUtils.WriteInt(writer, m_persistentPartyManager.m_pushedParty.Count);
            for(int index = 0; index < m_persistentPartyManager.m_pushedParty.Count; index++) {
                PersistentUtils.WriteGuid(writer, m_persistentPartyManager.m_pushedParty[index]);
            }

            // Last field of version 2; version 1 streams end before it.
            PersistentUtils.WriteBool(writer, m_persistentPartyManager.m_blockedCompanionConversations);
        }

        /// <summary>
        /// Emits the same lists as Save, as named JSON arrays. A comma goes between elements and
        /// after each array, and the blocked flag is the last property with no trailing comma.
        /// GUIDs and companion IDs are written in string form. Complex entries are wrapped in an
        /// object, and PreSave runs on each before it writes. Unlike Save, no per-entry version or
        /// type GUID is written.
        /// </summary>
        public virtual void SaveJson(System.Text.StringBuilder writer)
        {
            PersistentUtils.WriteJsonArrayBegin (writer, "m_serializedPartyMemberDataList");
            for (int index = 0; index < m_persistentPartyManager.m_serializedPartyMemberDataList.Count; ++index)
            {
                if(index != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                PersistentUtils.WriteJsonObjectBegin(writer);
                m_persistentPartyManager.m_serializedPartyMemberDataList[index].PreSave();
                m_persistentPartyManager.m_serializedPartyMemberDataList[index].SaveJson(writer);
                PersistentUtils.WriteJsonObjectEnd(writer);
            }
            PersistentUtils.WriteJsonArrayEnd (writer);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonArrayBegin (writer, "m_serializedTokenToPartyMemberDictionaryKeys");
            for (int index = 0; index < m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys.Count; ++index)
            {
                if(index != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                PersistentUtils.WriteJsonObjectBegin(writer);
                PartyMemberToken token = m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys[index];
                token.PreSave();
                m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys[index] = token;
                m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys[index].SaveJson(writer);
                PersistentUtils.WriteJsonObjectEnd(writer);
            }
            PersistentUtils.WriteJsonArrayEnd (writer);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonArrayBegin(writer, "m_serializedTokenToPartyMemberDictionaryValues");
            for(int index = 0; index < m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryValues.Count; index++)
            {
                if(index != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                PersistentUtils.WriteJsonArrayValue(writer, m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryValues[index].ToString());
            }
            PersistentUtils.WriteJsonArrayEnd (writer);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonArrayBegin(writer, "m_serializedCompanionData");
            for(int index = 0; index < m_persistentPartyManager.m_serializedCompanionData.Count; index++)
            {
                if(index != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                PersistentUtils.WriteJsonArrayValue(writer, m_persistentPartyManager.m_serializedCompanionData[index].ID.ToString());
            }
            PersistentUtils.WriteJsonArrayEnd (writer);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonArrayBegin(writer, "m_serializedCompanionAttitudes");
            for (int index = 0; index < m_persistentPartyManager.m_serializedCompanionAttitudes.Count; ++index)
            {
                if(index != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                PersistentUtils.WriteJsonObjectBegin(writer);
                m_persistentPartyManager.m_serializedCompanionAttitudes[index].PreSave();
                m_persistentPartyManager.m_serializedCompanionAttitudes[index].SaveJson(writer);
                PersistentUtils.WriteJsonObjectEnd(writer);
            }
            PersistentUtils.WriteJsonArrayEnd (writer);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonArrayBegin(writer, "m_pendingConversations");
            for (int index = 0; index < m_persistentPartyManager.m_pendingConversations.Count; ++index)
            {
                if(index != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                PersistentUtils.WriteJsonObjectBegin(writer);
                m_persistentPartyManager.m_pendingConversations[index].PreSave();
                m_persistentPartyManager.m_pendingConversations[index].SaveJson(writer);
                PersistentUtils.WriteJsonObjectEnd(writer);
            }
            PersistentUtils.WriteJsonArrayEnd (writer);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonArrayBegin(writer, "m_pushedParty");
            for(int index = 0; index < m_persistentPartyManager.m_pushedParty.Count; index++)
            {
                if(index != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                PersistentUtils.WriteJsonArrayValue(writer, m_persistentPartyManager.m_pushedParty[index].ToString());
            }
            PersistentUtils.WriteJsonArrayEnd (writer);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonBool(writer, "m_blockedCompanionConversations", m_persistentPartyManager.m_blockedCompanionConversations);
        }

        public virtual void Load(System.IO.BinaryReader reader, int version)
        {
            // The version is recorded and the object registered with SaveLoadManager before any
            // data is read or the version is checked.
            m_loadVersion = version;
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);

            switch(m_loadVersion)
            {
                case 2: LoadVersion2(reader); break;
                case 1: LoadVersion1(reader); break;
                default:
                    throw new System.Exception("Invalid version number " + version + " passed into PartyManager.");
            }

        }

        public virtual void LoadJson(JsonTextReader jsonReader)
        {
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
        }

        /// <summary>
        /// Reads back exactly what Save writes, in the same order, replacing each staging list. For
        /// member data, attitudes and conversations it reads the entry version, maps the type GUID
        /// to a Type through SaveLoadManager, creates it with Activator.CreateInstance and lets it
        /// load itself. Token keys are always plain PartyMemberToken. Nothing is linked to live
        /// objects here; PostLoad does that.
        /// </summary>
        private void LoadVersion2(System.IO.BinaryReader reader)
        {
            m_serializedPartyMemberDataList.Clear();
            int partyMemberDataCount = PersistentUtils.ReadInt(reader);
            for(int index=0; index<partyMemberDataCount; ++index)
            {
                int partyMemberDataVersion = PersistentUtils.ReadInt(reader);
                System.Type memberDataType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                PartyMemberData newMemberData = Activator.CreateInstance(memberDataType) as PartyMemberData;
                newMemberData.Load(reader, partyMemberDataVersion);
                m_persistentPartyManager.m_serializedPartyMemberDataList.Add(newMemberData);
            }

            m_serializedTokenToPartyMemberDictionaryKeys.Clear();
            int tokenDictionaryKeyCount = PersistentUtils.ReadInt(reader);
            for(int index=0; index<tokenDictionaryKeyCount; ++index)
            {
                int tokenDictionaryKeyVersion = PersistentUtils.ReadInt(reader);
                PartyMemberToken newTokenDictionaryKey = new PartyMemberToken();
                newTokenDictionaryKey.Load(reader, tokenDictionaryKeyVersion);
                m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys.Add(newTokenDictionaryKey);
            }

            m_serializedTokenToPartyMemberDictionaryValues.Clear();
            int tokenDictionaryValueCount = PersistentUtils.ReadInt(reader);
            for (int index = 0; index < tokenDictionaryValueCount; ++index)
            {
                m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryValues.Add(PersistentUtils.ReadGuid(reader));
            }

            m_serializedCompanionData.Clear();
            int companionDataCount = PersistentUtils.ReadInt(reader);
            for(int index = 0; index < companionDataCount; ++index)
            {
                // A GUID that no longer resolves, or resolves to something other than
                // CompanionGameData, becomes CompanionGameData.Empty instead of being dropped.
                // PostLoad pairs this list with the attitudes list by index, so a dropped entry
                // would shift every later pair.
                m_persistentPartyManager.m_serializedCompanionData.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as CompanionGameData);

                if(m_persistentPartyManager.m_serializedCompanionData[index] == null)
                {
                    m_persistentPartyManager.m_serializedCompanionData[index] = CompanionGameData.Empty;
                }
            }

            m_serializedCompanionAttitudes.Clear();
            int companionAttitudeCount = PersistentUtils.ReadInt(reader);
            for(int index=0; index<companionAttitudeCount; ++index)
            {
                int companionAttitudeVersion = PersistentUtils.ReadInt(reader);
                System.Type attitudeDataType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                CompanionAttitude newAttitude = Activator.CreateInstance(attitudeDataType) as CompanionAttitude;
                newAttitude.Load(reader, companionAttitudeVersion);
                m_persistentPartyManager.m_serializedCompanionAttitudes.Add(newAttitude);
            }

            m_pendingConversations.Clear();
            int conversationCount = PersistentUtils.ReadInt(reader);
            for (int index = 0; index < conversationCount; ++index)
            {
                int conversationVersion = PersistentUtils.ReadInt(reader);
                System.Type conversationDataType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                CompanionConversation newConversation = Activator.CreateInstance(conversationDataType) as CompanionConversation;
                newConversation.Load(reader, conversationVersion);
                m_persistentPartyManager.m_pendingConversations.Add(newConversation);
            }

            m_pushedParty.Clear();
            int pushedCount = PersistentUtils.ReadInt(reader);
            for(int index=0; index<pushedCount; ++index)
            {
                m_persistentPartyManager.m_pushedParty.Add(PersistentUtils.ReadGuid(reader));
            }

            m_persistentPartyManager.m_blockedCompanionConversations = PersistentUtils.ReadBool(reader);
        }

        /// <summary>
        /// Same layout as LoadVersion2, except the stream ends after the pushed party, so
        /// m_blockedCompanionConversations keeps whatever value it already held.
        /// </summary>
        private void LoadVersion1(System.IO.BinaryReader reader)
        {
            m_serializedPartyMemberDataList.Clear();
            int partyMemberDataCount = PersistentUtils.ReadInt(reader);
            for(int index=0; index<partyMemberDataCount; ++index)
            {
                int partyMemberDataVersion = PersistentUtils.ReadInt(reader);
                Type memberDataType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                PartyMemberData newMemberData = Activator.CreateInstance(memberDataType) as PartyMemberData;
                newMemberData.Load(reader, partyMemberDataVersion);
                m_persistentPartyManager.m_serializedPartyMemberDataList.Add(newMemberData);
            }

            m_serializedTokenToPartyMemberDictionaryKeys.Clear();
            int tokenDictionaryKeyCount = PersistentUtils.ReadInt(reader);
            for(int index=0; index<tokenDictionaryKeyCount; ++index)
            {
                int tokenDictionaryKeyVersion = PersistentUtils.ReadInt(reader);
                PartyMemberToken newTokenDictionaryKey = new PartyMemberToken();
                newTokenDictionaryKey.Load(reader, tokenDictionaryKeyVersion);
                m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryKeys.Add(newTokenDictionaryKey);
            }

            m_serializedTokenToPartyMemberDictionaryValues.Clear();
            int tokenDictionaryValueCount = PersistentUtils.ReadInt(reader);
            for (int index = 0; index < tokenDictionaryValueCount; ++index)
            {
                m_persistentPartyManager.m_serializedTokenToPartyMemberDictionaryValues.Add(PersistentUtils.ReadGuid(reader));
            }

            m_serializedCompanionData.Clear();
            int companionDataCount = PersistentUtils.ReadInt(reader);
            for(int index = 0; index < companionDataCount; ++index)
            {
                m_persistentPartyManager.m_serializedCompanionData.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as CompanionGameData);

                if(m_persistentPartyManager.m_serializedCompanionData[index] == null)
                {
                    m_persistentPartyManager.m_serializedCompanionData[index] = CompanionGameData.Empty;
                }
            }

            m_serializedCompanionAttitudes.Clear();
            int companionAttitudeCount = PersistentUtils.ReadInt(reader);
            for(int index=0; index<companionAttitudeCount; ++index)
            {
                int companionAttitudeVersion = PersistentUtils.ReadInt(reader);
                Type attitudeDataType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                CompanionAttitude newAttitude = Activator.CreateInstance(attitudeDataType) as CompanionAttitude;
                newAttitude.Load(reader, companionAttitudeVersion);
                m_persistentPartyManager.m_serializedCompanionAttitudes.Add(newAttitude);
            }

            m_pendingConversations.Clear();
            int conversationCount = PersistentUtils.ReadInt(reader);
            for (int index = 0; index < conversationCount; ++index)
            {
                int conversationVersion = PersistentUtils.ReadInt(reader);
                Type conversationDataType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                CompanionConversation newConversation = Activator.CreateInstance(conversationDataType) as CompanionConversation;
                newConversation.Load(reader, conversationVersion);
                m_persistentPartyManager.m_pendingConversations.Add(newConversation);
            }

            m_pushedParty.Clear();
            int pushedCount = PersistentUtils.ReadInt(reader);
            for(int index=0; index<pushedCount; ++index)
            {
                m_persistentPartyManager.m_pushedParty.Add(PersistentUtils.ReadGuid(reader));
            }
        }

        /// <summary>
        /// Hooks combat start so the spotted set is cleared, and computes the spyglass values from
        /// whatever the active primary members already carry.
        /// </summary>
        protected override void OnyxStart()
        {
            base.OnyxStart();

            GameState.OnCombatStart.Subscribe(HandleCombatStart);

            RecalculateSpyglassRange();
        }

        /// <summary>
        /// The level and scene handlers are added on enable and removed on disable, so a disabled
        /// manager receives neither. The combat-start subscription instead lasts from start until
        /// destroy.
        /// </summary>
        protected override void OnyxEnable()
        {
            base.OnyxEnable();

            GameState.OnLevelLoaded += OnLevelLoaded;
            GameState.OnSceneEntered += OnSceneEntered;
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();

            GameState.OnLevelLoaded -= OnLevelLoaded;
            GameState.OnSceneEntered -= OnSceneEntered;
        }

        protected override void OnyxDestroy() 
        {
            base.OnyxDestroy();
            GameState.OnCombatStart.Unsubscribe(HandleCombatStart);
        }

        /// <summary>
        /// Best sea fog bonus among party items; NotifyPartyAcquiredItem raises it and
        /// RecalculateSpyglassRange recomputes it in full.
        /// </summary>
        public float SeaFogRangeBonus { get; private set; }

        /// <summary>
        /// Highest spyglass range among party items; 0 when none carries a
        /// WorldMapPassiveItemComponent.
        /// </summary>
        public float SpyglassRange { get; private set; }

        /// <summary>
        /// Item that supplied SpyglassRange. On a tie the item found first is kept, because the
        /// comparisons are strict.
        /// </summary>
        public Item BestSpyglassItem { get; private set; }

        /// <summary>
        /// Updates the best values incrementally, since a new item can only raise a maximum. With
        /// SpyglassRange 10, an item offering 15 becomes BestSpyglassItem and the range becomes 15,
        /// while one offering exactly 10 changes nothing. The sea fog bonus is tracked separately,
        /// so the two best values may come from different items.
        /// </summary>
        public void NotifyPartyAcquiredItem(Item item)
        {
            OnPartyAcquiredItem.Trigger(item);

            WorldMapPassiveItemComponent passiveComponent = item.ItemData.GetComponent<WorldMapPassiveItemComponent>();
            if (passiveComponent != null)
            {
                if (passiveComponent.SpyglassRange > SpyglassRange)
                {
                    BestSpyglassItem = item;
                    SpyglassRange = Mathf.Max(SpyglassRange, passiveComponent.SpyglassRange);
                }

                if (passiveComponent.SeaFogRangeBonus > SeaFogRangeBonus)
                {
                    SeaFogRangeBonus = passiveComponent.SeaFogRangeBonus;
                }
            }
        }

        /// <summary>
        /// A maximum cannot be lowered incrementally, so losing any item with the passive component
        /// triggers a full rescan. Items without the component leave the values untouched.
        /// </summary>
        public void NotifyPartyLostItem(Item item)
        {
            OnPartyLostItem.Trigger(item);

            WorldMapPassiveItemComponent passiveComponent = item.ItemData.GetComponent<WorldMapPassiveItemComponent>();
            if (passiveComponent != null)
            {
                RecalculateSpyglassRange();
            }
        }

        /// <summary>
        /// Resets all three values and rescans every active primary member's items, quickbar
        /// included, using the same strict greater-than comparisons as NotifyPartyAcquiredItem.
        /// </summary>
        public void RecalculateSpyglassRange()
        {
            BestSpyglassItem = null;
            SpyglassRange = 0;
            SeaFogRangeBonus = 0;

            foreach (var item in GetAllPartyItems(includeEquipped: true))
            {
                WorldMapPassiveItemComponent passiveComponent = item.ItemData.GetComponent<WorldMapPassiveItemComponent>();
                if (passiveComponent != null)
                {
                    if (passiveComponent.SpyglassRange > SpyglassRange)
                    {
                        BestSpyglassItem = item;
                        SpyglassRange = passiveComponent.SpyglassRange;
                    }

                    if (passiveComponent.SeaFogRangeBonus > SeaFogRangeBonus)
                    {
                        SeaFogRangeBonus = passiveComponent.SeaFogRangeBonus;
                    }
                }
            }
        }

        /// <summary>
        /// Lazy iterator: nothing is read until the caller enumerates, and the lists are read at
        /// that moment. For each active primary member it yields the Inventory items, then the
        /// stash of a PlayerInventory component, then the quickbar when includeEquipped is true.
        /// Each list is walked from its last index to its first. Null members and missing
        /// inventories are skipped.
        /// </summary>
        public IEnumerable<Item> GetAllPartyItems(bool includeEquipped)
        {
            List<PartyMember> partyMembers = GetActivePrimaryPartyMembers();
            for (int j = 0; j < partyMembers.Count; j++)
            {
                PartyMember partyMember = partyMembers[j];
                if (partyMember != null)
                {
                    Inventory inventory = partyMember.Inventory;
                    if (inventory != null && inventory.ItemList != null)
                    {
                        for (int i = inventory.ItemList.Count-1; i >= 0; i--)
                        {
                            yield return inventory.ItemList[i];
                        }
                    }

                    PlayerInventory playerInventory = partyMember.GetComponent<PlayerInventory>();
                    if (playerInventory != null && playerInventory.StashInventory.ItemList != null)
                    {
                        for (int i = playerInventory.StashInventory.ItemList.Count-1; i >= 0; i--)
                        {
                            yield return playerInventory.StashInventory.ItemList[i];
                        }
                    }

                    if (includeEquipped)
                    {
                        QuickbarInventory quickInventory = partyMember.QuickbarInventory;
                        if (quickInventory != null && quickInventory.ItemList != null)
                        {
                            for (int i = quickInventory.ItemList.Count-1; i >= 0; i--)
                            {
                                yield return quickInventory.ItemList[i];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums StackSize over matching items outside quickbars, starting from zero. Two matching
        /// stacks of 3 and 5 give 8, and no match gives 0.
        /// </summary>
        public OnyxInt GetPartyItemCount(ItemGameData itemData)
        {
            return GetAllPartyItems(includeEquipped: false).Where(item => item.IsInstanceOf(itemData)).Aggregate<Item, OnyxInt>((OnyxInt)0, (count, item) => count + item.StackSize);
        }

        /// <summary>
        /// Stops at the first match; quickbar items are not considered.
        /// </summary>
        public bool PartyHasItem(ItemGameData itemData)
        {
            return GetAllPartyItems(includeEquipped: false).Any(item => item.IsInstanceOf(itemData));
        }

        /// <summary>
        /// Threads one quantity through every inventory in turn: each DestroyItems call receives
        /// the value the previous call returned. For each active primary member it visits the
        /// inventory, then the quickbar, then the stash when the inventory is a PlayerInventory.
        /// The value left at the end is returned.
        /// </summary>
        public OnyxInt PartyDestroyItems(ItemGameData itemData, OnyxInt quantity, bool enforceStash=false)
        {
            OnyxInt destroyed = quantity;

            List<PartyMember> primaryMembers = GetActivePrimaryPartyMembers();
            for (int i = 0; i < primaryMembers.Count; i++)
            {
                PartyMember partyMember = primaryMembers[i];
                if (partyMember != null)
                {
                    if (partyMember.Inventory != null)
                    {
                        destroyed = partyMember.Inventory.DestroyItems(itemData, destroyed);
                    }

                    if (partyMember.QuickbarInventory != null)
                    {
                        destroyed = partyMember.QuickbarInventory.DestroyItems(itemData, destroyed);
                    }

                    PlayerInventory playerInventory = partyMember.Inventory as PlayerInventory;
                    if (playerInventory != null)
                    {
                        StashInventory stash = playerInventory.StashInventory;
                        destroyed = stash.DestroyItems(itemData, destroyed);
                    }
                }
            }

            return destroyed;
        }

        /// <summary>
        /// Includes quickbar items, unlike PartyHasItem and GetPartyItemCount, and returns null
        /// when nothing matches.
        /// </summary>
        public Item PartyGetItem(ItemGameData itemData)
        {
            return GetAllPartyItems(true).FirstOrDefault(item => item.IsInstanceOf(itemData));
        }

        /// <summary>
        /// Returns whatever could not be placed, or null when all of it fit. A null favor targets
        /// the player's inventory. When favor is an active party member and its inventory left a
        /// remainder, the remainder is offered to the player's inventory as well.
        /// </summary>
        public Item PartyAddItem(Item item, GameObject favor)
        {
            Inventory inventory;
            if ((favor == null))
            {
                // if favor isn't defined, default to player inventory.
                inventory = GameState.PlayerCharacter.Inventory;
            }  
            else
            {
                // A favor object without an Inventory leaves inventory null, so the first add is
                // skipped and the item passes on unchanged.
                inventory = favor.GetComponent<Inventory>();

            }
            

            if (inventory)
            {
                item = inventory.AddItem(item);
            }

            if (item != null && IsActivePartyMember(favor))
            {
                // If we have a leftover item, and we are adding it to someone already in our
                // party, then now see if we can add the item to the player's inventory as a whole
                PlayerInventory playerInventory = GameState.PlayerCharacter.Inventory;
                item = playerInventory.AddItem(item);
            }

            return item;
        }

        /// <summary>
        /// Everything goes to the player's inventory. The result of AddItems is returned as is;
        /// PartyAddItemsAndDiscard treats the same result as a remainder.
        /// </summary>
        public Item PartyAddItems(ItemGameData item, OnyxInt quantity)
        {
            return GameState.PlayerCharacter.Inventory.AddItems(item, quantity);
        }

        /// <summary>
        /// Any remainder handed back by the player's inventory is destroyed instead of being
        /// returned.
        /// </summary>
        public void PartyAddItemsAndDiscard(ItemGameData item, OnyxInt quantity)
        {
            Item remainder = GameState.PlayerCharacter.Inventory.AddItems(item, quantity);
            if (remainder != null)
            {
                remainder.Destroy();
            }
        }

        /// <summary>
        /// Active and ActiveNotControllable both count as active, so a move between them never
        /// touches the active lists in SetPartyMemberStatus.
        /// </summary>
        public static bool IsActiveStatus(Game.GameData.PartyMemberStatus status)
        {
            return status == PartyMemberStatus.Active || status == PartyMemberStatus.ActiveNotControllable;
        }

        /// <summary>
        /// The two inactive statuses. NotInParty is neither active nor inactive.
        /// </summary>
        public static bool IsInactiveStatus(Game.GameData.PartyMemberStatus status)
        {
            return status == PartyMemberStatus.InactiveAvailable || status == PartyMemberStatus.InactiveOnAdventure;
        }

        #region Monobehaviour
        /// <summary>
        /// Each frame, rebuilds the debug text while an overlay is on, then counts down the pending
        /// conversation timer. Time only passes while ShouldUpdatePendingConversations holds, so
        /// combat, loading or a running conversation pause the countdown. When it reaches zero a
        /// single attempt is made; if nothing plays, the timer stays at or below zero until
        /// TriggerPendingConversations sets it again.
        /// </summary>
        protected override void OnyxUpdate()
        {
            if(m_showDebugInfo)
            {
                UIDebug.Instance.SetText(PartyManager.DebugTextName, GetPartyDebugOutput(), UnityEngine.Color.cyan);
                UIDebug.Instance.SetTextPosition(PartyManager.DebugTextName, 0.95f, 0.95f, IUIWidgetPivot.TopRight);
            }
            if(m_showRelationshipDebugInfo)
            {
                UIDebug.Instance.SetText(PartyManager.RelationshipText, GetCompanionDebugOutput(), UnityEngine.Color.cyan);
                UIDebug.Instance.SetTextPosition(PartyManager.RelationshipText, 0.95f, 0.95f, IUIWidgetPivot.TopRight);
            }
            if (m_pendingConversationTimer > 0 && ShouldUpdatePendingConversations)
            {
                m_pendingConversationTimer -= Time.deltaTime;
                if (m_pendingConversationTimer <= 0)
                {
                    TryPlayPendingConversation();
                }
            }
        }
        #endregion

        #region Game Event Handling

        /// <summary>
        /// Clears the runtime lists, the persistent staging lists, the pending conversations, the
        /// pushed party, both dictionaries and the relationship map. The spotted cooldown and the
        /// last-selected token return to their starting values. Relationship queries fall back to 0
        /// or Neutral until InitializeDefaultValues or PostLoad fills the map again.
        /// </summary>
        public void ResetGameState()
        {
            m_selectedPartyMembers.Clear();
            m_selectedPartyMembersGameObjects.Clear();

            m_activePartyMembersObjects.Clear();
            m_activePartyMembers.Clear();
            m_activePrimaryPartyMembers.Clear();
            m_activePrimaryPartyMemberStats.Clear();

            m_selectedPartyMembersInPriorityOrder.Clear();

            m_companionRelationships.Clear();
            m_serializedPartyMemberDataList.Clear();
            m_serializedTokenToPartyMemberDictionaryKeys.Clear();
            m_serializedTokenToPartyMemberDictionaryValues.Clear();
            m_serializedCompanionData.Clear();
            m_serializedCompanionAttitudes.Clear();
            m_pendingConversations.Clear();
            m_pushedParty.Clear();
            m_guidToPartyMemberDataDictionary.Clear();
            m_tokenToPartyMemberDictionary.Clear();
            s_enemySpottedTimer = -1f;

            m_selectionCount = 0;

            m_lastSelectedMemberToken   = PartyMemberToken.InvalidToken;
            SpecialCharacterInstanceID.ClearSkillCheckGuids();
        }

        public void NotifyPartyMemberPermanentDeath(GameObject partyMember)
        {
            if(partyMember!=null)
            {
                PartyManager.OnPartyMemberPermanentDeath.Trigger(partyMember);
            }
        }
        #endregion

        #region Party utility commands

        /// <summary>
        /// Walks the active primary list and returns the first live member after the current one.
        /// When the current member is last or not in the list, it wraps to index 0: with [A, B, C],
        /// B gives C and C gives A. An empty list throws on the index.
        /// </summary>
        public PartyMember GetNextPrimaryPartyMember(PartyMember currentPartyMember)
        {
            bool foundCurrent = false;
            foreach(PartyMember member in m_activePrimaryPartyMembers)
            {
                if(foundCurrent && member)
                {
                    return member;
                }
                if(member == currentPartyMember)
                {
                    foundCurrent = true;
                }
            }

            return m_activePrimaryPartyMembers[0];
        }

        /// <summary>
        /// Returns the member just before the current one when that member is live. If the current
        /// member is first, absent, or preceded by a destroyed member, the last entry is returned:
        /// with [A, B, C], B gives A and A gives C. An empty list throws on the index.
        /// </summary>
        public PartyMember GetPreviousPrimaryPartyMember(PartyMember currentPartyMember)
        {
            PartyMember prev = null;
            foreach (PartyMember member in m_activePrimaryPartyMembers)
            {
                if (member == currentPartyMember)
                {
                    if (prev)
                    {
                        return prev;
                    }
                    break;
                }
                prev = member;
            }

            return m_activePrimaryPartyMembers[m_activePrimaryPartyMembers.Count - 1];
        }

        /// <summary>
        /// True only when the object has neither a CompanionInstanceID nor a Player component.
        /// </summary>
        public bool IsAdventurer(PartyMember partyMember)
        {
            return !partyMember.GetComponent<CompanionInstanceID>()
                    && !partyMember.GetComponent<Player>();
        }

        /// <summary>
        /// Checks the active list only, so members registered with an inactive status return false.
        /// </summary>
        public bool IsActivePartyMember(PartyMember partyMember)
        {
            return partyMember != null && m_activePartyMembers.Contains(partyMember);
        }

        /// <summary>
        /// First active primary member, or null when none is active.
        /// </summary>
        public PartyMember GetActivePrimaryPartyMember()
        {
            if(m_activePrimaryPartyMembers.Count > 0)
            {
                return m_activePrimaryPartyMembers[0];
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// These getters return the internal lists themselves, not copies. Callers see later
        /// changes, and any change they make alters the manager's state.
        /// </summary>
        public List<PartyMember> GetActivePartyMembers()
        {
            return m_activePartyMembers;
        }
        
        public List<PartyMember> GetActivePrimaryPartyMembers()
        {
            return m_activePrimaryPartyMembers;
        }   

        public List<PartyMember> GetSelectedPartyMembers()
        {
            return m_selectedPartyMembers;
        }

        public List<GameObject> GetSelectedPartyMemberGameObjects()
        {
            return m_selectedPartyMembersGameObjects;
        }

        // Try not to use this function a lot.  Performance of this function is linear to the size of the selected party members.  
        // If the proper context is passed into the requesting function then we could invert the logic here so this function wouldn't be necessary.
        public Vector3 GetSelectedPartyCenter()
        {
            // Grows an axis-aligned box from the first selected object that is active in the
            // hierarchy and returns its centre. This is the midpoint of the extremes, not the
            // average: objects at x 0, 2 and 10 give 5, not 4. With no such object, the default
            // Bounds centre, the zero vector, is returned.
            Bounds partyBounds = new Bounds();
            int boundSize = 0;

            for(int i = 0; i < m_selectedPartyMembersGameObjects.Count; i++)
            {
                if(!m_selectedPartyMembersGameObjects[i].activeInHierarchy)
                {
                    continue;
                }

                if(boundSize == 0)
                {
                    partyBounds = new Bounds(m_selectedPartyMembersGameObjects[i].transform.position, Vector3.zero);
                }
                else
                {
                    partyBounds.Encapsulate(m_selectedPartyMembersGameObjects[i].transform.position);
                }

                boundSize++;
            }

            return partyBounds.center;
        }
        
        /// <summary>
        /// Pushes the GUID and processes the stack at once. If the class selection window is
        /// already open, the GUID waits for a later ProcessPendingPartyAdds call.
        /// </summary>
        public void AddToPartyWithClassOverrides(System.Guid newMemberGuid)
        {
            m_pendingPartyAdds.Push(newMemberGuid);
            ProcessPendingPartyAdds();
        }

        /// <summary>
        /// If other adds are still waiting, the GUID is added directly without the manager window,
        /// the next waiting entry is processed, and true is returned. Otherwise the GUID is added
        /// with the party manager window allowed to open, and false is returned.
        /// </summary>
        public bool AddAndProcessPendingPartyAdds(System.Guid newMemberGuid)
        {
            

            if (m_pendingPartyAdds.Count > 0)
            {
                AddToParty(newMemberGuid);
                ProcessPendingPartyAdds();
                return true;

            }
            else
            {
                AddToParty(newMemberGuid, true);    
                return false;
            }
        }

        /// <summary>
        /// Handles one stacked GUID per call and does nothing while class selection is open. A GUID
        /// without companion data is discarded, and the next one is tried by recursion. Companions
        /// with progression tables go to the class selection window instead of joining here; others
        /// join through AddToParty. The join tutorial fires in both cases, as sidekick or companion
        /// depending on the data.
        /// </summary>
        public void ProcessPendingPartyAdds()
        {
           if (UIPartyClassSelection.Instance.IsSelectingClass)
                return;

            if (m_pendingPartyAdds.Count > 0)
            {
                System.Guid guid = m_pendingPartyAdds.Pop();
                CompanionGameData cgd = CompanionManager.GetCompanionData(guid);
                if (DataObject.IsNullOrEmpty(cgd))
                {
                    ProcessPendingPartyAdds();                   
                    return;
                }
                if (cgd.ProgressionTables.Count > 0)
                {
                    UIPartyClassSelection.Instance.SetData(guid);
                    UIPartyClassSelection.Instance.ShowWindowScripted();
              
                }
                else
                {
                    AddToParty(guid);
                    
                }
                if (cgd.IsSidekick)
                {
                    TutorialManager.STriggerTutorialsOfType(TutorialEventType.SidekickJoin);
                }
                else
                {
                    TutorialManager.STriggerTutorialsOfType(TutorialEventType.CompanionJoin);
                }
            }
           
            
        }

        /// <summary>
        /// Tries an active primary slot first. If that fails, for example because five active
        /// primary members already exist, it registers the member as InactiveAvailable and may open
        /// the party manager window. A GUID that is already registered fails both attempts and
        /// produces the on-screen warning. The script event is broadcast whatever the outcome.
        /// </summary>
        public void AddToParty(System.Guid newMemberGuid, bool showManager = false)
        {
            bool success = AddToParty(newMemberGuid, PartyMemberType.Primary, PartyMemberStatus.Active);

            if (!success)
            {
                // if we already have five active members and still need a place, add guy to the manager.
                bool addToManager = AddToParty(newMemberGuid, PartyMemberType.Primary, PartyMemberStatus.InactiveAvailable);

                if (addToManager)
                {
                    if (showManager)
                    {
                        UIPartyManager.Instance.ShowWindowScripted(true);
                    }
                }
                else
                {
                    UIDebug.LogOnScreenWarning("Party Member with guid: " + newMemberGuid + " failed to add to party. Ensure party member exists in scene prior to adding.", UIDebug.Department.Design, 10f);
                }
            }

            ScriptEvent.BroadcastEvent(ScriptEvent.ScriptEvents.OnCompanionAddedToParty);
        }

        /// <summary>
        /// Uses the object's InstanceID GUID. An object without that component cannot be added and
        /// returns false.
        /// </summary>
        public bool AddToParty(GameObject newPartyMember, PartyMemberType partyMemberType, PartyMemberStatus status)
        {
            InstanceID instanceID = newPartyMember.GetComponent<InstanceID>();
            if (instanceID)
            {
                return AddToParty(instanceID.Guid, partyMemberType, status);
            }
            else
            {
                return false;
            }
        }

        public bool AddToParty(System.Guid newMemberGuid, PartyMemberType partyMemberType, PartyMemberStatus status)
        {
            return AddToParty(newMemberGuid, partyMemberType, status, null);
        }

        /// <summary>
        /// Core registration. It rejects an empty GUID, a GUID already in the registry, and an
        /// active primary member when the active primary list is full. If a scene object exists, it
        /// gets a PartyMember component when it lacks one and is linked to the data. Registration
        /// happens before the status call because both status methods look the data up by GUID. New
        /// data goes through SetPartyMemberStatus and its first-join handling; data passed in goes
        /// through RestorePartyMemberStatus, which only reapplies the status.
        /// </summary>
        public bool AddToParty(System.Guid newPartyMemberGuid, PartyMemberType partyMemberType, PartyMemberStatus status, PartyMemberData existingPartyMemberData)
        {
			if(newPartyMemberGuid == System.Guid.Empty)
            {
                Debug.LogError("Failed to add party member: Empty Guid.");
                return false;
            }

			// A repeated add fails quietly, without logging.
			if(m_guidToPartyMemberDataDictionary.ContainsKey(newPartyMemberGuid))
            {
                return false;
            }

			// The cap applies only to Primary members joining with an active status; inactive
			// joins are never capped here.
			if(partyMemberType == PartyMemberType.Primary && PartyManager.IsActiveStatus(status) && m_activePrimaryPartyMembers.Count >= PartyManager.MaxPrimaryPartyMembers)
            {
                Debug.LogError("Trying to add a primary party member to the party when already at max primary party members limit!");
                return false;
            }
            
			PartyMemberData newPartyMemberData = existingPartyMemberData;
			if(newPartyMemberData == null)
            {
                newPartyMemberData = new PartyMemberData();
            }
            
			GameObject newPartyMemberObject = InstanceID.GetObjectByID(newPartyMemberGuid);
			if(newPartyMemberObject)
            {
                PartyMember partyMember = newPartyMemberObject ? newPartyMemberObject.GetComponent<PartyMember>() : null;
				if(partyMember == null)
                {
                    partyMember = ResourceManager.AddComponent<PartyMember>(newPartyMemberObject);
                }  

                // Reinitialize Default AI Behavior for sidekicks
                AIController ai = newPartyMemberObject.GetComponent<AIController>();
                if (ai != null)
                {
                    ai.AssignPartyMemberBehavior();
                }

                partyMember.PartyMemberData = newPartyMemberData;
            }
			// An absent object is rejected only when the data's status is NotInParty. Data
			// carrying any other status, such as saved data for a member stored away as inactive,
			// is registered without one.
			if(!newPartyMemberObject && newPartyMemberData.MemberStatus == PartyMemberStatus.NotInParty)
			{
			    Debug.LogError("Trying to add party member with no game object reference! Guid: " + newPartyMemberGuid);
			    return false;
			}
            
            newPartyMemberData.InitializePartyMemberData(newPartyMemberGuid, partyMemberType);

			m_guidToPartyMemberDataDictionary.Add(newPartyMemberGuid, newPartyMemberData);

			if(existingPartyMemberData != null)
			{
			    RestorePartyMemberStatus(newPartyMemberGuid, status);
			}
			else
			{
			    SetPartyMemberStatus(newPartyMemberGuid, status);
			}
			
            return true;
        }

        // NOTE - Use the following Save and Restore methods to add/remove from party to
        //    ensure that all sub companions go/come as well
        public void SaveAndRemovePartyMember(PartyMember member)
        {
            // Null is ignored; otherwise the data overload does the work.
            if (member != null)
            {
                SaveAndRemovePartyMember(member.PartyMemberData);
            }
        }

        /// <summary>
        /// Stores a member away while keeping its record. Each sub-companion, meaning any record
        /// whose MasterReferenceGuid is this member's GUID, is prepared for the roster, saved, made
        /// InactiveAvailable and then dropped from the registry. The master is prepared, saved and
        /// made InactiveAvailable, but stays registered. Each member is saved before its status
        /// changes.
        /// </summary>
        public void SaveAndRemovePartyMember(PartyMemberData partyMemberData)
        {
            List<PartyMemberData> linkedCompanions = GetSubCompanionsForPartyMember(partyMemberData);
            foreach (PartyMemberData subcomp in linkedCompanions)
            {
                subcomp.PartyMemberReference.PrepareAddToPartyRoster();
                SavePartyMemberData(subcomp.PartyMemberReferenceGuid);
                SetPartyMemberStatus(subcomp.PartyMemberReferenceGuid, PartyMemberStatus.InactiveAvailable);
                m_guidToPartyMemberDataDictionary.Remove(subcomp.PartyMemberReferenceGuid);
            }

            partyMemberData.PartyMemberReference.PrepareAddToPartyRoster();
            SavePartyMemberData(partyMemberData.PartyMemberReferenceGuid);
            SetPartyMemberStatus(partyMemberData.PartyMemberReference.gameObject, PartyMemberStatus.InactiveAvailable);
        }

        /// <summary>
        /// Brings a stored member back as Active. LoadPartyMemberData finds the object or loads it
        /// from persistence. An object without a PartyMember component is treated as freshly
        /// loaded: the component is added, the data's references are linked, and its values are
        /// pushed into the object. The member is then placed in formation around the player, and
        /// join chatter plays unless fromPushedParty is true. Every sub-companion registered under
        /// this member is restored the same way by recursion.
        /// </summary>
        public void RestorePartyMember(PartyMemberData partyMemberData, bool fromPushedParty)
        {
            GameObject restoredPartyMember = LoadPartyMemberData(partyMemberData.PartyMemberReferenceGuid);
            if (restoredPartyMember)
            {
                PartyMember partyMember = restoredPartyMember.GetComponent<PartyMember>();
                if (partyMember == null)
                {
                    partyMember = ResourceManager.AddComponent<PartyMember>(restoredPartyMember);
                    partyMember.PartyMemberData = partyMemberData;

                    partyMemberData.LinkPartyMemberReferences();
                    partyMemberData.SyncDataToReference();

                    // Reinitialize Default AI Behavior for sidekicks
                    AIController ai = restoredPartyMember.GetComponent<AIController>();
                    if (ai != null)
                    {
                        ai.AssignPartyMemberBehavior();
                    }
                }

                SetPartyMemberStatus(partyMemberData.PartyMemberReferenceGuid, PartyMemberStatus.Active);

                #region Place party member
                // Move companion to player, allow initial snap to NavMesh to occur
                if (partyMember)
                {
                    Mover companionMover = partyMember.AIController.Mover;
                    companionMover.enabled = false;
                    Vector3 formationPos = CalculateFormationPosition(restoredPartyMember.GetComponent<PartyMember>(), GameState.PlayerCharacter.transform.position, true);

                    NavMeshHit navHit;
                    // A hit within 100 units replaces the formation slot with the sampled navmesh
                    // point; with no hit, the raw slot is kept.
                    if (NavMeshUtility.SamplePosition(formationPos, out navHit, 100f, companionMover))
                    {
                        formationPos = navHit.position;
                    }

                    partyMember.transform.position = formationPos;
                    partyMember.gameObject.transform.position = formationPos;
                    // The rotation copies the PartyManager object's own transform, not the
                    // player's.
                    partyMember.gameObject.transform.rotation = transform.rotation;
                    companionMover.enabled = true;

                    // HACK - Try it again after enabling mover because apparently it isn't always right the first time....
                    partyMember.gameObject.transform.rotation = transform.rotation;
                    
                    // Only summons whose AI reports AnimalCompanion are moved, each to the nearest
                    // free spot within 10 units of the restored member.
                    if(partyMember.AIController.SummonedCreatureList.Count > 0)
                    {
                        foreach (GameObject summon in partyMember.AIController.SummonedCreatureList)
                        {
                            AIController summonAIC = summon.GetComponent<AIController>();

                            if (summonAIC && summonAIC.SummonType == AISummonType.AnimalCompanion)
                            {
                                Mover summonMover = summon.GetComponent<Mover>();
                                summon.transform.position = NavMeshUtility.NearestUnoccupiedLocation(restoredPartyMember.transform.position, 10f, summonMover);
                            }
                        }
                    }
                }
                #endregion
                

                if (!fromPushedParty)
                {
                    ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.JoinsParty, restoredPartyMember);
                }
            }

            // re-add subcompanions
            List<PartyMemberData> linkedCompanions = GetSubCompanionsForPartyMember(partyMemberData);
            for (int index = 0; index < linkedCompanions.Count; ++index)
            {
                RestorePartyMember(linkedCompanions[index], fromPushedParty);
            }
        }

        #region Party manager
        public bool HasPushedParty
        {
            get {
                // A list that exists but is empty counts as no pushed party.
                return m_pushedParty != null && m_pushedParty.Count > 0;
            }
        }

        /// <summary>
        /// Builds a new list in stored order. A GUID that no longer resolves through
        /// GetPartyMemberData adds a null entry.
        /// </summary>
        public List<PartyMemberData> GetPushedParty()
        {
            List<PartyMemberData> partyData = new List<PartyMemberData>();

            if (!HasPushedParty)
            {
                return partyData;
            }

            foreach (Guid guid in m_pushedParty)
            {
                partyData.Add(GetPartyMemberData(guid));
            }

            return partyData;
        }

        /// <summary>
        /// Throws InvalidOperationException when nothing is pushed; otherwise returns whether the
        /// GUID was present.
        /// </summary>
        public bool RemoveFromPushedParty(PartyMemberData data)
        {
            if (!HasPushedParty)
                throw new InvalidOperationException();

            return m_pushedParty.Remove(data.PartyMemberReferenceGuid);
        }

        /// <summary>
        /// Only extends a party that has already been pushed, throwing otherwise. Duplicates are
        /// not checked.
        /// </summary>
        public void AddToPushedParty(PartyMemberData data)
        {
            if (!HasPushedParty)
                throw new InvalidOperationException();

            m_pushedParty.Add(data.PartyMemberReferenceGuid);
        }

        /// <summary>
        /// Replaces any earlier pushed party with the current non-player active primary members and
        /// stores each away with SaveAndRemovePartyMember, so their records stay registered as
        /// InactiveAvailable. Because the walk runs from the end, GUIDs are recorded in reverse
        /// list order: [Player, A, B] stores [B, A] and leaves the player as the only active
        /// primary member.
        /// </summary>
        public void PushCurrentParty()
        {
            if (m_pushedParty == null)
            {
                m_pushedParty = new List<Guid>();
            }
            else
            {
                m_pushedParty.Clear();
            }

            // iterate backwards since members are removed from the list
            for (int index = m_activePrimaryPartyMembers.Count - 1; index >= 0; --index)
            {
                if (!m_activePrimaryPartyMembers[index].GetComponent<Player>())
                {
                    m_pushedParty.Add(InstanceID.GetObjectID(m_activePrimaryPartyMembers[index].gameObject));
                    SaveAndRemovePartyMember(m_activePrimaryPartyMembers[index]);
                }
            }
        }

        /// <summary>
        /// Undoes PushCurrentParty. Non-player active primary members that were not in the pushed
        /// set are stored away first. Then each pushed GUID whose record still exists and is not
        /// active has any live object with that GUID destroyed immediately, and is restored from
        /// its saved data without join chatter. Pushed members that are already active are left
        /// alone. The list is cleared at the end, so HasPushedParty becomes false.
        /// </summary>
        public void PopCurrentParty()
        {
            for (int index = m_activePrimaryPartyMembers.Count - 1; index >= 0; --index)
            {
                if (!m_activePrimaryPartyMembers[index].GetComponent<Player>() && !m_pushedParty.Contains(InstanceID.GetObjectID(m_activePrimaryPartyMembers[index].gameObject)))
                {
                    SaveAndRemovePartyMember(m_activePrimaryPartyMembers[index]);
                }
            }

            foreach (Guid guid in m_pushedParty)
            {
                PartyMemberData data = GetPartyMemberData(guid);
                if (data != null && !data.IsMemberStatusAnyActive)
                {
                    //if there is a game object for this data, destroy it before restoring
                    GameObject obj = InstanceID.GetObjectByID(guid);
                    if (obj)
                    {
                        ResourceManager.DestroyGameObjectImmediate(obj);
                    }
                    RestorePartyMember(data, true);
                }
            }

            m_pushedParty.Clear();
        }
        #endregion

        public void RemoveFromParty(GameObject memberToRemove)
        {
            System.Guid memberGuid = InstanceID.GetObjectID(memberToRemove);
            RemoveFromParty(memberGuid);
        }

        /// <summary>
        /// Removes a member and, recursively, every sub-companion registered under it. An active
        /// member is first deselected and taken off the active lists. A live object is moved under
        /// the local scene root container when it sits elsewhere. Only its PartyMember component is
        /// destroyed, so the object stays in the scene. The record leaves the registry and, if a
        /// party is pushed, the GUID leaves that list too.
        /// </summary>
        public void RemoveFromParty(System.Guid memberGuid)
        {
            PartyMemberData dataToRemove = GetPartyMemberData(memberGuid);
            if(dataToRemove != null)
            {
                if(dataToRemove.PartyMemberReference && dataToRemove.IsMemberStatusAnyActive)
                {
                    DeselectPartyMember(dataToRemove.PartyMemberReference);
                    RemoveFromActivePartyLists(dataToRemove.PartyMemberReference);
                    dataToRemove.PartyMemberReference.PrepareRemovePartyMember();
                }

                List<PartyMemberData> linkedCompanions = GetSubCompanionsForPartyMember(dataToRemove);
                for(int index=0; index<linkedCompanions.Count; ++index)
                {
                    // Fetched before the recursive call destroys the PartyMember component; the
                    // AIController stays on the GameObject and is reset to default behavior
                    // afterwards.
                    AIController ai = null;
                    if (linkedCompanions[index].PartyMemberReference)
                    {
                        ai = linkedCompanions[index].PartyMemberReference.gameObject.GetComponent<AIController>();
                    }   
                    
                    RemoveFromParty(linkedCompanions[index].PartyMemberReferenceGuid);

                    if (ai)
                    {
                        ai.ReInitializeDefaultBehavior();
                    }
                }

                if (dataToRemove.PartyMemberReference && !dataToRemove.PartyMemberReference.IsDestroyingOrHasBeenDestroyed())
                {
                    RootObjectContainer localSceneContainter = RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.LocalScene);
                    if (localSceneContainter)
                    {
                        RootObjectContainer myRootContainer = RootObjectContainer.GetParentRootObjectContainer(dataToRemove.PartyMemberReference.gameObject);
                        if (myRootContainer != localSceneContainter)
                        {
                            localSceneContainter.ParentGameObjectToRootContainer(dataToRemove.PartyMemberReference.gameObject);
                        }
                    }

                    ResourceManager.DestroyComponentImmediate(dataToRemove.PartyMemberReference);
                }

                m_guidToPartyMemberDataDictionary.Remove(memberGuid);
            }

            if (HasPushedParty && dataToRemove != null) 
            {
                PartyManager.Instance.RemoveFromPushedParty(dataToRemove);
            }
        }

        #region active party lists
        /// <summary>
        /// Appends, so a newly active member receives the highest indices in the next token
        /// rebuild. Primary members also join the primary list, and their CharacterStats are cached
        /// once when present. The event fires before tokens are rebuilt.
        /// </summary>
        private void AddToActivePartyLists(PartyMember partyMember)
        {
            m_activePartyMembers.Add(partyMember);
            m_activePartyMembersObjects.Add(partyMember.gameObject);

            if (partyMember.PartyMemberData.MemberType == PartyMemberType.Primary)
            {
                m_activePrimaryPartyMembers.Add(partyMember);
                
                CharacterStats stats = partyMember.GetComponent<CharacterStats>();
                if(!m_activePrimaryPartyMemberStats.ContainsKey(partyMember) && stats != null)
                {
                    m_activePrimaryPartyMemberStats.Add(partyMember, stats);
                }
            }

            OnActivePartyMembersChanged.Trigger(partyMember.gameObject, true);

            CalculatePartyMemberTokens();
        }

        /// <summary>
        /// Removing closes the gap in each list, so later members move down one index, and the
        /// rebuilt tokens reflect that.
        /// </summary>
        private void RemoveFromActivePartyLists(PartyMember partyMember)
        {
            m_activePartyMembers.Remove(partyMember);
            m_activePartyMembersObjects.Remove(partyMember.gameObject);

            m_activePrimaryPartyMembers.Remove(partyMember);
            m_activePrimaryPartyMemberStats.Remove(partyMember);

            OnActivePartyMembersChanged.Trigger(partyMember.gameObject, false);

            CalculatePartyMemberTokens();
        }
        #endregion

        #region Getting party member data
        /// <summary>
        /// Matches the exact status, so Active and ActiveNotControllable are counted separately.
        /// </summary>
        public int GetPartyMemberStatusCount(Game.GameData.PartyMemberStatus status)
        {
            int count = 0;
            foreach(KeyValuePair<System.Guid, PartyMemberData> data in m_guidToPartyMemberDataDictionary)
            {
                if(data.Value.MemberStatus == status)
                {
                    ++count;
                }
            }
            return count;
        }        

        /// <summary>
        /// Counts first to size the array, then fills it in a second pass over the same dictionary.
        /// </summary>
        public PartyMemberData[] GetPartyMembersOfStatus(Game.GameData.PartyMemberStatus status)
        {
            PartyMemberData[] datas = new PartyMemberData[GetPartyMemberStatusCount(status)];
            int matchedDatas = 0;
            foreach(KeyValuePair<System.Guid, PartyMemberData> data in m_guidToPartyMemberDataDictionary)
            {
                if(data.Value.MemberStatus == status)
                {
                    datas[matchedDatas] = data.Value;
                    ++matchedDatas;
                }
            }
            return datas;
        }

        /// <summary>
        /// Collects records in either inactive status.
        /// </summary>
        public List<PartyMemberData> GetPartyMembersOfInactiveStatus()
        {
            List<PartyMemberData> memberDataList = new List<PartyMemberData>();
            foreach(KeyValuePair<System.Guid, PartyMemberData> data in m_guidToPartyMemberDataDictionary)
            {
                if (data.Value.IsMemberStatusAnyInactive)
                {
                    memberDataList.Add(data.Value);
                }
            }
            return memberDataList;
        }

        public List<PartyMemberData> GetAllPartyMembers()
        {
            List<PartyMemberData> memberDataList = new List<PartyMemberData>();
            foreach(KeyValuePair<System.Guid, PartyMemberData> data in m_guidToPartyMemberDataDictionary)
            {
                memberDataList.Add(data.Value);
            }
            return memberDataList;
        }

        public PartyMemberData GetPartyMemberData(GameObject memberObject)
        {
            System.Guid memberGuid = InstanceID.GetObjectID(memberObject);
            return GetPartyMemberData(memberGuid);
        }

        /// <summary>
        /// Tries the GUID as a registry key first. On a miss it converts the GUID with
        /// InstanceID.GetObjectID and tries once more, returning null if both miss.
        /// </summary>
        public PartyMemberData GetPartyMemberData(System.Guid memberGuid)
        {
            PartyMemberData memberData = null;
            if(!m_guidToPartyMemberDataDictionary.TryGetValue(memberGuid, out memberData))
            {
                // the seen guid is an instanceID
                memberGuid = InstanceID.GetObjectID(memberGuid);
                m_guidToPartyMemberDataDictionary.TryGetValue(memberGuid, out memberData);
            }
            return memberData;
        }

        /// <summary>
        /// Unknown GUIDs report NotInParty instead of throwing; the GameObject overload below does
        /// the same.
        /// </summary>
        public PartyMemberStatus GetPartyMemberStatus(System.Guid objectId)
        {
            PartyMemberData memberData = GetPartyMemberData(objectId);
            if (memberData != null)
            {
                return memberData.MemberStatus;
            }
            return PartyMemberStatus.NotInParty;
        }

        public PartyMemberStatus GetPartyMemberStatus(GameObject memberObject)
        {
            PartyMemberData memberData = GetPartyMemberData(memberObject);
            if(memberData != null)
            {
                return memberData.MemberStatus;
            }
            return PartyMemberStatus.NotInParty;
        }

        public void SetPartyMemberStatus(GameObject memberObject, PartyMemberStatus newStatus)
        {
            System.Guid memberGuid = InstanceID.GetObjectID(memberObject);
            SetPartyMemberStatus(memberGuid, newStatus);
        }

        public PartyMemberType GetPartyMemberType(UnityEngine.Component memberComponent)
        {
            return GetPartyMemberType(memberComponent.GetGameObject());
        }

        /// <summary>
        /// Undefined for objects with no record.
        /// </summary>
        public PartyMemberType GetPartyMemberType(GameObject memberObject)
        {
            PartyMemberData memberData = GetPartyMemberData(memberObject);
            if(memberData != null)
            {
                return memberData.MemberType;
            }
            return PartyMemberType.Undefined;
        }

        /// <summary>
        /// Changes the record only; the active lists, stats cache and tokens are not recomputed
        /// here.
        /// </summary>
        public void SetPartyMemberType(GameObject memberObject, PartyMemberType newType)
        {
            PartyMemberData memberData = GetPartyMemberData(memberObject);
            if(memberData != null)
            {
                memberData.MemberType = newType;
            }
        }
        #endregion

        #region Party Member Data Saving / Creating
        /// <summary>
        /// Expects the GUID to be registered. When the member has a live object, values are copied
        /// from the object into the record and the object's own persistent data is saved. A record
        /// without an object is left as is.
        /// </summary>
        public void SavePartyMemberData(System.Guid memberGuid)
        {
            PartyMemberData memberData = GetPartyMemberData(memberGuid);
            if(memberData.PartyMemberReference != null)
            {
                memberData.SyncDataFromReference();
                SaveLoadManager.SavePersistentDataForObject(memberData.PartyMemberReference.gameObject);
            }
        }

        /// <summary>
        /// Returns the linked object if there is one, otherwise an object found by its GUID,
        /// otherwise one recreated from persisted data by SaveLoadManager. An unregistered GUID
        /// yields null. The record's reference is not set here.
        /// </summary>
        public GameObject LoadPartyMemberData(System.Guid memberGuid)
        {

            GameObject memberObj  = null;
                
            PartyMemberData memberData = GetPartyMemberData(memberGuid);

            if (memberData == null)
            {
                return null;
            }

            if(memberData.PartyMemberReference == null)
            {
                memberObj = InstanceID.GetObjectByID(memberData.PartyMemberReferenceGuid);
                if(memberObj == null)
                {
                    memberObj = SaveLoadManager.LoadPersistentDataForObject(memberData.PartyMemberReferenceGuid);
                }
            }
            else
            {
                memberObj = memberData.PartyMemberReference.gameObject;
            }
            
            return memberObj;
        }

        /// <summary>
        /// Scans the registry for records whose MasterReferenceGuid equals this member's GUID and
        /// returns a new list each call, empty when there are none. Only direct children are found;
        /// callers that recurse reach deeper levels.
        /// </summary>
        public List<PartyMemberData> GetSubCompanionsForPartyMember(PartyMemberData member)
        {
            List<PartyMemberData> linkedCompanions = new List<PartyMemberData>();
            foreach(KeyValuePair<System.Guid, PartyMemberData> subMemberPair in m_guidToPartyMemberDataDictionary)
            {
                if (subMemberPair.Value.MasterReferenceGuid == member.PartyMemberReferenceGuid)
                {
                    linkedCompanions.Add(subMemberPair.Value);
                }
            }
            return linkedCompanions;
        }

        /// <summary>
        /// Central status change; the new status is stored first. On a first join (previous status
        /// NotInParty), a non-player member that is not secondary runs new-member progression and
        /// has its experience cached; the player gets the default custom AI. Every first join
        /// switches auto-attack on for StoryTime, Beginner and Normal, and a first join straight
        /// into an inactive status saves and destroys the object. When the change crosses between
        /// active and not active, the member is added to or removed from the active lists, and
        /// selection follows outside combat.
        /// </summary>
        public void SetPartyMemberStatus(System.Guid memberGuid, PartyMemberStatus newStatus)
        {
            PartyMemberData memberData = GetPartyMemberData(memberGuid);
            // Used only for HandleNewPartyMemberProgression on a first join.
            CompanionGameData companionObject = CompanionManager.GetCompanionData(memberGuid);

            if(memberData != null)
            {
                PartyMemberStatus previousStatus = memberData.MemberStatus;
                memberData.MemberStatus = newStatus;

                bool cachedFacts = false;
                int companionXP = 0;

                if (previousStatus == PartyMemberStatus.NotInParty)
                {
                    if (GameState.PlayerCharacter.gameObject != memberData.PartyMemberReference.gameObject
                        && !memberData.IsSecondaryPartyMember())
                    {
                        memberData.PartyMemberReference.HandleNewPartyMemberProgression(companionObject);

                        CharacterStats stats = memberData.PartyMemberReference.GetComponent<CharacterStats>();
                        if (stats != null )
                        {
                            cachedFacts = true;
                            companionXP = stats.Experience;
                        }
                        
                    }
                    else if (GameState.PlayerCharacter.gameObject == memberData.PartyMemberReference.gameObject)
                    {
                        CharacterProgression.ApplyDefaultCustomAI(GameState.PlayerCharacter.GetComponent<CharacterStats>());
                    }

                    // Enable auto attack by default on the easier difficulties
                    memberData.AutoAttackSettings.IsEnabled = (GameState.Instance.Difficulty == GameDifficulty.StoryTime
                                                                || GameState.Instance.Difficulty == GameDifficulty.Beginner
                                                                || GameState.Instance.Difficulty == GameDifficulty.Normal);

                    if (!PartyManager.IsActiveStatus(newStatus))
                    {
                        memberData.PartyMemberReference.PrepareAddToPartyRoster();
                        SavePartyMemberData(memberData.PartyMemberReferenceGuid);
                        ResourceManager.DestroyGameObject(memberData.PartyMemberReference.gameObject);
                    }
                }

                // Moves within one side, such as Active to ActiveNotControllable or between the
                // two inactive statuses, change only the stored status.
                if(PartyManager.IsActiveStatus(previousStatus) != PartyManager.IsActiveStatus(newStatus))
                {
                    if(PartyManager.IsActiveStatus(newStatus))
                    {
                        AddToActivePartyLists(memberData.PartyMemberReference);
                        memberData.PartyMemberReference.HandleAddToActiveParty();
                        // Writes back the experience read right after progression, replacing
                        // whatever HandleAddToActiveParty left in the record.
                        if(cachedFacts) { memberData.Experience = companionXP; }

                        // Members that join during combat stay unselected.
                        if (!GameState.InCombat)
                        {
                            SelectPartyMember(memberData.PartyMemberReference);
                        }
                    }
                    else if (PartyManager.IsActiveStatus(previousStatus))
                    {
                        DeselectPartyMember(memberData.PartyMemberReference);
                        RemoveFromActivePartyLists(memberData.PartyMemberReference);
                        memberData.PartyMemberReference.HandleRemoveFromActiveParty();
                    }

                    if(AnalyticsManager.Instance != null && memberData.MemberType == PartyMemberType.Primary)
                    {
                        AnalyticsManager.Instance.PartyChange(memberData.PartyMemberReference.gameObject, newStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Applies a saved status without first-join handling and without comparing to the previous
        /// status. An active status adds the member to the active lists and selects it, even in
        /// combat. AddToParty uses this path when existing data is passed in, as PostLoad does.
        /// </summary>
        public void RestorePartyMemberStatus(System.Guid memberGuid, PartyMemberStatus status)
        {
            PartyMemberData memberData = GetPartyMemberData(memberGuid);
            if(memberData != null)
            {
                memberData.MemberStatus = status;

                if(PartyManager.IsActiveStatus(status))
                {
                    AddToActivePartyLists(memberData.PartyMemberReference);
                    memberData.PartyMemberReference.HandleAddToActiveParty();

                    SelectPartyMember(memberData.PartyMemberReference);
                }
            }
        }


        public List<PartyMemberData> GetPartyMembersOfType(PartyMemberType partyMemberType)
        {
            List<PartyMemberData> partyMemberList = new List<PartyMemberData>();
            foreach(KeyValuePair<System.Guid, PartyMemberData> data in m_guidToPartyMemberDataDictionary)
            {
                if(data.Value.MemberType == partyMemberType)
                {
                    partyMemberList.Add(data.Value);
                }
            }
            return partyMemberList;
        }
        #endregion

        #region Party Member Tokens
        /// <summary>
        /// Null when no active member holds the token.
        /// </summary>
        public PartyMember GetPartyMemberByToken(PartyMemberToken token)
        {
            PartyMember result = null;
            m_tokenToPartyMemberDictionary.TryGetValue(token, out result);
            return result;
        }

        public PartyMemberToken GetTokenMatchingPartyMember(GameObject partyMember)
        {
            return GetTokenMatchingPartyMember(partyMember.GetComponent<PartyMember>());
        }

        /// <summary>
        /// Searches the token map by value; members that are not active, and so have no token, get
        /// InvalidToken.
        /// </summary>
        public PartyMemberToken GetTokenMatchingPartyMember(PartyMember partyMember)
        {
            foreach(KeyValuePair<Game.PartyMemberToken, Game.PartyMember> tokenPair in m_tokenToPartyMemberDictionary)
            {
                if(tokenPair.Value == partyMember)
                {
                    return tokenPair.Key;
                }
            }
            return PartyMemberToken.InvalidToken;
        }
        #endregion

        #region selection
        /// <summary>
        /// Returns the earliest-selected live member, going by selection order, not the
        /// priority-sorted list. With nothing selected it falls back to the first active member,
        /// and throws when none is active.
        /// </summary>
        public PartyMember GetHighestPrioritySelectedPartyMember()
        {
            for (int index = 0; index < m_selectedPartyMembers.Count; ++index)
            {
                if (m_selectedPartyMembers[index])
                {
                    return m_selectedPartyMembers[index];
                }
            }
            return m_activePartyMembers[0];        
        }
        #endregion

        /// <summary>
        /// For every active member, the queued behaviors are cleared and the destination markers
        /// hidden. The behavior stack is popped only when a non-default behavior with priority
        /// below 7 is running and the member is not standing up. With viaConversation, a patrol
        /// toward a waypoint marked ShouldMaintainAmbientForConversation and a WaitForDialogueToEnd
        /// behavior are kept: shouldMaintain is set false for them, and only a true value leads to
        /// PopAllBehaviors.
        /// </summary>
        public void PartyPopAllBehaviors(bool viaConversation)
        {
            for(int i = 0; i < m_activePartyMembers.Count; i++)
            {
                PartyMember partyMember = m_activePartyMembers[i];
                if(partyMember)
                {
                    if(partyMember.AIController)
                    {
                        partyMember.AIController.BehaviorStack.ClearQueuedBehaviors();
                        
                        // Don't pop default
                        if (!partyMember.AIController.BehaviorStack.IsExecutingDefaultBehavior())
                        {
                            AIBehavior behavior = partyMember.AIController.BehaviorStack.CurrentBehavior;
                            if (behavior != null
                                && behavior.Priority < 7
                                && partyMember.AIController.GetCurrentBehaviorType() != AIBehaviorType.Standup)
                            {
                                // If it is a start conversation, we don't want to pop any behaviors sent
                                // as the result of a conversation start similar to start patrolling/guarding
                                bool shouldMaintain = true;

                                if (viaConversation)
                                {
                                    if (partyMember.AIController.GetCurrentBehaviorType() == AIBehaviorType.Patrol
                                        && partyMember.AIController.ScriptedUseObject != null)
                                    {
                                        Waypoint targetWaypoint = partyMember.AIController.ScriptedUseObject.GetComponent<Waypoint>();
                                        if (targetWaypoint && targetWaypoint.ShouldMaintainAmbientForConversation)
                                        {
                                            shouldMaintain = false;
                                        }
                                    }
                                    else if (partyMember.AIController.GetCurrentBehaviorType() == AIBehaviorType.WaitForDialogueToEnd)
                                    {
                                        shouldMaintain = false;
                                    }
                                }

                                if (shouldMaintain)
                                {
                                    partyMember.AIController.BehaviorStack.PopAllBehaviors();
                                }
                            }
                        }
                    }

                    partyMember.HideDestination();
                    partyMember.HidePreviewDestination();
                }
            }
        }

        /// <summary>
        /// Chooses the member list from the style. Active uses the active list; Available uses the
        /// running scripted interaction's available party, warning and returning when none is
        /// running; FromProvidedList uses the caller's list. Any other style throws
        /// NotSupportedException. Every non-null member gets exactly the target's position and
        /// rotation, so all of them stack on one point with no formation offset.
        /// </summary>
        public void TeleportPartyToLocation(Transform location, PartyWaypoint.TeleportStyle style, List<PartyMember> providedList)
        {
            List<PartyMember> partyMembersInScene;

            if(style == PartyWaypoint.TeleportStyle.Active)
            {
                partyMembersInScene = GetActivePartyMembers();
            }
            else if (style == PartyWaypoint.TeleportStyle.Available)
            {
                if (ScriptedInteraction.ActiveInteraction != null)
                {
                    partyMembersInScene = ScriptedInteraction.ActiveInteraction.GetAvailableParty();
                }
                else
                {
                    UIDebug.LogOnScreenWarning("Tried to teleport Available party but no ScriptedInteraction is active.", UIDebug.Department.Design, 10f);
                    return;
                }
            }
            else if (style == PartyWaypoint.TeleportStyle.FromProvidedList)
            {
                partyMembersInScene = providedList;
            }
            else
            {
                throw new System.NotSupportedException();
            }

            

            for(int i = 0; i < partyMembersInScene.Count; i++)
            {
                if(partyMembersInScene[i] != null)
                {    
                    partyMembersInScene[i].transform.position = location.position;
                    partyMembersInScene[i].transform.rotation = location.rotation;
                }
            }
        }
        #endregion

        #region Party Format
        /// <summary>
        /// Get the PartyPortrait index (0-4).
        /// </summary>
        /// <remarks>
        /// Equivalent to GetTokenMatchingPartyMember(member).PrimaryIndex.
        /// </remarks>
        /// <param name="partyMember">The member to get fromation index.</param>
        /// <returns>Member Primary Index.</returns>
        public int GetAbsoluteFormationIndex(PartyMember partyMember)
        {
            // Secondary temporary members recurse to their master, so a chain resolves to the top
            // master's slot. Without a live master, the member's own token is used, and a member
            // with no token gets InvalidToken's PrimaryIndex.
            if (partyMember.IsSecondaryTemporaryPartyMember())
            {
                // forcibly companions will use their masters formation, which will insert
                // them in the formation as if they are in the companion's portion of the formation
                PartyMember master = partyMember.PartyMemberData.MasterPartyMember;
                if (master)
                {
                    return GetAbsoluteFormationIndex(master); 
                }
            }

            return GetTokenMatchingPartyMember(partyMember).PrimaryIndex;
        }

        /// <summary>
        /// Get the index of party member relative to other members.
        /// </summary>
        /// <remarks>
        /// If considerSelctionOnly is true, the index will chain the index if multiple hero are selected for adventure. 
        /// ie: A hero is selected, his formation index is 0, but the party has 3 members, so the relative formation index is 2.
        /// If considerSelectionOnly is false, the return will equal GetAbsoluteFormationIndex(member).
        /// </remarks>
        /// <param name="partyMember">Member to get Formation index</param>
        /// <returns>Member's index in current Party.</returns>
        public int GetRelativeFormationIndex(PartyMember partyMember, bool considerSelectionOnly)
        {
            // A secondary temporary member takes its master's relative index when that index is
            // found; otherwise it falls through to its own lookup.
            if (partyMember.IsSecondaryTemporaryPartyMember())
            {
                // forcibly companions will use their masters formation, which will insert
                // them in the formation as if they are in the companion's portion of the formation
                PartyMember master = partyMember.PartyMemberData.MasterPartyMember;
                if (master)
                {
                    int formRelPairID = GetRelativeFormationIndex(master, considerSelectionOnly);
                    if (formRelPairID != -1)
                        return formRelPairID; 
                }
            }

            // We need to sort this list because the m_activePartyMembers is 
            // updated such that the player selected party members come first
            s_partyMembersSortedByToken.Clear();
            // Keys are formation sort codes, and when two members share a code only the first
            // keeps it. The result is the position of this member's code among the keys, or -1
            // when the code is absent, for example when considerSelectionOnly is true and the
            // member is not selected. Selected members with codes 3, 10 and 25 give the member
            // with 25 an index of 2.
            foreach(PartyMember member in m_activePartyMembers)
            {
                if(member == null)
                {
                    continue;
                }

                if(!considerSelectionOnly || IsSelectedPartyMember(member))
                {
                    PartyMemberToken token = GetTokenMatchingPartyMember(member);
                    int sortCode = token.GetFormationSortCode();
                    if(!s_partyMembersSortedByToken.ContainsKey(sortCode))
                    {
                       s_partyMembersSortedByToken.Add(sortCode, member);
                    }
                }
            }
            int selectedPartyMemberID = GetTokenMatchingPartyMember(partyMember).GetFormationSortCode();

            return s_partyMembersSortedByToken.IndexOfKey(selectedPartyMemberID);
        }

        /// <summary>
        /// Returns the destination unchanged when fewer than two members count: selected members,
        /// or active members when ignoreSelection is true. Otherwise the formation slot offset is
        /// rotated and added to the destination. If the player has a rotating formation that is
        /// already rotated, the stored rotation is reused. Otherwise the rotation turns forward
        /// onto the flattened line from the highest-priority selected member to the destination,
        /// and is stored on the player for later calls.
        /// </summary>
        public Vector3 CalculateFormationPosition(PartyMember partyMember, Vector3 destination, bool ignoreSelection)
        {
            if (!ignoreSelection && GetSelectedPartyMembers().Count < 2
                || ignoreSelection && GetActivePartyMembers().Count < 2)
            {
                return destination;
            }

            int index;
            if(ignoreSelection)
            {
                // The absolute index keeps a member's slot whoever is selected; the relative one
                // packs only the selected members together.
                index = GetAbsoluteFormationIndex(partyMember);
            }
            else
            {
                index = GetRelativeFormationIndex(partyMember, true);
            }

            Vector3 currentOffset = FormationManager.Instance.GetCurrentFormation().GetPositionByIndex(index);

            if (GameState.PlayerCharacter && GameState.PlayerCharacter.RotatingFormation && GameState.PlayerCharacter.FormationRotated)
            {
                currentOffset = GameState.PlayerCharacter.FormationRotation * currentOffset;
            }
            else
            {
                // Calculate Rotation
                PartyMember primary = GetHighestPrioritySelectedPartyMember();
                Vector3 primaryPosition = primary.transform.position;
                Vector3 flatDestination = destination;
                primaryPosition.y = flatDestination.y = 0; // 2d

                // Example: with the primary at the origin and destination (10, 0, 0), forward
                // turns onto +X, 90 degrees about Y. A slot offset of (0, 0, -2) becomes (-2, 0,
                // 0), and the final position is (8, 0, 0).
                Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, flatDestination - primaryPosition);
                currentOffset = rotation * currentOffset;

                if (GameState.PlayerCharacter)
                {
                    GameState.PlayerCharacter.FormationRotated = true;
                    GameState.PlayerCharacter.FormationRotation = rotation;
                }
            }
            
            // Apply destination
            currentOffset += destination;        
            
            return currentOffset;
        }
        #endregion

        #region Debug Overlay
        /// <summary>
        /// Turning the overlay off also removes its text, since OnyxUpdate only writes it while the
        /// overlay is enabled.
        /// </summary>
        public bool PartyDebugEnabled
        {
            get
            {
                return m_showDebugInfo;
            }
            
            set
            {
                m_showDebugInfo = value;
                if (!m_showDebugInfo)
                {
                    UIDebug.Instance.RemoveText(PartyManager.DebugTextName);
                }
            }
        }


        public bool RelationshipDebugEnabled
        {
            get
            {
                return m_showRelationshipDebugInfo;
            }
            set
            {
                m_showRelationshipDebugInfo = value;
                if (!m_showRelationshipDebugInfo)
                {
                    UIDebug.Instance.RemoveText(PartyManager.RelationshipText);
                }
            }
        }

        /// <summary>
        /// Lists each active member with its master, token, formation index among the selected
        /// members (-1 for an unselected member) and current AI behavior. Then come the names of
        /// pushed members that still have records. Rebuilt every frame while the overlay is on.
        /// </summary>
        public string GetPartyDebugOutput()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("-- Party Debug --");
            for (int i = 0; i < m_activePartyMembers.Count; ++i)
            {
                if (m_activePartyMembers[i] != null)
                {
                    sb.AppendLine();
                    sb.AppendLine();

                    sb.Append(CharacterStatsUtility.Name(m_activePartyMembers[i].gameObject));
                    if (m_activePartyMembers[i].PartyMemberData.MasterPartyMember)
                    {
                        sb.Append(", s: ");
                        sb.Append(m_activePartyMembers[i].PartyMemberData.MasterPartyMember.name);
                    }
                    sb.AppendLine();
                    
                    sb.Append("Token = ");
                    sb.Append(GetTokenMatchingPartyMember(m_activePartyMembers[i]));

                    sb.Append(", Form Idx = ");
                    sb.Append(GetRelativeFormationIndex(m_activePartyMembers[i], true));

                    if (m_activePartyMembers[i].AIController != null
                        && m_activePartyMembers[i].AIController.BehaviorStack != null
                        && m_activePartyMembers[i].AIController.BehaviorStack.CurrentBehavior != null)
                    {
                        sb.AppendLine();

                        sb.Append("AI Behavior - ");
                        sb.Append(m_activePartyMembers[i].AIController.BehaviorStack.CurrentBehavior.AIBehaviorData.DebugName);

                        sb.AppendLine();

                        sb.Append("Behavior Debug - ");
                        sb.Append(m_activePartyMembers[i].AIController.BehaviorStack.CurrentBehavior.GetDebugText());
                    }
                }
            }

            sb.AppendLine();
            sb.AppendLine();
            sb.AppendLine("-- Pushed Party --");
            for (int i = 0; i < m_pushedParty.Count; ++i)
            {
                if (GetPartyMemberData(m_pushedParty[i]) != null)
                {
                    sb.AppendLine(GetPartyMemberData(m_pushedParty[i]).Name);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Lists the non-empty attitude logs, then each pending conversation as the companion's
        /// debug name, paired with the player or the other companion, and the target relationship.
        /// </summary>
        public string GetCompanionDebugOutput()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.AppendLine("-- Relatinships --");
            foreach(KeyValuePair<CompanionGameData, CompanionAttitude> attitude in m_companionRelationships)
            {
                string debuglog = attitude.Value.DebugLog();
                if (!string.IsNullOrEmpty(debuglog))
                {
                    sb.AppendLine(attitude.Value.DebugLog());
                }
            }

            if (m_pendingConversations.Count > 0)
            {
                sb.AppendLine("Pending Conversations");
                for (int i = 0; i < m_pendingConversations.Count; ++i)
                {
                    string result = string.Empty;
                    CompanionConversation conv = m_pendingConversations[i];
                    CompanionGameData data = CompanionManager.GetCompanionData(conv.CompanionID);
                    result += data.DebugName;
                    if (DataObject.IsNullOrEmpty(conv.OtherCompanion))
                    {
                        result += " x Player: ";
                    }
                    else
                    {
                        result += " x " + conv.OtherCompanion + ": ";
                        
                    }
                    result += conv.Relationship;
                    
                    sb.AppendLine(result);
                }

            }

            return sb.ToString();
        }

        #endregion

        #region Progression Features

        #region CustomAI Features

        /// <summary>
        /// True as soon as one active primary member has the ability according to its progression
        /// tables.
        /// </summary>
        public bool PartyHasAbility(ProgressionUnlockableGameData ability)
        {
            foreach (PartyMember member in m_activePrimaryPartyMembers)
            {
                if (member != null)
                {
                    CharacterStats stats = member.GetComponent<CharacterStats>();

                    if (BaseProgressionTableGameData.CharacterHasAbility(ability, stats))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// True when any active primary member's calculated skill is at least value.
        /// </summary>
        public bool PartyHasSkill(SkillGameData skill, int value)
        {
            foreach (PartyMember member in m_activePrimaryPartyMembers)
            {
                if (member != null)
                {
                    CharacterStats stats = member.GetComponent<CharacterStats>();
                    if (stats != null && stats.CalculateSkill(skill) >= value)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
        
        #region Party Location Detection
        /// <summary>
        /// All active primary members must be within range: one outlier returns false, and an empty
        /// party returns true. Squared distances avoid a square root, so range 5 compares against
        /// 25 and a member 6 units away (36) fails.
        /// </summary>
        public bool IsPartyNearPoint(Vector3 point, float range)
        {
            float rangeSqr = range * range;
            foreach(PartyMember partyMember in m_activePrimaryPartyMembers)
            {
                if(partyMember != null)
                {
                    float sqrMagnitude = (partyMember.transform.position - point).sqrMagnitude;
                    if(sqrMagnitude > rangeSqr)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        // Calculates if creatures are in party defog range.  Need to make sure these creatures don't have fog hidden applied or include fog hidden set to false should the creature have fog hidden applied.
        public bool CanPartySeeEnemy()
        {
            for(int i = 0; i < m_activePartyMembers.Count; i++)
            {
                if(m_activePartyMembers[i] != null)
                {
                    CreaturesInRangeParams creatureParams = CreaturesInRangeParams.HostilesInRange(m_activePartyMembers[i].gameObject, GlobalGameSettingsGameData.Instance.PartyDefogRadius + 1);
                    creatureParams.IncludeFowHidden = false;
                    if(GameUtilities.HasCreatureInRange(creatureParams))
                    {
                        return true;
                    }
                }
            }

            return false;
        }       

        /// <summary>
        /// Counts down only while the game is unpaused and time remains. The last step can leave it
        /// slightly below zero, which UpdateEnemySpottedAutoPause treats as expired.
        /// </summary>
        public void UpdateEnemySpottedTimer()
        {
            if (!GameState.Paused
                && s_enemySpottedTimer > float.Epsilon)
            {
                s_enemySpottedTimer -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Pauses at most once per cooldown. An expired timer triggers the EnemySpotted auto-pause
        /// and restarts the 7-second wait, and sightings during the wait are ignored. The countdown
        /// only advances when UpdateEnemySpottedTimer is called.
        /// </summary>
        public void UpdateEnemySpottedAutoPause(GameObject targetSpotted)
        {
            if (s_enemySpottedTimer <= 0)
            {
                GameState.AutoPause(AutoPauseOptions.PauseEvent.EnemySpotted, targetSpotted);
                s_enemySpottedTimer = 7f;
            } 
        }
        #endregion

        #region Party Helpers
        /// <summary>
        /// True for an active status, or for any registered member whose object exists and is
        /// active in the hierarchy, such as a stored companion standing in the scene.
        /// </summary>
        public bool IsCompanionActiveInPartyOrPresent(System.Guid objectGuid)
        {
            GameObject partyObject = InstanceID.GetObjectByID(objectGuid);
            PartyMemberStatus memberStatus = GetPartyMemberStatus(partyObject);

            return PartyManager.IsActiveStatus(memberStatus)
                    || (partyObject && partyObject.activeInHierarchy && memberStatus != PartyMemberStatus.NotInParty);
        }

        /// <summary>
        /// Checks the object list, so it agrees with the GameObject overload.
        /// </summary>
        public bool IsActivePartyMember(MonoBehaviour character)
        {
            return character != null && IsActivePartyMember(character.gameObject);
        }

        public bool IsActivePartyMember(GameObject character)
        {
            return m_activePartyMembersObjects.Contains(character);
        }

        /// <summary>
        /// Needs both a record and a live object; inactive members whose objects were destroyed
        /// return false.
        /// </summary>
        public bool IsActivePartyMember(System.Guid character)
        {
            PartyMemberData memberData = GetPartyMemberData(character);
            if(memberData != null)
            {
                PartyMember partyMemberRef = memberData.PartyMemberReference;
                if(partyMemberRef)
                {
                    return IsActivePartyMember(partyMemberRef.gameObject);
                }
            }

            return false;
        }

        /// <summary>
        /// Counts every registered Primary record, inactive ones included, unlike
        /// GetNumActivePrimaryPartyMembers.
        /// </summary>
        public int GetNumPartyMembers()
        {
            return this.GetPartyMembersOfType(PartyMemberType.Primary).Count;
        }

        public int GetNumActivePrimaryPartyMembers()
        {
            return m_activePrimaryPartyMembers.Count;
        }

        public int GetNumActivePartyMembers()
        {
            return m_activePartyMembers.Count;
        }

        /// <summary>
        /// Predicts the total that AssignXPToParty hands to active primary members. The size bonus
        /// is applied once, each primary member counts at the boosted amount, and each member with
        /// cached stats adds its level adjustment. Example, if PartySizeBonusExperiencePercent were
        /// 10 with three active primary members: 100 becomes 120. The player and a companion at the
        /// player's level keep 120, and a companion five or more levels lower gets 240, so the sum
        /// is 360 + 0 + 0 + 120 = 480.
        /// </summary>
        public int GetSumTotalXPAssignedToParty(int xp)
        {
            int sum = 0;
            int num_Primary_Party_Members = GetActivePrimaryPartyMembers().Count;

            CharacterStats playerStats = null;
            if (GameState.PlayerCharacter != null)
            {
                playerStats = GameState.PlayerCharacter.Stats;
            }

            xp = AddPartySizeBonusXP(xp);

            sum += (xp * num_Primary_Party_Members); // each character gets the amount xp

            foreach (PartyMember partyMember in GetActivePrimaryPartyMembers())
            {
                if (partyMember == null)
                {
                    continue;
                }

                CharacterStats stats = (!m_activePrimaryPartyMemberStats.ContainsKey(partyMember) ? null : m_activePrimaryPartyMemberStats[partyMember]);

                if (stats)
                {
                    int level_Adjusted_XP = GetPlayerLevelAdjustedCompanionXP(xp, stats, playerStats);                    
                    sum +=  level_Adjusted_XP - xp;
                }
            }
            return sum;
        }



        /// <summary>
        /// Computes the total first and stops when it is zero or less, such as for no XP or no
        /// active primary members. It then boosts xp by the party size bonus, gives each active
        /// primary member with cached stats its level-adjusted share, and stores a share for
        /// inactive primary records. With printMessage and a breakdown, a console message shows the
        /// breakdown as its tooltip. Combat XP messages open the bestiary entry when clicked,
        /// unless BackerBetaMode is on.
        /// </summary>
        public void AssignXPToParty(int xp, bool printMessage, ExperienceBreakdown breakdown)
        {
            if (!GameState.PlayerCharacter)
            {
                return;
            }

            CharacterStats playerStats = GameState.PlayerCharacter.Stats;

            int sumTotalXPAssignedToParty = GetSumTotalXPAssignedToParty(xp);

            if (sumTotalXPAssignedToParty <= 0)
            {
                return;
            }

            // The total above boosted its own copy of xp, so the bonus is applied here again for
            // the actual hand-out, once on each path.
            xp = AddPartySizeBonusXP(xp);

            List<ExperienceBreakdown.PartyExperienceBreakdown> partyMemberBreakDown = new List<ExperienceBreakdown.PartyExperienceBreakdown>();
            
            foreach (PartyMember partyMember in GetActivePrimaryPartyMembers())
            {
                if (partyMember == null)
                {
                    continue;
                }

                CharacterStats stats = (!m_activePrimaryPartyMemberStats.ContainsKey(partyMember) ? null : m_activePrimaryPartyMemberStats[partyMember]);

                if (stats)
                {
                    int level_Adjusted_XP = GetPlayerLevelAdjustedCompanionXP(xp, stats, playerStats);
                    
                    stats.AddExperience(level_Adjusted_XP);
                    partyMemberBreakDown.Add(new ExperienceBreakdown.PartyExperienceBreakdown (stats, level_Adjusted_XP));
                }
            }

            // Inactive records receive their share of the boosted amount, not the level-adjusted
            // one.
            AssignXPToInactiveParty(xp);

            if (printMessage && breakdown != null)
            {
                breakdown.SetPartyBreakdown(partyMemberBreakDown);
                breakdown.SetTotalXP(sumTotalXPAssignedToParty);

                ConsoleMessage msg = Console.AddMessage(breakdown.GetName(), Color.yellow);
                msg.TooltipObject = breakdown;

                if (breakdown.GetContentType () == ExperienceBreakdown.ExperienceOrigin.Combat && !GameState.BackerBetaMode)
                {
                    msg.OnClickCallback = () =>
                        {
                            UIJournalManager.Instance.ShowBestiaryReference(breakdown.GetContent_CombatEntry());
                        };
                }
            }
        }

        /// <summary>
        /// Gives each inactive Primary record a stored percentage of xp. It uses
        /// StoredExperiencePercent when the record's level is at or below the player's, and
        /// StoredExperienceHigherLevelPercent otherwise. Integer division truncates, so 35 XP at 3
        /// percent stores 1. Nothing happens without player stats or experience table data.
        /// </summary>
        private void AssignXPToInactiveParty(int xp)
        {
            if (GameState.PlayerCharacter == null
                || GameState.PlayerCharacter.Stats == null
                || DataObject.IsNullOrEmpty(ExperienceTable.GameData))
            {
                return;
            }

            IList<PartyMemberData> list = GetPartyMembersOfInactiveStatus();
            if (list != null 
                && list.Count > 0)
            {
                foreach(PartyMemberData data in list)
                {
                    if (data != null && data.MemberType == PartyMemberType.Primary)
                    {
                        int storedXP;
                        if (data.Level <= GameState.PlayerCharacter.Stats.Level)
                        {
                            storedXP = (xp * ExperienceTable.GameData.StoredExperiencePercent) / 100;   
                        }
                        else
                        {
                            storedXP = (xp * ExperienceTable.GameData.StoredExperienceHigherLevelPercent) / 100;                        
                        }
                        data.Experience += storedXP;
                    }
                }
            }
        }

        /// <summary>
        /// Adds PartySizeBonusExperiencePercent for each empty slot below MaxPrimaryPartyMembers,
        /// so a full party gets nothing. The bonus part is rounded separately: with a 10 percent
        /// setting and three members the multiplier is 0.2, so 7 XP gains round(1.4) = 1 and the
        /// result is 8.
        /// </summary>
        public int AddPartySizeBonusXP(int xp)
        {
            float   partyMemberBonusXPPercent = ExperienceTable.GameData.PartySizeBonusExperiencePercent / 100f;
            int     numPartyMembers = GetNumActivePrimaryPartyMembers();

            float   bonus = 0.0f;

            if (numPartyMembers < PartyManager.MaxPrimaryPartyMembers)
            {
                bonus = partyMemberBonusXPPercent * (PartyManager.MaxPrimaryPartyMembers - numPartyMembers);
            }

            return Mathf.RoundToInt(xp + Mathf.RoundToInt(xp * bonus));
        }

        /// <summary>
        /// Scales XP by the level gap between player and member, clamped to five levels at 20
        /// percent per level, then truncates toward zero. A member eight levels below the player is
        /// clamped to a gap of 5 and gets twice the XP. A member five or more levels above gets a
        /// multiplier of 0 and no XP. The player's own stats, or a missing side, leave xp
        /// unchanged.
        /// </summary>
        public int GetPlayerLevelAdjustedCompanionXP(int xp, CharacterStats stats, CharacterStats playerStats)
        {
            if(playerStats != null 
                && stats != null     
                && stats != playerStats)
            {     
                float levelBonus = (playerStats.Level - stats.Level);

                // clamp at 5
                if (levelBonus > 0 )
                {
                    levelBonus = Mathf.Min(levelBonus, 5f);
                }
                else if (levelBonus < 0)
                {
                    levelBonus = Mathf.Max(levelBonus, -5f);
                }

                levelBonus *= 0.2f; // 20% xp gain or loss accrued per level
                levelBonus += 1; // combine dynamic multipiler with base multiplier 1

                return (int)(xp * levelBonus);
            }

            return xp;
        }


        /// <summary>
        /// Adds float.MaxValue health with Revive behavior to each active member that has Health,
        /// showing only the popoff.
        /// </summary>
        public void HealParty()
        {
            foreach(PartyMember partyMember in GetActivePartyMembers())
            {
                Health health = partyMember.GetComponent<Health>();
                if (health)
                {
                    health.AddHealth((AdjustedValue)float.MaxValue, null, null, null, Health.HealBehavior.Revive, Health.ReportingBehavior.PopoffOnly);
                }
            }
        }
        #endregion

        #region Companion Relationships
        /// <summary>
        /// Directional: reads companion's attitude toward otherCompanion, and returns 0 when
        /// companion has no attitude.
        /// </summary>
        public int GetRelationshipValue(CompanionGameData companion, CompanionGameData otherCompanion)
        {
            CompanionAttitude attitude;
            if (m_companionRelationships.TryGetValue(companion, out attitude))
            {
                return attitude.GetRelationshipValue(otherCompanion);
            }
            
            return 0;
        }

        /// <summary>
        /// Neutral when companion has no attitude entry.
        /// </summary>
        public RelationshipThreshold GetRelationship(CompanionGameData companion, CompanionGameData otherCompanion)
        {
            CompanionAttitude attitude;
            if(m_companionRelationships.TryGetValue(companion, out attitude))
            {
                return attitude.GetRelationship(otherCompanion);
            }
            return RelationshipThreshold.Neutral;
        }

        /// <summary>
        /// Changes for a companion without an attitude are dropped; otherwise the reputation-gain
        /// tutorial trigger is sent after every change.
        /// </summary>
        public void AddRelationship(CompanionGameData companion, CompanionGameData otherCompanion, int value, Axis axis)
        {
            CompanionAttitude attitude;
            if(m_companionRelationships.TryGetValue(companion, out attitude))
            {
                attitude.AddRelationship(otherCompanion, value, axis);

                TutorialManager.STriggerTutorialsOfType(TutorialEventType.CompanionReputationGain);
            }
        }

        /// <summary>
        /// Lets every other companion who is active or present react to something the speaker said.
        /// Each matching topic whose conditional passes changes the listener's attitude toward the
        /// speaker, along the topic's axis, by CalculateRelationshipChange. If several topics on
        /// one listener match, each applies. With includeReactionText, the reaction is also
        /// recorded for GetTopicTriggers.
        /// </summary>
        public void TriggerCompanionReactivity(CompanionGameData speaker, TopicGameData topic, ChangeStrengthGameData changeStrength, bool includeReactionText)
        {
            IList<CompanionGameData> companionData = CustomGameDataLookup.GetAllCompanions();
            for (int cdIndex = 0; cdIndex < companionData.Count; ++cdIndex)
            {
                CompanionGameData companion = companionData[cdIndex];
                if (companion == speaker)
                {
                    continue;
                }

                if (!IsCompanionActiveInPartyOrPresent(companion.CompanionGuid))
                {
                    continue;
                }

                for (int topicIndex = 0; topicIndex < companion.Topics.Length; ++topicIndex)
                {
                    CompanionTopic searchTopic = companion.Topics[topicIndex];
                    if (searchTopic.Topic == topic && searchTopic.EvaluateConditional(companion))
                    {
                        int changeValue = CalculateRelationshipChange(searchTopic, changeStrength);
                        AddRelationship(companion, speaker, changeValue, searchTopic.Axis);

                        if (includeReactionText)
                        {
                            RecordTopicTrigger(new CompanionTopicTriggerEvent(companion, searchTopic.Axis, topic, changeStrength));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Positive-axis triggers go to the positive buffer, and every other axis to the negative
        /// one.
        /// </summary>
        public void RecordTopicTrigger(CompanionTopicTriggerEvent trigger)
        {
            if (trigger.Axis == Axis.Positive)
            {
                m_positiveTriggerBuffer.Add(trigger);
            }
            else
            {
                m_negativeTriggerBuffer.Add(trigger);
            }

            m_topicTriggerBuffer.Add(trigger);
        }

        /// <summary>
        /// Consumes the buffered reactions. Each positive trigger, walked from the end, cancels one
        /// for one against the latest remaining negative trigger of the same companion. Then only
        /// the first remaining trigger per companion is kept. Example: positives [A1, A2] and
        /// negatives [Aneg, Bneg] lose A2 and Aneg, leaving [A1, Bneg]. The returned list is shared
        /// and cleared on the next call.
        /// </summary>
        public List<CompanionTopicTriggerEvent> GetTopicTriggers()
        {
            m_topicTriggerBuffer.Clear();
            for (int index = m_positiveTriggerBuffer.Count - 1; index >= 0; --index)
            {
                CompanionTopicTriggerEvent posTrigger = m_positiveTriggerBuffer[index];
                for (int negIndex = m_negativeTriggerBuffer.Count - 1; negIndex >= 0; --negIndex)
                {
                    CompanionTopicTriggerEvent negTrigger = m_negativeTriggerBuffer[negIndex];
                    if (posTrigger.Companion == negTrigger.Companion)
                    {
                        m_negativeTriggerBuffer.RemoveAt(negIndex);
                        m_positiveTriggerBuffer.RemoveAt(index);
                        break;
                    }
                }
            }

            BuildUniqueTopcTriggerList(m_positiveTriggerBuffer);
            BuildUniqueTopcTriggerList(m_negativeTriggerBuffer);

            m_positiveTriggerBuffer.Clear();
            m_negativeTriggerBuffer.Clear();

            return m_topicTriggerBuffer;
        }

        /// <summary>
        /// Adds each trigger whose companion is not yet in m_topicTriggerBuffer, so the first
        /// trigger per companion wins.
        /// </summary>
        private void BuildUniqueTopcTriggerList(List<CompanionTopicTriggerEvent> triggerList)
        {
            for (int index = 0; index < triggerList.Count; ++index)
            {
                CompanionTopicTriggerEvent posTrigger = triggerList[index];
                if (!HasCompanionTopicTrigger(m_topicTriggerBuffer, posTrigger.Companion))
                {
                    m_topicTriggerBuffer.Add(posTrigger);
                }
            }
        }

        private bool HasCompanionTopicTrigger(List<CompanionTopicTriggerEvent> triggerList, CompanionGameData companion)
        {
            for (int index = 0; index < triggerList.Count; ++index)
            {
                if (triggerList[index].Companion == companion)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Both arguments are required. Resolves companion's attitude toward otherCompanion and,
        /// when mutual, the reverse; a companion without an attitude is skipped silently.
        /// </summary>
        public void ResolveRelationship(CompanionGameData companion, CompanionGameData otherCompanion, bool mutual)
        {
            if (companion == null)
            {
                throw new System.ArgumentNullException("companion");
            }

            if (otherCompanion == null)
            {
                throw new System.ArgumentNullException("otherCompanion");
            }

            //Resolve relationship of companion
            CompanionAttitude attitude;
            if (m_companionRelationships.TryGetValue(companion, out attitude))
            {
                attitude.ResolveRelationship(otherCompanion);
            }

            //Resolve relationship of other companion
            if (mutual)
            {
                if (m_companionRelationships.TryGetValue(otherCompanion, out attitude))
                {
                    attitude.ResolveRelationship(companion);
                }
            }
        }

        #region Player Relationships
        /// <summary>
        /// Null throws; a companion without an attitude reads as 0.
        /// </summary>
        public int GetPlayerRelationshipValue(CompanionGameData companion)
        {
            if (companion == null)
            {
                throw new System.ArgumentNullException("companion");
            }

            CompanionAttitude attitude;
            if (m_companionRelationships.TryGetValue(companion, out attitude))
            {
                return attitude.GetPlayerRelationshipValue();
            }

            return 0;
        }

        /// <summary>
        /// Null throws; a companion without an attitude reads as Neutral.
        /// </summary>
        public RelationshipThreshold GetPlayerRelationship(CompanionGameData companion)
        {
            if (companion == null)
            {
                throw new System.ArgumentNullException("companion");
            }

            CompanionAttitude attitude;
            if (m_companionRelationships.TryGetValue(companion, out attitude))
            {
                return attitude.GetPlayerRelationship();
            }

            return RelationshipThreshold.Neutral;
        }

        /// <summary>
        /// Null throws. Unknown companions are ignored and, unlike AddRelationship, no tutorial
        /// trigger is sent.
        /// </summary>
        public void AddPlayerRelationship(CompanionGameData companion, int value, Axis axis)
        {
            if (companion == null)
            {
                throw new System.ArgumentNullException("companion");
            }

            CompanionAttitude attitude;
            if (m_companionRelationships.TryGetValue(companion, out attitude))
            {
                attitude.AddPlayerRelationship(value, axis);
            }
        }

        /// <summary>
        /// Same walk as TriggerCompanionReactivity, except that every active or present companion
        /// reacts, with no speaker to skip, and the change goes to its attitude toward the player.
        /// </summary>
        public void TriggerPlayerReactivity(TopicGameData topic, ChangeStrengthGameData changeStrength, bool includeReactionText)
        {
            IList<CompanionGameData> companionData = CustomGameDataLookup.GetAllCompanions();
            for (int cdIndex = 0; cdIndex < companionData.Count; ++cdIndex)
            {
                CompanionGameData companion = companionData[cdIndex];

                if (!IsCompanionActiveInPartyOrPresent(companion.CompanionGuid))
                {
                    continue;
                }

                for (int topicIndex = 0; topicIndex < companion.Topics.Length; ++topicIndex)
                {
                    CompanionTopic searchTopic = companion.Topics[topicIndex];
                    if (searchTopic.Topic == topic && searchTopic.EvaluateConditional(companion))
                    {
                        int changeValue = CalculateRelationshipChange(searchTopic, changeStrength);
                        AddPlayerRelationship(companion, changeValue, searchTopic.Axis);

                        if (includeReactionText)
                        {
                            RecordTopicTrigger(new CompanionTopicTriggerEvent(companion, searchTopic.Axis, topic, changeStrength));
                        }
                    }
                }
            }
        }

        public void ResolvePlayerRelationship(CompanionGameData companion)
        {
            CompanionAttitude attitude;
            if (m_companionRelationships.TryGetValue(companion, out attitude))
            {
                attitude.ResolvePlayerRelationship();
            }
        }

        /// <summary>
        /// Multiplies the change strength by the topic value, and by the weight when one is set.
        /// Example: strength 2, topic value 3 and weight 2 give 12; with no weight, 6.
        /// </summary>
        public int CalculateRelationshipChange(CompanionTopic companionTopic, ChangeStrengthGameData changeStrength)
        {
            int relationshipValue = changeStrength.ChangeValue * companionTopic.Topic.Value;
            if (!companionTopic.Weight.IsEmpty())
            {
                relationshipValue *= companionTopic.Weight.Value;
            }
            return relationshipValue;
        }
        #endregion

        /// <summary>
        /// Queues a player conversation with no OtherCompanion, which is how
        /// TryPlayPendingConversation picks the player relationship table. Queueing does not start
        /// the timer; TriggerPendingConversations does.
        /// </summary>
        public void AddPendingPlayerCompanionConversation(System.Guid companionID, RelationshipThreshold relationship)
        {
            CompanionConversation addition = new CompanionConversation();
            addition.CompanionID = companionID;
            addition.Relationship = relationship;
            addition.IsPlayer = true;
            m_pendingConversations.Add(addition);
        }

        /// <summary>
        /// Queues a conversation between two companions; IsPlayer stays at its default here.
        /// </summary>
        public void AddPendingCompanionConversation(System.Guid companionGuid, CompanionGameData otherCompanion, RelationshipThreshold relationship)
        {
            CompanionConversation addition = new CompanionConversation();
            addition.CompanionID = companionGuid;
            addition.OtherCompanion = otherCompanion;
            addition.Relationship = relationship;
            m_pendingConversations.Add(addition);
        }

        /// <summary>
        /// All of these must hold: something is queued, conversations are not blocked, no cutscene,
        /// conversation or introduction is running, the game is not loading, not in combat and not
        /// switching scenes, and no world map controller exists.
        /// </summary>
        public bool ShouldUpdatePendingConversations
        {
            get
            {
                return m_pendingConversations.Count > 0
                       && !BlockedCompanionConversations
                       && !(GameState.IsCutsceneOrConversationRunning() || CinematicIntroduction.IsAnyIntroductionRunning)
                       && !GameState.IsLoading
                       && !GameState.InCombat
                       && !SceneLoadManager.Instance.IsSwitchingScenes()
                       && WorldMapController.Instance == null;
            }
        }

        /// <summary>
        /// Starts the countdown from the companion conversation delay, and a delay of zero or less
        /// tries at once. Nothing happens when the queue is empty.
        /// </summary>
        public void TriggerPendingConversations()
        {
            if (m_pendingConversations.Count > 0)
            {
                m_pendingConversationTimer = CompanionManager.GameData.ConversationDelay;
                if (m_pendingConversationTimer <= 0)
                {
                    TryPlayPendingConversation();
                }
            }
        }

        /// <summary>
        /// Plays at most one queued conversation per call, in queue order. An entry is skipped for
        /// now when its companion object is not found, no threshold entry is found, or the
        /// threshold conditionals fail. A player entry indexes the player relationship table by the
        /// relationship value. A companion entry scans the companion relationship entries, and the
        /// last one naming the other companion wins. The entry that plays is removed.
        /// </summary>
        public void TryPlayPendingConversation()
        {
            if (ShouldUpdatePendingConversations)
            {
                for (int index = 0; index < m_pendingConversations.Count; ++index)
                {
                    CompanionConversation pendingConv = m_pendingConversations[index];
                    GameObject companionObj = InstanceID.GetObjectByID(pendingConv.CompanionID);
                    if (companionObj)
                    {
                        ThresholdInfo threshInfo = null;
                        CompanionGameData gameData = CompanionManager.GetCompanionData(companionObj);
                        if (DataObject.IsNullOrEmpty(pendingConv.OtherCompanion))
                        {
                            threshInfo = gameData.PlayerRelationship[(int)pendingConv.Relationship];
                        }
                        else
                        {
                            for (int cRIndex = 0; cRIndex < gameData.CompanionRelationships.Length; ++cRIndex)
                            {
                                CompanionThresholdInfo cThreshInfo = gameData.CompanionRelationships[cRIndex];
                                if (cThreshInfo.Companion == pendingConv.OtherCompanion)
                                {
                                    threshInfo = cThreshInfo.RelationshipThresholds[(int)pendingConv.Relationship];
                                }
                            }
                        }

                        if (threshInfo != null)
                        {
                            if (!ScriptManager.EvaluateExpression(threshInfo.Conditionals, companionObj))
                            {
                                continue;
                            }

                            // Start Conv
                            ConversationManager.Instance.StartConversation(threshInfo.Conversation.ID, threshInfo.Node, companionObj);
                            m_pendingConversations.RemoveAt(index);
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Saved only by version 2 data; read by ShouldUpdatePendingConversations.
        /// </summary>
        public bool BlockedCompanionConversations
        {
            get { return m_blockedCompanionConversations; }
            set { m_blockedCompanionConversations = value; }
        }

        #region Selection Input
        /// <summary>
        /// Reads input for each active member. Destroyed entries are skipped and faction-swapped
        /// ones deselected. Releasing SELECT over a member with a multiselect modifier removes it
        /// when it is selected along with others, and otherwise adds it, so a lone selected member
        /// stays selected. Without the modifier, the member becomes the only selection and plays
        /// chatter. Dead or unconscious members cannot be selected by clicking, and any member that
        /// is not controllable ends up deselected.
        /// </summary>
        public void ProcessSelection()
        {
            for (int i = 0; i < m_activePartyMembers.Count; i++)
            {
                PartyMember partyMember = m_activePartyMembers[i];
                if (!partyMember)
                {
                    continue;
                }

                if (partyMember.IsFactionSwapped())
                {
                    this.DeselectPartyMember(partyMember);
                    continue;
                }

                if (GameCursor.CharacterUnderCursor == partyMember.gameObject && GameInput.GetControlUp(MappedControl.SELECT))
                {
                    bool negMultiSelect = GameInput.GetControl(MappedControl.MULTISELECT) || GameInput.GetControl(MappedControl.MULTISELECT_NEGATIVE);
                    if (this.IsSelectedPartyMember(partyMember) && negMultiSelect
                        && m_selectionCount > 1)
                    {
                        this.DeselectPartyMember(partyMember);
                    }
                    else if (!partyMember.Health.IsDeadOrUnconscious)
                    {
                        if (negMultiSelect)
                        {
                            this.SelectPartyMember(partyMember);
                        }
                        else
                        {
                            this.ExclusiveSelectPartyMember(partyMember, true);
                        }
                    }
                }

                if (!partyMember.IsControllable)
                {
                    this.DeselectPartyMember(partyMember);
                }
            }
        }

        public void SelectPartyMember(GameObject partyMemberObject)
        {
            if (!partyMemberObject)
            {
                return;
            }

            PartyMember partyMember = partyMemberObject.GetComponent<PartyMember>();
            this.SelectPartyMember(partyMember);
        }

        /// <summary>
        /// Ignores null, already-selected, uncontrollable and faction-swapped members. Otherwise it
        /// bumps the count, records the member's token as last selected, appends to both selection
        /// lists, rebuilds the priority list and fires OnAnySelectionChanged.
        /// </summary>
        public void SelectPartyMember(PartyMember partyMember)
        {
            if (!partyMember || this.IsSelectedPartyMember(partyMember))
            {
                return;
            }

            if (!partyMember.IsControllable || partyMember.IsFactionSwapped())
            {
                return;
            }

            m_selectionCount++;
            
            this.m_lastSelectedMemberToken = GetTokenMatchingPartyMember(partyMember);

            m_selectedPartyMembers.Add(partyMember);
            m_selectedPartyMembersGameObjects.Add(partyMember.gameObject);
            RecalculateSelectedPartyMembersPriorityOrder();

            if (OnAnySelectionChanged != null)
                OnAnySelectionChanged.Trigger();
        }

        public void DeselectPartyMember(GameObject partyMemberObject)
        {
            if (!partyMemberObject)
            {
                return;
            }

            PartyMember partyMember = partyMemberObject.GetComponent<PartyMember>();
            this.DeselectPartyMember(partyMember);
        }

        /// <summary>
        /// Mirror of SelectPartyMember for members that are selected; the last-selected token is
        /// left as it was.
        /// </summary>
        public void DeselectPartyMember(PartyMember partyMember)
        {
            if (!partyMember || !this.IsSelectedPartyMember(partyMember))
            {
                return;
            }

            m_selectionCount--;

            m_selectedPartyMembers.Remove(partyMember);
            m_selectedPartyMembersGameObjects.Remove(partyMember.gameObject);
            RecalculateSelectedPartyMembersPriorityOrder();

            HighlightCharacter highlight = this.GetComponent<HighlightCharacter>();
            if (highlight)
            {
                highlight.LassoSelected = false;
            }

            if (OnAnySelectionChanged != null)
                OnAnySelectionChanged.Trigger();
        }

        /// <summary>
        /// Selects the target before deselecting anyone else, so the selection is never empty in
        /// between. Chatter plays even when the target refuses selection; in that case the function
        /// returns and the existing selection is kept.
        /// </summary>
        public void ExclusiveSelectPartyMember(PartyMember partyMember, bool playSelectedChatter)
        {
            if (!partyMember)
            {
                return;
            }

            this.SelectPartyMember(partyMember);

            if (playSelectedChatter)
            {
                ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.Selected, partyMember.gameObject);
            }

            if (!this.IsSelectedPartyMember(partyMember))
            {
                return;
            }

            for (int i = 0; i < m_activePartyMembers.Count; i++)
            {
                if (m_activePartyMembers[i] == partyMember)
                {
                    continue;
                }

                this.DeselectPartyMember(m_activePartyMembers[i]);
            }
        }

        /// <summary>
        /// Walks the active list and stops at the first member that is selected after the attempt
        /// to select it. It can therefore add an earlier member even when a later one was already
        /// selected.
        /// </summary>
        public void EnsurePartyMemberSelected()
        {
            for (int i = 0; i < m_activePartyMembers.Count; i++)
            {
                this.SelectPartyMember(m_activePartyMembers[i]);
                if(this.IsSelectedPartyMember(m_activePartyMembers[i]))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Selects every selectable active member and clears each one's lasso highlight flag.
        /// </summary>
        public void SelectAllPartyMembers()
        {
            for (int i = 0; i < m_activePartyMembers.Count; i++)
            {
                this.SelectPartyMember(m_activePartyMembers[i]);
                var highlight = m_activePartyMembers[i].GetComponent<HighlightCharacter>();
                if(highlight)
                {
                    highlight.LassoSelected = false;
                }
            }
        }

        /// <summary>
        /// True when at least one selected member reports IsPrimaryPartyMember.
        /// </summary>
        public bool IsPrimaryPartyMemberSelected()
        {
            for(int i = 0; i < m_selectedPartyMembers.Count; ++i)
            {
                if(m_selectedPartyMembers[i] != null && m_selectedPartyMembers[i].IsPrimaryPartyMember())
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsSelectedPrimaryPartyMember(PartyMember partyMember)
        {
            if (partyMember == null)
                return false;
            
            if (partyMember.IsPrimaryPartyMember() && IsSelectedPartyMember(partyMember))
                return true;

            return false;
        }

        public bool IsSelectedPartyMember(GameObject partyMemberObj)
        {
            if (!partyMemberObj)
            {
                return false;
            }

            // Using EditorGetComponent because this function is spammed in Party Portrait
            return IsSelectedPartyMember(partyMemberObj.EditorGetComponent<PartyMember>());
        }

        /// <summary>
        /// Scans the selection list; null input returns false.
        /// </summary>
        public bool IsSelectedPartyMember(PartyMember partyMember)
        {
            if (!partyMember)
            {
                return false;
            }

            for (int i = 0; i < m_selectedPartyMembers.Count; i++)
            {
                if (m_selectedPartyMembers[i] != null && m_selectedPartyMembers[i] == partyMember)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsPartyMemberSelected()
        {
            return m_selectedPartyMembers.Count > 0;
        }
        #endregion

        public bool IsAnyPartyMemberUnconscious()
        {
            for(int i=0; i<m_activePartyMembers.Count; ++i)
            {
                if (m_activePartyMembers[i] != null
                    && m_activePartyMembers[i].IsUnconsciousButNotDead)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// With mustBeSelected, unselected members are ignored.
        /// </summary>
        public bool IsAnyPartyMemberInStealth(bool mustBeSelected)
        {
            for (int i = 0; i < m_activePartyMembers.Count; ++i)
            {
                PartyMember partyMember = m_activePartyMembers[i];
                if (partyMember == null || (mustBeSelected && !IsSelectedPartyMember(partyMember)))
                {
                    continue;
                }

                Stealth stealth = partyMember.GetComponent<Stealth>();
                if (stealth && stealth.IsInStealthMode())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Exchanges two primary members' positions in both active lists and rebuilds tokens, so
        /// each takes the other's token. Non-primary tokens and tokens without a member are
        /// ignored. With [P, A, B] holding primary indices 0, 1 and 2, swapping the tokens of A and
        /// B gives [P, B, A], so B gets index 1. The last-selected token is exchanged between the
        /// two before the rebuild, and OnPartyOrderChanged fires afterwards.
        /// </summary>
        public void SwapPartyMembersAtTokens(PartyMemberToken firstToken, PartyMemberToken secondToken)
        {
            // We don't really deal with non-primary party member tokens atm, so just exit!
            if (firstToken.MemberType != PartyMemberType.Primary
                || secondToken.MemberType != PartyMemberType.Primary)
            {
                return;
            }

            PartyMember firstMember = GetPartyMemberByToken(firstToken);
            PartyMember secondMember = GetPartyMemberByToken(secondToken);

            if (!firstMember || !secondMember)
            {
                return;
            }

            int firstIndex = m_activePartyMembers.IndexOf(firstMember);
            int secondIndex = m_activePartyMembers.IndexOf(secondMember);

            m_activePartyMembers[firstIndex] = secondMember;
            m_activePartyMembers[secondIndex] = firstMember;

            firstIndex = m_activePrimaryPartyMembers.IndexOf(firstMember);
            secondIndex = m_activePrimaryPartyMembers.IndexOf(secondMember);

            m_activePrimaryPartyMembers[firstIndex] = secondMember;
            m_activePrimaryPartyMembers[secondIndex] = firstMember;

            if (m_lastSelectedMemberToken == firstToken)
            {
                m_lastSelectedMemberToken = secondToken;
            }
            else if (m_lastSelectedMemberToken == secondToken)
            {
                m_lastSelectedMemberToken = firstToken;
            }
            
            CalculatePartyMemberTokens();
            OnPartyOrderChanged.Trigger();
        }

        public PartyMember GetClosestSelectedPrimaryMember(Vector3 position, bool prioritizePlayerCharacter)
        {
            return GetClosestPrimaryMember(position, true, prioritizePlayerCharacter);
        }

        public PartyMember GetClosestPrimaryMember(Vector3 position)
        {
            return GetClosestPrimaryMember(position, false, false);
        }

        /// <summary>
        /// Rebuilds the list from the selection list on every change; SortedList keeps the entries
        /// ordered by priority code.
        /// </summary>
        private void RecalculateSelectedPartyMembersPriorityOrder()
        {
            m_selectedPartyMembersInPriorityOrder.Clear();
            for (int i = 0; i < m_selectedPartyMembers.Count; ++i)
            {
                m_selectedPartyMembersInPriorityOrder.Add (GetTokenMatchingPartyMember(m_selectedPartyMembers[i]).GetPriorityCode(), m_selectedPartyMembers[i]);
            }
        }

        /// <summary>
        /// Returns the closest active primary member by squared distance, or null when none
        /// qualifies. With prioritizePlayer, the player's squared distance is reduced by 144, so a
        /// player 13 units away (169, then 25) beats a companion 6 units away (36).
        /// </summary>
        private PartyMember GetClosestPrimaryMember(Vector3 position, bool mustBeSelected, bool prioritizePlayer)
        {
            PartyMember closestPartyMember = null;
            float minDistanceSqr = float.MaxValue;
            for (int index = 0; index < m_activePrimaryPartyMembers.Count; ++index)
            {
                PartyMember partyMember = m_activePrimaryPartyMembers[index];
                if (partyMember == null || (mustBeSelected && !IsSelectedPartyMember(partyMember)))
                {
                    continue;
                }

                float sqrDist = (position - partyMember.transform.position).sqrMagnitude;
                // 144f ~= 12*12
                if (prioritizePlayer && GameState.PlayerCharacter.gameObject == partyMember.gameObject)
                {
                    sqrDist -= 144f;
                }

                if (sqrDist < minDistanceSqr)
                {
                    minDistanceSqr = sqrDist;
                    closestPartyMember = partyMember;
                }
            }

            return closestPartyMember;
        }

        /// <summary>
        /// Rebuilds every token from the active list order. Before clearing, it remembers which
        /// member held the last-selected token so the token can be pointed back at that member; if
        /// that member no longer has a token, the old value is kept. Counters are kept per member
        /// type, indexed by the enum value, so the type's values must run from zero without gaps.
        /// </summary>
        void CalculatePartyMemberTokens()
        {
            PartyMember lastMemberWithToken = GetPartyMemberByToken(m_lastSelectedMemberToken);
            m_tokenToPartyMemberDictionary.Clear();

            int partyMemberTypeCount = System.Enum.GetNames(typeof(PartyMemberType)).Length;
            int[] primaryIndices = new int[partyMemberTypeCount];
            for (int i = 0; i < primaryIndices.Length; ++i)
            {
                primaryIndices[i] = 0;
            }


            for (int index = 0; index < m_activePartyMembers.Count; ++index)
            {
                PartyMember partyMember = m_activePartyMembers[index];
                PartyMemberType memberType = partyMember.PartyMemberData.MemberType;

                int primaryIndex = 0;
                int secondaryIndex = 0;

                // A secondary member takes its master's position in the active primary list (-1 if
                // the master is not there), and its secondary index counts earlier members of the
                // same type with the same master. A main member takes the count of earlier members
                // of its type, plus that slot's special ID when the index is within the slot
                // table. Example: [P, A, then two secondary members of type T under A] gives P and
                // A indices 0 and 1, and the two secondaries (T, 1, 0) and (T, 1, 1).
                if (partyMember.IsSecondaryPartyMember())
                {
                    PartyMember masterPartyMember = partyMember.PartyMemberData.MasterPartyMember;
                    primaryIndex = m_activePrimaryPartyMembers.IndexOf(masterPartyMember);

                    for (int j = 0; j < index; j++)
                    {
                        if (m_activePartyMembers[j].PartyMemberData.MemberType == memberType && m_activePartyMembers[j].PartyMemberData.MasterPartyMember == partyMember.PartyMemberData.MasterPartyMember)
                        {
                            ++secondaryIndex;
                        }
                    }
                }
                else  // Main Character
                {
                    primaryIndex = primaryIndices[(int)memberType];

                    if (primaryIndex >= 0 && primaryIndex < SpecialCharacterInstanceID.PartySlotGuids.Length)
                        SpecialCharacterInstanceID.Add(partyMember.gameObject, SpecialCharacterInstanceID.PartySlotGuids[primaryIndex]);
                }

                // Incremented for secondary members too, so a later main member of the same type
                // counts them as well.
                primaryIndices[(int)memberType]++;

                PartyMemberToken newToken = new PartyMemberToken(memberType, primaryIndex, secondaryIndex);
                // Dictionary.Add throws if two members produce the same token.
                m_tokenToPartyMemberDictionary.Add(newToken, partyMember);
            }

            if (lastMemberWithToken != null)
            {
                m_lastSelectedMemberToken = GetTokenMatchingPartyMember(lastMemberWithToken);
            }
        }

        /// <summary>
        /// Creates a fresh attitude for every companion known to CustomGameDataLookup.
        /// Dictionary.Add throws if a companion is already present, so the map must be empty
        /// beforehand.
        /// </summary>
        protected override void InitializeDefaultValues()
        {
            base.InitializeDefaultValues();
            IList<CompanionGameData> companionData = CustomGameDataLookup.GetAllCompanions();
            for (int i = 0; i < companionData.Count; ++i)
            {
                m_companionRelationships.Add(companionData[i], new CompanionAttitude(companionData[i]));
            }
        }

        #region Serialization
        /// <summary>
        /// Fills the staging lists that Save and SaveJson write. Secondary records are left out, so
        /// they are not saved on their own. Token keys and values come from the same enumeration of
        /// the token map and pair by index when every member has a live object. Companion data and
        /// attitudes are filled side by side, so they also pair by index. Pending conversations,
        /// the pushed party and the blocked flag are already live in the container and are left
        /// untouched.
        /// </summary>
        public void PreSave()
        {
            m_serializedPartyMemberDataList.Clear();
            m_serializedTokenToPartyMemberDictionaryKeys.Clear();
            m_serializedTokenToPartyMemberDictionaryValues.Clear();
            m_serializedCompanionData.Clear();
            m_serializedCompanionAttitudes.Clear();
            foreach (KeyValuePair<System.Guid, PartyMemberData> data in m_guidToPartyMemberDataDictionary)
            {
                // NOTE - Only persist data for instances that are spawning, We should not be
                // respawning or persisting linked companions independently because they are
                // an aspect of their master
                if (data.Value.IsSecondaryPartyMember())
                    continue;

                m_serializedPartyMemberDataList.Add(data.Value);
            }

            m_serializedTokenToPartyMemberDictionaryKeys = new List<PartyMemberToken>(m_tokenToPartyMemberDictionary.Keys);

            foreach (KeyValuePair<PartyMemberToken, PartyMember> data in m_tokenToPartyMemberDictionary)
            {
                GameObject partyMemberObj = data.Value ? data.Value.gameObject : null;
                if (partyMemberObj)
                {
                    m_serializedTokenToPartyMemberDictionaryValues.Add(InstanceID.GetObjectID(partyMemberObj));
                }
            }
            foreach (KeyValuePair<CompanionGameData, CompanionAttitude> data in m_companionRelationships)
            {
                m_serializedCompanionData.Add(data.Key);
                m_serializedCompanionAttitudes.Add(data.Value);
            }
        }

        /// <summary>
        /// Turns the loaded staging lists back into a running party. Each non-secondary record is
        /// re-registered with its saved type and status, and an object saved disabled is
        /// re-enabled. Attitudes are restored by index pairing with the companion list, replacing
        /// the defaults. The staging lists are emptied except the token lists, which then drive a
        /// reorder: each member with a live object whose current token differs from its saved one
        /// is swapped into the saved token. Every selectable member is selected at the end.
        /// </summary>
        public void PostLoad()
        {
            for(int i=0; i<m_serializedPartyMemberDataList.Count; ++i)
            {
                PartyMemberData partyMemberData = m_serializedPartyMemberDataList[i];

                if (partyMemberData.IsSecondaryPartyMember())
                    continue;

                AddToParty(partyMemberData.PartyMemberReferenceGuid, partyMemberData.MemberType, partyMemberData.MemberStatus, partyMemberData);

                var refObj = InstanceID.GetObjectByID(partyMemberData.PartyMemberReferenceGuid);
                if (refObj != null && !refObj.activeSelf)
                {
                    Debug.LogError("Party Member '" + refObj.name + "' was disabled in the save. Renabling.", refObj);
                    refObj.SetActive(true);
                }
            }

            // This is in a second cycle because AddToParty puts stuff on the activePartyMemberLists
            //   which LinkPartyMemberReferences uses
            for (int i = 0; i < m_serializedPartyMemberDataList.Count; ++i)
            {
                PartyMemberData partyMemberData = m_serializedPartyMemberDataList[i];
                if (partyMemberData.IsSecondaryPartyMember())
                    continue;

                partyMemberData.LinkPartyMemberReferences();
            }

            for(int i=0; i<m_serializedCompanionData.Count; ++i)
            {
                CompanionGameData companion = m_serializedCompanionData[i];
                if(m_companionRelationships.ContainsKey(companion))
                {
                    m_companionRelationships[companion] = m_serializedCompanionAttitudes[i];
                }
                else
                {
                    m_companionRelationships.Add(companion, m_serializedCompanionAttitudes[i]);
                }
            }
            m_serializedPartyMemberDataList.Clear();
            m_serializedPartyMemberDataList.Clear();
            m_serializedCompanionData.Clear();
            m_serializedCompanionAttitudes.Clear();

            // Make sure tokens are all precalculated (the stuff in m_tokenToPartyMemberDictionary
            //   was not restored correctly, just recalculate the tokens)
            CalculatePartyMemberTokens();

            // Make sure party members match their tokens.
            for(int i=0; i<m_serializedTokenToPartyMemberDictionaryKeys.Count; ++i)
            {
                PartyMemberData memberData = GetPartyMemberData(m_serializedTokenToPartyMemberDictionaryValues[i]);
                
                if(memberData == null || memberData.PartyMemberReference == null)
                {
                    // Party member not ready yet
                    continue; 
                }
                
                // Finds the first saved entry for this member, which is the one compared below.
                int indexOfMemberData = m_serializedTokenToPartyMemberDictionaryValues.IndexOf(memberData.PartyMemberReferenceGuid);
                if(indexOfMemberData >= 0)
                {
                    PartyMemberToken serializedToken = m_serializedTokenToPartyMemberDictionaryKeys[indexOfMemberData];
                    PartyMemberToken currentToken = GetTokenMatchingPartyMember(memberData.PartyMemberReference);

                    if(currentToken != serializedToken)
                    {
                        // Only primary tokens take effect in SwapPartyMembersAtTokens, so
                        // secondary members keep their computed tokens.
                        SwapPartyMembersAtTokens(serializedToken, currentToken);
                    }
                }
            }

            SelectAllPartyMembers();
        }
        #endregion

        private void OnLevelLoaded(string sceneName)
        {
            // Refresh so stats are updated with pickup effects
            for (int index = 0; index < m_activePartyMembers.Count; ++index)
            {
                m_activePartyMembers[index].UpdateRecoveryState();
            }
        }

        /// <summary>
        /// Each scene entry restarts the pending conversation countdown.
        /// </summary>
        private void OnSceneEntered(string sceneName)
        {
            TriggerPendingConversations();
        }

        /// <summary>
        /// Starting combat clears the set of spotted enemies.
        /// </summary>
        private void HandleCombatStart()
        {
            s_enemiesSpotted.Clear();
        }
    }
}
