/*
 * Runs one character ability built from a GenericAbilityGameData record: it activates and
 * deactivates the ability, spends resources, tracks cooldowns, decides readiness, applies status
 * effects and visuals, builds tooltips and reads and writes the ability's save data. Setting Owner
 * caches the owner's components and recomputes the event-driven not-ready bits, and Initialize
 * must run before the ability can read as Ready. Activation runs through CanApply, ReadyAttack,
 * HookupEvents, ActivateHelper and the overridable ActivateImpl. Deactivate detaches the events,
 * restores materials and, for passive or modal abilities, clears their status effects. A per-frame
 * Update drives the timers, passive toggling and forced deactivation, and all saved state lives in
 * one PersistentData object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Game.AI;
using Game.GameData;
using Game.UI;
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Derived classes change behavior through the protected virtual Impl methods, the Handle event
    /// hooks and overridable properties such as Attack, OverrideEffectApplication and
    /// UsePrimaryOrFullAttack. The base versions of most of these hooks do nothing, so an override
    /// does not need to call them.
    /// </summary>
    [Serializable]
    public class GenericAbility : OnyxObject, IGameDataInstance, IAbilityTooltipContent, IInspectable, IStatusEffectOrigin, IDisplayName, IIcon, IKeywordSource, IUniqueID, IStatusEffectOriginLite
    {
        /// <summary>
        /// Holds every field that Save writes and the Load methods restore. Each field is marked
        /// NonSerialized, which keeps attribute-driven serializers away from it, so persistence
        /// goes only through the hand-written binary format. The outer class reaches the fields
        /// through wrapper properties with the same names.
        /// </summary>
        [Serializable]
        private class PersistentData
        {
            [NonSerialized]
            public string OverrideName = string.Empty;

            [NonSerialized]
            public bool Active;

            /// <summary>
            /// Starts as the Empty record rather than null, and the loaders also fall back to Empty
            /// when a saved ID does not resolve, so most members dereference it without a null
            /// check.
            /// </summary>
            [NonSerialized]
            public GenericAbilityGameData GenericAbilityData = GenericAbilityGameData.Empty;

            [NonSerialized]
            public AbilitySource Source;

            /// <summary>
            /// Counts uses spent in the current window for cooldown-type abilities.
            /// ConsumeResources raises it by one per use. Update resets it when the per-encounter
            /// timer runs out, and HandleGameOnResting and HandleGameOnStrongholdTurn reset it for
            /// their usage types.
            /// </summary>
            [NonSerialized]
            public int m_useCounter;

            /// <summary>
            /// Only has an effect through RespectGrimoireCooldown, which also requires a Wizard
            /// ability class before the owner's grimoire cooldown blocks spell use.
            /// </summary>
            [NonSerialized]
            public bool m_needsGrimoire = true;

            [NonSerialized]
            public bool IsFree;

            /// <summary>
            /// Seconds left before a PerEncounter ability's use counter resets. ConsumeResources
            /// sets it to PostCombatRefreshTime on each use, and Update counts it down only while
            /// out of combat.
            /// </summary>
            [NonSerialized]
            public float m_perEncounterResetTimer;

            [NonSerialized]
            public bool m_isVisibleOnUI = true;

            /// <summary>
            /// Talent-granted modifiers. Their status effects are applied and cleared together with
            /// the ability's own effects, and AdjustValueByAbilityMods folds their values into
            /// stats.
            /// </summary>
            [NonSerialized]
            public List<AbilityMod> AbilityMods = new List<AbilityMod>();

            /// <summary>
            /// True between ApplyStatusEffects and ClearStatusEffects. AddAbilityMod checks it to
            /// decide whether a new mod's effects go onto the owner at once.
            /// </summary>
            [NonSerialized]
            public bool AreStatusEffectsApplied;

            /// <summary>
            /// Seconds of timed cooldown left, counted down in Update. Any positive value counts as
            /// still cooling down in IsInTimedCooldown and therefore in CalculateWhyNotReady.
            /// </summary>
            [NonSerialized]
            public float m_cooldownTimer;

            [NonSerialized]
            public float m_cooldownDuration;

            /// <summary>
            /// Holds the identifier of Origin as captured by PreSave, so that PostLoad can look the
            /// origin object up again.
            /// </summary>
            [NonSerialized]
            public Guid m_serializedOrigin = new Guid("00000000-0000-0000-0000-000000000000");

            /// <summary>
            /// Only the version 3 layout stores this field. Loading a version 1 or 2 stream leaves
            /// it at its current value.
            /// </summary>
            [NonSerialized]
            public int m_characterLevelAdded;
        }

        /// <summary>
        /// Wraps an ability so the UI can show its name and icon while its tooltip content is
        /// always empty.
        /// </summary>
        public class HiddenGenericAbility : IAbilityTooltipContent, IDisplayName, IIcon
        {
            public GenericAbility Ability;

            public HiddenGenericAbility(GenericAbility ability)
            {
                Ability = ability;
            }

            public string GetTooltipContent(GameObject owner, bool advancedMode)
            {
                return string.Empty;
            }

            public string GetName(Gender gender)
            {
                return Ability.GetName(gender);
            }

            public SpriteKey GetSpriteIcon()
            {
                return Ability.GetSpriteIcon();
            }
        }

        /// <summary>
        /// Treats two abilities as equal when their game data records share an ID. Separate
        /// instances of the same ability therefore collapse into one entry in hashed collections.
        /// </summary>
        public class AbilityComparer : IEqualityComparer<GenericAbility>
        {
            private static AbilityComparer s_instance;

            /// <summary>
            /// Created on first access and reused afterwards. The comparer holds no state, so one
            /// shared instance serves every caller.
            /// </summary>
            public static AbilityComparer Instance
            {
                get
                {
                    if (s_instance == null)
                    {
                        s_instance = new AbilityComparer();
                    }
                    return s_instance;
                }
            }

            /// <summary>
            /// Returns false whenever either side is null, including when both are null, so a null
            /// ability never matches anything.
            /// </summary>
            public bool Equals(GenericAbility a, GenericAbility b)
            {
                if (a == null || b == null)
                {
                    return false;
                }
                return a.GenericAbilityData.ID == b.GenericAbilityData.ID;
            }

            /// <summary>
            /// Hashes the same ID that Equals compares, which keeps equal abilities in the same
            /// bucket. It reads the ability's data directly, so callers must not pass null.
            /// </summary>
            public int GetHashCode(GenericAbility ability)
            {
                return ability.GenericAbilityData.ID.GetHashCode();
            }
        }

        /// <summary>
        /// Returned by GetSaveVersion. The layout that Save writes is the one LoadVersion3 reads,
        /// so any change to Save calls for a higher number and a new case in Load.
        /// </summary>
        public const int SaveVersion = 3;

        /// <summary>
        /// Records the version number passed to the most recent Load call.
        /// </summary>
        [NonSerialized]
        private int m_loadVersion;

        public static readonly Guid TypeID = new Guid("7f2c66cc-7b5a-4a64-b2aa-a67d6a822e1d");

        /// <summary>
        /// Single backing store for all saved state. The wrapper properties below read and write
        /// its fields, so the values Save writes are exactly what those properties hold.
        /// </summary>
        [HideInInspector]
        private PersistentData m_persistentGenericAbility = new PersistentData();

        /// <summary>
        /// Object that granted this ability; EquippableOrigin and ConsumableOrigin are casts of it.
        /// PreSave turns it into m_serializedOrigin, and PostLoad resolves that ID back into an
        /// object.
        /// </summary>
        public IStatusEffectOrigin Origin;

        /// <summary>
        /// Mask holding only the Disabled bit. GetWhyNotReadyDecisionTree keeps just this bit from
        /// m_eventDrivenWhyNotReady and ignores the combat-only and movement bits.
        /// </summary>
        private static readonly int DecisionTreeEventDrivenWhyNotReadies = 1 << (int)NotReadyValue.Disabled;

        private GameObject m_owner;

        /// <summary>
        /// Set by HideActivateEffects to skip the notification, audio, log message and visuals of
        /// the next full activation. Each Activate call that gets past the passive early return
        /// clears it.
        /// </summary>
        private bool m_hideActivateEffects;

        /// <summary>
        /// Allocated lazily by the Attack getter and torn down in Destroy.
        /// </summary>
        protected AttackBase m_attack;

        /// <summary>
        /// One-shot waiver read by ConsumeResources, which clears the flag instead of spending
        /// anything.
        /// </summary>
        public bool IgnoreNextResourceCost;

        /// <summary>
        /// Set once by Initialize. While it is false, CalculateWhyNotReady and
        /// GetWhyNotReadyDecisionTree both report NotInitialized.
        /// </summary>
        protected bool m_initialized;

        /// <summary>
        /// Keeps not-ready bits that come from events (combat start and end, movement,
        /// status-effect changes) rather than from per-query checks. CalculateWhyNotReady ORs them
        /// in on every recompute.
        /// </summary>
        private int m_eventDrivenWhyNotReady;

        public override Guid GetTypeID()
        {
            return TypeID;
        }

        public override int GetSaveVersion()
        {
            return SaveVersion;
        }

        #region Private Properties

        /// <summary>
        /// True while the ability is applied. ActivateHelper sets it and Deactivate clears it, and
        /// while it is true a repeat Activate call does nothing.
        /// </summary>
        protected bool Active
        {
            get
            {
                return m_persistentGenericAbility.Active;
            }
            set
            {
                m_persistentGenericAbility.Active = value;
            }
        }

        #endregion

        public string OverrideName
        {
            get
            {
                return m_persistentGenericAbility.OverrideName;
            }
            set
            {
                m_persistentGenericAbility.OverrideName = value;
            }
        }

        public GenericAbilityGameData GenericAbilityData
        {
            get
            {
                return m_persistentGenericAbility.GenericAbilityData;
            }
            set
            {
                m_persistentGenericAbility.GenericAbilityData = value;
            }
        }

        public AbilitySource Source
        {
            get
            {
                return m_persistentGenericAbility.Source;
            }
            set
            {
                m_persistentGenericAbility.Source = value;
            }
        }

        protected int m_useCounter
        {
            get
            {
                return m_persistentGenericAbility.m_useCounter;
            }
            set
            {
                m_persistentGenericAbility.m_useCounter = value;
            }
        }

        public bool IsFree
        {
            get
            {
                return m_persistentGenericAbility.IsFree;
            }
            set
            {
                m_persistentGenericAbility.IsFree = value;
            }
        }

        private bool m_needsGrimoire
        {
            get
            {
                return m_persistentGenericAbility.m_needsGrimoire;
            }
            set
            {
                m_persistentGenericAbility.m_needsGrimoire = value;
            }
        }

        protected float m_perEncounterResetTimer
        {
            get
            {
                return m_persistentGenericAbility.m_perEncounterResetTimer;
            }
            set
            {
                m_persistentGenericAbility.m_perEncounterResetTimer = value;
            }
        }

        private bool m_isVisibleOnUI
        {
            get
            {
                return m_persistentGenericAbility.m_isVisibleOnUI;
            }
            set
            {
                m_persistentGenericAbility.m_isVisibleOnUI = value;
            }
        }

        protected List<AbilityMod> AbilityMods
        {
            get
            {
                return m_persistentGenericAbility.AbilityMods;
            }
            set
            {
                m_persistentGenericAbility.AbilityMods = value;
            }
        }

        protected bool AreStatusEffectsApplied
        {
            get
            {
                return m_persistentGenericAbility.AreStatusEffectsApplied;
            }
            set
            {
                m_persistentGenericAbility.AreStatusEffectsApplied = value;
            }
        }

        private float m_cooldownTimer
        {
            get
            {
                return m_persistentGenericAbility.m_cooldownTimer;
            }
            set
            {
                m_persistentGenericAbility.m_cooldownTimer = value;
            }
        }

        private float m_cooldownDuration
        {
            get
            {
                return m_persistentGenericAbility.m_cooldownDuration;
            }
            set
            {
                m_persistentGenericAbility.m_cooldownDuration = value;
            }
        }

        private Guid m_serializedOrigin
        {
            get
            {
                return m_persistentGenericAbility.m_serializedOrigin;
            }
            set
            {
                m_persistentGenericAbility.m_serializedOrigin = value;
            }
        }

        public int m_characterLevelAdded
        {
            get
            {
                return m_persistentGenericAbility.m_characterLevelAdded;
            }
            set
            {
                m_persistentGenericAbility.m_characterLevelAdded = value;
            }
        }

        /// <summary>
        /// Writes the base object's version, then the base data, then each persisted field in a
        /// fixed order that LoadVersion3 reads back field for field. Reordering a write, or adding
        /// one without a matching read, shifts every later value on load.
        /// </summary>
        public override void Save(System.IO.BinaryWriter writer)
        {
            PersistentUtils.WriteInt(writer, base.GetSaveVersion());

            base.Save(writer);

            PersistentUtils.WriteBool(writer, m_persistentGenericAbility.Active);
            PersistentUtils.WriteString(writer, m_persistentGenericAbility.OverrideName);
            
            // Only the data record's ID is stored. The loaders resolve it through ResourceManager
            // and substitute the Empty record when they cannot.
            if (m_persistentGenericAbility.GenericAbilityData != null)
            {
                PersistentUtils.WriteGuid(writer, m_persistentGenericAbility.GenericAbilityData.ID);
            }
            else
            {
                PersistentUtils.WriteGuid(writer, Guid.Empty);
            }

            PersistentUtils.WriteEnum(writer, m_persistentGenericAbility.Source);
            PersistentUtils.WriteInt(writer, m_persistentGenericAbility.m_useCounter);
            PersistentUtils.WriteBool(writer, m_persistentGenericAbility.IsFree);
            PersistentUtils.WriteBool(writer, m_persistentGenericAbility.m_needsGrimoire);
            PersistentUtils.WriteFloat(writer, m_persistentGenericAbility.m_perEncounterResetTimer);
            PersistentUtils.WriteBool(writer, m_persistentGenericAbility.m_isVisibleOnUI);
            
            // The count goes first so the loader knows how many mod entries follow. Each entry
            // carries its own version and type ID ahead of its data, so the loader can build the
            // right AbilityMod subtype before calling its Load.
            PersistentUtils.WriteInt(writer, m_persistentGenericAbility.AbilityMods.Count);
            for (int i = 0; i < m_persistentGenericAbility.AbilityMods.Count; i++)
            {
                PersistentUtils.WriteInt(writer, m_persistentGenericAbility.AbilityMods[i].GetSaveVersion());
                PersistentUtils.WriteGuid(writer, m_persistentGenericAbility.AbilityMods[i].GetTypeID());
                // Runs PreSave on each mod before writing it, just as the save path does for this
                // object.
                m_persistentGenericAbility.AbilityMods[i].PreSave();
                m_persistentGenericAbility.AbilityMods[i].Save(writer);
            }
            PersistentUtils.WriteBool(writer, m_persistentGenericAbility.AreStatusEffectsApplied);
            // Only the cooldown timer and duration are stored. The modal group recovery kept on
            // the owner's stats is not part of this record.
            PersistentUtils.WriteFloat(writer, m_persistentGenericAbility.m_cooldownTimer); // Cooldown timer
            PersistentUtils.WriteFloat(writer, m_persistentGenericAbility.m_cooldownDuration); // Cooldown duration.
            PersistentUtils.WriteGuid(writer, m_persistentGenericAbility.m_serializedOrigin);
            PersistentUtils.WriteInt(writer, m_persistentGenericAbility.m_characterLevelAdded);
        }

        /// <summary>
        /// Writes the same fields as Save, as named JSON values. A comma follows each field except
        /// the last, and the mods become an array of objects with commas placed only between
        /// entries.
        /// </summary>
        public override void SaveJson(StringBuilder writer)
        {
            base.SaveJson(writer);

            PersistentUtils.WriteJsonBool(writer, "Active", m_persistentGenericAbility.Active);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonString(writer, "OverrideName", m_persistentGenericAbility.OverrideName);
            PersistentUtils.WriteJsonComma(writer);
            if (m_persistentGenericAbility.GenericAbilityData != null)
            {
                PersistentUtils.WriteJsonGuid(writer, "GenericAbilityData", m_persistentGenericAbility.GenericAbilityData.ID);
            }
            else
            {
                PersistentUtils.WriteJsonGuid(writer, "GenericAbilityData", Guid.Empty);
            }
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonEnum(writer, "Source", m_persistentGenericAbility.Source);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "m_useCounter", m_persistentGenericAbility.m_useCounter);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonBool(writer, "IsFree", m_persistentGenericAbility.IsFree);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonBool(writer, "m_needsGrimoire", m_persistentGenericAbility.m_needsGrimoire);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonFloat(writer, "m_perEncounterResetTimer", m_persistentGenericAbility.m_perEncounterResetTimer);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonBool(writer, "m_isVisibleOnUI", m_persistentGenericAbility.m_isVisibleOnUI);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonArrayBegin(writer, "AbilityMods");
            {
                for (int i = 0; i < m_persistentGenericAbility.AbilityMods.Count; i++)
                {
                    if (i != 0)
                    {
                        PersistentUtils.WriteJsonComma(writer);
                    }

                    PersistentUtils.WriteJsonObjectBegin(writer);
                    {
                        m_persistentGenericAbility.AbilityMods[i].PreSave();
                        m_persistentGenericAbility.AbilityMods[i].SaveJson(writer);
                    }
                    PersistentUtils.WriteJsonObjectEnd(writer);
                }
            }
            PersistentUtils.WriteJsonArrayEnd(writer);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonBool(writer, "AreStatusEffectsApplied", m_persistentGenericAbility.AreStatusEffectsApplied);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonFloat(writer, "m_cooldownTimer", m_persistentGenericAbility.m_cooldownTimer);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonFloat(writer, "m_cooldownDuration", m_persistentGenericAbility.m_cooldownDuration);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonGuid(writer, "m_serializedOrigin", m_persistentGenericAbility.m_serializedOrigin);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "m_characterLevelAdded", m_persistentGenericAbility.m_characterLevelAdded);
        }

        /// <summary>
        /// Dispatches on the version the caller supplies. Version 3 reads every field, 2 stops
        /// before m_characterLevelAdded, and 1 also omits m_serializedOrigin. Any other number
        /// throws, because the stream layout would be unknown.
        /// </summary>
        public override void Load(System.IO.BinaryReader reader, int version)
        {
            m_loadVersion = version;
            switch (m_loadVersion)
            {
                case 3:
                    {
                        LoadVersion3(reader);
                        break;
                    }
                case 2:
                    {
                        LoadVersion2(reader);
                        break;
                    }
                case 1:
                    {
                        LoadVersion1(reader);
                        break;
                    }
                default:
                    {
                        throw new Exception("Invalid version number " + version.ToString() + " passed into GenericAbility.");
                    }
            }
        }

        public override void LoadJson(JsonTextReader jsonReader)
        {
        }

        /// <summary>
        /// Mirrors Save exactly. The leading int is the base object's own version, and it is passed
        /// to base.Load so the base part can parse its own layout.
        /// </summary>
        private void LoadVersion3(System.IO.BinaryReader reader)
        {
            int saveVersion = PersistentUtils.ReadInt(reader);

            base.Load(reader, saveVersion);
            m_persistentGenericAbility.Active = PersistentUtils.ReadBool(reader);
            m_persistentGenericAbility.OverrideName = PersistentUtils.ReadString(reader);
            // An ID that no longer resolves, or that resolves to a record of another type, falls
            // back to Empty so later code does not meet null data.
            m_persistentGenericAbility.GenericAbilityData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as GenericAbilityGameData;
            if (m_persistentGenericAbility.GenericAbilityData == null)
            {
                m_persistentGenericAbility.GenericAbilityData = GenericAbilityGameData.Empty;
            }
            m_persistentGenericAbility.Source = (AbilitySource)PersistentUtils.ReadEnum(reader, typeof(AbilitySource));
            m_persistentGenericAbility.m_useCounter = PersistentUtils.ReadInt(reader);
            m_persistentGenericAbility.IsFree = PersistentUtils.ReadBool(reader);
            m_persistentGenericAbility.m_needsGrimoire = PersistentUtils.ReadBool(reader);
            m_persistentGenericAbility.m_perEncounterResetTimer = PersistentUtils.ReadFloat(reader);
            m_persistentGenericAbility.m_isVisibleOnUI = PersistentUtils.ReadBool(reader);

            // Clears mods already on the instance first, so loading into a reused object replaces
            // them instead of appending.
            AbilityMods.Clear();
            var abilityModCount = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < abilityModCount; ++i)
            {
                int modVersion = PersistentUtils.ReadInt(reader);
                // The saved type ID is mapped to a runtime type and instantiated through its
                // parameterless constructor. The new mod then reads its own data using the version
                // stored beside it.
                var modType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                AbilityMod mod = Activator.CreateInstance(modType) as AbilityMod;
                mod.Load(reader, modVersion);
                m_persistentGenericAbility.AbilityMods.Add(mod);
            }
            m_persistentGenericAbility.AreStatusEffectsApplied = PersistentUtils.ReadBool(reader);
            m_persistentGenericAbility.m_cooldownTimer = PersistentUtils.ReadFloat(reader);
            m_persistentGenericAbility.m_cooldownDuration = PersistentUtils.ReadFloat(reader);
            m_persistentGenericAbility.m_serializedOrigin = PersistentUtils.ReadGuid(reader);
            m_persistentGenericAbility.m_characterLevelAdded = PersistentUtils.ReadInt(reader);
        }

        /// <summary>
        /// Same layout as version 3 without the trailing m_characterLevelAdded, which keeps its
        /// current value.
        /// </summary>
        private void LoadVersion2(System.IO.BinaryReader reader)
        {
            int saveVersion = PersistentUtils.ReadInt(reader);

            base.Load(reader, saveVersion);
            m_persistentGenericAbility.Active = PersistentUtils.ReadBool(reader);
            m_persistentGenericAbility.OverrideName = PersistentUtils.ReadString(reader);
            m_persistentGenericAbility.GenericAbilityData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as GenericAbilityGameData;
            if (m_persistentGenericAbility.GenericAbilityData == null)
            {
                m_persistentGenericAbility.GenericAbilityData = GenericAbilityGameData.Empty;
            }
            m_persistentGenericAbility.Source = (AbilitySource)PersistentUtils.ReadEnum(reader, typeof(AbilitySource));
            m_persistentGenericAbility.m_useCounter = PersistentUtils.ReadInt(reader);
            m_persistentGenericAbility.IsFree = PersistentUtils.ReadBool(reader);
            m_persistentGenericAbility.m_needsGrimoire = PersistentUtils.ReadBool(reader);
            m_persistentGenericAbility.m_perEncounterResetTimer = PersistentUtils.ReadFloat(reader);
            m_persistentGenericAbility.m_isVisibleOnUI = PersistentUtils.ReadBool(reader);

            AbilityMods.Clear();
            var abilityModCount = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < abilityModCount; ++i)
            {
                int modVersion = PersistentUtils.ReadInt(reader);
                var modType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                AbilityMod mod = Activator.CreateInstance(modType) as AbilityMod;
                mod.Load(reader, modVersion);
                m_persistentGenericAbility.AbilityMods.Add(mod);
            }
            m_persistentGenericAbility.AreStatusEffectsApplied = PersistentUtils.ReadBool(reader);
            m_persistentGenericAbility.m_cooldownTimer = PersistentUtils.ReadFloat(reader);
            m_persistentGenericAbility.m_cooldownDuration = PersistentUtils.ReadFloat(reader);
            m_persistentGenericAbility.m_serializedOrigin = PersistentUtils.ReadGuid(reader);
        }

        /// <summary>
        /// Oldest layout, ending after the cooldown duration. m_serializedOrigin and
        /// m_characterLevelAdded keep their current values, and PostLoad resolves Origin from
        /// whatever m_serializedOrigin already holds.
        /// </summary>
        private void LoadVersion1(System.IO.BinaryReader reader)
        {
            int saveVersion = PersistentUtils.ReadInt(reader);

            base.Load(reader, saveVersion);
            m_persistentGenericAbility.Active = PersistentUtils.ReadBool(reader);
            m_persistentGenericAbility.OverrideName = PersistentUtils.ReadString(reader);
            m_persistentGenericAbility.GenericAbilityData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as GenericAbilityGameData;
            if (m_persistentGenericAbility.GenericAbilityData == null)
            {
                m_persistentGenericAbility.GenericAbilityData = GenericAbilityGameData.Empty;
            }
            m_persistentGenericAbility.Source = (AbilitySource)PersistentUtils.ReadEnum(reader, typeof(AbilitySource));
            m_persistentGenericAbility.m_useCounter = PersistentUtils.ReadInt(reader);
            m_persistentGenericAbility.IsFree = PersistentUtils.ReadBool(reader);
            m_persistentGenericAbility.m_needsGrimoire = PersistentUtils.ReadBool(reader);
            m_persistentGenericAbility.m_perEncounterResetTimer = PersistentUtils.ReadFloat(reader);
            m_persistentGenericAbility.m_isVisibleOnUI = PersistentUtils.ReadBool(reader);

            AbilityMods.Clear();
            var abilityModCount = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < abilityModCount; ++i)
            {
                int modVersion = PersistentUtils.ReadInt(reader);
                var modType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                AbilityMod mod = Activator.CreateInstance(modType) as AbilityMod;
                mod.Load(reader, modVersion);
                m_persistentGenericAbility.AbilityMods.Add(mod);
            }
            m_persistentGenericAbility.AreStatusEffectsApplied = PersistentUtils.ReadBool(reader);
            m_persistentGenericAbility.m_cooldownTimer = PersistentUtils.ReadFloat(reader);
            m_persistentGenericAbility.m_cooldownDuration = PersistentUtils.ReadFloat(reader);
        }

        public GameDataObject GetGameData()
        {
            return GenericAbilityData;
        }

        public string DebugName
        {
            get
            {
                return GenericAbilityData.DebugName;
            }
        }

        public AbilityAudioEventListGameData AudioEventList
        {
            get
            {
                return GenericAbilityData.AudioEventList;
            }
        }

        public static string Name(GenericAbility abil)
        {
            return IDisplayNameUtilities.GetName(abil);
        }

        public override string ToString()
        {
            return DebugName;
        }

        public virtual bool TriggeredAutomatically
        {
            get
            {
                return false;
            }
        }

        public AttackBase TriggeringAttack { get; set; }

        public bool Empowered { get; set; }

        public Equippable EquippableOrigin
        {
            get
            {
                return (Origin as Equippable);
            }
        }

        public Consumable ConsumableOrigin
        {
            get
            {
                return Origin as Consumable;
            }
        }

        public virtual ChatterAbilityVocalization Vocalization
        {
            get
            {
                return GenericAbilityData.Vocalization;
            }
        }

        public int GetCasterPowerLevel(bool overrideEmpowered = false)
        {
            return GetPowerLevel(Owner, overrideEmpowered);
        }

        /// <summary>
        /// Gives the power level used for scaling. An owner with CharacterStats gets
        /// GetRelatedPowerLevel, empowered when either this ability's Empowered flag or
        /// overrideEmpowered is set. An owner with a Trap but no stats uses the trap's Level, and a
        /// null owner or one with neither component yields 1. Example: a Level 4 trap without stats
        /// scales at 4.
        /// </summary>
        public int GetPowerLevel(GameObject owner, bool overrideEmpowered = false)
        {
            if ((owner != null))
            {
                CharacterStats casterStats = owner.GetComponent<CharacterStats>();
                if ((casterStats != null))
                {
                    return casterStats.GetRelatedPowerLevel(this, (Empowered ? true : overrideEmpowered));
                }
                else
                {
                    Trap asTrap = owner.GetComponent<Trap>();
                    if ((asTrap != null))
                    {
                        return asTrap.Level;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
            else
            {
                return 1;
            }
        }

        public IStatusEffectOrigin GetOrigin()
        {
            return Origin;
        }

        public GameObject GetStatusEffectOriginGameObjectOwner()
        {
            return Owner;
        }

        public virtual float GetStatusEffectDurationOverride()
        {
            return GenericAbilityData.DurationOverride;
        }

        public virtual void OnEffectClear(StatusEffectInstance statusEffect)
        {

        }

        public bool HasKeyword(GameData.KeywordGameData keyword)
        {
            return GenericAbilityData.Keywords.Contains(keyword);
        }

        public IEnumerable<GameData.KeywordGameData> GetKeywords()
        {
            return GenericAbilityData.Keywords;
        }

        public bool HasAdditionalStatusEffectKeyword(GameData.KeywordGameData keyword)
        {
            return GenericAbilityData.StatusEffectKeywords.Contains(keyword);
        }

        public IEnumerable<GameData.KeywordGameData> GetAdditionalStatusEffectKeywords()
        {
            return GenericAbilityData.StatusEffectKeywords;
        }

        public FormattableTarget GetSelfTarget()
        {
            return GenericAbilityData.GetSelfTarget();
        }

        /// <summary>
        /// Update consumes this flag for triggered passives: it posts one activation message when
        /// the owner is visible and then resets the flag. EffectUntriggeredThisFrame works the same
        /// way for deactivation.
        /// </summary>
        public bool EffectTriggeredThisFrame { get; set; }

        public bool EffectUntriggeredThisFrame { get; set; }

        public bool IsActive
        {
            get
            {
                return Active;
            }
        }

        public event AbilityEventHandler OnConsumeResources;

        public StatusEffectInstance StatusEffectGrantingAbility { get; set; }

        /// <summary>
        /// Assigning the same owner does nothing. Otherwise DetachEvents runs before the new owner
        /// is stored, because it unsubscribes through OwnerStats and OwnerHealth, which still refer
        /// to the old owner's components until CacheComponents runs. The setter does not hook
        /// events up again; Activate and PostLoad do that.
        /// </summary>
        public GameObject Owner
        {
            get
            {
                return m_owner;
            }
            set
            {
                if (m_owner == value)
                {
                    return;
                }
                DetachEvents();
                m_owner = value;

                CacheComponents();

                // Replays the current combat state so the combat-only and non-combat-only
                // not-ready bits match it. Either handler may also deactivate the ability.
                if (GameState.InCombat)
                {
                    HandleOnCombatStart();
                }
                else
                {
                    HandleOnCombatEnd();
                }

                UpdateWhyNotReadyFromStatusEffects();

                // Abilities that borrow the equipment's attack leave that attack's owner alone.
                // Otherwise the ability's own attack follows the new owner, and reading Attack
                // here may allocate it for that owner.
                if (!UsePrimaryOrFullAttack && Attack != null)
                {
                    Attack.Owner = value;
                }
            }
        }

        public CharacterStats OwnerStats
        {
            get;
            private set;
        }

        public Health OwnerHealth
        {
            get;
            private set;
        }

        public Mover OwnerMover
        {
            get;
            private set;
        }

        public PartyMember OwnerPartyMember
        {
            get;
            private set;
        }

        public AIController OwnerAI
        {
            get;
            private set;
        }

        /// <summary>
        /// Reads true only for Wizard abilities whose m_needsGrimoire is set. The setter writes
        /// m_needsGrimoire alone, so setting true on a non-Wizard ability still reads false.
        /// </summary>
        public bool RespectGrimoireCooldown
        {
            get
            {
                return (AbilityClass == CharacterClass.Wizard) && m_needsGrimoire;
            }
            set
            {
                m_needsGrimoire = value;
            }
        }

        /// <summary>
        /// False for free abilities, for owners without stats and for owners flagged
        /// IgnoreResources. In each of those cases ConsumeResources and the resource readiness
        /// checks are skipped.
        /// </summary>
        public bool UsesResources
        {
            get
            {
                return (!IsFree && OwnerStats != null && !OwnerStats.IgnoreResources);
            }
        }

        public bool IsSpell
        {
            get
            {
                return GenericAbilityData.IsSpell;
            }
        }

        /// <summary>
        /// Lists the usage types that count uses against MaxUses in m_useCounter instead of drawing
        /// on the caster's pools.
        /// </summary>
        public bool IsCooldownUsageType
        {
            get
            {
                return (GenericAbilityData.UsageType == CooldownType.Charged ||
                        GenericAbilityData.UsageType == CooldownType.PerEncounter ||
                        GenericAbilityData.UsageType == CooldownType.PerRest ||
                        GenericAbilityData.UsageType == CooldownType.PerStrongholdTurn);
            }
        }

        public int AbilityLevel
        {
            get
            {
                return GenericAbilityData.AbilityLevel;
            }
        }

        public CharacterClass AbilityClass
        {
            get
            {
                return GenericAbilityData.AbilityClass;
            }
        }

        public int UsageValue
        {
            get
            {
                return GenericAbilityData.GetUsageValue(this, Owner);
            }
        }

        /// <summary>
        /// Due to the way talents convert attacks to abilities, some GenericAbilities need to act as their source Equippable's PrimaryOrFullAttack or SecondaryAttack.
        /// For this to work correctly, UsePrimaryOrFullAttack must be overridden to be true. Derived classes that do this should also take care to implement SecondaryAttack.
        /// </summary>
        public virtual bool UsePrimaryOrFullAttack { get { return false; } }

        /// <summary>
        /// On first access, allocates the attack named by the data using the owner at that moment,
        /// and sets its Origin to this ability. If allocation returns null, m_attack stays null and
        /// the next access tries again.
        /// </summary>
        public virtual AttackBase Attack
        {
            get
            {
                if (m_attack == null && !DataObject.IsNullOrEmpty(GenericAbilityData.Attack))
                {
                    m_attack = AttackManager.AllocateAttack(GenericAbilityData.Attack, Owner);
                    if (m_attack != null)
                    {
                        m_attack.Origin = this;
                    }
                }
                return m_attack;
            }
        }

        public virtual AttackBase SecondaryAttack
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Food, drug and potion consumables scale their duration by the owner's survival duration
        /// multiplier; every other origin uses 1.
        /// </summary>
        public float IngestibleDurationMultiplier
        {
            get
            {
                if (ConsumableOrigin != null && ConsumableOrigin.IsFoodDrugOrPotion)
                {
                    return OwnerStats.StatSurvivalDurationMultiplier;
                }
                return 1.0f;
            }
        }

        /// <summary>
        /// Runs when the object is collected and releases the audio data loaded in InitializeImpl,
        /// but only if the audio manager still exists.
        /// </summary>
        ~GenericAbility()
        {
            if (AbilityAudioManager.Instance != null)
            {
                AbilityAudioManager.Instance.UnloadData(this);
            }
        }

        /// <summary>
        /// Refreshes the cached owner components. With no owner every cache is null, and the many
        /// OwnerStats null checks in this class depend on that.
        /// </summary>
        public void CacheComponents()
        {
            if (m_owner == null)
            {
                OwnerStats = null;
                OwnerHealth = null;
                OwnerPartyMember = null;
                OwnerMover = null;
                OwnerAI = null;
            }
            else
            {
                OwnerStats = m_owner.GetComponent<CharacterStats>();
                OwnerHealth = m_owner.GetComponent<Health>();
                OwnerPartyMember = m_owner.GetComponent<PartyMember>();
                OwnerMover = m_owner.GetComponent<Mover>();
                OwnerAI = m_owner.GetComponent<AIController>();
            }
        }
        
        public virtual void InitializeDefaultValues()
        {
        }

        /// <summary>
        /// Idempotent: the first call runs InitializeImpl and later calls return at once. Until it
        /// has run, the readiness checks report NotInitialized.
        /// </summary>
        public void Initialize()
        {
            if (m_initialized)
            {
                return;
            }
            m_initialized = true;
            InitializeImpl();
        }

        /// <summary>
        /// Passes the data's duration override to the attack and loads audio. Reading Attack here
        /// may allocate the attack with the current Owner, so Owner should be set first.
        /// </summary>
        protected virtual void InitializeImpl()
        {
            if (Attack != null)
            {
                Attack.SetAbilityParamOverrides(GenericAbilityData.DurationOverride);
            }
            if (AbilityAudioManager.Instance != null)
            {
                AbilityAudioManager.Instance.LoadData(this);
            }
        }

        /// <summary>
        /// Captures Origin's unique ID so Save can write it, because Save itself does not read
        /// Origin.
        /// </summary>
        public override void PreSave()
        {
            base.PreSave();
            m_serializedOrigin = Origin == null ? Guid.Empty : Origin.GetUniqueID();
        }

        /// <summary>
        /// Restores Origin from the saved ID and initializes the ability. Load sets Active without
        /// going through Activate, so abilities saved as active have their owner events subscribed
        /// here.
        /// </summary>
        public override void PostLoad()
        {
            base.PostLoad();
            Origin = StatusEffectManager.GetEffectOriginByGuid(m_serializedOrigin);
            Initialize();
            if (Active)
            {
                HookupEvents();
            }
        }

        public bool HasLevelScaling
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Delegates to the data record, passing the power level resolved for the given owner. The
        /// duration, bounce-count and projectile-count variants below work the same way.
        /// </summary>
        public AdjustedValue AdjustDamage(AdjustedValue baseValue, GameObject owner, bool empowered, StatBreakdown breakdown = null)
        {
            return GenericAbilityData.AdjustDamage(baseValue, GetPowerLevel(owner, empowered), breakdown);
        }

        public AdjustedValue AdjustDuration(AdjustedValue baseValue, GameObject owner, bool empowered, StatBreakdown breakdown = null)
        {
            return GenericAbilityData.AdjustDuration(baseValue, GetPowerLevel(owner, empowered), breakdown);
        }

        public AdjustedValue AdjustBounceCount(AdjustedValue baseValue, GameObject owner, bool empowered, StatBreakdown breakdown = null)
        {
            return GenericAbilityData.AdjustBounceCount(baseValue, GetPowerLevel(owner, empowered), breakdown);
        }

        public AdjustedValue AdjustProjectileCount(AdjustedValue baseValue, GameObject owner, bool empowered, StatBreakdown breakdown = null)
        {
            return GenericAbilityData.AdjustProjectileCount(baseValue, GetPowerLevel(owner, empowered), breakdown);
        }

        public virtual AdjustedValue AdjustAccuracy(AdjustedValue value, GameObject owner, bool empowered, StatBreakdown breakdown = null)
        {
            // Adds a flat per-level bonus before the data's own scaling:
            // AbilityBaseAccuracyPerAbilityLevel times max(0, AbilityLevel - 1). With a per-level
            // value of 2, a level 4 ability gains 6, while a level 1 or level 0 ability gains 0.
            value.Add(StatBreakdown.AddAdditiveBonus(breakdown, AbilitySettingsGameData.Instance.AbilityBaseAccuracyPerAbilityLevel * Mathf.Max(0, (AbilityLevel - 1)), StringTableType.Gui, 3129));
            value = GenericAbilityData.AdjustAccuracy(value, GetPowerLevel(owner, empowered), breakdown);
            return value;
        }

        public virtual AdjustedValue AdjustPenetration(AdjustedValue value, GameObject owner, bool empowered, StatBreakdown breakdown = null)
        {
            // Uses the same per-level formula as accuracy, with the penetration setting in place
            // of the accuracy one.
            value.Add(StatBreakdown.AddAdditiveBonus(breakdown, AbilitySettingsGameData.Instance.AbilityBasePenetrationPerAbilityLevel * Mathf.Max(0, (AbilityLevel - 1)), StringTableType.Gui, 3129));
            value = GenericAbilityData.AdjustPenetration(value, GetPowerLevel(owner, empowered), breakdown);
            return value;
        }

        protected virtual bool ShouldShowActivation
        {
            get
            {
                // An activation message needs the data not to hide it from the combat log and the
                // owner to be visible through fog of war.
                return !GenericAbilityData.HideFromCombatLog && Faction.IsFowVisible(Owner);
            }
        }

        /// <summary>
        /// Passive abilities post a message only when overridePassive is true, which is how Update
        /// reports triggered passives. The text is chosen by origin: food, drug or potion
        /// consumables first, then spells, and otherwise the default text.
        /// </summary>
        protected virtual void ReportActivation(bool overridePassive)
        {
            if (ShouldShowActivation && (!GenericAbilityData.IsPassive || overridePassive))
            {
                int stringId = 124;
                if (ConsumableOrigin != null && ConsumableOrigin.IsFoodDrugOrPotion)
                {
                    stringId = 1982;
                }
                else if (IsSpell)
                {
                    stringId = 125;
                }
                Console.AddMessage(Console.Format(GuiStringTable.GetText(stringId), new object[] { CharacterStatsUtility.NameColored(m_owner), IDisplayNameUtilities.GetName(this) }), Owner, Color.white);
            }
        }

        protected virtual void ReportDeactivation(bool overridePassive)
        {
            if (ShouldShowActivation && (!GenericAbilityData.IsPassive || overridePassive))
            {
                Console.AddMessage(Console.Format(GuiStringTable.GetTextWithLinks(130, Gender.Neuter), new object[] { CharacterStatsUtility.NameColored(m_owner), IDisplayNameUtilities.GetName(this) }), Owner, Color.white);
            }
        }

        /// <summary>
        /// Detaches first, so calling this twice never leaves duplicate subscriptions. It then
        /// subscribes the overridable handlers to the owner's stats and health events, and
        /// subscribes nothing to a component that is missing.
        /// </summary>
        protected virtual void HookupEvents()
        {
            DetachEvents();
            if ((OwnerStats != null))
            {
                OwnerStats.OnActivateAbility += new AbilityEventHandler(HandleStatsOnActivateAbility);
                OwnerStats.OnAttackEnter += new CombatEventHandler(HandleStatsOnAttackEnter);
                OwnerStats.OnAttackHitFrame += new CombatEventHandler(HandleStatsOnAttackHitFrame);
                OwnerStats.OnAttackHits += new CombatEventHandler(HandleStatsOnAttackHits);
                OwnerStats.OnBeamHits += new CombatEventHandler(HandleStatsOnBeamHits);
                OwnerStats.OnApplyPenetrationRatio += new CombatEventHandler(HandleStatsOnApplyPenetrationRatio);
                OwnerStats.OnAttackRollCalculated.Subscribe(HandleStatsOnAttackRollCalculated);
                OwnerStats.OnPostCalculateDamageTaken += new CombatEventHandler(HandleStatsOnPostDamageApplied);
                OwnerStats.OnPostDamageDealt += new CombatEventHandler(HandleStatsOnPostDamageDealt);
                OwnerStats.OnPreCalculateDamageTaken += new CombatEventHandler(HandleStatsOnPreDamageApplied);
                OwnerStats.OnPreAttackRollCalculated.Subscribe(HandleStatsOnPreAttackRollCalculated);
                OwnerStats.OnDeactivateAbility += new AbilityEventHandler(HandleStatsOnDeactivate);
                OwnerStats.OnPostCalculateDamageDealt += new CombatEventHandler(HandleStatsOnDamageFinal);
                OwnerStats.OnKill += new CombatEventHandler(HandleStatsOnKill);
            }

            // Unity's implicit bool test treats a destroyed component as absent as well as a null
            // one.
            if (OwnerHealth)
            {
                OwnerHealth.OnDamaged += new CombatEventHandler(HandleOnDamaged);
                OwnerHealth.OnHealed += new Action<GameObject, CombatEventArgs>(HandleOnHealed);
                OwnerHealth.OnDeath += new Action<GameObject, CombatEventArgs>(HandleOnDeath);
            }
        }

        /// <summary>
        /// Removes the same set of handlers that HookupEvents adds. A freshly built delegate
        /// compares equal to the subscribed one because both wrap the same method on this instance.
        /// This must run while the caches still point at the subscribed components.
        /// </summary>
        protected virtual void DetachEvents()
        {
            if ((OwnerStats != null))
            {
                OwnerStats.OnActivateAbility -= new AbilityEventHandler(HandleStatsOnActivateAbility);
                OwnerStats.OnAttackEnter -= new CombatEventHandler(HandleStatsOnAttackEnter);
                OwnerStats.OnAttackHitFrame -= new CombatEventHandler(HandleStatsOnAttackHitFrame);
                OwnerStats.OnAttackHits -= new CombatEventHandler(HandleStatsOnAttackHits);
                OwnerStats.OnBeamHits -= new CombatEventHandler(HandleStatsOnBeamHits);
                OwnerStats.OnApplyPenetrationRatio -= new CombatEventHandler(HandleStatsOnApplyPenetrationRatio);
                OwnerStats.OnAttackRollCalculated.UnsubscribeSafe(HandleStatsOnAttackRollCalculated);
                OwnerStats.OnPostCalculateDamageTaken -= new CombatEventHandler(HandleStatsOnPostDamageApplied);
                OwnerStats.OnPostDamageDealt -= new CombatEventHandler(HandleStatsOnPostDamageDealt);
                OwnerStats.OnPreCalculateDamageTaken -= new CombatEventHandler(HandleStatsOnPreDamageApplied);
                OwnerStats.OnPreAttackRollCalculated.UnsubscribeSafe(HandleStatsOnPreAttackRollCalculated);
                OwnerStats.OnDeactivateAbility -= new AbilityEventHandler(HandleStatsOnDeactivate);
                OwnerStats.OnPostCalculateDamageDealt -= new CombatEventHandler(HandleStatsOnDamageFinal);
                OwnerStats.OnKill -= new CombatEventHandler(HandleStatsOnKill);
            }

            if (OwnerHealth)
            {
                OwnerHealth.OnDamaged -= new CombatEventHandler(HandleOnDamaged);
                OwnerHealth.OnHealed -= new Action<GameObject, CombatEventArgs>(HandleOnHealed);
                OwnerHealth.OnDeath -= new Action<GameObject, CombatEventArgs>(HandleOnDeath);
            }
        }

        /// <summary>
        /// Checks the application prerequisites with the owner in all three roles. A failure makes
        /// Activate return before anything changes.
        /// </summary>
        protected virtual bool CanApply()
        {
            return Prerequisites.PassesPrerequisites(Owner, Owner, Owner, GenericAbilityData.ApplicationPrerequisites);
        }

        /// <summary>
        /// Chooses how a UI request starts the ability. A ready passive activates directly, while
        /// modal and ordinary abilities go through the party member with their own attack.
        /// Primary-attack abilities use the equipment's primary attack and do nothing without
        /// equipment or an attack. A passive that is not Ready falls through to the later branches.
        /// </summary>
        public virtual void TriggerFromUi(bool empower)
        {
            if (OwnerPartyMember == null)
            {
                // Fills the cache lazily when CacheComponents found no PartyMember. Owner must be
                // non-null here.
                OwnerPartyMember = Owner.GetComponent<PartyMember>();
            }

            // If we're passive, just turn on passives.
            if (GenericAbilityData.IsPassive && Ready)
            {
                // We have to activate ourselves as we aren't using the typical attack activation logic.
                Activate(Owner);
            }
            // If modal, toggle ourselves on and off.
            else if (GenericAbilityData.IsModal)
            {
                OwnerPartyMember.TriggerAbility(this, Attack, empower);
            }
            else if (UsePrimaryOrFullAttack)
            {
                var equipment = m_owner.GetComponent<Equipment>();
                if (equipment != null)
                {
                    var primaryAttack = equipment.PrimaryAttack;
                    if (primaryAttack != null)
                    {
                        OwnerPartyMember.TriggerAbility(this, primaryAttack, empower);
                    }
                }
            }
            else
            {
                OwnerPartyMember.TriggerAbility(this, Attack, empower);
            }
        }
        
        /// <summary>
        /// A non-null TriggeringAttack marks a cast already in progress, so a nested automatic cast
        /// is dropped instead of recursing. The finally block clears it even if the cast throws, so
        /// later casts are not blocked.
        /// </summary>
        public void CastAutomatically(GameObject target, AttackBase triggeredBy)
        {
            if (TriggeringAttack != null)
            {
                return;
            }
            try
            {
                TriggeringAttack = triggeredBy;
                CastImmediately(target);
            }
            finally
            {
                TriggeringAttack = null;
            }
        }

        public void CastAutomatically(Vector3 target, AttackBase triggeredBy)
        {
            if (TriggeringAttack != null)
            {
                return;
            }
            try
            {
                TriggeringAttack = triggeredBy;
                CastImmediately(target);
            }
            finally
            {
                TriggeringAttack = null;
            }
        }

        /// <summary>
        /// Resolves the ability's attack on the target at once. Without an attack, it runs the hit
        /// frame directly as a cast that did not come from an attack.
        /// </summary>
        public virtual void CastImmediately(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (Attack != null)
            {
                Attack.ResolveImmediately(target);
            }
            else
            {
                HitFrame(target, false);
            }
        }

        public virtual void CastImmediately(Vector3 target)
        {
            if (Attack != null)
            {
                Attack.ResolveImmediately(target);
            }
            else
            {
                HitFrame(target, false);
            }
        }

        /// <summary>
        /// Runs the untargeted and then the targeted hit hook, then activates, passing isFromAttack
        /// as the fromHitFrame flag that stops a passive or modal ability from resolving its attack
        /// again. Casts not from an attack that are neither passive nor modal deactivate straight
        /// away, making them one-shot.
        /// </summary>
        public void HitFrame(GameObject target, bool isFromAttack, bool hideActivation = false)
        {
            HitFrameImpl();
            HitFrameImpl(target);
            Activate(target, isFromAttack, hideActivation);
            if (!isFromAttack && ShouldAutoDeactivate)
            {
                Deactivate(false);
            }
        }

        public void HitFrame(Vector3 target, bool isFromAttack, bool hideActivation = false)
        {
            HitFrameImpl();
            HitFrameImpl(target);
            Activate(target, isFromAttack, hideActivation);
            if (!isFromAttack && ShouldAutoDeactivate)
            {
                Deactivate(false);
            }
        }

        protected virtual void HitFrameImpl()
        {
        }

        protected virtual void HitFrameImpl(GameObject target)
        {
        }

        protected virtual void HitFrameImpl(Vector3 target)
        {
        }

        public void Activate(GameObject target)
        {
            Activate(target, false, false);
        }

        /// <summary>
        /// Does nothing when the ability is already active or CanApply fails. A passive or modal
        /// ability with an attack, when not reached from a hit frame, only resolves that attack (on
        /// its forced target if it has one) and returns, leaving Active false and applying no
        /// effects. Otherwise ActivateHelper applies the shared state and ActivateImpl runs the
        /// subclass part.
        /// </summary>
        private void Activate(GameObject target, bool fromHitFrame, bool hideActivation)
        {
            if (Active)
            {
                return;
            }

            if (!CanApply())
            {
                return;
            }
            
            ReadyAttack();
            // Events are hooked before the passive branch, so they stay subscribed even when that
            // branch returns early.
            HookupEvents();

            if (target && !OverrideEffectApplication && IsPassiveOrModal && !fromHitFrame && Attack != null)
            {
                // Because we're an always active passive without the normal attack handling, we need to resolve the attack ourselves.
                if (Attack.HasForcedTarget)
                {
                    Attack.ResolveImmediately(Attack.ForcedTarget);
                }
                else
                {
                    Attack.ResolveImmediately(target);
                }

                return;
            }

            ActivateHelper();
            ActivateImpl();
            
            // HideActivateEffects suppresses this whole block for one activation; the flag is
            // reset after it.
            if (!m_hideActivateEffects)
            {
                if (OwnerStats != null)
                {
                    OwnerStats.NotifyActivateAbility(this, target);
                }
                AbilityAudioManager.Instance.PlayActivate(this, Owner, target);
                if (IsPassiveOrModal)
                {
                    AbilityAudioManager.Instance.PlayToggleActivate(this, Owner);
                }
                if (ShowNormalActivationMessages() && !hideActivation)
                {
                    if ((target && FogOfWar.IsFullyVisible(target.transform.position)) || (m_owner && FogOfWar.IsFullyVisible(m_owner.transform.position)))
                    {
                        // Abilities whose owner is a trap, or whose owner has no stats, post no
                        // combat-log message.
                        if (OwnerStats && !OwnerStats.GetComponent<Trap>())
                        {
                            ReportActivation(false);
                        }
                    }
                }
                FireCasterVisualEffect(AbilityVisualEffectEvent.OnActivate);
                FireTargetVisualEffect(AbilityVisualEffectEvent.OnActivate, target);
            }
            m_hideActivateEffects = false;
        }

        public void Activate(Vector3 target)
        {
            Activate(target, false, false);
        }

        /// <summary>
        /// Follows the same flow as the object overload with three differences. The passive branch
        /// has no forced-target check, it returns before HookupEvents, and the message check does
        /// not exclude trap owners.
        /// </summary>
        private void Activate(Vector3 target, bool fromHitFrame, bool hideActivation)
        {
            if (Active)
            {
                return;
            }

            if (!CanApply())
            {
                return;
            }

            ReadyAttack();

            if (!OverrideEffectApplication && IsPassiveOrModal && !fromHitFrame && Attack != null)
            {
                // Because we're an always active passive without the normal attack handling, we need to resolve the attack ourselves.
                Attack.ResolveImmediately(target);
                return;
            }

            HookupEvents();

            ActivateHelper();
            ActivateImpl();
            
            if (!m_hideActivateEffects)
            {
                if (OwnerStats != null)
                {
                    OwnerStats.NotifyActivateAbility(this, target);
                }

                AbilityAudioManager.Instance.PlayActivate(this, Owner, target);
                if (IsPassiveOrModal)
                {
                    AbilityAudioManager.Instance.PlayToggleActivate(this, Owner);
                }
                if (ShowNormalActivationMessages() && !hideActivation)
                {
                    if (FogOfWar.IsFullyVisible(target) || (m_owner != null && FogOfWar.IsFullyVisible(m_owner.transform.position)))
                    {
                        ReportActivation(false);
                    }
                }
                FireCasterVisualEffect(AbilityVisualEffectEvent.OnActivate);
                FireTargetVisualEffect(AbilityVisualEffectEvent.OnActivate, target);
            }
            m_hideActivateEffects = false;
        }

        protected virtual void ReadyAttack()
        {
            if (Attack != null)
            {
                Attack.Empowered = Empowered;
            }
        }

        /// <summary>
        /// Sets Active first, then works in order: it enforces the unique set, swaps materials and
        /// strips invisibility. It then applies status effects unless a subclass applies them
        /// itself, auto-pauses for non-party AI casters, handles modal groups, spends resources and
        /// makes noise.
        /// </summary>
        protected void ActivateHelper()
        {
            Active = true;
            CheckUniqueSet();
            ApplyMaterialReplacement();
            RemoveInvisibility();
            if (!OverrideEffectApplication)
            {
                ApplyStatusEffects();
            }

            // AI-controlled characters outside the active party trigger the spell-cast auto-pause,
            // except while a cutscene is running.
            AIController aiController = ComponentUtils.GetComponent<AIController>(Owner);
            if (aiController != null && !PartyManager.Instance.IsActivePartyMember(Owner) && !Cutscene.CutsceneActive)
            {
                GameState.AutoPause(AutoPauseOptions.PauseEvent.SpellCast, Owner, aiController.CurrentTarget, this);
            }

            // Turning on a modal switches off the others in its group, then starts recovery. With
            // a group set, the recovery is shared and kept on the owner's stats; without one, this
            // ability gets its own cooldown of ModalRecoveryTime.
            if (GenericAbilityData.IsModal)
            {
                DeactivateOtherModal();
                if (!DataObject.IsNullOrEmpty(GenericAbilityData.ModalGroup))
                {
                    if (OwnerStats)
                    {
                        OwnerStats.SetModalRecovery(GenericAbilityData.ModalGroup);
                    }
                }
                else
                {
                    StartCooldown(GlobalGameSettingsGameData.Instance.ModalRecoveryTime);
                }
            }

            // Resources are spent only when activation gets this far, so a blocked activation or
            // the passive early return in Activate costs nothing.
            ConsumeResources();
            
            if (Owner && GenericAbilityData.MakeNoise)
            {
                AIController.TriggerNoiseReaction(Owner, Owner.transform.position, GenericAbilityData.NoiseLevel, true);
            }
        }
        
        protected virtual void ActivateImpl()
        {
        }

        /// <summary>
        /// Clears Empowered even when the ability is not active. It returns without further change
        /// if the ability is inactive or the owner has no stats. Otherwise it restores materials,
        /// notifies the stats, clears Active, starts modal recovery as activation does, detaches
        /// events and runs DeactivateImpl.
        /// </summary>
        public void Deactivate(bool shouldPostMessage = true)
        {
            Empowered = false;
            if (!Active)
            {
                return;
            }
            if (OwnerStats == null)
            {
                return;
            }
            DeactivateMaterialReplacement();
            OwnerStats.DeactivateAbility(this);
            Active = false;

            if (GenericAbilityData.IsModal)
            {
                if (!DataObject.IsNullOrEmpty(GenericAbilityData.ModalGroup))
                {
                    if (OwnerStats)
                    {
                        OwnerStats.SetModalRecovery(GenericAbilityData.ModalGroup);
                    }
                }
                else
                {
                    StartCooldown(GlobalGameSettingsGameData.Instance.ModalRecoveryTime);
                }
            }

            DetachEvents();
            DeactivateImpl();
            // Only passive and modal abilities keep lasting status effects on the owner, so only
            // they clear them here.
            if (IsPassiveOrModal)
            {
                ClearStatusEffects();
                AbilityAudioManager.Instance.PlayToggleDeactivate(this, Owner);
            }
            if (shouldPostMessage && ShowNormalActivationMessages() && FogOfWar.IsFullyVisible(Owner.transform.position))
            {
                ReportDeactivation(false);
            }
            FireCasterVisualEffect(AbilityVisualEffectEvent.OnDeactivate);
            // Target visuals use the attack's last target object or target location, depending on
            // its target style.
            if (Attack != null)
            {
                if (Attack.CurrentTargetStyle == TargetStyle.Object)
                {
                    FireTargetVisualEffect(AbilityVisualEffectEvent.OnDeactivate, Attack.TargetObject);
                }
                else
                {
                    FireTargetVisualEffect(AbilityVisualEffectEvent.OnDeactivate, Attack.TargetLocation);
                }
            }
        }

        protected virtual void DeactivateImpl()
        {
        }

        public virtual void AdjustDamage(DamageInfo damage, StatBreakdown breakdown = null)
        {
        }

        /// <summary>
        /// Sets the remaining and the total cooldown to the same value; Update counts down only the
        /// remaining part.
        /// </summary>
        private void StartCooldown(float duration)
        {
            float cooldownTimer = duration;
            m_cooldownDuration = cooldownTimer;
            m_cooldownTimer = cooldownTimer;
        }

        /// <summary>
        /// For Walls, every active wall trap owned by the owner self-destructs at once. For Storms,
        /// every live projectile of the owner whose ability is also a Storms ability is destroyed,
        /// so only the new cast remains.
        /// </summary>
        private void CheckUniqueSet()
        {
            // Make sure that we keep the number of traps or projectiles limited, based on the ability.
            if (GenericAbilityData.UniqueSet == AbilityUniqueSetType.None)
            {
                return;
            }
            switch (GenericAbilityData.UniqueSet)
            {
                case AbilityUniqueSetType.Walls:
                    {
                        for (int i = 0; i < Trap.ActiveTraps.Count; i++)
                        {
                            Trap asTrap = Trap.ActiveTraps[i];
                            if (asTrap.Owner == this.m_owner && asTrap.IsWallTrap)
                            {
                                asTrap.SetSelfDestruct(0f);
                            }
                        }
                        break;
                    }
                case AbilityUniqueSetType.Storms:
                    {
                        var projectiles = Projectile.ActiveProjectiles;
                        // Walking from the end keeps the indexes still to be visited valid if
                        // Destroy removes a projectile from the list.
                        for (int i = projectiles.Count - 1; i >= 0; --i)
                        {
                            Projectile currentObj = projectiles[i];
                            if (currentObj && currentObj.Owner == this.m_owner && currentObj.AbilityOrigin != null && currentObj.AbilityOrigin.GenericAbilityData.UniqueSet == AbilityUniqueSetType.Storms)
                            {
                                currentObj.Destroy(false);
                            }
                        }
                        break;
                    }
            }
        }

        public void ActivateOneHitStatusEffects()
        {
        }

        protected virtual bool OverrideEffectApplication
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Marks the effects as applied before adding them to the owner.
        /// </summary>
        protected void ApplyStatusEffects()
        {
            AreStatusEffectsApplied = true;
            ApplyStatusEffectsTo(Owner);
        }

        /// <summary>
        /// Needs owner stats with a status effect manager; without one, the applied flag stays set.
        /// It clears effects whose origin is this ability and those from each mod that adds ability
        /// effects, since those mods were recorded as the origin.
        /// </summary>
        protected void ClearStatusEffects()
        {
            if (OwnerStats && OwnerStats.StatusEffectManager)
            {
                AreStatusEffectsApplied = false;
                OwnerStats.StatusEffectManager.ClearStatusEffectsByOrigin(this);
                for (int i = 0; i < AbilityMods.Count; i++)
                {
                    AbilityMod abilityMod = AbilityMods[i];
                    if (abilityMod.AbilityModData.Type == AbilityModType.AddAbilityStatusEffects)
                    {
                        OwnerStats.StatusEffectManager.ClearStatusEffectsByOrigin(abilityMod);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the data's effects and those of AddAbilityStatusEffects mods, each recorded with
        /// this ability or the mod as origin so it can be cleared by origin later. When an attack
        /// exists, OneHitUse effects are skipped because ApplyOneHitUseStatusEffects applies them
        /// on hit. Without an attack they are applied here.
        /// </summary>
        protected void ApplyStatusEffectsTo(GameObject target)
        {
            var statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(target);
            if (statusEffectManager != null)
            {
                for (int i = 0; i < GenericAbilityData.StatusEffects.Count; i++)
                {
                    if (Attack != null && GenericAbilityData.StatusEffects[i].DurationType == StatusEffectDurationType.OneHitUse)
                    {
                        // One-hit effects are applied on hit
                        continue;
                    }
                    statusEffectManager.AddNewEffect(GenericAbilityData.StatusEffects[i], this, Empowered);
                }
                for (int i = 0; i < AbilityMods.Count; i++)
                {
                    AbilityMod abilityMod = AbilityMods[i];
                    if (abilityMod.AbilityModData.Type == AbilityModType.AddAbilityStatusEffects)
                    {
                        for (int j = 0; j < abilityMod.AbilityModData.StatusEffects.Count; j++)
                        {
                            if (Attack != null && abilityMod.AbilityModData.StatusEffects[j].DurationType == StatusEffectDurationType.OneHitUse)
                            {
                                // One-hit effects are applied on hit
                                continue;
                            }

                            statusEffectManager.AddNewEffect(abilityMod.AbilityModData.StatusEffects[j], abilityMod, Empowered);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does the reverse of ApplyStatusEffectsTo: it applies only the OneHitUse effects, from
        /// the data and from AddAbilityStatusEffects mods, using the caller's empowered flag
        /// instead of Empowered.
        /// </summary>
        public void ApplyOneHitUseStatusEffects(GameObject target, bool empowered)
        {
            var statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(target);
            if (statusEffectManager != null)
            {
                for (int i = 0; i < GenericAbilityData.StatusEffects.Count; i++)
                {
                    if (GenericAbilityData.StatusEffects[i].DurationType == StatusEffectDurationType.OneHitUse)
                    {
                        statusEffectManager.AddNewEffect(GenericAbilityData.StatusEffects[i], this, empowered);
                    }
                }
                for (int i = 0; i < AbilityMods.Count; i++)
                {
                    AbilityMod abilityMod = AbilityMods[i];
                    if (abilityMod.AbilityModData.Type == AbilityModType.AddAbilityStatusEffects)
                    {
                        for (int j = 0; j < abilityMod.AbilityModData.StatusEffects.Count; j++)
                        {
                            if (abilityMod.AbilityModData.StatusEffects[j].DurationType == StatusEffectDurationType.OneHitUse)
                            {
                                statusEffectManager.AddNewEffect(abilityMod.AbilityModData.StatusEffects[j], abilityMod, empowered);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears only effects whose origin is this ability; effects that came from mods remain.
        /// </summary>
        protected void ClearStatusEffectsFrom(GameObject target)
        {
            var statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(target);
            if (statusEffectManager != null)
            {
                statusEffectManager.ClearStatusEffectsByOrigin(this);
            }
        }

        /// <summary>
        /// Swaps the owner's materials while the ability is active; DeactivateMaterialReplacement
        /// restores them, and both do nothing without an owner or a replacement.
        /// </summary>
        protected void ApplyMaterialReplacement()
        {
            if ((Owner && !DataObject.IsNullOrEmpty(GenericAbilityData.SelfMaterialReplacement)))
            {
                GenericAbilityData.SelfMaterialReplacement.Replace(Owner);
            }
        }

        public void DeactivateMaterialReplacement()
        {
            if ((Owner && !DataObject.IsNullOrEmpty(GenericAbilityData.SelfMaterialReplacement)))
            {
                GenericAbilityData.SelfMaterialReplacement.Restore(Owner);
            }
        }

        /// <summary>
        /// Fires each effect attached to the owner for the given event. When the ability came from
        /// an equippable with a renderer, the item becomes the primary anchor and the owner the
        /// secondary one.
        /// </summary>
        public void FireCasterVisualEffect(AbilityVisualEffectEvent effectEvent)
        {
            for (int i = 0; i < GenericAbilityData.VisualEffects.Length; i++)
            {
                GenericAbilityVisualEffect effectData = GenericAbilityData.VisualEffects[i];
                if (effectData.AttachObject == EffectAttachObject.Owner &&
                    effectData.Event == effectEvent)
                {
                    GameObject mapObj = Owner;
                    GameObject secondaryMapObj = null;
                    if (EquippableOrigin != null && EquippableOrigin.ItemRenderer != null)
                    {
                        secondaryMapObj = mapObj;
                        mapObj = EquippableOrigin.ItemRenderer.gameObject;
                    }
                    FireVisualEffect(effectData, mapObj, secondaryMapObj);
                }
            }
        }

        /// <summary>
        /// Does nothing for the None event. Otherwise it fires every effect attached to the target
        /// for the event, using the target object as anchor.
        /// </summary>
        public void FireTargetVisualEffect(AbilityVisualEffectEvent effectEvent, GameObject target)
        {
            if (effectEvent == AbilityVisualEffectEvent.None)
            {
                return;
            }

            for (int i = 0; i < GenericAbilityData.VisualEffects.Length; i++)
            {
                GenericAbilityVisualEffect effectData = GenericAbilityData.VisualEffects[i];
                if (effectData.AttachObject == EffectAttachObject.Target &&
                    effectData.Event == effectEvent)
                {
                    FireVisualEffect(effectData, target, null);
                }
            }
        }

        /// <summary>
        /// A location has no object to attach to, so only target effects set to the ground attach
        /// point fire here.
        /// </summary>
        protected void FireTargetVisualEffect(AbilityVisualEffectEvent effectEvent, Vector3 target)
        {
            if (effectEvent == AbilityVisualEffectEvent.None)
            {
                return;
            }

            for (int i = 0; i < GenericAbilityData.VisualEffects.Length; i++)
            {
                GenericAbilityVisualEffect effect = GenericAbilityData.VisualEffects[i];
                if (effect.AttachObject == EffectAttachObject.Target && 
                    effect.Event == effectEvent &&
                    effect.AttachPoint == EffectAttachType.Ground)
                {
                    FireGroundOnlyVisualEffect(effect, target);
                }
            }
        }

        /// <summary>
        /// A missing anchor logs an error and fires nothing. Otherwise the effect is placed at the
        /// anchor's position and rotation at scale 1.
        /// </summary>
        private void FireVisualEffect(GenericAbilityVisualEffect effectData, GameObject primaryMapObj, GameObject secondaryMapObj)
        {
            if (primaryMapObj == null)
            {
                Debug.LogError("No map object provided.");
            }
            else
            {
                GameUtilities.FireVisualEffect(effectData.VisualEffect,
                    effectData.AttachPoint,
                    effectData.AttachMode,
                    this,
                    primaryMapObj.transform.position,
                    1.0f,
                    primaryMapObj.transform.rotation,
                    primaryMapObj,
                    secondaryMapObj,
                    effectData.MeshType,
                    false);
            }
        }

        private void FireGroundOnlyVisualEffect(GenericAbilityVisualEffect effectData, Vector3 position)
        {
            GameUtilities.FireVisualEffect(effectData.VisualEffect,
                effectData.AttachPoint,
                effectData.AttachMode,
                this,
                position,
                1.0f,
                Quaternion.identity,
                null,
                null,
                EffectMeshType.None,
                false);
        }

        /// <summary>
        /// Deactivates every other ability of the owner that shares this modal group. It needs a
        /// group and owner stats, and with onlyUi true the condition never matches, so nothing is
        /// deactivated.
        /// </summary>
        public void DeactivateOtherModal(bool onlyUi = false)
        {
            if (DataObject.IsNullOrEmpty(GenericAbilityData.ModalGroup))
            {
                return;
            }
            if (OwnerStats == null)
            {
                return;
            }
            IEnumerator<GenericAbility> enumerator = OwnerStats.AbilityList.Abilities.GetEnumerator();
            while (enumerator.MoveNext())
            {
                GenericAbility genericAbility = enumerator.Current;
                if (genericAbility != this && genericAbility.GenericAbilityData.ModalGroup.Equals(GenericAbilityData.ModalGroup) && !onlyUi)
                {
                    genericAbility.Deactivate(true);
                }
            }
        }

        /// <summary>
        /// Call just before an activation to keep it quiet; that activation clears the flag again.
        /// </summary>
        public void HideActivateEffects()
        {
            m_hideActivateEffects = true;
        }

        /// <summary>
        /// Uses Time.deltaTime, so it expects one call per frame. It counts the timers down, then
        /// returns early for ownerless or paperdoll abilities. Otherwise it handles forced
        /// deactivation, passive toggling and triggered-passive messages, and finally calls
        /// UpdateImpl.
        /// </summary>
        public void Update()
        {
            // Update perEncounter reset timer.
            // Later, when this timer drops to 0, ability counters will be reset.
            if ((GenericAbilityData.UsageType == CooldownType.PerEncounter) && !GameState.InCombat
                && m_perEncounterResetTimer > 0.0f)
            {
                // Holds the reset while the owner's AI is still in an attack intro with time
                // remaining, so the counter does not reset during the lead-in to a fight.
                AttackIntroState attackIntro = (OwnerAI != null && OwnerAI.BehaviorStack.CurrentBehavior != null
                    ? OwnerAI.BehaviorStack.CurrentBehavior.CurrentState as AttackIntroState : null);
                if (attackIntro == null || attackIntro.GetRemainingTime() <= 0.0f)
                {
                    // Example: with PostCombatRefreshTime at 10 and 60 frames per second, the
                    // counter resets after about 600 frames out of combat.
                    m_perEncounterResetTimer -= Time.deltaTime;
                    if (m_perEncounterResetTimer <= 0.0f)
                    {
                        // Reset the counter
                        m_useCounter = 0;
                        m_perEncounterResetTimer = 0.0f;
                    }
                }
            }

            // Runs even without an owner, so cooldowns keep expiring. The timer may end slightly
            // below zero, which still reads as not cooling down.
            if (m_cooldownTimer > 0.0f)
            {
                m_cooldownTimer -= Time.deltaTime;
            }

            if (Owner == null)
            {
                return;
            }
            if (Paperdoll.IsObjectPaperdoll(Owner))
            {
                return;
            }

            if (Active)
            {
                // A modal is switched off as soon as the owner's stats disable modal abilities.
                if (GenericAbilityData.IsModal && (OwnerStats != null) && OwnerStats.GetDisableModalAbilities())
                {
                    Deactivate(true);
                    return;
                }
                // Deactivation prerequisites apply only when they hold at least one component;
                // once they pass, the active ability turns itself off.
                if (GenericAbilityData.DeactivationPrerequisites.Conditional != null 
                    && GenericAbilityData.DeactivationPrerequisites.Conditional.Components != null 
                    && GenericAbilityData.DeactivationPrerequisites.Conditional.Components.Count > 0
                    && Prerequisites.PassesPrerequisites(Owner, Owner, Owner, GenericAbilityData.DeactivationPrerequisites))
                {
                    Deactivate(true);
                    return;
                }
            }

            // If we are a passive, check for (re)activation.
            if (GenericAbilityData.IsPassive)
            {
                // Passives switch on whenever they can apply and are ready. They switch off when
                // PassiveShouldDeactivate finds a blocking reason other than a resource shortage.
                if (!Active)
                {
                    if (CanApply() && Ready)
                    {
                        Activate(Owner);
                    }
                }
                else
                {
                    if (PassiveShouldDeactivate)
                    {
                        Deactivate(true);
                    }
                }
            }

            // Triggered passives skip the normal activation messages, so their triggers are
            // reported here, once per flag, and the flags are then reset.
            if (IsTriggeredPassive)
            {
                if (EffectTriggeredThisFrame)
                {
                    if (m_owner && FogOfWar.IsFullyVisible(m_owner.transform.position))
                    {
                        ReportActivation(true);
                    }

                    EffectTriggeredThisFrame = false;
                }

                if (EffectUntriggeredThisFrame)
                {
                    if (m_owner && FogOfWar.IsFullyVisible(m_owner.transform.position))
                    {
                        ReportDeactivation(true);
                    }
                    EffectUntriggeredThisFrame = false;
                }
            }
            UpdateImpl();
        }

        protected virtual void UpdateImpl()
        {
        }

        /// <summary>
        /// Spends the cost of one use. Free, stat-less or resource-ignoring abilities spend
        /// nothing, and a pending IgnoreNextResourceCost is used up in place of the cost.
        /// </summary>
        public void ConsumeResources()
        {
            if (!UsesResources)
            {
                return;
            }

            if (IgnoreNextResourceCost)
            {
                IgnoreNextResourceCost = false;
                return;
            }

            // A consumable origin loses one use whatever the usage type.
            if (ConsumableOrigin != null)
            {
                ConsumableOrigin.ExpendUse(Owner);
            }

            var casterStats = GetCasterStats();
            // Cooldown types spend a use from their window, and per-encounter ones also restart
            // the post-combat reset timer. Other types spend spell casts, class pool points or
            // accrued resource from the caster, unless the game ignores resource limits.
            if (IsCooldownUsageType)
            {
                m_useCounter += 1;
                if (GenericAbilityData.UsageType == CooldownType.PerEncounter)
                {
                    m_perEncounterResetTimer = GlobalGameSettingsGameData.Instance.PostCombatRefreshTime;
                }
            }
            else if ((casterStats != null))
            {
                if (GameState.Instance == null || !GameState.Instance.IgnoreResourceLimits)
                {
                    if (GenericAbilityData.IsSpellUsageType)
                    {
                        // A spell level outside 1 to MaxSpellLevel only logs a one-time warning
                        // and spends nothing. Example: with MaxSpellLevel 8, a level 9 spell is
                        // warned about and cast without spending a slot.
                        if (AbilityLevel < 1 || AbilityLevel > GlobalGameSettingsGameData.Instance.MaxSpellLevel)
                        {
                            UIDebug.LogOnceOnlyWarning("Ability '" + DebugName + "' with UsageType=Spell has out-of-range level " + AbilityLevel + " (valid: 1 - " + GlobalGameSettingsGameData.Instance.MaxSpellLevel + ").", UIDebug.Department.Design);
                        }
                        else
                        {
                            casterStats.ExpendSpellCast(AbilityClass, AbilityLevel);
                        }
                    }
                    else if (GenericAbilityData.IsClassPoolUsageType)
                    {
                        casterStats.ConsumeClassAbilityPoolPoints(AbilityClass, UsageValue);
                    }
                    else if (GenericAbilityData.IsAccruedResourceUsageType)
                    {
                        casterStats.ExpendAccruedResource(AbilityClass, UsageValue);
                    }
                }
            }
            // Empowered uses spend an empower point from the caster even when resource limits are
            // ignored.
            if ((casterStats != null) && Empowered)
            {
                casterStats.ComsumeEmpowerPoint();
            }
            if (OnConsumeResources != null)
            {
                OnConsumeResources(this, CombatEventArgs.Empty);
            }
        }

        /// <summary>
        /// Counts the remaining uses. Spells return casts left at their level, and pool or
        /// accrued-resource types divide the amount by the per-use cost with integer division, so 7
        /// points at cost 2 gives 3. Cooldown types give MaxUses minus uses spent, floored at 0.
        /// Any other case, including a cost of 0 or less, returns positive infinity.
        /// </summary>
        public OnyxInt UsesLeft()
        {
            var casterStats = GetCasterStats();
            if (GenericAbilityData.IsSpellUsageType)
            {
                return (casterStats != null ? casterStats.GetSpellCastsRemaining(AbilityClass, AbilityLevel) : 0);
            }
            else if (GenericAbilityData.IsClassPoolUsageType)
            {
                if (UsageValue > 0) {
                    return (casterStats != null ? casterStats.GetClassPowerPoolPointsAvailable(AbilityClass) / UsageValue : 0);
                }
            }
            else if (GenericAbilityData.IsAccruedResourceUsageType)
            {
                if (UsageValue > 0) {
                    return (casterStats != null ? casterStats.GetAccruedResource(AbilityClass) / UsageValue : 0);
                }
            }
            else if (IsCooldownUsageType)
            {
                int maxUses = this.MaxUses;
                if (m_useCounter >= maxUses)
                {
                    return 0;
                }
                return (maxUses - m_useCounter);
            }
            return OnyxInt.PositiveInfinity;
        }

        /// <summary>
        /// An animal companion draws on its summoner's stats, so its abilities spend and check the
        /// summoner's resources.
        /// </summary>
        public CharacterStats GetCasterStats()
        {
            CharacterStats casterStats = OwnerStats;
            if (OwnerAI != null && OwnerAI.SummonType == AISummonType.AnimalCompanion)
            {
                casterStats = ComponentUtils.GetComponent<CharacterStats>(OwnerAI.Summoner);
            }
            return casterStats;

        }

        public bool IsOwnerInRecovery
        {
            get
            {
                // Passive abilities never count as held up by the owner's recovery timer.
                return (!GenericAbilityData.IsPassive && OwnerStats != null && OwnerStats.RecoveryTimer > 0);
            }
        }

        public bool IsInTimedCooldown
        {
            get
            {

                return CooldownTimer > 0.0f;
            }
        }

        /// <summary>
        /// Takes the larger of the ability's own timer and, for modal abilities with owner stats,
        /// the group recovery kept on the owner. Example: an own timer of 2 seconds and a group
        /// recovery of 3.5 seconds give 3.5.
        /// </summary>
        public float CooldownTimer
        {
            get
            {
                float cooldownTimer = m_cooldownTimer;
                if (GenericAbilityData.IsModal && (OwnerStats != null))
                {
                    cooldownTimer = Mathf.Max(cooldownTimer, OwnerStats.GetModalRecovery(GenericAbilityData.ModalGroup));
                }
                return cooldownTimer;
            }
        }

        public float CooldownDuration
        {
            get
            {
                float cooldownTimer = m_cooldownTimer;
                if (GenericAbilityData.IsModal && (OwnerStats != null))
                {
                    cooldownTimer = Mathf.Max(cooldownTimer, GlobalGameSettingsGameData.Instance.ModalRecoveryTime);
                }
                return cooldownTimer;
            }
        }

        /// <summary>
        /// Computed the same way as UsageValue. For cooldown usage types it is the cap that
        /// m_useCounter is checked against.
        /// </summary>
        public int MaxUses
        {
            get
            {
                return GenericAbilityData.GetUsageValue(this, Owner);
            }
        }

        public bool IsValidTarget(GameObject target)
        {
            // If we are using our primary attack, we can be our own target.
            // That applies, but it is not actually a valid target.
            if (UsePrimaryOrFullAttack && (target != null) && (target == Owner))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Active abilities break the owner's invisibility when they activate; passives do not.
        /// </summary>
        public void RemoveInvisibility()
        {
            if (!GenericAbilityData.IsPassive && (OwnerStats != null))
            {
                OwnerStats.StatusEffectManager.ClearStatusEffectsByType(StatusEffectType.Invisible);
            }
        }

        /// <summary>
        /// Appends each mod's talent once, skipping talents the list already holds.
        /// </summary>
        public void GetTalents(List<GenericTalentGameData> talents)
        {
            for (int i = 0; i < AbilityMods.Count; i++)
            {
                if (!talents.Contains(AbilityMods[i].TalentOrigin))
                {
                    talents.Add(AbilityMods[i].TalentOrigin);
                }
            }
        }

        /// <summary>
        /// Throws on null or empty data. If the ability's effects are already on the owner, the
        /// mod's ability effects are added right away with the mod as origin, so a running ability
        /// picks them up without being reactivated.
        /// </summary>
        public void AddAbilityMod(AbilityModGameData modData, GenericTalentGameData talentOrigin)
        {
            if (DataObject.IsNullOrEmpty(modData))
            {
                throw new ArgumentNullOrEmptyException("modData");
            }

            var abilityMod = new AbilityMod(modData, talentOrigin, this);
            AbilityMods.Add(abilityMod);

            if (AreStatusEffectsApplied)
            {
                if (modData.Type == AbilityModType.AddAbilityStatusEffects)
                {
                    for (int i = 0; i < modData.StatusEffects.Count; i++)
                    {
                        OwnerStats.StatusEffectManager.AddNewEffect(modData.StatusEffects[i], abilityMod, Empowered);
                    }
                }
            }
        }

        /// <summary>
        /// Removes at most one entry: the last one that matches both the data and the talent, after
        /// clearing the effects it placed on the owner. If nothing matches, nothing happens.
        /// </summary>
        public void RemoveAbilityMod(AbilityModGameData mod, GenericTalentGameData talentOrigin)
        {
            if (DataObject.IsNullOrEmpty(mod))
            {
                throw new ArgumentNullOrEmptyException("mod");
            }

            for (int i = AbilityMods.Count - 1; i >= 0; i--)
            {
                AbilityMod abilityMod = AbilityMods[i];
                if ((abilityMod.AbilityModData == mod)
                    && (abilityMod.TalentOrigin == talentOrigin))
                {
                    OwnerStats.StatusEffectManager.ClearStatusEffectsByOrigin(abilityMod);
                    AbilityMods.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Applies each mod of the requested type in list order. Attack-speed and negative
        /// religious trait multipliers combine through Multiply and every other type through Add,
        /// each recorded in the breakdown under the mod's talent.
        /// </summary>
        public AdjustedValue AdjustValueByAbilityMods(AdjustedValue value, AbilityModType type, StatBreakdown breakdown = null)
        {
            for (int i = 0; i < AbilityMods.Count; i++)
            {
                AbilityMod abilityMod = AbilityMods[i];
                if (abilityMod.AbilityModData.Type == type)
                {
                    if (abilityMod.AbilityModData.Type == AbilityModType.AttackSpeedMultiplier || abilityMod.AbilityModData.Type == AbilityModType.NegativeReligiousTraitMultiplier)
                    {
                        value.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, abilityMod.AbilityModData.Value, abilityMod.TalentOrigin));
                    }
                    else
                    {
                        value.Add(StatBreakdown.AddAdditiveBonus(breakdown, abilityMod.AbilityModData.Value, abilityMod.TalentOrigin));
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Puts the effects of each AddAttackStatusEffects mod on the enemy, with the mod as
        /// origin. Results are collected only when a list is passed, and an enemy without a status
        /// effect manager gets nothing.
        /// </summary>
        public void ApplyAbilityModAttackStatusEffects(GameObject enemy, DamageInfo hitInfo, List<StatusEffectAddResult> appliedEffects)
        {
            var statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(enemy);
            if (statusEffectManager == null)
            {
                return;
            }

            foreach (var abilityMod in AbilityMods)
            {
                if (abilityMod.AbilityModData.Type != AbilityModType.AddAttackStatusEffects)
                {
                    continue;
                }

                foreach (var statusEffect in abilityMod.AbilityModData.StatusEffects)
                {
                    var statusEffectResult = statusEffectManager.AddNewEffect(statusEffect, abilityMod, Empowered);
                    if (appliedEffects != null)
                    {
                        appliedEffects.Add(statusEffectResult);
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether any AddAttackStatusEffects mod carries an effect of the given type.
        /// </summary>
        public bool HasAbilityModAttackStatusEffect(StatusEffectType effectType)
        {
            foreach (var abilityMod in AbilityMods)
            {
                if (abilityMod.AbilityModData.Type != AbilityModType.AddAttackStatusEffects)
                {
                    continue;
                }

                foreach (var effect in abilityMod.AbilityModData.StatusEffects)
                {
                    if (effect.StatusEffectType == effectType)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks for a ReplaceParticleFX mod pair whose existing prefab has the same name as the
        /// given object and returns that pair's new prefab. The first match wins, and with no match
        /// or a null input the original comes back. Both prefabs of each pair are loaded on every
        /// call.
        /// </summary>
        public GameObject CheckForReplacedParticleFX(GameObject existing)
        {
            GameObject replacedFX = existing;

            if (existing != null)
            {
                foreach (var abilityMod in AbilityMods)
                {
                    if (abilityMod.AbilityModData.Type == AbilityModType.ReplaceParticleFX)
                    {
                        if (abilityMod.AbilityModData.ReplacedVisualEffects.Length > 0)
                        {
                            foreach (ReplacedVisualEffect replacedFXPair in abilityMod.AbilityModData.ReplacedVisualEffects)
                            {
                                GameObject originalFXPrefab = ResourceManager.LoadAsset(replacedFXPair.ExistingVisualEffect, AssetBundleHint.VFX, false) as GameObject;
                                GameObject newFXPrefab = ResourceManager.LoadAsset(replacedFXPair.NewVisualEffect, AssetBundleHint.VFX, false) as GameObject;
                                
                                if (originalFXPrefab.name == existing.name)
                                {
                                    return newFXPrefab;
                                }
                            }
                        }
                    }
                }
            }

            return replacedFX;
        }

        /// <summary>
        /// Chatter plays only when the ability has a vocalization; the begin-cast sound plays in
        /// every case.
        /// </summary>
        public void PlayVocalization()
        {
            if (Vocalization != ChatterAbilityVocalization.NoVocalization)
            {
                ChatterManager.Instance.SetChatterVariable(ChatterEventType.AbilityCast, AbilityClass);
                ChatterManager.Instance.StartSoundSetChatter(ChatterManager.GetEventFromAbility(Vocalization), Owner);
            }
            AbilityAudioManager.Instance.PlayBeginCast(this, Owner);
        }

        /// <summary>
        /// Overridable hooks subscribed by HookupEvents and removed by DetachEvents; the base
        /// versions do nothing.
        /// </summary>
        protected virtual void HandleStatsOnPreAttackRollCalculated(CombatEventArgs args)
        {
        }

        protected virtual void HandleStatsOnPreDamageApplied(GameObject source, CombatEventArgs args)
        {
        }

        protected virtual void HandleStatsOnPostDamageDealt(GameObject source, CombatEventArgs args)
        {
        }

        protected virtual void HandleStatsOnPostDamageApplied(GameObject source, CombatEventArgs args)
        {
        }

        protected virtual void HandleStatsOnAttackRollCalculated(CharacterStats source, CombatEventArgs args)
        {
        }

        protected virtual void HandleStatsOnApplyPenetrationRatio(GameObject source, CombatEventArgs args)
        {
        }

        protected virtual void HandleStatsOnActivateAbility(GenericAbility source, CombatEventArgs args)
        {
        }

        protected virtual void HandleStatsOnAttackEnter(GameObject source, CombatEventArgs args)
        {
        }

        public virtual int UIGetBonusAccuracyOnAttack(GameObject source, DamageInfo damage, StatBreakdown breakdown = null)
        {
            return 0;
        }

        protected virtual void HandleStatsOnAttackHitFrame(GameObject source, CombatEventArgs args)
        {
        }

        protected virtual void HandleStatsOnAttackHits(GameObject source, CombatEventArgs args)
        {
        }

        protected virtual void HandleStatsOnBeamHits(GameObject source, CombatEventArgs args)
        {
        }

        protected virtual void HandleStatsOnDeactivate(GenericAbility source, CombatEventArgs args)
        {
        }

        protected virtual void HandleStatsOnDamageFinal(GameObject source, CombatEventArgs args)
        {
        }

        public virtual void HandleStatsOnPostDamageDealtCallback(object source, CombatEventArgs args)
        {
        }

        public virtual void HandleStatsOnPostDamageDealtCallbackComplete()
        {
        }

        public virtual void HandleStatsOnAdded()
        {

        }

        public virtual void HandleStatsOnRemoved()
        {

        }

        /// <summary>
        /// Non-combat-only abilities switch off and get the OnlyOutsideCombat bit, while
        /// combat-only abilities lose their OnlyInCombat bit. HandleOnCombatEnd does the reverse,
        /// so the two bits follow the latest combat transition.
        /// </summary>
        public virtual void HandleOnCombatStart()
        {
            if (GenericAbilityData.IsNonCombatOnly)
            {
                Deactivate(true);
                m_eventDrivenWhyNotReady |= NotReadyMask(NotReadyValue.OnlyOutsideCombat);
            }

            if (GenericAbilityData.IsCombatOnly)
            {
                m_eventDrivenWhyNotReady &= ~(NotReadyMask(NotReadyValue.OnlyInCombat));
            }
        }

        public virtual void HandleOnCombatEnd()
        {
            if (GenericAbilityData.IsCombatOnly)
            {
                Deactivate(true);
                m_eventDrivenWhyNotReady |= NotReadyMask(NotReadyValue.OnlyInCombat);
            }

            if (GenericAbilityData.IsNonCombatOnly)
            {
                m_eventDrivenWhyNotReady &= ~(NotReadyMask(NotReadyValue.OnlyOutsideCombat));
            }
        }

        /// <summary>
        /// Sets the NotWhileMoving bit before deactivating, so the ability also reads as not ready
        /// until HandleOwnerStopsMoving clears the bit.
        /// </summary>
        public void HandleOwnerStartsMoving()
        {
            if (GenericAbilityData.ClearsOnMovement)
            {
                m_eventDrivenWhyNotReady |= NotReadyMask(NotReadyValue.NotWhileMoving);
                Deactivate(true);
            }
        }

        public void HandleOwnerStopsMoving()
        {
            if (GenericAbilityData.ClearsOnMovement)
            {
                m_eventDrivenWhyNotReady &= ~(NotReadyMask(NotReadyValue.NotWhileMoving));
            }
        }

        public virtual void HandleOnMyEffectApplied(StatusEffectInstance statusEffect)
        {
        }

        public virtual void HandleOnMyEffectRemoved(StatusEffectInstance statusEffect)
        {
        }

        protected virtual void HandleStatsOnKill(GameObject source, CombatEventArgs args)
        {
        }

        public void HandleStatusEffectsChanged()
        {
            UpdateWhyNotReadyFromStatusEffects();
        }

        /// <summary>
        /// Subscribed through HookupEvents, so it runs only while events are hooked. With
        /// TriggerOnHit set, it casts straight back at the attacker.
        /// </summary>
        public virtual void HandleOnDamaged(GameObject myObject, CombatEventArgs args)
        {
            if (GenericAbilityData.TriggerOnHit && (args.Attacker != null))
            {
                CastImmediately(args.Attacker);
            }
        }

        protected virtual void HandleOnHealed(GameObject myObject, CombatEventArgs args)
        {
        }

        protected virtual void HandleOnDeath(GameObject myObject, CombatEventArgs args)
        {
        }

        /// <summary>
        /// Rest refills PerRest abilities by zeroing their use counter.
        /// </summary>
        public void HandleGameOnResting()
        {
            if (GenericAbilityData.UsageType == CooldownType.PerRest)
            {
                m_useCounter = 0;
            }
        }

        [Obsolete]
        public void HandleGameOnStrongholdTurn()
        {
            if (GenericAbilityData.UsageType == CooldownType.PerStrongholdTurn)
            {
                m_useCounter = 0;
            }
        }

        /// <summary>
        /// Gives the bit for a not-ready reason: value 3 maps to 1 &lt;&lt; 3 = 8. Masks are
        /// combined with | and tested with &amp;.
        /// </summary>
        public static int NotReadyMask(NotReadyValue val)
        {
            return 1 << ((int)val);
        }

        /// <summary>
        /// Recomputes WhyNotReady and accepts the ability when InRecovery is the only bit set.
        /// </summary>
        public bool ReadyIgnoreRecovery
        {
            get
            {
                CalculateWhyNotReady();
                return ((WhyNotReady & ~NotReadyMask(NotReadyValue.InRecovery)) == 0);
            }
        }

        /// <summary>
        /// Recomputes WhyNotReady on every read. The properties below read WhyNotReady after
        /// calling Ready and rely on that refresh.
        /// </summary>
        public virtual bool Ready
        {
            get
            {
                CalculateWhyNotReady();
                return (WhyNotReady == 0);
            }
        }

        /// <summary>
        /// Shows the ability as usable while recovery is the only block, and modal abilities
        /// without a usage type are also excused OnlyInCombat. Abilities triggered automatically
        /// never show as ready. Example: a WhyNotReady of only InRecovery gives true, but
        /// InRecovery plus Dead gives false.
        /// </summary>
        public bool ReadyForUI
        {
            get
            {
                if (TriggeredAutomatically)
                {
                    return false;
                }

                bool isReady = Ready;
                int whyNotReady = WhyNotReady;

                // Excuse recovery times, 
                if (GenericAbilityData.IsModal && GenericAbilityData.UsageType == CooldownType.None)
                {
                    whyNotReady = whyNotReady & ~NotReadyMask(NotReadyValue.OnlyInCombat);
                }
                whyNotReady = whyNotReady & ~NotReadyMask(NotReadyValue.InRecovery);

                return isReady || whyNotReady == 0;
            }
        }

        /// <summary>
        /// True unless the AtMaxPer bit is set, whatever else blocks the ability.
        /// </summary>
        public bool ReadyOrMightBeReadySoon
        {
            get
            {
                bool isReady = Ready;
                return isReady || ((WhyNotReady & NotReadyMask(NotReadyValue.AtMaxPer)) == 0);
            }
        }

        /// <summary>
        /// True only when the ability is not ready and a pool or accrued-resource shortage is among
        /// the reasons.
        /// </summary>
        public bool OutOfResources
        {
            get
            {
                bool isReady = Ready;

                if (isReady)
                {
                    return false;
                }

                return (WhyNotReady & NotReadyMask(NotReadyValue.NotEnoughPowerPool)) != 0
                    || (WhyNotReady & NotReadyMask(NotReadyValue.NotEnoughAccruedResource)) != 0;
            }
        }

        /// <summary>
        /// Ignores the resource-shortage bits, so a passive stays on when it is only out of uses or
        /// pool. Any other reason, such as a failed prerequisite, turns it off.
        /// </summary>
        public bool PassiveShouldDeactivate
        {
            get
            {
                bool isReady = Ready;

                if (isReady)
                {
                    return false;
                }

                int whyNotReady = this.WhyNotReady;
                whyNotReady = whyNotReady & ~NotReadyMask(NotReadyValue.AtMaxPer);
                whyNotReady = whyNotReady & ~NotReadyMask(NotReadyValue.NotEnoughPowerPool);
                whyNotReady = whyNotReady & ~NotReadyMask(NotReadyValue.NotEnoughAccruedResource);

                return whyNotReady != 0;
            }
        }

        /// <summary>
        /// Rebuilds WhyNotReady from scratch. Uninitialized, hidden or ownerless abilities get
        /// NotInitialized, and a timed cooldown adds InModalRecovery. An active modal stops there,
        /// so no later check blocks it. After that, the event bits and the recovery, resource,
        /// prerequisite, stealth, death, invisibility, spell-slot, grimoire and level checks add
        /// their own bits.
        /// </summary>
        protected virtual void CalculateWhyNotReady()
        {
            WhyNotReady = 0;

            if (!m_initialized || !IsVisibleOnUI || Owner == null)
            {
                WhyNotReady |= NotReadyMask(NotReadyValue.NotInitialized);
            }

            if (IsInTimedCooldown)
            {
                WhyNotReady |= NotReadyMask(NotReadyValue.InModalRecovery);
            }

            if (Active && GenericAbilityData.IsModal)
            {
                return;
            }

            WhyNotReady |= m_eventDrivenWhyNotReady;
                
            if (IsOwnerInRecovery)
            {
                WhyNotReady |= NotReadyMask(NotReadyValue.InRecovery);
            }

            // Resource bits depend on UsesResources and are skipped while the game ignores
            // resource limits.
            if (UsesResources && !GameState.Instance.IgnoreResourceLimits)
            {
                if (IsCooldownUsageType && m_useCounter >= MaxUses)
                {
                    WhyNotReady |= NotReadyMask(NotReadyValue.AtMaxPer);
                }

                if (GenericAbilityData.IsAccruedResourceUsageType
                    && UsesLeft() <= 0)
                {
                    WhyNotReady |= NotReadyMask(NotReadyValue.NotEnoughAccruedResource);
                }

                if (GenericAbilityData.IsClassPoolUsageType
                    && UsesLeft() <= 0)
                {
                    WhyNotReady |= NotReadyMask(NotReadyValue.NotEnoughPowerPool);
                }
            }

            bool passesPrereqs = false;
            // A prerequisite that throws is logged and counted as a failure instead of escaping
            // from a readiness query.
            try
            {
                passesPrereqs = Prerequisites.PassesPrerequisites(Owner, Owner, Owner, GenericAbilityData.ActivationPrerequisites,
                    ExceptionMode.RethrowExceptFinal);
            }
            catch (Exception ex)
            {
                Debug.LogError("Error evaluating prerequisites for ability '" + DebugName + "' on object '" +
                    (Owner == null ? "<null>" : Owner.name) + "'. See the following exception.", Owner);
                Debug.LogException(ex);
            }
            if (!passesPrereqs)
            {
                WhyNotReady |= NotReadyMask(NotReadyValue.FailedPrerequisite);
            }

            if (GenericAbilityData.CannotActivateWhileInStealth && Stealth.IsInStealthMode(Owner, false))
            {
                WhyNotReady |= NotReadyMask(NotReadyValue.InStealth);
            }

            if (OwnerHealth != null && OwnerHealth.IsDead)
            {
                WhyNotReady |= NotReadyMask(NotReadyValue.Dead);
            }

            if (OwnerStats != null)
            {
                if (GenericAbilityData.CannotActivateWhileInvisible && OwnerStats.IsInvisible(false))
                {
                    WhyNotReady |= NotReadyMask(NotReadyValue.Invisible);
                }

                if (GenericAbilityData.IsSpellUsageType)
                {
                    if (UsesResources)
                    {
                        if (AbilityLevel > 0 && OwnerStats.GetSpellCastsRemaining(AbilityClass, AbilityLevel) <= 0)
                        {
                            WhyNotReady |= NotReadyMask(NotReadyValue.AtMaxPer);
                        }
                    }

                    if (RespectGrimoireCooldown && OwnerStats.CurrentGrimoireCooldown > 0) {
                        WhyNotReady |= NotReadyMask(NotReadyValue.GrimoireCooldown);
                    }
                }

                if (Source == AbilitySource.Grimoire)
                {
                    // Grimoire abilities also need the owner's power level in the ability's class
                    // to reach the ability level. Example: class power level 3 blocks a level 4
                    // spell.
                    if (IHasCharacterClassesUtility.GetClassPowerLevel(OwnerStats, GenericAbilityData.AbilityClass) < GenericAbilityData.AbilityLevel)
                    {
                        WhyNotReady |= NotReadyMask(NotReadyValue.InvalidLevel);
                    }
                }
            }

            // Pulsed area attacks count as in recovery while the owner is unconscious.
            if (Attack is AttackPulsedAOE && OwnerHealth != null && OwnerHealth.IsUnconscious)
            {
                WhyNotReady |= NotReadyMask(NotReadyValue.InRecovery);
            }
        }

        /// <summary>
        /// Returns a subset of CalculateWhyNotReady, as an int mask. This is the subset of NotReadyValues that is used
        /// by DecisionTreeItemAbilityReady in AI decision trees for deciding whether this ability is "currently ready" to be used
        /// This function can be overriden instead of CalculateWhyNotReady by subclasses to define a more fine tuned Ready
        /// function for AI decision trees.
        /// </summary>
        public virtual int GetWhyNotReadyDecisionTree()
        {
            // Compared with CalculateWhyNotReady, this leaves out cooldown, recovery,
            // prerequisites, stealth, death and invisibility, keeps only the Disabled event bit
            // and does not consult IgnoreResourceLimits.
            int whyNotReady = 0;

            if (!m_initialized)
            {
                whyNotReady |= NotReadyMask(NotReadyValue.NotInitialized);
            }

            if (Active && GenericAbilityData.IsModal)
            {
                return whyNotReady;
            }

            whyNotReady |= (m_eventDrivenWhyNotReady & DecisionTreeEventDrivenWhyNotReadies);

            if (UsesResources)
            {
                if (IsCooldownUsageType && m_useCounter >= MaxUses)
                {
                    whyNotReady |= NotReadyMask(NotReadyValue.AtMaxPer);
                }

                if (GenericAbilityData.IsAccruedResourceUsageType
                    && UsesLeft() <= 0)
                {
                    whyNotReady |= NotReadyMask(NotReadyValue.NotEnoughAccruedResource);
                }

                if (GenericAbilityData.IsClassPoolUsageType
                    && UsesLeft() <= 0)
                {
                    whyNotReady |= NotReadyMask(NotReadyValue.NotEnoughPowerPool);
                }
            }

            if (OwnerStats != null)
            {
                if (GenericAbilityData.IsSpellUsageType)
                {
                    if (UsesResources)
                    {
                        if (AbilityLevel > 0 && OwnerStats.GetSpellCastsRemaining(AbilityClass, AbilityLevel) <= 0)
                        {
                            whyNotReady |= NotReadyMask(NotReadyValue.AtMaxPer);
                        }
                    }

                    if (RespectGrimoireCooldown && OwnerStats.CurrentGrimoireCooldown > 0) {
                        whyNotReady |= NotReadyMask(NotReadyValue.GrimoireCooldown);
                    }
                }

                if (Source == AbilitySource.Grimoire)
                {
                    if (IHasCharacterClassesUtility.GetClassPowerLevel(OwnerStats, GenericAbilityData.AbilityClass) < GenericAbilityData.AbilityLevel)
                    {
                        whyNotReady |= NotReadyMask(NotReadyValue.InvalidLevel);
                    }
                }
            }
            return whyNotReady;
        }

        /// <summary>
        /// Mask written by CalculateWhyNotReady. Reading it without a fresh Ready call returns the
        /// last computed result.
        /// </summary>
        public int WhyNotReady { get; protected set; }

        /// <summary>
        /// Keeps the Disabled bit in m_eventDrivenWhyNotReady in step with the owner's status
        /// effects; the Owner setter and HandleStatusEffectsChanged call it. Passive and modal
        /// abilities never get the bit from here. Other abilities get it while a matching disabling
        /// effect is present, and lose it otherwise.
        /// </summary>
        private void UpdateWhyNotReadyFromStatusEffects()
        {
            if (OwnerStats != null && !IsPassiveOrModal
                && (OwnerStats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.DisableActiveAbilities)
                || (IsHostile(null) && OwnerStats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.DisableHostileAbilities))
                || (GenericAbilityData.IsModal && OwnerStats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.DisableModalAbilities))
                || (GenericAbilityData.IsSpell && OwnerStats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.DisableSpellcasting))
                || OwnerStats.StatusEffectManager.HasStatusEffect(StatusEffectType.DisableKeywordAbilities, new StatusEffectQueryParams { KeywordSource = GenericAbilityData })))
            {
                m_eventDrivenWhyNotReady |= NotReadyMask(NotReadyValue.Disabled);
            }
            else
            {
                m_eventDrivenWhyNotReady &= ~NotReadyMask(NotReadyValue.Disabled);
            }
        }

        public bool HasActivationPrerequisite()
        {
            return false;
        }

        public float RequiresCombatTimeAtLeast()
        {
            return 0.0f;
        }

        public bool IsInvocation
        {
            get
            {
                // Chanter abilities that spend an accrued resource count as invocations.
                return (AbilityClass == CharacterClass.Chanter) && GenericAbilityData.IsAccruedResourceUsageType;
            }
        }

        public int PhraseCost
        {
            get
            {
                // Chanter abilities cost their usage value floored at zero, and other classes
                // report 0. Example: a usage value of -1 gives 0.
                if (AbilityClass == CharacterClass.Chanter)
                {
                    return Mathf.Max(0, UsageValue);
                }
                return 0;
            }
        }

        protected virtual bool ShowNormalActivationMessages()
        {
            // Triggered passives are reported from Update instead, so the normal activation and
            // deactivation messages are turned off for them.
            return !IsTriggeredPassive;
        }

        /// <summary>
        /// Counts as a triggered passive when the ability is passive and its data lists at least
        /// one status effect.
        /// </summary>
        private bool IsTriggeredPassive
        {
            get
            {
                if (!GenericAbilityData.IsPassive)
                {
                    return false;
                }

                if (GenericAbilityData.StatusEffects.Count == 0)
                {
                    return false;
                }
                
                return true;
            }
        }
        
        public bool IsPassiveOrModal
        {
            get
            {
                return (GenericAbilityData.IsPassive || GenericAbilityData.IsModal);
            }
        }

        public virtual bool ShouldAutoDeactivate
        {
            get
            {
                // Passive and modal abilities stay on after a hit frame; every other ability is
                // one-shot unless a subclass overrides this.
                return !IsPassiveOrModal;
            }
        }

        /// <summary>
        /// Setting the value refreshes the ability bar, and hidden abilities also read as
        /// NotInitialized in CalculateWhyNotReady. Load writes the backing field directly, so no
        /// refresh happens during loading.
        /// </summary>
        public bool IsVisibleOnUI
        {
            get
            {
                return m_isVisibleOnUI;
            }
            set
            {
                m_isVisibleOnUI = value;
                if (UIAbilityBar.Instance != null)
                {
                    UIAbilityBar.Instance.RefreshAbilities();
                }
            }
        }

        public bool IsEmpowerable
        {
            get
            {
                // Only active abilities gained through progression or a grimoire can be empowered.
                return !IsPassiveOrModal && HasLevelScaling && (Source == AbilitySource.Progression || Source == AbilitySource.Grimoire);
            }
        }

        public virtual bool IsHostile(GameObject enemy)
        {
            // Without an attack the ability never counts as hostile.
            return Attack != null && Attack.IsHostile(enemy);
        }

        protected virtual void GetAllDefenses(CharacterStats attacker, bool[] defenses, IList<int> accuracies)
        {
            if (Attack != null)
            {
                Attack.AttackData.GetAllDefenses(attacker, this, Attack, defenses, accuracies);
            }
        }

        /// <summary>
        /// Destroys the attack, then clears Owner, which detaches events and empties the component
        /// cache. Finally it drops the attack reference, so a later Attack read allocates a new
        /// one.
        /// </summary>
        public virtual void Destroy()
        {
            if (m_attack != null)
            {
                m_attack.Destroy();
            }
            Owner = null;
            if (m_attack != null)
            {
                m_attack = null;
            }
        }

        public string GetStatBlock(GameObject owner)
        {
            return GenericAbilityData.GetStatBlockHelper(this, Owner);
        }

        public string GetTypeBlock()
        {
            return GenericAbilityData.GetTypeBlock();
        }

        public string GetFlavorText()
        {
            return GenericAbilityData.GetFlavorText();
        }

        public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
        {
            // Falls back to the ability's own Owner when no owner is given.
            return GenericAbilityData.GetStatBlockEffectsHelper(this, ((owner != null) ? owner : Owner), stringEffects);
        }

        public virtual InspectWindowType GetInspectWindowType()
        {
            return InspectWindowType.Large;
        }

        public string GetTooltipContent(GameObject owner, bool advancedMode)
        {
            return GetTooltipContentHelper(owner, StatusEffectFormatMode.Tooltip, advancedMode);
        }

        /// <summary>
        /// Builds the lines in order: accuracy with defense icons when the owner has stats and the
        /// attack reports accuracies, then damage and penetration, the interrupt type and finally
        /// the data's own content. Trim removes the last line break.
        /// </summary>
        public virtual string GetTooltipContentHelper(GameObject owner, StatusEffectFormatMode mode, bool advancedMode)
        {
            StringBuilder tooltip = new StringBuilder();

            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(owner);
            if (stats)
            {
                List<int> accuracies = new List<int>();
                // Holds one flag per defense type, filled by GetAllDefenses; each index is cast to
                // DefenseType to choose its icon and color.
                bool[] defenses = new bool[4];
                GetAllDefenses(stats, defenses, accuracies);
                if (accuracies.Count > 0)
                {
                    string accuracyString = TextUtils.FuncJoin<int>(i => { return i.ToString(); }, accuracies, GuiStringTable.Comma());
                    string defenseString = string.Empty;
                    if (defenses.Length > 0)
                    {
                        for (int i = 0; i < defenses.Length; ++i)
                        {
                            if (defenses[i])
                            {
                                defenseString += TextTagging.CreateSpriteTag(UICharacterStatIconGetter.GetDefenseTypeSprite((DefenseType)i), UICharacterStatIconGetter.GetDefenseTypeColor((DefenseType)i));
                            }
                        }
                    }
                    tooltip.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(369), StatBlockUtils.StringKeyColors.Default, GuiStringTable.Format(1605, accuracyString, defenseString)));
                }
            }

            AttackBase attack = Attack;
            if (attack != null)
            {
                if (attack.AttackData.DoesDamage)
                {
                    tooltip.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(428), StatBlockUtils.StringKeyColors.Default, attack.AttackData.DamageData.GetString(stats, null, attack.AttackData, attack, 1f)));
                    // Raw damage gets no penetration line.
                    if (attack.AttackData.DamageData.DamageType != DamageType.Raw)
                    {
                        tooltip.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(2585), StatBlockUtils.StringKeyColors.Default, attack.AttackData.PenetrationRating.ToStringLocal("#0") + attack.AttackData.DamageData.GetDamageTypeString()));
                    }
                }

                if (attack.InterruptsOn != HitType.None)
                {
                    tooltip.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(2587), StatBlockUtils.StringKeyColors.Default, GuiStringTable.GetHitTypeString(attack.InterruptsOn)));
                }
            }

            tooltip.AppendLine(GenericAbilityData.GetTooltipContentHelper(this, Owner, mode, advancedMode));

            return tooltip.ToString().Trim();
        }

        /// <summary>
        /// OverrideName takes precedence over the data's name. With neither, the result is an empty
        /// string.
        /// </summary>
        public string GetName(Gender gender)
        {
            if (!String.IsNullOrEmpty(OverrideName))
            {
                return OverrideName;
            }
            if (!DataObject.IsNullOrEmpty(GenericAbilityData))
            {
                return GenericAbilityData.GetName(gender);
            }
            return String.Empty;
        }

        /// <summary>
        /// Falls back from the data's icon to the origin's icon and finally to a placeholder sprite
        /// from the ability atlas.
        /// </summary>
        public SpriteKey GetSpriteIcon()
        {
            if (!string.IsNullOrEmpty(GenericAbilityData.Icon))
            {
                return GenericAbilityData.GetSpriteIcon();
            }
            else if (Origin != null)
            {
                return Origin.GetSpriteIcon();
            }
            else
            {
                return new SpriteKey(UIAtlasManager.Instance.AbilityIcons, "missing_icon");
            }
        }
    }
}
