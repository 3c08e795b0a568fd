/*
 * Runs one status effect that an origin has placed on a target. It tracks elapsed time, interval
 * ticks, trigger counts, stacked copies and child effects, works out the effect's current value
 * and duration, and saves and restores that state. The StatusEffectManager drives it: OnAdd binds
 * target and origin and runs resistance, cancel and upgrade checks, OnStart stamps the start time,
 * sizes the duration and may apply, OnUpdate advances time and ticks until expiry removes it, and
 * OnClear undoes what was applied. Persistent fields sit in a nested PersistentData object that
 * PreSave fills from live references and PostLoad resolves back. Combat, movement, rest and team
 * callbacks funnel into NotifyEvent, which turns matching events into OnTrigger and OffTrigger
 * calls.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using UnityEngine;
using Onyx;
using Game.GameData;
using Game.UI;

namespace Game
{
    /// <summary>
    /// Besides its own state, the instance is also an IStatusEffectOrigin, so child effects it
    /// creates name it as their origin and origin-chain walks pass through it.
    /// </summary>
    [Serializable]
    public class StatusEffectInstance : OnyxObject,
        IGameDataInstance, IIcon, IDisplayName, IStatusEffectOrigin, IStatusEffectDisplayCommon, IAbilityTooltipContent, IKeywordSource, IUniqueID, IStatusEffectOriginLite
    {
        /// <summary>
        /// Returned by GetTypeID so the persistence layer can tell which class a saved record
        /// belongs to.
        /// </summary>
        public static readonly Guid TypeID = new Guid("adb5e913-c26c-41ff-81fa-4d4aa9ebd0b8");

        /// <summary>
        /// Must match the newest case handled in Load; raising it means adding a LoadVersionN
        /// method and a switch case, or Load throws for the new number.
        /// </summary>
        public const int SaveVersion = 4;

        #region Persistent Members
        /// <summary>
        /// Holds every field that Save, SaveJson and the LoadVersion methods read and write; the
        /// NonSerialized marks keep .NET attribute serialization away from them, so only the
        /// explicit Save and Load code persists them.
        /// </summary>
        [Serializable]
        private class PersistentData
        {
            [NonSerialized]
            public StatusEffectGameData GameData = StatusEffectGameData.Empty;
            [NonSerialized]
            public Guid OriginID = new Guid("00000000-0000-0000-0000-000000000000");
            [NonSerialized]
            public Guid TargetID = new Guid("00000000-0000-0000-0000-000000000000");
            [NonSerialized]
            public bool IsApplied = false;
            [NonSerialized]
            public float TimeActive;
            [NonSerialized]
            public float IntervalTimer;
            [NonSerialized]
            public int IntervalTicks;
            [NonSerialized]
            public float ApplicationTime;
            [NonSerialized]
            public List<Guid> ChildEffectIDs = new List<Guid>();
            [NonSerialized]
            public int TriggerCount;
            [NonSerialized]
            public int SuspendCount;
            [NonSerialized]
            public float BonusDuration;
            [NonSerialized]
            public float GeneralTracker;
            [NonSerialized]
            public StatusEffectDataType OverriddenParameters;
            [NonSerialized]
            public float m_overrideValue;
            [NonSerialized]
            public bool OverriddenDuration;
            [NonSerialized]
            public float m_overrideTotalDuration;
            [NonSerialized]
            public DamageType m_overrideDamageType = DamageType.All;
            [NonSerialized]
            public int BundleId = -1;
            [NonSerialized]
            public float DurationScale = 1.0f;
            [NonSerialized]
            public Guid ParentEffectID = new Guid("00000000-0000-0000-0000-000000000000");
            [NonSerialized]
            public Guid StackedParentID = new Guid("00000000-0000-0000-0000-000000000000");
            [NonSerialized]
            public List<Guid> StackedEffectIDs = new List<Guid>();
            [NonSerialized]
            public Guid GameDataOriginID = new Guid("00000000-0000-0000-0000-000000000000");

            /// <summary>
            /// Keeps origin-supplied keywords across a save when the origin itself may not come
            /// back; CacheKeywords reads this list only when Origin is null and empties it
            /// afterwards.
            /// </summary>
            [NonSerialized]
            public List<KeywordGameData> m_serializedOriginCachedKeywords = new List<KeywordGameData>();
        }

        //
        // Members
        [HideInInspector]
        private PersistentData m_persistentStatusEffectInstance = new PersistentData();
        /// <summary>
        /// Looping visual effects spawned by FireVisualEffect, kept so ClearVisualEffects can end
        /// them when the effect stops or restarts.
        /// </summary>
        protected List<GameObject> m_appliedFX = new List<GameObject>();

        //
        // Properties
        public StatusEffectGameData GameData { get { return m_persistentStatusEffectInstance.GameData; } set { m_persistentStatusEffectInstance.GameData = value; } }
        public Guid OriginID { get { return m_persistentStatusEffectInstance.OriginID; } set { m_persistentStatusEffectInstance.OriginID = value; } }
        public Guid TargetID { get { return m_persistentStatusEffectInstance.TargetID; } set { m_persistentStatusEffectInstance.TargetID = value; } }
        public bool IsApplied { get { return m_persistentStatusEffectInstance.IsApplied; } set { m_persistentStatusEffectInstance.IsApplied = value; } }
        public float TimeActive { get { return m_persistentStatusEffectInstance.TimeActive; } set { m_persistentStatusEffectInstance.TimeActive = value; } }
        protected float IntervalTimer { get { return m_persistentStatusEffectInstance.IntervalTimer; } set { m_persistentStatusEffectInstance.IntervalTimer = value; } }
        public int IntervalTicks { get { return m_persistentStatusEffectInstance.IntervalTicks; } set { m_persistentStatusEffectInstance.IntervalTicks = value; } }
        public float ApplicationTime { get { return m_persistentStatusEffectInstance.ApplicationTime; } set { m_persistentStatusEffectInstance.ApplicationTime = value; } }
        protected List<Guid> ChildEffectIDs { get { return m_persistentStatusEffectInstance.ChildEffectIDs; } set { m_persistentStatusEffectInstance.ChildEffectIDs = value; } }
        /// <summary>
        /// Members without an access modifier here are private.
        /// </summary>
        int TriggerCount { get { return m_persistentStatusEffectInstance.TriggerCount; } set { m_persistentStatusEffectInstance.TriggerCount = value; } }
        int SuspendCount { get { return m_persistentStatusEffectInstance.SuspendCount; } set { m_persistentStatusEffectInstance.SuspendCount = value; } }
        float BonusDuration { get { return m_persistentStatusEffectInstance.BonusDuration; } set { m_persistentStatusEffectInstance.BonusDuration = value; } }
        public float GeneralTracker { get { return m_persistentStatusEffectInstance.GeneralTracker; } set { m_persistentStatusEffectInstance.GeneralTracker = value; } }
        StatusEffectDataType OverriddenParameters { get { return m_persistentStatusEffectInstance.OverriddenParameters; } set { m_persistentStatusEffectInstance.OverriddenParameters = value; } }
        float m_overrideValue { get { return m_persistentStatusEffectInstance.m_overrideValue; } set { m_persistentStatusEffectInstance.m_overrideValue = value; } }
        bool OverriddenDuration { get { return m_persistentStatusEffectInstance.OverriddenDuration; } set { m_persistentStatusEffectInstance.OverriddenDuration = value; } }
        float m_overrideTotalDuration { get { return m_persistentStatusEffectInstance.m_overrideTotalDuration; } set { m_persistentStatusEffectInstance.m_overrideTotalDuration = value; } }
        DamageType m_overrideDamageType { get { return m_persistentStatusEffectInstance.m_overrideDamageType; } set { m_persistentStatusEffectInstance.m_overrideDamageType = value; } }
        public int BundleId { get { return m_persistentStatusEffectInstance.BundleId; } set { m_persistentStatusEffectInstance.BundleId = value; } }
        public float DurationScale { get { return m_persistentStatusEffectInstance.DurationScale; } set { m_persistentStatusEffectInstance.DurationScale = value; } }
        public Guid ParentEffectID { get { return m_persistentStatusEffectInstance.ParentEffectID; } set { m_persistentStatusEffectInstance.ParentEffectID = value; } }
        public Guid StackedParentID { get { return m_persistentStatusEffectInstance.StackedParentID; } set { m_persistentStatusEffectInstance.StackedParentID = value; } }
        protected List<Guid> StackedEffectIDs { get { return m_persistentStatusEffectInstance.StackedEffectIDs; } set { m_persistentStatusEffectInstance.StackedEffectIDs = value; } }
        Guid GameDataOriginID { get { return m_persistentStatusEffectInstance.GameDataOriginID; } set { m_persistentStatusEffectInstance.GameDataOriginID = value; } }
        List<KeywordGameData> m_serializedOriginCachedKeywords { get { return m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords; } set { m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords = value; } }
        #endregion Presistent Members

        // Other Members
        [NonSerialized]
        private int m_loadVersion;
        /// <summary>
        /// Live references to effects this instance created; ClearChildEffects removes them, and
        /// ChildEffectIDs mirrors them only after PreSave.
        /// </summary>
        [NonSerialized]
        protected List<StatusEffectInstance> m_childEffects = new List<StatusEffectInstance>();
        /// <summary>
        /// Other instances merged into this one by StackEffect; this instance updates them in
        /// OnUpdate and folds their values into CalculateValue.
        /// </summary>
        protected List<StatusEffectInstance> m_stackedEffects = new List<StatusEffectInstance>();
        /// <summary>
        /// Written only by RecalculateDuration and exposed as TotalDuration; it can be positive
        /// infinity.
        /// </summary>
        float m_totalDuration;

        /// <summary>
        /// Created lazily by ChildEffects and StackedEffects; they wrap the live lists, so they
        /// show later additions and removals without being rebuilt.
        /// </summary>
        ReadOnlyCollection<StatusEffectInstance> m_childEffectsReadOnly;
        ReadOnlyCollection<StatusEffectInstance> m_stackedEffectsReadOnly;

        /// <summary>
        /// Remembers the suspended state from the last UpdateSuspendState call so the clear and
        /// reapply steps run only on a change of state, not on every counter change.
        /// </summary>
        bool m_isEffectSuspended = false;

        /// <summary>
        /// Origin-supplied keywords, kept apart so PreSave can copy them into
        /// m_serializedOriginCachedKeywords.
        /// </summary>
        HashSet<KeywordGameData> m_cachedOriginKeywords;
        /// <summary>
        /// Union of game data keywords and origin keywords; HasKeyword and GetKeywords read only
        /// this set.
        /// </summary>
        HashSet<KeywordGameData> m_allCachedKeywords;

        // Constructor
        public StatusEffectInstance()
        {
            // Constructors.
        }

        public override Guid GetTypeID()
        {
            return StatusEffectInstance.TypeID;
        }

        public override int GetSaveVersion()
        {
            return SaveVersion;
        }

        /// <summary>
        /// Writes the base class version, the base data, then this class's fields in a fixed order
        /// that LoadVersion4 reads back one for one; any change here needs the same change in a new
        /// load method.
        /// </summary>
        public override void Save(BinaryWriter writer)
        {
            // The base version is stored separately so each LoadVersionN can hand the matching
            // number to base.Load.
            PersistentUtils.WriteInt(writer, base.GetSaveVersion());
            base.Save(writer);

            if (m_persistentStatusEffectInstance.GameData != null)
            {
                // Game data is saved by ID only; loading looks it up again through
                // ResourceManager.
                PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.GameData.ID);
            }
            else
            {
                // There are a few minor spots where having a null status effect on an icon is okay.
                // There are comparison checks for null in IUnitIconUI.cs that will return false if the iterator is null.
                PersistentUtils.WriteGuid(writer, Guid.Empty);
            }

            PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.OriginID);
            PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.TargetID);
            PersistentUtils.WriteBool(writer, m_persistentStatusEffectInstance.IsApplied);
            PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.TimeActive);
            PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.IntervalTimer);
            PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.IntervalTicks);
            PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.ApplicationTime);

            // Each list is written as a count followed by that many GUIDs, which is how the load
            // methods know how many to read.
            PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.ChildEffectIDs.Count);
            for (int i = 0; i < m_persistentStatusEffectInstance.ChildEffectIDs.Count; i++)
            {
                PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.ChildEffectIDs[i]);
            }

            PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.TriggerCount);
            PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.SuspendCount);
            PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.BonusDuration);
            PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.GeneralTracker);
            PersistentUtils.WriteEnum(writer, m_persistentStatusEffectInstance.OverriddenParameters);
            PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.m_overrideValue);
            PersistentUtils.WriteBool(writer, m_persistentStatusEffectInstance.OverriddenDuration);
            PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.m_overrideTotalDuration);
            PersistentUtils.WriteEnum(writer, m_persistentStatusEffectInstance.m_overrideDamageType);
            PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.BundleId);
            PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.DurationScale);

            PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.ParentEffectID);
            PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.StackedParentID);
            PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.StackedEffectIDs.Count);
            for (int i = 0; i < m_persistentStatusEffectInstance.StackedEffectIDs.Count; i++)
            {
                PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.StackedEffectIDs[i]);
            }

            PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.GameDataOriginID);
            PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords.Count);
            for (int i = 0; i < m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords.Count; i++)
            {
                // Keywords are stored by their game data ID, not by value.
                PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords[i].ID);
            }
        }

        /// <summary>
        /// Writes the same fields as Save under their own names; every value after the first is
        /// preceded by a comma, and array items get a comma only when i &gt; 0, so an empty list
        /// gives an empty array.
        /// </summary>
        public override void SaveJson(StringBuilder writer)
        {
            base.SaveJson(writer);

            if (m_persistentStatusEffectInstance.GameData != null)
            {
                PersistentUtils.WriteJsonGuid(writer, "GameData", m_persistentStatusEffectInstance.GameData.ID);
            }
            else
            {
                // There are a few minor spots where having a null status effect on an icon is okay.
                // There are comparison checks for null in IUnitIconUI.cs that will return false if the iterator is null.
                PersistentUtils.WriteJsonGuid(writer, "GameData", Guid.Empty);
            }

            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonGuid(writer, "OriginID", m_persistentStatusEffectInstance.OriginID);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonGuid(writer, "TargetID", m_persistentStatusEffectInstance.TargetID);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonBool(writer, "IsApplied", m_persistentStatusEffectInstance.IsApplied);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonFloat(writer, "TimeActive", m_persistentStatusEffectInstance.TimeActive);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonFloat(writer, "IntervalTimer", m_persistentStatusEffectInstance.IntervalTimer);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "IntervalTicks", m_persistentStatusEffectInstance.IntervalTicks);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonFloat(writer, "ApplicationTime", m_persistentStatusEffectInstance.ApplicationTime);

            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonArrayBegin(writer, "ChildEffectIDs");
            for (int i = 0; i < m_persistentStatusEffectInstance.ChildEffectIDs.Count; i++)
            {
                if (i > 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }

                PersistentUtils.WriteJsonArrayValue(writer, m_persistentStatusEffectInstance.ChildEffectIDs[i].ToString());
            }
            PersistentUtils.WriteJsonArrayEnd(writer);

            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "TriggerCount", m_persistentStatusEffectInstance.TriggerCount);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "SuspendCount", m_persistentStatusEffectInstance.SuspendCount);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonFloat(writer, "BonusDuration", m_persistentStatusEffectInstance.BonusDuration);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonFloat(writer, "GeneralTracker", m_persistentStatusEffectInstance.GeneralTracker);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonEnum(writer, "OverriddenParameters", m_persistentStatusEffectInstance.OverriddenParameters);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonFloat(writer, "m_overrideValue", m_persistentStatusEffectInstance.m_overrideValue);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonBool(writer, "OverriddenDuration", m_persistentStatusEffectInstance.OverriddenDuration);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonFloat(writer, "m_overrideTotalDuration", m_persistentStatusEffectInstance.m_overrideTotalDuration);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonEnum(writer, "m_overrideDamageType", m_persistentStatusEffectInstance.m_overrideDamageType);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "BundleId", m_persistentStatusEffectInstance.BundleId);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonFloat(writer, "DurationScale", m_persistentStatusEffectInstance.DurationScale);

            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonGuid(writer, "ParentEffectID", m_persistentStatusEffectInstance.ParentEffectID);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonGuid(writer, "StackedParentID", m_persistentStatusEffectInstance.StackedParentID);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonArrayBegin(writer, "StackedEffectIDs");
            for (int i = 0; i < m_persistentStatusEffectInstance.StackedEffectIDs.Count; i++)
            {
                if (i > 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }

                PersistentUtils.WriteJsonArrayValue(writer, m_persistentStatusEffectInstance.StackedEffectIDs[i].ToString());
            }
            PersistentUtils.WriteJsonArrayEnd(writer);

            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonGuid(writer, "GameDataOriginID", m_persistentStatusEffectInstance.GameDataOriginID);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonArrayBegin(writer, "m_serializedOriginCachedKeywords");
            for (int i = 0; i < m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords.Count; i++)
            {
                if (i > 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }

                PersistentUtils.WriteJsonArrayValue(writer, m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords[i].ID.ToString());
            }
            PersistentUtils.WriteJsonArrayEnd(writer);
        }

        public override void Load(BinaryReader reader, int version)
        {
            // The version is kept in m_loadVersion before dispatch; versions 1 to 4 are accepted
            // and any other number throws.
            m_loadVersion = version;

            switch (m_loadVersion)
            {
                // Each newer layout reads every field the older one does and adds more at the end,
                // so the cases differ only in how far they read.
                case 4:
                    LoadVersion4(reader);
                    break;
                case 3:
                    LoadVersion3(reader);
                    break;
                case 2:
                    LoadVersion2(reader);
                    break;
                case 1:
                    LoadVersion1(reader);
                    break;
                default:
                    throw new Exception("Invalid version number " + version + " passed into StatusEffectInstance.");
            }
        }

        public override void LoadJson(JsonTextReader jsonReader)
        {
        }

        /// <summary>
        /// Reads exactly what Save writes, in the same order; a mismatch in either method shifts
        /// every later field.
        /// </summary>
        private void LoadVersion4(BinaryReader reader)
        {
            // The base class's own version number comes first in the stream.
            int savedVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, savedVersion);

            // An unknown ID or an object of another type gives null through the as cast, which is
            // replaced with Empty; PostLoad then sees empty data and removes the instance.
            m_persistentStatusEffectInstance.GameData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as StatusEffectGameData;
            if (m_persistentStatusEffectInstance.GameData == null)
                m_persistentStatusEffectInstance.GameData = StatusEffectGameData.Empty;
            m_persistentStatusEffectInstance.OriginID = PersistentUtils.ReadGuid(reader);
            m_persistentStatusEffectInstance.TargetID = PersistentUtils.ReadGuid(reader);
            m_persistentStatusEffectInstance.IsApplied = PersistentUtils.ReadBool(reader);
            m_persistentStatusEffectInstance.TimeActive = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.IntervalTimer = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.IntervalTicks = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.ApplicationTime = PersistentUtils.ReadFloat(reader);

            // The list is cleared before reading so loading into an instance that already holds
            // IDs does not append to them.
            this.ChildEffectIDs.Clear();
            int numChildIDs = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < numChildIDs; ++i)
            {
                m_persistentStatusEffectInstance.ChildEffectIDs.Add(PersistentUtils.ReadGuid(reader));
            }

            m_persistentStatusEffectInstance.TriggerCount = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.SuspendCount = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.BonusDuration = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.GeneralTracker = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.OverriddenParameters = (StatusEffectDataType)PersistentUtils.ReadEnum(reader, typeof(StatusEffectDataType));
            m_persistentStatusEffectInstance.m_overrideValue = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.OverriddenDuration = PersistentUtils.ReadBool(reader);
            m_persistentStatusEffectInstance.m_overrideTotalDuration = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.m_overrideDamageType = (DamageType)PersistentUtils.ReadEnum(reader, typeof(DamageType));
            m_persistentStatusEffectInstance.BundleId = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.DurationScale = PersistentUtils.ReadFloat(reader);

            m_persistentStatusEffectInstance.ParentEffectID = PersistentUtils.ReadGuid(reader);
            m_persistentStatusEffectInstance.StackedParentID = PersistentUtils.ReadGuid(reader);

            this.StackedEffectIDs.Clear();
            int numStackedIDs = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < numStackedIDs; ++i)
            {
                m_persistentStatusEffectInstance.StackedEffectIDs.Add(PersistentUtils.ReadGuid(reader));
            }

            m_persistentStatusEffectInstance.GameDataOriginID = PersistentUtils.ReadGuid(reader);
            m_serializedOriginCachedKeywords.Clear();
            int numKeywords = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < numKeywords; ++i)
            {
                // A keyword that no longer resolves becomes KeywordGameData.Empty instead of being
                // skipped, so the list length matches the saved count and index i stays valid.
                m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as KeywordGameData);
                if (m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords[i] == null)
                    m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords[i] = KeywordGameData.Empty;
            }
        }

        /// <summary>
        /// Same layout as version 4 minus the keyword list, so m_serializedOriginCachedKeywords is
        /// left as it was.
        /// </summary>
        private void LoadVersion3(BinaryReader reader)
        {
            int savedVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, savedVersion);

            m_persistentStatusEffectInstance.GameData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as StatusEffectGameData;
            if (m_persistentStatusEffectInstance.GameData == null)
                m_persistentStatusEffectInstance.GameData = StatusEffectGameData.Empty;
            m_persistentStatusEffectInstance.OriginID = PersistentUtils.ReadGuid(reader);
            m_persistentStatusEffectInstance.TargetID = PersistentUtils.ReadGuid(reader);
            m_persistentStatusEffectInstance.IsApplied = PersistentUtils.ReadBool(reader);
            m_persistentStatusEffectInstance.TimeActive = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.IntervalTimer = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.IntervalTicks = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.ApplicationTime = PersistentUtils.ReadFloat(reader);

            this.ChildEffectIDs.Clear();
            int numChildIDs = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < numChildIDs; ++i)
            {
                m_persistentStatusEffectInstance.ChildEffectIDs.Add(PersistentUtils.ReadGuid(reader));
            }

            m_persistentStatusEffectInstance.TriggerCount = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.SuspendCount = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.BonusDuration = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.GeneralTracker = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.OverriddenParameters = (StatusEffectDataType)PersistentUtils.ReadEnum(reader, typeof(StatusEffectDataType));
            m_persistentStatusEffectInstance.m_overrideValue = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.OverriddenDuration = PersistentUtils.ReadBool(reader);
            m_persistentStatusEffectInstance.m_overrideTotalDuration = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.m_overrideDamageType = (DamageType)PersistentUtils.ReadEnum(reader, typeof(DamageType));
            m_persistentStatusEffectInstance.BundleId = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.DurationScale = PersistentUtils.ReadFloat(reader);

            m_persistentStatusEffectInstance.ParentEffectID = PersistentUtils.ReadGuid(reader);
            m_persistentStatusEffectInstance.StackedParentID = PersistentUtils.ReadGuid(reader);

            this.StackedEffectIDs.Clear();
            int numStackedIDs = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < numStackedIDs; ++i)
            {
                m_persistentStatusEffectInstance.StackedEffectIDs.Add(PersistentUtils.ReadGuid(reader));
            }

            m_persistentStatusEffectInstance.GameDataOriginID = PersistentUtils.ReadGuid(reader);    
        }

        /// <summary>
        /// Stops after the stacked effect IDs; GameDataOriginID keeps its initial value, so
        /// PostLoad finds no cached game data origin.
        /// </summary>
        private void LoadVersion2(BinaryReader reader)
        {
            int savedVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, savedVersion);

            m_persistentStatusEffectInstance.GameData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as StatusEffectGameData;
            if (m_persistentStatusEffectInstance.GameData == null)
                m_persistentStatusEffectInstance.GameData = StatusEffectGameData.Empty;
            m_persistentStatusEffectInstance.OriginID = PersistentUtils.ReadGuid(reader);
            m_persistentStatusEffectInstance.TargetID = PersistentUtils.ReadGuid(reader);
            m_persistentStatusEffectInstance.IsApplied = PersistentUtils.ReadBool(reader);
            m_persistentStatusEffectInstance.TimeActive = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.IntervalTimer = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.IntervalTicks = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.ApplicationTime = PersistentUtils.ReadFloat(reader);

            this.ChildEffectIDs.Clear();
            int numChildIDs = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < numChildIDs; ++i)
            {
                m_persistentStatusEffectInstance.ChildEffectIDs.Add(PersistentUtils.ReadGuid(reader));
            }

            m_persistentStatusEffectInstance.TriggerCount = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.SuspendCount = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.BonusDuration = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.GeneralTracker = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.OverriddenParameters = (StatusEffectDataType)PersistentUtils.ReadEnum(reader, typeof(StatusEffectDataType));
            m_persistentStatusEffectInstance.m_overrideValue = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.OverriddenDuration = PersistentUtils.ReadBool(reader);
            m_persistentStatusEffectInstance.m_overrideTotalDuration = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.m_overrideDamageType = (DamageType)PersistentUtils.ReadEnum(reader, typeof(DamageType));
            m_persistentStatusEffectInstance.BundleId = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.DurationScale = PersistentUtils.ReadFloat(reader);

            m_persistentStatusEffectInstance.ParentEffectID = PersistentUtils.ReadGuid(reader);
            m_persistentStatusEffectInstance.StackedParentID = PersistentUtils.ReadGuid(reader);

            this.StackedEffectIDs.Clear();
            int numStackedIDs = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < numStackedIDs; ++i)
            {
                m_persistentStatusEffectInstance.StackedEffectIDs.Add(PersistentUtils.ReadGuid(reader));
            }
        }

        /// <summary>
        /// Stops after ParentEffectID; StackedParentID and StackedEffectIDs keep their initial
        /// values.
        /// </summary>
        private void LoadVersion1(BinaryReader reader)
        {
            int savedVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, savedVersion);

            m_persistentStatusEffectInstance.GameData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as StatusEffectGameData;
            if (m_persistentStatusEffectInstance.GameData == null)
                m_persistentStatusEffectInstance.GameData = StatusEffectGameData.Empty;
            m_persistentStatusEffectInstance.OriginID = PersistentUtils.ReadGuid(reader);
            m_persistentStatusEffectInstance.TargetID = PersistentUtils.ReadGuid(reader);
            m_persistentStatusEffectInstance.IsApplied = PersistentUtils.ReadBool(reader);
            m_persistentStatusEffectInstance.TimeActive = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.IntervalTimer = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.IntervalTicks = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.ApplicationTime = PersistentUtils.ReadFloat(reader);

            this.ChildEffectIDs.Clear();
            int numChildIDs = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < numChildIDs; ++i)
            {
                m_persistentStatusEffectInstance.ChildEffectIDs.Add(PersistentUtils.ReadGuid(reader));
            }

            m_persistentStatusEffectInstance.TriggerCount = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.SuspendCount = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.BonusDuration = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.GeneralTracker = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.OverriddenParameters = (StatusEffectDataType)PersistentUtils.ReadEnum(reader, typeof(StatusEffectDataType));
            m_persistentStatusEffectInstance.m_overrideValue = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.OverriddenDuration = PersistentUtils.ReadBool(reader);
            m_persistentStatusEffectInstance.m_overrideTotalDuration = PersistentUtils.ReadFloat(reader);
            m_persistentStatusEffectInstance.m_overrideDamageType = (DamageType)PersistentUtils.ReadEnum(reader, typeof(DamageType));
            m_persistentStatusEffectInstance.BundleId = PersistentUtils.ReadInt(reader);
            m_persistentStatusEffectInstance.DurationScale = PersistentUtils.ReadFloat(reader);

            m_persistentStatusEffectInstance.ParentEffectID = PersistentUtils.ReadGuid(reader);
        }

        #region IStatusEffectOrigin
        /// <summary>
        /// These references are not persisted directly; PreSave turns them into IDs and PostLoad
        /// resolves them again.
        /// </summary>
        public IStatusEffectTarget Target { get; set; }
        public IStatusEffectOrigin Origin { get; set; }
        public StatusEffectInstance ParentEffect { get; set; }
        public StatusEffectBundle Bundle { get; set; }
        public float TotalDuration { get { return m_totalDuration; } }
        /// <summary>
        /// Example: a total of 10 with 3.5 seconds active leaves 6.5; an infinite total stays
        /// infinite, so such effects never expire through OnUpdate.
        /// </summary>
        public float LocalDurationLeft { get { return TotalDuration - TimeActive; } }
            
        /// <summary>
        /// Recurses up the parent chain and takes the smallest duration: data duration 10 under a
        /// parent whose base duration is 6 gives 6.
        /// </summary>
        public float BaseDuration
        {
            get
            {
                float duration = this.GameData.Duration;

                if (ParentEffect != null)
                    duration = Mathf.Min(duration, ParentEffect.BaseDuration);

                return duration;
            }
        }
        
        /// <summary>
        /// Also recurses through parents, so a child never shows more time left than its parent: 8
        /// left locally under a parent with 3 left reports 3.
        /// </summary>
        public float DurationLeft
        {
            get
            {
                float leftOver = LocalDurationLeft;

                if (ParentEffect != null)
                    leftOver = Mathf.Min(leftOver, ParentEffect.DurationLeft);

                return leftOver;
            }
        }
        
        /// <summary>
        /// The origin and target arguments do not affect the result; this instance's own state is
        /// used.
        /// </summary>
        public float GetDurationLeft(IStatusEffectOrigin origin, IStatusEffectTarget target)
        {
            return this.DurationLeft;
        }

        public float GetTotalDuration(IStatusEffectOrigin origin, IStatusEffectTarget target)
        {
            return this.TotalDuration;
        }
        /// <summary>
        /// Set only in OnClear; OnAdd reads it after resistances and cancel checks to see whether
        /// the new instance was removed along the way.
        /// </summary>
        public bool Destroyed { get; private set; }
        public bool Empowered { get; set; }
        public object CustomData { get; set; }
        /// <summary>
        /// Set in OnAdd to the game data of the first origin in the chain whose data has a valid
        /// icon, and rebuilt in PostLoad from GameDataOriginID.
        /// </summary>
        public GameDataObject CachedGameDataOrigin { get; private set; }
        public IDisplayName CachedDisplayNameOrigin { get; private set; }
        public IIcon CachedIconOrigin { get; private set; }
        #endregion

        #region IStatusEffect
        public bool ShouldStack
        {
            get
            {
                // True when no GenericAbility sits in the origin chain or when that ability is
                // passive.
                GenericAbility originAbility = IStatusEffectOriginUtility.GetOriginOfType<GenericAbility>(this.Origin);
                return (originAbility == null || originAbility.GenericAbilityData.IsPassive);
            }
        }

        public StatusEffectAudioEventListGameData AudioEventList
        {
            get { return GameData.AudioEventList; }
        }

        public GameDataObject GetGameData()
        {
            return GameData;
        }

        /// <summary>
        /// Infinite game data reports UseDurationTime when a finite duration override is set, or
        /// when the parent effect counts time; otherwise the data's own type is returned.
        /// </summary>
        public StatusEffectDurationType DurationType
        {
            get
            {
                if (GameData.DurationType == StatusEffectDurationType.Infinite)
                {
                    if ((OverriddenDuration && !float.IsInfinity(m_overrideTotalDuration)) ||
                        ((ParentEffect != null) && (ParentEffect.DurationType == StatusEffectDurationType.UseDurationTime)))
                    {
                        return StatusEffectDurationType.UseDurationTime;
                    }
                }

                return GameData.DurationType;
            }
        }

        public float OverrideValue
        {
            get { return m_overrideValue; }
            // Setting the value also sets the UsesValue bit; no member of this class clears that
            // bit again, so the override stays in force.
            set { m_overrideValue = value; OverriddenParameters |= StatusEffectDataType.UsesValue; }
        }
        public DamageType DamageTypeOverride
        {
            get { return m_overrideDamageType; }
            set { m_overrideDamageType = value; OverriddenParameters |= StatusEffectDataType.UsesDamageTypeValue; }
        }
        
        public bool UseOverrideDamageType
        {
            get { return (OverriddenParameters & StatusEffectDataType.UsesDamageTypeValue) != 0x0; }
        }
        
        /// <summary>
        /// Gives the override value when set, otherwise the game data base value; unlike
        /// CalculateValue it ignores triggers and stacks.
        /// </summary>
        private float GetBaseValue(StatBreakdown breakdown = null)
        {
            float baseValue = 0.0f;
            if ((OverriddenParameters & StatusEffectDataType.UsesValue) != 0x0)
            {
                baseValue = m_overrideValue;
            }
            else
            {
                baseValue = GameData.GetBaseValue(Origin, Target, Empowered, breakdown: breakdown);
            }

            return baseValue;
        }
        
        public float OverrideTotalDuration
        {
            get { return m_overrideTotalDuration; }
            // Marks the duration as overridden and recalculates at once; RecalculateDuration still
            // adds trigger and bonus adjustments on top of the override.
            set { m_overrideTotalDuration = value; OverriddenDuration = true; RecalculateDuration(); }
        }
        public bool IsDurationOverridden
        {
            get { return OverriddenDuration; }
        }

        public StatusEffectType StatusEffectType
        {
            get { return GameData.StatusEffectType; }
        }

        public float Value
        {
            // CalculateValue returns an AdjustedValue, which is cast to float here.
            get { return (float) CalculateValue(); }
        }

        public float ExtraValue
        {
            get { return CalculateExtraValue(); }
        }

        public ReadOnlyCollection<StatusEffectInstance> ChildEffects
        {
            get
            {
                if (m_childEffectsReadOnly == null)
                {
                    m_childEffectsReadOnly = new ReadOnlyCollection<StatusEffectInstance>(m_childEffects);
                }

                return m_childEffectsReadOnly;
            }
        }

        public ReadOnlyCollection<StatusEffectInstance> StackedEffects
        {
            get
            {
                if (m_stackedEffectsReadOnly == null)
                {
                    m_stackedEffectsReadOnly = new ReadOnlyCollection<StatusEffectInstance>(m_stackedEffects);
                }
                return m_stackedEffectsReadOnly;
            }
        }
        
        /// <summary>
        /// Counts stacked copies plus this one: two stacked instances give 3.
        /// </summary>
        public int StackCount { get { return m_stackedEffects.Count + 1/*For this Instance*/; } }
        public StatusEffectInstance StackedParent { get; set; }
        public bool IsSuspended { get { return SuspendCount > 0; } }
        public AfflictionComponent AfflictionComponent { get { return this.GameData.GetComponent<AfflictionComponent>(); } }
        public AfflictionTypeGameData AfflictionType { get { return this.GameData.GetAfflictionType(); } }

        public bool IsAffliction
        {
            get
            {
                return this.AfflictionComponent != null;
            }
        }

        public bool IsTypedAffliction
        {
            get
            {
                return !DataObject.IsNullOrEmpty(AfflictionType);
            }
        }

        /// <summary>
        /// Returns -1 when there is no typed affliction; otherwise clamps the request into the list
        /// of afflictions and, if the index changes, replaces this instance with the affliction at
        /// the new index. Example: three afflictions, current index 1, request 5 clamps to 2 and
        /// causes a replacement; current 0, request -2 clamps to 0, so no replacement happens but
        /// the negative request removes this instance and 0 is returned.
        /// </summary>
        public int SetAfflictionStrength(int strength)
        {
            if (AfflictionComponent == null || DataObject.IsNullOrEmpty(AfflictionComponent.AfflictionType))
                return -1;

            // Asking for the current strength returns at once without clamping, removing or
            // re-adding anything.
            if (strength == GetAfflictionStrength())
                return strength;

            // Get the new affliction strength with clamping.
            int newAfflictionStrength = Mathf.Clamp(strength, 0, AfflictionComponent.AfflictionType.Afflictions.Count - 1);

            // If the affliction has changed, create a new affliction status effect with the new strength.
            if (newAfflictionStrength != GetAfflictionStrength())
            {
                // Calculate the duration before removing the affliction.
                RecalculateDuration();
                // The replacement gets this full TotalDuration, not DurationLeft, and it is read
                // before Remove runs.
                float duration = TotalDuration;

                this.Remove();

                // Add the new affliction
                Target.StatusEffectManager.AddNewEffect(
                    AfflictionComponent.AfflictionType.Afflictions[newAfflictionStrength],
                    this.Origin,
                    duration,
                    this.Empowered,
                    skipResistance: true);

                // This instance has been passed to Remove by now; the returned index refers to the
                // new effect on the target.
                return newAfflictionStrength;
            }
            else
            {
                // The affliction strength has not changed - hence, the clamped strength would be the same.
                if (strength < 0)
                {
                    // We were trying to modify the strength down to 0 or below so just remove it.
                    Remove();
                }

                return newAfflictionStrength;
            }
        }

        /// <summary>
        /// The delta is added to the index from GetAfflictionStrength; when no entry matches, that
        /// index is -1, so a delta of +1 asks for index 0.
        /// </summary>
        public int AdjustAfflictionStrength(int delta)
        {
            return SetAfflictionStrength(GetAfflictionStrength() + delta);
        }

        /// <summary>
        /// The index is found by comparing the component's DisplayName with each entry's
        /// DisplayName in order; the first match wins, and -1 means no match.
        /// </summary>
        public int GetAfflictionStrength()
        {
            if (AfflictionComponent == null || DataObject.IsNullOrEmpty(AfflictionComponent.AfflictionType))
                return -1;

            // The strength is determined by matching the display name.
            for (int i = 0; i < AfflictionComponent.AfflictionType.Afflictions.Count; ++i)
            {
                if (AfflictionComponent.AfflictionType.Afflictions[i].DisplayName == AfflictionComponent.DisplayName)
                {
                    return i;
                }
            }

            // No affliction found.
            return -1;
        }

        /// <summary>
        /// Only effects that count time can be suspended; for other duration types the call is
        /// ignored and the counter is not touched.
        /// </summary>
        public void Suspend()
        {
            if (this.DurationType == StatusEffectDurationType.UseDurationTime)
            {
                SuspendCount += 1;
                UpdateSuspendState();
            }
        }

        /// <summary>
        /// Mirrors Suspend: the counter is lowered only for effects that count time.
        /// </summary>
        public void Unsuspend()
        {
            if (this.DurationType == StatusEffectDurationType.UseDurationTime)
            {
                SuspendCount -= 1;
                UpdateSuspendState();
            }
        }

        /// <summary>
        /// Acts only on a change of state. Counter 0 to 1 clears the effect, 1 to 2 and 2 to 1 do
        /// nothing, 1 to 0 reapplies. The reapply passes a ratio of 0, which sets IsApplied without
        /// firing apply events, and then asks the manager to re-add this instance.
        /// </summary>
        private void UpdateSuspendState()
        {
            if (m_isEffectSuspended && !IsSuspended)
            {
                m_isEffectSuspended = false;
                ApplyEffect(0.0f);
                Target.StatusEffectManager.ReAddStatusEffect(this);
            }
            else if (!m_isEffectSuspended && IsSuspended)
            {
                m_isEffectSuspended = true;
                ClearEffect();
            }
        }

        public void PropagateStateToChildren()
        {
            // We need this so the damage tracker knows to propagate this particular status effect 
            // to the owner.
        }

        /// <summary>
        /// Must run before Save, because Save writes only PersistentData; live child, stacked,
        /// origin, target and parent references are turned into IDs here, with Guid.Empty written
        /// when a reference is null.
        /// </summary>
        public override void PreSave()
        {
            // Make sure we update our serialziable child list ID before saving.
            ChildEffectIDs.Clear();
            for (int i = 0; i < m_childEffects.Count; ++i)
            {
                ChildEffectIDs.Add(m_childEffects[i].GetUniqueID());
            }

            StackedEffectIDs.Clear();
            for (int i = 0; i < m_stackedEffects.Count; ++i)
            {
                StackedEffectIDs.Add(m_stackedEffects[i].GetUniqueID());
            }

            // Only origin keywords are copied; game data keywords are rebuilt from GameData after
            // load.
            m_serializedOriginCachedKeywords.Clear();
            if (m_cachedOriginKeywords != null)
            {
                foreach (KeywordGameData keyword in m_cachedOriginKeywords)
                {
                    m_serializedOriginCachedKeywords.Add(keyword);
                }
            }
              
            OriginID = Origin.IsNotNullGeneric() ? Origin.GetUniqueID() : Guid.Empty;
            TargetID = Target.IsNotNullGeneric() ? Target.GetUniqueID() : Guid.Empty;

            ParentEffectID = (ParentEffect == null) ? Guid.Empty : ParentEffect.GetUniqueID();
            StackedParentID = (StackedParent == null) ? Guid.Empty : StackedParent.GetUniqueID();
            GameDataOriginID = (CachedGameDataOrigin != null) ? CachedGameDataOrigin.ID : Guid.Empty;
            
            base.PreSave();
        }

        /// <summary>
        /// Resolves saved IDs back into references, drops children and stacked copies whose
        /// instance is missing or has empty data, rebuilds caches, then removes the effect if its
        /// data or target did not come back.
        /// </summary>
        public override void PostLoad()
        {
            // Fix up children.
            m_childEffects.Clear();

            for (int i = 0; i < ChildEffectIDs.Count; ++i)
            {
                StatusEffectInstance instance = FindObjectByID(ChildEffectIDs[i]) as StatusEffectInstance;
                if ((instance != null) && !DataObject.IsNullOrEmpty(instance.GameData))
                {
                    m_childEffects.Add(instance);
                }
            }

            // Fix up stacked children.
            m_stackedEffects.Clear();
            for (int i = 0; i < StackedEffectIDs.Count; ++i)
            {
                StatusEffectInstance instance = FindObjectByID(StackedEffectIDs[i]) as StatusEffectInstance;
                if ((instance != null) && !DataObject.IsNullOrEmpty(instance.GameData))
                {
                    m_stackedEffects.Add(instance);
                }
            }

            // Fix up Origin, Target and ParentEffect.
            Origin = StatusEffectManager.GetEffectOriginByGuid(OriginID);
            Target = StatusEffectManager.GetEffectTargetByGuid(TargetID);
            ParentEffect = FindObjectByID(ParentEffectID) as StatusEffectInstance;
            StackedParent = FindObjectByID(StackedParentID) as StatusEffectInstance;

            // Restored before CacheOrigins so the icon and name fallbacks there can use it.
            CachedGameDataOrigin = ResourceManager.GetGameDataObject(GameDataOriginID);

            CacheOrigins();

            if (DataObject.IsNullOrEmpty(GameData))
            {
                Debug.LogWarning("StatusEffect '" + this.ToString() + "' was missing Game Data after load (Origin is '" + Origin + "'). Killing it.");
                Remove();
                return;
            }
            else if (Target == null)
            {
                Debug.LogError("StatusEffect '" + this.ToString() + "' was missing Target after load (Origin is '" + Origin + "'). Killing it.");
                Remove();
                return;
            }

            // Remove effects with DataObject.IsNullOrEmpty data.
            if (DataObject.IsNullOrEmpty(GameData))
            {
                Target.StatusEffectManager.RemoveInstanceFromLists(this);
                return;
            }

            // Origin may still be null here if its ID did not resolve; CacheKeywords then uses the
            // saved keyword list.
            CacheKeywords();

            // Recalculate the status' duration.
            RecalculateDuration();

            if (StatusEffectApplyClear.ShouldReApplyOnLoad(GameData.StatusEffectType))
            {
                // For types flagged by ShouldReApplyOnLoad, FireApply runs again with the full
                // current value.
                StatusEffectApplyClear.FireApply(this, (float)CalculateValue());
            }

            base.PostLoad();
        }

        /// <summary>
        /// Walks the origin chain until both an icon holder with a valid sprite and a display name
        /// holder are found; because every origin is assigned as an IDisplayName, the name holder
        /// is the first non-null origin. Game data origin is the fallback for whatever is still
        /// missing. In OnAdd this runs before CachedGameDataOrigin is assigned.
        /// </summary>
        private void CacheOrigins()
        {
            // Cache the First IDisplayName we find in the origin chain.
            IStatusEffectOrigin origin = Origin;
            CachedIconOrigin = null;
            CachedDisplayNameOrigin = null;

            while (origin != null && (CachedIconOrigin == null || CachedDisplayNameOrigin == null))
            {
                if (CachedIconOrigin == null)
                {
                    IIcon iconOrigin = origin as IIcon;
                    if (iconOrigin != null && iconOrigin.GetSpriteIcon().IsValid)
                    {
                        CachedIconOrigin = iconOrigin;
                    }
                }

                if (CachedDisplayNameOrigin == null)
                {
                    IDisplayName nameOrigin = origin;
                    if (nameOrigin != null)
                    {
                        CachedDisplayNameOrigin = nameOrigin;
                    }
                }

                origin = origin.GetOrigin();
            }

            // Just fallback to the GameData if we didn't find anything
            if (CachedIconOrigin == null)
            {
                CachedIconOrigin = CachedGameDataOrigin as IIcon;
            }

            if (CachedDisplayNameOrigin == null)
            {
                CachedDisplayNameOrigin = CachedGameDataOrigin as IDisplayName;
            }
        }

        public StatusEffectAddResult OnAdd(IStatusEffectTarget target, IStatusEffectOrigin origin)
        {
            // Same as the three-argument overload with resistances applied.
            return OnAdd(target, origin, false);
        }

        /// <summary>
        /// Binds target and origin, caches origin info, then runs resistances, cancel-out and
        /// weaker-affliction checks in that order, stopping the later ones once Destroyed is set.
        /// The result reports Success, ResistedCompletely or CancelledOut.
        /// </summary>
        public virtual StatusEffectAddResult OnAdd(IStatusEffectTarget target, IStatusEffectOrigin origin, bool skipResistance)
        {
            Target = target;
            Origin = origin;

            CacheOrigins();

            // Grab the game data object of the origin, if there is one.
            while (origin != null)
            {
                // Looks for the first origin whose game data has a valid icon; origins without
                // game data or with an invalid icon are passed over.
                IGameDataInstance originData = origin as IGameDataInstance;
                if (originData != null)
                {
                    GameDataObject cachedGameDataOrigin = originData.GetGameData();
                    if (!DataObject.IsNullOrEmpty(cachedGameDataOrigin))
                    {
                        IIcon iconOrigin = cachedGameDataOrigin as IIcon;
                        if (iconOrigin != null)
                        {
                            SpriteKey icon = iconOrigin.GetSpriteIcon();
                            if (icon.IsValid)
                            {
                                CachedGameDataOrigin = cachedGameDataOrigin;
                                break;
                            }
                        }
                    }
                }

                origin = origin.GetOrigin();
            }

            DurationScale = 1.0f;

            StatusEffectAddResult addResult = new StatusEffectAddResult(StatusEffectAddResultType.Success, this);

            // Apply affliction resistances.
            if (AfflictionComponent != null && skipResistance == false)
            {
                // Get resistances.
                List<StatusEffectInstance> resistances = new List<StatusEffectInstance>(target.StatusEffectManager.FindStatusEffects(StatusEffectType.AfflictionResistance, 
                    StatusEffectUtility.GetStatusEffectAfflictionTypePredicate(AfflictionComponent.AfflictionType)));

                for (int i = 0; i < resistances.Count; ++i)
                {
                    StatusEffectInstance resist = resistances[i];
                    // Each resistance lowers strength by its value rounded to an integer: a value
                    // of 1.4 lowers it by 1, 1.6 by 2.
                    int amount = Mathf.RoundToInt((float)resist.CalculateValue());

                    // Adjust affliction by amount.
                    AdjustAfflictionStrength(-amount);

                    // Report resistance.
                    string message = CharacterStatsUtility.NameColored(target.GetStatusEffectTargetGameObject()) +
                    GuiStringTable.Format(GuiStringTable.Index.ADDED_COLOR_TO_NAME, IDisplayNameUtilities.GetName(resist.Origin));
                    
                    Console.AddMessage(Console.Format(GuiStringTable.GetText(GuiStringTable.Index.STATUS_EFFECT_MESSAGE_RESISTED),
                        IDisplayNameUtilities.GetName(AfflictionComponent),
                        string.Empty,
                        message));
                    
                    // If the resistance destroyed this, then break - we no longer need to check for more resisters or combiners.
                    if (Destroyed)
                    {
                        addResult = new StatusEffectAddResult(StatusEffectAddResultType.ResistedCompletely, this);
                        break;
                    }
                }
            }

            if (Destroyed == false)
            {
                // Try to cancel out any existing status effects that are opposed to this instance (adding resistance to this one or the existing one)
                string cancelledOutWithMessage = target.StatusEffectManager.TryCancelExisting(this);
                if (cancelledOutWithMessage != null)
                {
                    Remove();
                    addResult = new StatusEffectAddResult(StatusEffectAddResultType.CancelledOut, this, cancelledOutWithMessage);
                }
            }

            // Check if we need to clear any weaker effects that we're upgrading over.
            if (Destroyed == false)
            {
                target.StatusEffectManager.ClearWeakerAfflictions(this);
            }

            // This subscription uses the same event condition as the unsubscribe in OnClear, and is
            // skipped when this instance was already destroyed during the add.
            if (Destroyed == false
                && (GameData.EventValue == StatusEffectEventType.OnAllyKO
                || GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnAllyKO
                || GameData.TriggerAdjustment.TriggerOffEvent == StatusEffectEventType.OnAllyKO))
            {
                // Subscribed only when the game data listens for OnAllyKO in any of the three
                // event slots; OnClear tests the same three slots before unsubscribing.
                TeamManager.Instance.OnTeamDeath += this.NotifyOnTeamDeath;
            }

            // Keywords are cached last so they reflect the origin set at the start of this method.
            CacheKeywords();

            return addResult;
        }

        public void OnMerge()
        {
            // A merge keeps this instance and restarts its visuals instead of starting a new
            // effect.
            RestartVisualEffects();
        }

        public virtual void OnStart()
        {
            // Uses real play time, not the scaled game clock.
            ApplicationTime = WorldTime.Instance.RealWorldPlayTime;

            // Duration is computed before ApplyEffect, because over-time ratios and child effects
            // depend on it.
            RecalculateDuration();

            if (GameData.ApplicationType == StatusEffectApplyType.ApplyAtStart)
            {
                ApplyEffect();
            }

            // Play the start effect.
            FireVisualEffect(StatusEffectVisualEffectEvent.OnStart);

            // Make default activation sound
            StatusEffectAudioManager.Instance.PlayActivate(this);

            // Fires triggers whose condition already holds at start, since the matching event will
            // not arrive until the state changes again.
            CheckEnableWhileTriggers();

            // Child + Triggering Child - Apply them to our current target.
            StatusEffectManager targetToApply = null;
            if (GameData.UseStatusEffectValueAs == StatusEffectChildUsageType.Child)
            {
                targetToApply = Target.StatusEffectManager;
            }
            // Transfer - Apply it to our Origin.
            else if (GameData.UseStatusEffectValueAs == StatusEffectChildUsageType.Transfer)
            {
                // Transfer effects go to the origin owner's manager; if that object has no
                // StatusEffectManager, no children are applied.
                targetToApply = ComponentUtils.GetComponent<StatusEffectManager>(Origin.GetStatusEffectOriginGameObjectOwner());
            }

            if (targetToApply != null)
            {
                ApplyChildEffectsTo(targetToApply);
            }
        }

        /// <summary>
        /// Adds every non-empty child definition to the given manager with this instance as origin
        /// and the same empowered flag; children the manager does not return are not tracked.
        /// </summary>
        private void ApplyChildEffectsTo(StatusEffectManager childEffectTarget)
        {
            for (int i = 0; i < GameData.StatusEffectsValue.Count; i++)
            {
                if (!DataObject.IsNullOrEmpty(GameData.StatusEffectsValue[i]))
                {
                    // @hack Transferred off-trigger child effects will be released in the target's set effects cleanup due to m_autoNotifyOnRemove being false.
                    // This was initially causing issues when attempting to apply a OnPostAttackRollCalculated -> Off for 1 turn effect on trigger.
                    StatusEffectInstance childEffect = childEffectTarget.AddNewChildEffect(GameData.StatusEffectsValue[i], this, Empowered).StatusEffect;
                    if (childEffect != null)
                        m_childEffects.Add(childEffect);
                }
            }
        }
        
        /// <summary>
        /// Removes each child and then forgets them all, so a later OffTrigger or OnClear finds
        /// nothing left to remove.
        /// </summary>
        private void ClearChildEffects()
        {
            if (m_childEffects != null)
            {
                for(int i=0; i< m_childEffects.Count; ++i)
                {
                    m_childEffects[i].Remove();
                }
                m_childEffects.Clear();
            }
        }

        /// <summary>
        /// Advances time, fires interval ticks, updates stacked copies, and removes the effect once
        /// its time runs out. TimeActive uses raw dt, while tick timing uses dt scaled by the
        /// target's DOT and slow multipliers, so those multipliers change how fast ticks come but
        /// not when the effect expires.
        /// </summary>
        public virtual void OnUpdate(float dt)
        {
            if (!IsSuspended)
                TimeActive += dt;

            // Do we fire off intervals of damage?
            if (GameData.IntervalRate.Interval > 0.0f && !this.IsSuspended)
            {
                // Example: dt 1 with a DOTTickMult of 1.5 gives 1.5; a timer at 2.0 with an
                // interval of 3 reaches 3.5, fires one tick and keeps 0.5.
                float adjustedDT = dt;

                // Check if this is a DOT so we need to apply DOT rate mults.
                if (GameData.IsDOT)
                {
                    // Check if this a poison and we need to apply poison rate mults.
                    adjustedDT *= Target.StatusEffectManager.CalculateValueForStat(StatusEffectType.DOTTickMult);
                }

                // Check if this is a negative movement rate modifier so we need to apply negative movement slow rips.
                if (IsNegativeMovementEffect)
                {
                    adjustedDT *= Target.StatusEffectManager.CalculateValueForStat(StatusEffectType.NegMoveTickMult);
                }

                // Check if we only trigger while moving.
                bool isMoving = true;
                if (GameData.IntervalRate.OnlyWhileMoving)
                {
                    Mover targetMover = ComponentUtils.GetComponent<Mover>(Target.GetStatusEffectTargetGameObject());
                    // A target without a Mover counts as not moving, so move-only intervals never
                    // tick on it.
                    isMoving = targetMover && targetMover.IsMoving;
                }

                if (isMoving)
                {
                    // Only account for SecondsPerTick when we reach the second tick.
                    // This will allow status effects on the exact second to immediate proc their behavior.
                    if (IntervalTicks == 0)
                    {
                        ApplyTick();
                    }
                    else
                    {
                        IntervalTimer += adjustedDT;
                        // A loop rather than a single check, so a long frame or a high multiplier
                        // can fire several ticks at once and keeps the remainder.
                        while (IntervalTimer >= GameData.IntervalRate.Interval)
                        {
                            ApplyTick();
                            IntervalTimer -= GameData.IntervalRate.Interval;
                        }
                    }
                }
            }

            // Update any stacked children.
            for (int i = m_stackedEffects.Count - 1; i >= 0; i--)
            {
                StatusEffectInstance stackedEffect = m_stackedEffects[i];

                stackedEffect.OnUpdate(dt);

                // Remove Stacked Children When they expire
                if (stackedEffect.LocalDurationLeft <= 0.0f)
                {
                    m_stackedEffects.Remove(stackedEffect);
                }
            }

            bool durationExpired = LocalDurationLeft <= 0.0f;
            if (durationExpired)
            {
                // We need to apply the 'final' portion of the effect because there's left over duration percentage 
                // that currently isn't getting applied.
                ApplyFinalTick();

                // The final partial tick is applied first, then the instance is removed or its
                // trigger is reset.
                RemoveBecauseDurationExpired();
            }
            else if (DurationType == StatusEffectDurationType.Instant)
            {
                // Instant effects last exactly one update.
                this.Remove();
            }
        }

        /// <summary>
        /// Clears the applied effect before removing children, ends looping visuals, plays the stop
        /// effects, then marks the instance destroyed and drops the ally-KO subscription; it always
        /// returns true.
        /// </summary>
        public virtual bool OnClear(StatusEffectManager manager)
        {
            ClearEffect();
            ClearChildEffects();
    
            // Stop the in progress effects.
            ClearVisualEffects();

            // Spawn the end effect.
            FireVisualEffect(StatusEffectVisualEffectEvent.OnStop);
            // Make default end effect
            StatusEffectAudioManager.Instance.PlayDeactivate(this);

            Destroyed = true;

            if (GameData.EventValue == StatusEffectEventType.OnAllyKO
                || GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnAllyKO
                || GameData.TriggerAdjustment.TriggerOffEvent == StatusEffectEventType.OnAllyKO)
            {
                if (TeamManager.Instance != null)
                {
                    TeamManager.Instance.OnTeamDeath -= this.NotifyOnTeamDeath;
                }
            }

            return true;
        }

        public virtual void OnDestroy()
        {
            // Hands the instance back to StatusEffectManager.Free.
            StatusEffectManager.Free(this);
        }

        public bool HasKeyword(KeywordGameData keyword)
        {
            // False until CacheKeywords has run at least once.
            return (m_allCachedKeywords != null && m_allCachedKeywords.Contains(keyword));
        }

        /// <summary>
        /// A shared empty sequence, so GetKeywords does not allocate when nothing is cached.
        /// </summary>
        static IEnumerable<KeywordGameData> emptyKeywordEnum = Enumerable.Empty<KeywordGameData>();
        public IEnumerable<KeywordGameData> GetKeywords()
        {
            return m_allCachedKeywords ?? emptyKeywordEnum;
        }

        void CacheGameDataKeyword(KeywordGameData keyword)
        {
            if (m_allCachedKeywords == null)
                m_allCachedKeywords = new HashSet<KeywordGameData>();

            m_allCachedKeywords.Add(keyword);
        }

        void CacheOriginKeyword(KeywordGameData keyword)
        {
            if (m_allCachedKeywords == null)
                m_allCachedKeywords = new HashSet<KeywordGameData>();

            if (m_cachedOriginKeywords == null)
                m_cachedOriginKeywords = new HashSet<KeywordGameData>();

            m_cachedOriginKeywords.Add(keyword);
            m_allCachedKeywords.Add(keyword);
        }

        /// <summary>
        /// Rebuilds both caches from scratch: game data keywords first, then origin keywords from
        /// the live origin, or from the saved list when Origin is null; the saved list is emptied
        /// after that first use.
        /// </summary>
        void CacheKeywords()
        {
            if (m_allCachedKeywords != null)
                m_allCachedKeywords.Clear();

            if (GameData.Keywords != null)
            {
                for (int i = 0; i < GameData.Keywords.Count; ++i)
                {
                    CacheGameDataKeyword(GameData.Keywords[i]);
                }
            }

            if (m_cachedOriginKeywords != null)
                m_cachedOriginKeywords.Clear();

            if (Origin != null)
            {
                foreach (KeywordGameData keyword in Origin.GetAdditionalStatusEffectKeywords())
                {
                    CacheOriginKeyword(keyword);
                }
            }
            else
            {
                foreach (KeywordGameData keyword in m_serializedOriginCachedKeywords)
                {
                    CacheOriginKeyword(keyword);
                }
                m_serializedOriginCachedKeywords.Clear();
            }
        }

        public string GetKeywordsDebugDisplay()
        {
            // Produces a bracketed, yellow-tagged, space-separated list of keyword debug names.
            string result = "[";
            result += TextTagging.CreateColorTag("FFFF00");

            foreach(var keyword in GetKeywords())
                result += keyword.DebugName + " ";

            result += "</color>";

            result += "]";

            return result;
        }

        public bool HasAdditionalStatusEffectKeyword(KeywordGameData keyword)
        {
            return (Origin != null && Origin.HasAdditionalStatusEffectKeyword(keyword));
        }
        
        public IEnumerable<KeywordGameData> GetAdditionalStatusEffectKeywords()
        {
            if (Origin != null)
                return Origin.GetAdditionalStatusEffectKeywords();
            else
                return KeywordGameData.EmptyList;
        }
        
        /// <summary>
        /// Counts one trigger if under the cap, or always when the cap is ignored, after a random
        /// chance check. Value before the change is captured so only the difference is applied. For
        /// TriggeredChild, children are added on the first trigger only, unless there is no off
        /// event, in which case every trigger adds them.
        /// </summary>
        public void OnTrigger()
        {
            if (TriggerCount < GameData.TriggerAdjustment.MaxTriggerCount || GameData.TriggerAdjustment.IgnoreMaxTriggerCount)
            {
                // Check the ChanceToTrigger and return if we failed the check.
                if (!OEIRandom.Chance(GameData.TriggerAdjustment.ChanceToTrigger))
                {
                    return;
                }

                float oldTriggerValue = CalculateTriggerValue();

                switch (GameData.UseStatusEffectValueAs)
                {
                    case StatusEffectChildUsageType.TriggeredChild:
                        {
                            if (TriggerCount == 0 || GameData.TriggerAdjustment.TriggerOffEvent == StatusEffectEventType.None)
                            {
                                ApplyChildEffectsTo(Target.StatusEffectManager);
                            }
                            break;
                        }
                }

                // The count rises before the difference and duration are computed, so both see the
                // new count.
                TriggerCount += 1;

                // Fire the trigger on event
                FireVisualEffect(StatusEffectVisualEffectEvent.OnTriggerOn);
                StatusEffectAudioManager.Instance.PlayTriggerOn(this);

                ApplyTriggerDifference(oldTriggerValue);

                RecalculateDuration();
            }

            // Remove if we have the flag set and we're at max trigger count. We still need to check this so the max trigger count
            // doesn't forever add new effects back in.
            if (TriggerCount >= GameData.TriggerAdjustment.MaxTriggerCount && 
                GameData.TriggerAdjustment.RemoveEffectAtMax &&
                !GameData.TriggerAdjustment.IgnoreMaxTriggerCount)
            {
                this.Remove();
            }
        }

        /// <summary>
        /// Undoes one trigger; at zero it does nothing. Children of a TriggeredChild effect are
        /// removed when the last trigger goes, matching their addition on the first one.
        /// </summary>
        public void OffTrigger()
        {
            if (TriggerCount > 0)
            {
                float oldTriggerValue = CalculateTriggerValue();

                if (GameData.UseStatusEffectValueAs == StatusEffectChildUsageType.TriggeredChild && TriggerCount == 1)
                {
                    // clear out child effects
                    ClearChildEffects();
                }

                TriggerCount -= 1;

                // Fire the trigger off event
                FireVisualEffect(StatusEffectVisualEffectEvent.OnTriggerOff);
                StatusEffectAudioManager.Instance.PlayTriggerOff(this);

                ApplyTriggerDifference(oldTriggerValue);

                RecalculateDuration();
            }
        }

        /// <summary>
        /// Chooses a base total, then adds trigger and bonus time when finite, and repeats for
        /// children and stacked copies. Example: a calculated duration of 10, TriggerCount 2,
        /// DurationAdjustment -2 and BonusDuration 1 give 10 - 4 + 1 = 7.
        /// </summary>
        private void RecalculateDuration()
        {
            if (OverriddenDuration)
            {
                // An override replaces only the base; trigger and bonus adjustments are still
                // added below.
                m_totalDuration = OverrideTotalDuration;
            }
            else if (DurationType == StatusEffectDurationType.UseDurationTime)
            {
                // Infinite duration changes to duraton if we have a parent otherwise it's truly infinite.
                m_totalDuration = (float)GameData.CalculateDuration(Origin, Target, DurationScale, Empowered);
            }
            else if (DurationType == StatusEffectDurationType.Infinite)
            {
                // The logic is: If we actually have a duration defined, then set the Instance
                // to use it instead of "Infinite", otherwise it's truly infinite (we could check by using
                // CalculateDuration == Infinity, but a check for null is faster.
                if (ParentEffect != null && ParentEffect.DurationType != StatusEffectDurationType.Infinite)
                {
                    // A finite parent supplies its whole total, not the time it has left.
                    m_totalDuration = ParentEffect.TotalDuration;
                }
                else
                {
                    m_totalDuration = float.PositiveInfinity;
                }
            }
            else
            {
                m_totalDuration = float.PositiveInfinity;
            }

            // No point in calculating a bunch of floats if we're infinity, so only add the total duration
            // to ourselves if we have a total duration.
            if (float.IsInfinity(m_totalDuration) == false)
            {
                // Infinity plus a number stays infinite, so this step is skipped for infinite
                // totals.
                m_totalDuration += TriggerCount * GameData.TriggerAdjustment.DurationAdjustment;
                m_totalDuration += BonusDuration;
            }



            // Update children as well.
            for (int i = 0; i < ChildEffects.Count; ++i)
            {
                ChildEffects[i].RecalculateDuration();
            }

            for(int i = 0; i < StackedEffects.Count; ++i)
            {
                StackedEffects[i].RecalculateDuration();
            }

        }

        /// <summary>
        /// Turns the current total into a duration override: a total of 8 times 1.5 becomes an
        /// override of 12. A multiplier of exactly 1 changes nothing; stacked copies are scaled one
        /// by one.
        /// </summary>
        public void MultiplyTotalDuration(float mult)
        {
            if(mult != 1.0f)
            {
                OverrideTotalDuration = TotalDuration * mult;

                // Update stacked children as well.
                for (int i = m_stackedEffects.Count - 1; i >= 0; i--)
                {
                    m_stackedEffects[i].MultiplyTotalDuration(mult);
                }
            }
        }

        /// <summary>
        /// Adds seconds that persist through later recalculations; a zero amount is ignored, and
        /// infinite durations are left unchanged.
        /// </summary>
        public void AddBonusDuration(float seconds)
        {
            if (seconds != 0.0f)
            {
                BonusDuration += seconds;
                RecalculateDuration();

                // Update stacked children as well.
                for (int i = m_stackedEffects.Count - 1; i >= 0; i--)
                {
                    m_stackedEffects[i].AddBonusDuration(seconds);
                }
            }
        }

        /// <summary>
        /// Marks the effect applied before the ratio check, so a ratio of zero or less records the
        /// applied state without firing anything, which is how UpdateSuspendState resumes. A
        /// positive ratio fires OnApply, swaps materials, tells the originating ability, sends the
        /// scaled value to FireApply and plays visuals and sound.
        /// </summary>
        private void ApplyEffect(float ratio = 1.0f)
        {
            IsApplied = true;

            if (ratio <= 0.0f)
                return;

            //--- Internal effect.
            NotifyEvent(StatusEffectEventType.OnApply);

            // The visual part.
            if (!DataObject.IsNullOrEmpty(GameData.MaterialReplacement))
            {
                GameData.MaterialReplacement.Replace(Target.GetStatusEffectTargetGameObject());
            }

            var originAbility = IStatusEffectOriginUtility.GetOriginOfType<GenericAbility>(Origin);
            if (originAbility != null)
            {
                originAbility.HandleOnMyEffectApplied(this);
            }

            // Example: a value of 20 with a ratio of 0.25 sends 5.
            StatusEffectApplyClear.FireApply(this, (float)(CalculateValue() * ratio));
            FireVisualEffect(StatusEffectVisualEffectEvent.OnApply);
            StatusEffectAudioManager.Instance.PlayProc(this);

            // For each keyword, only the first matching chatter entry plays; the break leaves the
            // inner loop only.
            for(int key = 0; key < GameData.Keywords.Count; ++key)
                for (int j = 0; j < StatusEffectManagerGameData.Instance.KeywordToChatter.Length; ++j)
                    if (GameData.Keywords[key] == StatusEffectManagerGameData.Instance.KeywordToChatter[j].Keyword)
                    {
                        ChatterManager.Instance.StartSoundSetChatter(StatusEffectManagerGameData.Instance.KeywordToChatter[j].Chatter,
                                                                 Target.GetStatusEffectTargetGameObject(),
                                                                 false);
                        break;
                    }
        }
        
        /// <summary>
        /// Sends only the change caused by a trigger: with an additive ValueAdjustment of 5, going
        /// from one trigger to two changes 5 to 10 and sends 5; with a multiplicative 1.2, it
        /// changes 1.2 to 1.44 and sends 0.24.
        /// </summary>
        private void ApplyTriggerDifference(float oldTriggerValue)
        {
            float deltaValue = CalculateTriggerValue() - oldTriggerValue;

            if (StatusEffectApplyClear.ShouldReApplyOnTriggers(GameData.StatusEffectType))
            {
                StatusEffectApplyClear.FireApply(this, deltaValue);
            }
        }

        /// <summary>
        /// Mirror of ApplyEffect: fires OnClear, restores materials, tells the ability, and sends
        /// the current full value to FireClear so the applied amount is taken back.
        /// </summary>
        private void ClearEffect()
        {
            if (!IsApplied)
                return;

            IsApplied = false;

            //--- Internal effect.
            NotifyEvent(StatusEffectEventType.OnClear);

            // The visual part.
            if (!DataObject.IsNullOrEmpty(GameData.MaterialReplacement))
            {
                GameData.MaterialReplacement.Restore(Target.GetStatusEffectTargetGameObject());
            }

            var originAbility = IStatusEffectOriginUtility.GetOriginOfType<GenericAbility>(Origin);
            if (originAbility != null)
            {
                originAbility.HandleOnMyEffectRemoved(this);
            }
            
            StatusEffectApplyClear.FireClear(this, (float)CalculateValue());
        }

        private void ApplyTick()
        {            
            // The interval event fires for every tick, even for stacked copies that do not apply
            // their effect.
            NotifyEvent(StatusEffectEventType.OnInterval);

            // Never apply the effect if we're stacked - the parent handles stacked effects application.
            if (StackedParent == null || GameData.StackedChildrenApplyEffects == true)
            {
                if (GameData.ApplicationType == StatusEffectApplyType.ApplyOnTick)
                {
                    ApplyEffect();
                }
                else if (GameData.ApplicationType == StatusEffectApplyType.ApplyOverTime)
                {
                    if (TotalDuration > 0.0f)
                    {
                        // Apply over time = Reduce each tick based on ratio of time of this tick to overall duration.
                        float tickRatio = GameData.IntervalRate.Interval / TotalDuration;
                        ApplyEffect(tickRatio);
                    }
                    else
                    {
                        Debug.LogError("Status effect '" + GameData.DebugName + "' with ApplicationType 'ApplyOverTime' must have a duration.");
                    }
                }
            }

            // Counted even when nothing was applied, which is what moves OnUpdate past its
            // immediate first tick.
            IntervalTicks += 1;
        }

        /// <summary>
        /// Applies the part of the effect that falls between the last tick and expiry, or the whole
        /// effect for ApplyAtEnd.
        /// </summary>
        private void ApplyFinalTick()
        {
            // Never apply the effect if we're stacked - the parent handles stacked effects application.
            if (StackedParent != null && GameData.StackedChildrenApplyEffects == false)
            {
                return;
            }

            if (GameData.ApplicationType == StatusEffectApplyType.ApplyOnTick)
            {
                // Remove the effect by the percentage left over. 
                // Because this does integer division we may end up with negative times.
                // So make sure we clamp to zero or higher.
                if (GameData.IntervalRate.Interval > 0)
                {
                    // Example: 1.5 seconds accrued toward a 3 second interval applies half a tick.
                    float tickRatio = IntervalTimer / GameData.IntervalRate.Interval;
                    ApplyEffect(tickRatio);
                }
            }
            else if (GameData.ApplicationType == StatusEffectApplyType.ApplyOverTime)
            {
                // Apply over time = final ratio is based on %'s of Tick Interval.
                if (GameData.IntervalRate.Interval > 0)
                {
                    // Example: a total of 10 with an interval of 3 leaves 1 second, so 1/10 of the
                    // value is applied.
                    float tickRatio = (TotalDuration % GameData.IntervalRate.Interval) / TotalDuration;
                    ApplyEffect(tickRatio);
                }
            }
            else if (GameData.ApplicationType == StatusEffectApplyType.ApplyAtEnd)
            {
                ApplyEffect();
            }
        }

        private void RemoveBecauseDurationExpired()
        {
            // Expiry removes the effect unless it has an on-trigger event and resets on timeout;
            // then only one trigger is undone and the instance stays on the target.
            if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.None || !GameData.TriggerAdjustment.ResetTriggerOnEffectTimeout)
            {
                this.Remove();
            }
            else
            {
                this.OffTrigger();
            }
        }

        /// <summary>
        /// A stacked copy goes through its parent's RemoveStackedEffect, which clears StackedParent
        /// and calls Remove again, so the second call reaches the manager.
        /// </summary>
        public void Remove()
        {
            if (Target == null)
            {
                Debug.LogError("Tried to remove status effect '" + GameData.DebugName + "' from a null Target.");
            }
            else if (StackedParent != null)
            {
                StackedParent.RemoveStackedEffect(this);
            }
            else
            {
                Target.StatusEffectManager.ClearStatusEffect(this);
            }
        }

        /// <summary>
        /// Climbs to the top of the stack and has the manager clear it with the extra arguments
        /// shown.
        /// </summary>
        public void RemoveWithAllStacks()
        {
            if (Target == null)
            {
                Debug.LogError("Tried to remove status effect '" + GameData.DebugName + "' from a null Target.");
            }
            else if (StackedParent != null)
            {
                StackedParent.RemoveWithAllStacks();
            }
            else
            {
                Target.StatusEffectManager.ClearStatusEffect(this, false, true);
            }
        }

        /// <summary>
        /// Merges another instance into this stack and adopts that instance's own stacked copies,
        /// so the stack stays one level deep. A MaxStackQuantity of 0 means no cap: with a cap of 3
        /// and StackCount already 3, the merge is refused.
        /// </summary>
        public bool StackEffect(StatusEffectInstance instance)
        {
            if (GameData.MaxStackQuantity != 0 && StackCount >= GameData.MaxStackQuantity)
            {
                return false;
            }

            // Move the status effect to the stacked list
            m_stackedEffects.Add(instance);

            instance.StackedParent = this;

            // Stacked children effects of the new instance become children of this instance
            for (int i = 0; i < instance.m_stackedEffects.Count; i++)
            {
                StatusEffectInstance stackedChild = instance.m_stackedEffects[i];

                // In the case of this check, the new instance was our stacked parent (circular)
                // So the stacked effect [stackedChild] is our new parent
                if (stackedChild == this)
                {
                    // If the incoming instance used to stack this one, this becomes the top of the
                    // stack and is not added to its own list.
                    StackedParent = null;
                }
                else
                {
                    m_stackedEffects.Add(stackedChild);
                }
            }

            // Remove this object's records
            instance.ClearStackedEffects();

            return true;
        }

        public void RemoveStackedEffect(StatusEffectInstance instance)
        {
            // Does nothing if the instance is not in this stack; StackedParent is cleared before
            // Remove so the removal goes to the manager instead of back here.
            if (m_stackedEffects.Remove(instance))
            {
                instance.StackedParent = null;
                instance.Remove();
            }
        }

        public void ClearStackedEffects()
        {
            m_stackedEffects.Clear();
        }

        /// <summary>
        /// With no override, a new attack from the game data is resolved at once with this as its
        /// origin. With an override, the origin owner's AI controller supplies the primary,
        /// secondary or both attacks; nothing happens if it has no controller.
        /// </summary>
        public void PerformAttack(GameObject target)
        {
            if (GameData.AttackOverrideValue == OverrideAttackValue.None)
            {
                var attack = AttackManager.AllocateAttack(GameData.AttackValue, Origin.GetStatusEffectOriginGameObjectOwner());
                if (attack != null)
                {
                    attack.Origin = this;
                    attack.Empowered = Empowered;
                    attack.CannotForceRangeMiss = true;
                    attack.ResolveImmediately(target);
                }

                return;
            }

            AIController controller = ComponentUtils.GetComponent<AIController>(Origin.GetStatusEffectOriginGameObjectOwner());
            if (controller == null)
            {
                return;
            }

            // Primary attack
            if (GameData.AttackOverrideValue == OverrideAttackValue.Primary || GameData.AttackOverrideValue == OverrideAttackValue.FullAttack)
            {
                var primaryAttack = controller.GetPrimaryAttack();
                if (primaryAttack != null)
                {
                    primaryAttack.Empowered = Empowered;
                    // NOTE: @hack for Giantsword
                    primaryAttack.TriggeringAbility = IStatusEffectOriginUtility.GetOriginOfType<GenericAbility>(Origin); ;
                    primaryAttack.CannotForceRangeMiss = true;
                    primaryAttack.ResolveImmediately(target);
                    // The range-miss flag is put back after resolving because these attacks belong
                    // to the controller and are used again.
                    primaryAttack.CannotForceRangeMiss = false;
                }
            }

            // Secondary attack
            if (GameData.AttackOverrideValue == OverrideAttackValue.Secondary || GameData.AttackOverrideValue == OverrideAttackValue.FullAttack)
            {
                var secondaryAttack = controller.GetSecondaryAttack();
                if (secondaryAttack != null)
                {
                    secondaryAttack.Empowered = Empowered;
                    // NOTE: @hack for Giantsword
                    secondaryAttack.TriggeringAbility = IStatusEffectOriginUtility.GetOriginOfType<GenericAbility>(Origin); ;
                    secondaryAttack.CannotForceRangeMiss = true;
                    secondaryAttack.ResolveImmediately(target);
                    secondaryAttack.CannotForceRangeMiss = false;
                }
            }
        }

        /// <summary>
        /// Returns 0 when the origin owner has no CharacterStats.
        /// </summary>
        public int GetCasterRelatedPowerLevel()
        {
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(Origin.GetStatusEffectOriginGameObjectOwner());

            if (stats == null)
            {
                return 0;
            }

            return stats.GetRelatedPowerLevel(IStatusEffectOriginUtility.GetOriginOfType<GenericAbility>(Origin));
        }

        public float CalculateExtraValue(StatBreakdown breakdown = null)
        {
            // Returns the game data ExtraValue unchanged.
            return GameData.ExtraValue;
        }
        
        public AdjustedValue CalculateValue(StatBreakdown breakdown = null)
        {
            return CalculateValue(null, null, this.Empowered, breakdown);
        }

        /// <summary>
        /// Null origin or target falls back to this instance's own. The base value is the override
        /// or the game data value; triggers are then added for Add operators and multiplied
        /// otherwise, and each stacked copy is folded in by the type's operator. Example with Add:
        /// base 10, two triggers of 3 and two stacked copies worth 10 each gives 10 + 6 + 20 = 36.
        /// </summary>
        public AdjustedValue CalculateValue(IStatusEffectOrigin origin, IStatusEffectTarget target, bool empowered, StatBreakdown breakdown = null)
        {
            if (origin == null)
            {
                origin = this.Origin;
            }

            if (target == null)
            {
                target = this.Target;
            }

            AdjustedValue newValue;

            if ((OverriddenParameters & StatusEffectDataType.UsesValue) != 0x0)
            {
                newValue = (AdjustedValue)m_overrideValue;
            }
            else
            {
                newValue = GameData.CalculateValue(origin, target, empowered, breakdown);
            }

            // Check for triggered adjustment.
            if (TriggerCount > 0 && GameData.TriggerAdjustment.ValueAdjustment != 0.0f)
            {
                // Any operator type other than Add takes the multiply branch here, including
                // MultiplySquareRoot.
                if (StatusEffectManager.GetTypeData(this.GameData.StatusEffectType).OperatorType == StatusEffectStatModOperatorType.Add)
                {
                    // Add.
                    newValue.Add(CalculateTriggerValue());
                }
                else
                {
                    // Multiply.
                    newValue.Multiply(CalculateTriggerValue());
                }
            }

            // Calculate Stacked Effects
            StatusEffectStatModOperatorType statMod = StatusEffectManager.GetTypeData(StatusEffectType).OperatorType;
            for (int stack = 0; stack < m_stackedEffects.Count; stack++)
            {
                AdjustedValue stackedEffectValue = m_stackedEffects[stack].CalculateValue(origin, target, empowered, breakdown);

                if (statMod == StatusEffectStatModOperatorType.Add)
                {
                    newValue.Add((float)stackedEffectValue);
                }
                else if (statMod == StatusEffectStatModOperatorType.Multiply)
                {
                    newValue.Multiply((float)stackedEffectValue);
                }
                else if (statMod == StatusEffectStatModOperatorType.MultiplySquareRoot)
                {
                    // Square-root stacking: a stacked value of 4 multiplies the total by 2.
                    newValue.Multiply(Mathf.Sqrt((float)stackedEffectValue));
                }
            }

            return newValue;
        }

        /// <summary>
        /// Multiply types compound per trigger, others scale linearly: ValueAdjustment 1.1 with 3
        /// triggers gives 1.331 for Multiply and 3.3 otherwise.
        /// </summary>
        private float CalculateTriggerValue()
        {
            if (StatusEffectManager.GetTypeData(this.GameData.StatusEffectType).OperatorType == StatusEffectStatModOperatorType.Multiply)
            {
                return (float)System.Math.Pow(GameData.TriggerAdjustment.ValueAdjustment, TriggerCount);
            }
            
            return GameData.TriggerAdjustment.ValueAdjustment * TriggerCount;
        }

        /// <summary>
        /// A non-zero override from game data wins, then the penetration of an attack in the origin
        /// chain, then the global default.
        /// </summary>
        public float CalculatePenetration(StatBreakdown breakdown = null)
        {
            if (this.GameData.OverridePenetration != 0.0f)
            {
                return this.GameData.OverridePenetration;
            }

            var origin = IStatusEffectOriginUtility.GetOriginOfType<AttackBase>(Origin);
            if (origin != null)
            {
                return (float)origin.GetPenetrationRating(breakdown: breakdown);
            }

            return GlobalGameSettingsGameData.Instance.StatusEffectDefaultPenetration;
        }

        public bool IsAfflictionOfType(AfflictionTypeGameData afflictionType)
        {
            return (this.AfflictionComponent != null)
                && this.AfflictionComponent.AfflictionType == afflictionType;
        }

        /// <summary>
        /// Decided from the base value only, so trigger and stack changes do not affect whether
        /// slow multipliers apply in OnUpdate.
        /// </summary>
        public bool IsNegativeMovementEffect
        {
            get
            {
                if (this.GameData.StatusEffectType == StatusEffectType.MovementRate ||
                    this.GameData.StatusEffectType == StatusEffectType.MovementRateMult)
                {
                    if (this.GetBaseValue() < 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// After the game data and suspension checks, walks the origin chain: an attack or a
        /// passive status effect shows it, an ability shows it unless hidden, and an item stops the
        /// walk so the effect is hidden only when it targets its own owner. A chain with none of
        /// these shows it.
        /// </summary>
        public bool GetShowInUI(StatusEffectFormatMode mode, bool advancedMode)
        {
            if (!GameData.GetShowInUI(mode, advancedMode))
                return false;
            else if (IsSuspended && !advancedMode)
                return false;

            // search up the hierarchy for one of these origins
            bool shouldCheckSelfEffect = false;
            for (IStatusEffectOrigin origin = Origin; origin != null; origin = origin.GetOrigin())
            {
                var statusEffect = origin as StatusEffectInstance;
                // if the origin is an attack or a passive status, it's an origin we should display to the player
                if (origin is AttackBase || (statusEffect != null && statusEffect.GameData.UseStatusEffectValueAs == StatusEffectChildUsageType.None))
                {
                    // only it's hidden setting should be considered
                    return true;
                }
                // if the Origin is an ability, we need to check some particular conditions
                var ability = origin as GenericAbility;
                if (ability != null)
                {
                    // only connected Origins, like pools, need to be manually prevented from showing
                    return !ability.GenericAbilityData.HideFromUI;
                }
                // if an origin is equippable, then we should only display it if it applies to ourselves
                if (origin is Equippable || origin is ItemMod)
                {
                    shouldCheckSelfEffect = true;
                    break;
                }
            }
            bool isSelfEffect = Origin != null && Target.GetStatusEffectTargetGameObject() == Origin.GetStatusEffectOriginGameObjectOwner();
            // we've checked everything, so make sure we should display us
            return !shouldCheckSelfEffect || !isSelfEffect;
        }

        /// <summary>
        /// Priority: concentration icon, then affliction icon, then the cached origin icon, then
        /// any icon in the origin chain, then the missing icon.
        /// </summary>
        public SpriteKey GetSpriteIcon()
        {
            // If this status effect has the special Concentration effect, use the Concentration icon.
            if (this.GameData.StatusEffectType == StatusEffectType.Concentration)
            {
                return new SpriteKey(UIAtlasManager.Instance.AbilityIcons, "ICO_status_concentration");
            }
            // If this status effect is an Affliction, use the affliction's icon.
            else if (AfflictionComponent != null && AfflictionComponent != AfflictionComponent.Empty && !string.IsNullOrEmpty(AfflictionComponent.Icon))
            {
                return AfflictionComponent.GetSpriteIcon();
            }
            // Fall back to the icon of the first origin with a valid icon in the chain.
            else if (CachedIconOrigin != null)
            {
                return CachedIconOrigin.GetSpriteIcon();
            }
            else
            {
                IIcon origin = IStatusEffectOriginUtility.GetOriginOfType<IIcon>(Origin);
                if (origin != null)
                {
                    return origin.GetSpriteIcon();
                }
            }

            return new SpriteKey(UIAtlasManager.Instance.AbilityIcons, "missing_icon");
        }

        /// <summary>
        /// Priority: affliction name, then the origin's effect-origin name, then the cached origin
        /// name, then any name in the chain, then an error marker.
        /// </summary>
        public string GetName(Gender gender)
        {
            // Show the Affliction name if this status effect is an affliction.
            if (AfflictionComponent != null && AfflictionComponent != AfflictionComponent.Empty && AfflictionComponent.DisplayName >= 0)
            {
                return AfflictionComponent.GetDisplayName();
            }

            // Overrides player faceted names
            if (CachedDisplayNameOrigin is IStatusEffectOriginDisplayName)
            {
                return ((IStatusEffectOriginDisplayName)CachedDisplayNameOrigin).GetNameAsEffectOrigin();
            }
            // Fall back to the first name in the origin chain
            else if (CachedDisplayNameOrigin != null)
            {
                return CachedDisplayNameOrigin.GetName(gender);
            }
            else
            {
                IDisplayName origin = IStatusEffectOriginUtility.GetOriginOfType<IDisplayName>(Origin);
                if (origin != null)
                {
                    return origin.GetName(gender);
                }                
            }
            
            return "*StatusEffectNameError*";
        }

        /// <summary>
        /// Same sources as GetSpriteIcon in a different order: origins first, concentration and
        /// affliction only after no origin icon is found.
        /// </summary>
        public SpriteKey GetBundleSpriteIcon()
        {
            // First try to get the icon of the first origin with a valid icon in the chain.
            if (CachedIconOrigin != null)
            {
                return CachedIconOrigin.GetSpriteIcon();
            }

            // Fall back to the first spritekey in the chain
            IIcon origin = IStatusEffectOriginUtility.GetOriginOfType<IIcon>(Origin);
            if (origin != null)
            {
                return origin.GetSpriteIcon();
            }
            else if (GameData.StatusEffectType == StatusEffectType.Concentration)
            {
                return new SpriteKey(UIAtlasManager.Instance.AbilityIcons, "ICO_status_concentration");
            }
            // Get the icon of the affliction if this status effect is an affliction.
            if (AfflictionComponent != null && AfflictionComponent != AfflictionComponent.Empty && !string.IsNullOrEmpty(AfflictionComponent.Icon))
            {
                return AfflictionComponent.GetSpriteIcon();
            }
           
            return new SpriteKey(UIAtlasManager.Instance.AbilityIcons, "missing_icon");
        }

        /// <summary>
        /// Like GetName, but the affliction name is used only after no origin name is found.
        /// </summary>
        public string GetBundleName(Gender gender)
        {
            // First try to get the name of the first origin with a valid name in the chain.
            // Overrides player faceted names
            if (CachedDisplayNameOrigin is IStatusEffectOriginDisplayName)
            {
                return ((IStatusEffectOriginDisplayName)CachedDisplayNameOrigin).GetNameAsEffectOrigin();
            }
            // Fall back to the first name in the origin chain
            else if (CachedDisplayNameOrigin != null)
            {
                return CachedDisplayNameOrigin.GetName(gender);
            }
            else
            {
                IDisplayName origin = IStatusEffectOriginUtility.GetOriginOfType<IDisplayName>(Origin);
                if (origin != null)
                {
                    return origin.GetName(gender);
                }
            }

            // Show the Affliction name if this status effect is an Affliction.
            if (AfflictionComponent != null && AfflictionComponent != AfflictionComponent.Empty && AfflictionComponent.DisplayName >= 0)
            {
                return AfflictionComponent.GetDisplayName();
            }

            return "*StatusEffectNameError*";
        }

        public string GetDisplayString(StatusEffectFormatProvider formatProvider)
        {
            if (AfflictionComponent != null)
            {
                // Afflictions become link text keyed by this instance's unique ID, showing the
                // affliction name.
                return TextTagging.CreateLinkText(TextTagging.LinkProtocol.OnyxObject, this.GetUniqueID().ToString(), AfflictionComponent.GetDisplayName());
            }
            else
            {
                return StatusEffectTextUtility.GetDisplayString(formatProvider, this);
            }
        }
        
        public string GetTooltipContent(GameObject owner, bool advancedMode)
        {
            // Own line is added only when the effect has a type, then one line per child; the
            // final Trim removes the trailing newline.
            string toolTip = string.Empty;
            StatusEffectFormatProvider formatProvider = new StatusEffectFormatProvider(Origin);

            if (StatusEffectType != StatusEffectType.None)
            {
                toolTip += StatusEffectTextUtility.GetDisplayString(formatProvider, this) + "\n";
            }

            for (int i = 0; i < ChildEffects.Count; ++i)
            {
                toolTip += ChildEffects[i].GetDisplayString(formatProvider) + "\n";
            }

            return toolTip.Trim();
        }

        public override string ToString()
        {
            return (this.GameData != null) ? this.GameData.ToString() : "null";
        }

        #endregion // IStatusEffect


        /// ----------------- Events -------------------------------------
        #region Event Handlers

        protected void NotifyEvent(StatusEffectEventType eventType, DamageInfo damageInfo = null)
        {
            // Update stacked children as well.
            for (int i = m_stackedEffects.Count - 1; i >= 0; i--)
            {
                // Stacked copies get each event first, from last to first, so each counts its own
                // triggers before this instance.
                m_stackedEffects[i].NotifyEvent(eventType, damageInfo);
            }

            // The filter gates only trigger counting; listeners below are told about every event.
            if (CheckTriggerParams(damageInfo))
            {
                if (GameData.TriggerAdjustment.TriggerOnEvent == eventType)
                {
                    OnTrigger();
                }

                if (GameData.TriggerAdjustment.TriggerOffEvent == eventType)
                {
                    OffTrigger();
                }
            }

            StatusEffectEvents.FireEvent(this, eventType, damageInfo);

        }

        /// <summary>
        /// Lets origin-chain walks step from this effect to its own origin.
        /// </summary>
        public IStatusEffectOrigin GetOrigin()
        {
            return Origin;
        }

        public GameObject GetStatusEffectOriginGameObjectOwner()
        {
            return (Origin == null) ? null : Origin.GetStatusEffectOriginGameObjectOwner();
        }

        public float GetStatusEffectDurationOverride()
        {
            return (Origin == null) ? 0.0f : Origin.GetStatusEffectDurationOverride();
        }

        public void OnEffectClear(StatusEffectInstance statusEffect)
        {
            if (Origin != null)
            {
                Origin.OnEffectClear(statusEffect);
            }
        }

        #region Visual Effects

        // Visual Effects
        public void FireVisualEffect(StatusEffectVisualEffectEvent effectEvent)
        {
            // Fires every visual entry whose event matches, all on the target's object.
            for (int index = 0; index < GameData.VisualEffects.Length; index++)
            {
                StatusEffectVisualEffect effectData = GameData.VisualEffects[index];
                if (effectData.Event == effectEvent)
                {
                    FireVisualEffect(effectData, Target.GetStatusEffectTargetGameObject());
                }
            }
        }

        // Visual Effects
        private void FireVisualEffect(StatusEffectVisualEffect effectData, GameObject primaryMapObj)
        {
            GenericAbility source = IStatusEffectOriginUtility.GetOriginOfType<GenericAbility>(Origin);

            if (effectData.Loop == true)
            {
                // Looping effects are kept so ClearVisualEffects can end them; one-shot effects
                // are not tracked.
                GameObject effect = GameUtilities.FireLoopingEffect(
                    effectData.VisualEffect, effectData.AttachPoint, effectData.AttachMode,
                    source, primaryMapObj.transform.position, 1.0f, primaryMapObj.transform.rotation,
                    primaryMapObj, null, effectData.MeshType);
                // Store this looping effect in order to clear it out when we're either cleared or removed.
                m_appliedFX.Add(effect);
            }
            else
            {
                // Fire off the effect.
                GameUtilities.FireVisualEffect(
                    effectData.VisualEffect, effectData.AttachPoint, effectData.AttachMode, 
                    source, primaryMapObj.transform.position, 1.0f, primaryMapObj.transform.rotation, 
                    primaryMapObj, null, effectData.MeshType);
            }
        }

        // Visual Effects
        public void RestartVisualEffects()
        {
            // Looping visuals are ended before start and apply visuals fire again, so a merge does
            // not leave duplicate loops.
            ClearVisualEffects();
            FireVisualEffect(StatusEffectVisualEffectEvent.OnApply);
            FireVisualEffect(StatusEffectVisualEffectEvent.OnStart);
        }

        // Visual Effects
        public void ClearVisualEffects()
        {
            // Stop the in progress effects.
            for (int index = 0; index < m_appliedFX.Count; index++)
            {
                // Entries can be null if an effect object has already gone.
                if (m_appliedFX[index] != null)
                    GameUtilities.EndVisualEffect(m_appliedFX[index], 0.0f);
            }
            m_appliedFX.Clear();
        }

        #endregion

        /// <summary>
        /// For state-based trigger events, checks whether the state already holds when the effect
        /// starts and triggers if so. For OnEngagedByOther it triggers once per current engager:
        /// two engagers give two OnTrigger calls, each still subject to chance and cap.
        /// </summary>
        private void CheckEnableWhileTriggers()
        {
            if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnMovementStart)
            {
                Mover mover = Target.GetStatusEffectTargetGameObject().GetComponent<Mover>();
                if (mover != null && mover.IsMoving)
                    OnTrigger();
            }
            else if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnMovementEnd)
            {
                // only give trigger if you are not a move mover
                Mover mover = Target.GetStatusEffectTargetGameObject().GetComponent<Mover>();
                if (mover == null || !mover.IsMoving)
                    OnTrigger();
            }
            else if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnHealthPercentBelow)
            {
                Health health = Target.GetStatusEffectTargetGameObject().GetComponent<Health>();
                if (health != null && health.CurrentHealthRatio < GameData.TriggerAdjustment.ParamValue)
                    OnTrigger();
            }
            else if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnHealthPercentAbove)
            {
                Health health = Target.GetStatusEffectTargetGameObject().GetComponent<Health>();
                if (health != null && health.CurrentHealthRatio > GameData.TriggerAdjustment.ParamValue)
                    OnTrigger();
            }
            else if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.StartsAttackingSameTargetAsAlly)
            {
                AIController aiCon = Target.GetStatusEffectTargetGameObject().GetComponent<AIController>();
                if (aiCon != null && aiCon.IsAttackingSameTargetAsAlly)
                    OnTrigger();
            }
            else if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnEngagedByOther)
            {
                // Receive trigger if we are already engaged at the time of applying this effect
                AIController aiCon = Target.GetStatusEffectTargetGameObject().GetComponent<AIController>();
                if (aiCon != null)
                {
                    for (int i = 0; i < aiCon.EngagedBy.Count; i++)
                    {
                        OnTrigger();
                    }
                }
            }
        }

        /// <summary>
        /// When the attack filter is on, events without damage info never pass.
        /// </summary>
        private bool CheckTriggerParams(DamageInfo damageInfo)
        {
            // Do we need to validate the attack filter?
            if (GameData.TriggerAdjustment.ValidateWithAttackFilter == true)
            {
                if (damageInfo == null || StatusEffectUtility.DoesStatusEffectAttackFilterMatch(this, damageInfo.Attack, damageInfo.AttackData) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The threshold is ParamValue times max health: 0.5 of 100 gives 50, so going from 60 to
        /// 40 fires OnHealthPercentBelow and 40 to 60 fires OnHealthPercentAbove; landing exactly
        /// on 50 counts as above.
        /// </summary>
        private void CheckFireHealthThresholdEvents(float oldHealth)
        {
            Health health = Target.GetStatusEffectTargetGameObject().GetComponent<Health>();
            if (health != null)
            {
                float newHealth = health.CurrentHealth;
                float targetHealth = GameData.TriggerAdjustment.ParamValue * health.MaxHealth;
                if (oldHealth < targetHealth && newHealth >= targetHealth)
                {
                    // Jumped above the health threshold.
                    NotifyEvent(StatusEffectEventType.OnHealthPercentAbove);
                }
                else if (oldHealth >= targetHealth && newHealth < targetHealth)
                {
                    // Jumped below the health threshold.
                    NotifyEvent(StatusEffectEventType.OnHealthPercentBelow);
                }
            }
        }

        public void NotifyOnAttacked(GameObject sender, CombatEventArgs args)
        {
            DamageInfo takenDamage = args.Damage;
            // Attack events without damage info are ignored.
            if (takenDamage != null)
            {
                NotifyEvent(StatusEffectEventType.OnAttacked, takenDamage);
            }
        }

        public void NotifyOnDamaged(GameObject sender, CombatEventArgs args)
        {
            DamageInfo takenDamage = args.Damage;
            // Null damage still notifies; misses and hits with no maximum damage do not. The
            // health threshold check needs damage info.
            if (takenDamage == null || (takenDamage.IsMiss == false && takenDamage.MaxDamage > 0))
            {
                NotifyEvent(StatusEffectEventType.OnDamaged, takenDamage);
            }
            if (takenDamage != null)
            {
                CheckFireHealthThresholdEvents(takenDamage.TargetOriginalHealth);
            }
        }

        public void NotifyOnAttackEnter(GameObject sender, CombatEventArgs args)
        {
            NotifyEvent(StatusEffectEventType.OnActivateAttack, args.Damage);
        }

        public void NotifyOnAttackLaunch(GameObject sender, CombatEventArgs args)
        {
            NotifyEvent(StatusEffectEventType.OnLaunchesAttack, args.Damage);
        }

        public void NotifyOnPreCalculateDamageDealt(GameObject sender, CombatEventArgs args)
        {
            NotifyEvent(StatusEffectEventType.OnBeforeAttackRollCalculated);
        }

        public void NotifyOnPostCalculateDamageTaken(GameObject sender, CombatEventArgs args)
        {
            // Shields, transfers and conversions change the calculated damage before it is taken.
            NotifyEvent(StatusEffectEventType.OnBeforeDamageCalculate, args.Damage);
            NotifyEvent(StatusEffectEventType.OnPostDamageCalculated, args.Damage);
            // A miss whose filter fails falls through to the graze, plain hit and critical checks;
            // plain and critical hits also fire the combined hit event.
            if (args.Damage.IsMiss == true && CheckTriggerParams(args.Damage) == true)
            {
                NotifyEvent(StatusEffectEventType.OnMissed, args.Damage);
            }
            else if (args.Damage.IsGraze == true)
            {
                NotifyEvent(StatusEffectEventType.OnGrazed, args.Damage);
            }
            else if (args.Damage.IsPlainHit == true)
            {
                NotifyEvent(StatusEffectEventType.OnPlainHit, args.Damage);
                NotifyEvent(StatusEffectEventType.OnHitOrCriticallyHit, args.Damage);
            }
            else if(args.Damage.IsCriticalHit == true)
            {
                NotifyEvent(StatusEffectEventType.OnCriticallyHit, args.Damage);
                NotifyEvent(StatusEffectEventType.OnHitOrCriticallyHit, args.Damage);
            }
        }

        public void NotifyOnPreCalculateDamageTaken(GameObject sender, CombatEventArgs args)
        {
            NotifyEvent(StatusEffectEventType.OnWillTakeDamage, args.Damage);
        }

        public void NotifyOnPostCalculateDamageDealt(GameObject sender, CombatEventArgs args)
        {
            NotifyEvent(StatusEffectEventType.OnPostAttackRollCalculated, args.Damage);

            // Only damage that is still positive after all adjustments counts as dealt.
            if (args.Damage.FinalAdjustedDamage > 0.0f)
            {
                NotifyEvent(StatusEffectEventType.OnDealsDamage, args.Damage);
            }
            
            // Hostile attacks only; primary or secondary hit and crit events are chosen by
            // matching the attack's data to the attacker's primary or secondary attack.
            if (args.Damage.Attack != null && args.Damage.AttackIsHostile)
            {
                CharacterStats attackerStats = ComponentUtils.GetComponent<CharacterStats>(args.Damage.Attacker);
                if (args.Damage.IsCriticalHit)
                {
                    NotifyEvent(StatusEffectEventType.OnScoringCriticalHit, args.Damage);
                    if (attackerStats && attackerStats.PrimaryAttack != null && attackerStats.PrimaryAttack.AttackData == args.Damage.Attack.AttackData)
                    {
                        NotifyEvent(StatusEffectEventType.OnPrimaryAttackCrit, args.Damage);
                    }
                    else if (attackerStats && attackerStats.SecondaryAttack != null && attackerStats.SecondaryAttack.AttackData == args.Damage.Attack.AttackData)
                    {
                        NotifyEvent(StatusEffectEventType.OnSecondaryAttackCrit, args.Damage);
                    }
                }

                if (args.Damage.IsCriticalHit || args.Damage.IsPlainHit)
                {
                    NotifyEvent(StatusEffectEventType.OnScoringHitOrCriticalHit, args.Damage);
  
                    if (attackerStats && attackerStats.PrimaryAttack != null && attackerStats.PrimaryAttack.AttackData == args.Damage.Attack.AttackData)
                    {
                        NotifyEvent(StatusEffectEventType.OnPrimaryAttackHit, args.Damage);
                    }
                    else if (attackerStats && attackerStats.SecondaryAttack != null && attackerStats.SecondaryAttack.AttackData == args.Damage.Attack.AttackData)
                    {
                        NotifyEvent(StatusEffectEventType.OnSecondaryAttackHit, args.Damage);
                    }
                }

                if (!args.Damage.IsMiss)
                {
                    NotifyEvent(StatusEffectEventType.OnScoringGrazeHitOrCriticalHit, args.Damage);
                }
            }
        }

        public void NotifyOnHealed(GameObject sender, CombatEventArgs args)
        {
            // Healing reuses the health threshold check so crossing upward fires as well.
            CheckFireHealthThresholdEvents(args.Damage.TargetOriginalHealth);
        }

        public void NotifyOnMovementStarted(Mover sender)
        {
            NotifyEvent(StatusEffectEventType.OnMovementStart);
        }

        public void NotifyOnMovementStopped(Mover sender)
        {
            NotifyEvent(StatusEffectEventType.OnMovementEnd);
        }

        public void NotifyOnKill(object sender, CombatEventArgs e)
        {
            NotifyEvent(StatusEffectEventType.OnScoringKill, e.Damage);
        }

        public void NotifyOnRest(GameObject sender, RestEventArgs e)
        {
            // The rest event fires before any removal, so triggers can react to it; food rest
            // clearing needs a full restore.
            NotifyEvent(StatusEffectEventType.OnRest);

            if (GameData.ClearOnRest)
            {
                this.RemoveWithAllStacks();
            }
            else if (GameData.ClearOnFoodRest && e.IsFullRestore)
            {
                this.RemoveWithAllStacks();
            }
        }
        
        public void NotifyOnEngagedByOther(object sender, CombatEventArgs e)
        {
            NotifyEvent(StatusEffectEventType.OnEngagedByOther, e.Damage);
        }

        public void NotifyOnEngagementByOtherBroken(object sender, CombatEventArgs e)
        {
            NotifyEvent(StatusEffectEventType.OnEngagementByOtherBroken, e.Damage);
        }

        public void NotifyOnEngageOther(object sender, CombatEventArgs e)
        {
            NotifyEvent(StatusEffectEventType.OnEngageOther, e.Damage);
        }

        public void NotifyOnEngageOtherBroken(object sender, CombatEventArgs e)
        {
            NotifyEvent(StatusEffectEventType.OnEngageOtherBroken, e.Damage);
        }

        public void NotifyOnPreIncomingAttackRoll(CombatEventArgs e)
        {
            NotifyEvent(StatusEffectEventType.OnPreDetermineHit, e.Damage);
        }

        public void NotifyOnPostIncomingAttackRoll(object sender, CombatEventArgs e)
        {
            NotifyEvent(StatusEffectEventType.OnPostIncomingAttackRoll, e.Damage);
        }

        public void NotifyOnEquipmentChanged(GameObject sender, EquipmentChangedEventArgs e)
        {
            if (e.Slot == EquipmentSlot.PrimaryWeapon || e.Slot == EquipmentSlot.SecondaryWeapon)
            {
                NotifyEvent(StatusEffectEventType.OnWeaponChange);

                if (!e.IsSwappingSummonedWeapon)
                {
                    NotifyEvent(StatusEffectEventType.OnWeaponChangeToNonSummoned);
                }
            }
        }

        public void NotifyOnAttackingSameTargetAsAllyStateChange(GameObject sender, bool state)
        {
            if (state)
            {
                NotifyEvent(StatusEffectEventType.StartsAttackingSameTargetAsAlly);
            }
            else
            {
                NotifyEvent(StatusEffectEventType.StopsAttackingSameTargetAsAlly);
            }
        }

        public void NotifyOnDeathOrUnconscious(GameObject sender, CombatEventArgs args)
        {
            // NOTE: This should how ever only notify the status effect for the dying unit.
            DamageInfo takenDamage = args.Damage;
            // Checks the target's own health, so only effects on a unit that is down fire
            // OnUnconscious.
            Health targetHealth = Target.GetStatusEffectTargetGameObject().GetComponent<Health>();
            if (targetHealth != null && targetHealth.IsDeadOrUnconscious)
            {
                NotifyEvent(StatusEffectEventType.OnUnconscious, takenDamage);
            }

            // @hack More goo for weak status handling on death.
            if (GameData.ClearOnDeath)
            {
                this.RemoveWithAllStacks();
            }
        }

        public void NotifyOnTeamDeath(GameObject sender, TeamGameData team)
        {
            // Subscribed in OnAdd; fires OnAllyKO only when the fallen team is this target's team
            // and the target's AI is in combat.
            GameObject characterObj = Target.GetStatusEffectTargetGameObject();

            // Check that it's a member of the dead team
            Faction senderFaction = ComponentUtils.GetComponent<Faction>(characterObj);
            if(senderFaction != null && senderFaction.CurrentTeam == team)
            {
                if (senderFaction.AIController != null)
                {
                    if (senderFaction.AIController.IsInCombat)
                    {
                        NotifyEvent(StatusEffectEventType.OnAllyKO, null);
                    }
                }
            }
        }

        public void NotifyOnWoundAdded(object sender, EventArgs e)
        {
            NotifyEvent(StatusEffectEventType.OnWoundAdded, null);
        }

        public void NotifyHostileEffectExpired(GameObject sender, StatusEffectInstance expiredEffect)
        {
            NotifyEvent(StatusEffectEventType.OnHostileEffectExpired, null);
        }

        public void NotifyCharacterDestroyed()
        {
            // Effects that survive death stay but end their looping visuals.
            if (GameData.ClearOnDeath)
            {
                RemoveWithAllStacks();
            }
            else
            {
                ClearVisualEffects();
            }
        }

        public FormattableTarget GetSelfTarget()
        {
            // Formatting uses the origin's self target.
            return Origin.GetSelfTarget();
        }
        #endregion
    }
}
