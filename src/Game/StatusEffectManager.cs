/*
 * Keeps the list of status effects active on one character and runs their lifecycle. Effects enter
 * through the AddNewEffect family, which checks requirements, builds an instance and passes it to
 * AddEffect; there the game data's application behavior decides whether the effect is merged,
 * stacked, rejected or added. Handlers subscribed in OnyxStart forward combat, health, movement,
 * equipment and time events to every listed effect, and the same handlers are removed in
 * OnyxDestroy. The flat effect list and the bundle list have to change together, and the helper
 * methods for adding, swapping and removing keep them in step. Saving writes the effects as a
 * binary or JSON stream, loading rebuilds the list, and PostLoad then rebuilds the bundles from
 * it.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.IO;
using System;
using System.Linq;

using Onyx;
using Newtonsoft.Json;

using Game.GameData;

namespace Game
{
    /// <summary>
    /// Serves as the per-character store for status effects and as the source of stat queries,
    /// which all go through a lazily created StatusEffectContext. Only the objects in
    /// m_statusEffects are the listed effects; each entry can carry further stacked instances of
    /// its own, and for the Count methods those instances count through StackCount. Callers can
    /// enumerate the manager directly, read the read-only views, or use the search and count
    /// methods, most of which skip effects that are not applied.
    /// </summary>
    [System.Serializable]
    public class StatusEffectManager : OnyxBehavior, IPersistentData, IPersistentDataJson, IEnumerable<StatusEffectInstance>, IStatusEffectContextInstanceSource, IStatusEffectContextSource
    {
        /// <summary>
        /// Save format version written for this component. Load accepts 2, which adds the
        /// stacked-effects section, and 1, which has only the main list; any other value throws.
        /// </summary>
        public const int SaveVersion = 2;

        /// <summary>
        /// Identifies this component type in save data. Each saved effect also writes the type ID
        /// it reports, and the load path turns those GUIDs back into types through SaveLoadManager.
        /// </summary>
        public static readonly System.Guid TypeID = new System.Guid("72b34912-8170-4267-aaa8-d081690666d7");

        /// <summary>
        /// Records the version passed to the most recent Load call and picks the reader to use; it
        /// stays 0 until something is loaded.
        /// </summary>
        [System.NonSerialized]
        private int m_loadVersion = 0;

        /// <summary>
        /// Holds the two lists that make up the saved state. Both are marked NonSerialized, so the
        /// engine's field serializer skips them and they persist only through Save, SaveJson and
        /// Load.
        /// </summary>
        [System.Serializable]
        class PersistentData
        {
            /// <summary>
            /// Top-level effects on this character. Every search, count and event fan-out walks
            /// this list.
            /// </summary>
            [System.NonSerialized] public List<StatusEffectInstance> m_statusEffects = new List<StatusEffectInstance>();
            /// <summary>
            /// Stacked instances gathered from every top-level effect by PreSave, or read back by
            /// LoadVersion2. Outside those steps the list may hold an old snapshot.
            /// </summary>
            [System.NonSerialized] public List<StatusEffectInstance> m_serializedStackedEffects = new List<StatusEffectInstance>();
        }

        /// <summary>
        /// The container is created with the component, so both lists exist before any load or add.
        /// </summary>
        [UnityEngine.HideInInspector] PersistentData m_persistentStatusEffectManager = new PersistentData();

        /// <summary>
        /// Forwards to the list in the persistent container, so code that uses this property and
        /// code that goes through the container directly touch the same list object.
        /// </summary>
        private List<StatusEffectInstance> m_statusEffects
        {
            get { return m_persistentStatusEffectManager.m_statusEffects; }
            set { m_persistentStatusEffectManager.m_statusEffects = value; }
        }

        private List<StatusEffectInstance> m_serializedStackedEffects
        {
            get { return m_persistentStatusEffectManager.m_serializedStackedEffects; }
            set { m_persistentStatusEffectManager.m_serializedStackedEffects = value; }
        }

        /// <summary>
        /// Created on first access by the Context property and kept for the component's lifetime.
        /// </summary>
        StatusEffectContext m_context;

        /// <summary>
        /// Cached IStatusEffectTarget component on this object. It is passed to effects in OnAdd
        /// and to the game data when requirements are checked.
        /// </summary>
        IStatusEffectTarget m_target;

        /// <summary>
        /// Groups of listed effects. AddStatusEffectToBundle, RemoveInstanceFromLists and PostLoad
        /// keep it in step with m_statusEffects, and an emptied bundle is dropped right away.
        /// </summary>
        private List<StatusEffectBundle> m_statusEffectBundles = new List<StatusEffectBundle>();

        /// <summary>
        /// Read-only view wrapping the list object that exists on first access, so later adds and
        /// removals on that list show through it.
        /// </summary>
        ReadOnlyCollection<StatusEffectInstance> m_readonlyStatusEffects;

        ReadOnlyCollection<StatusEffectBundle> m_readonlyStatusEffectBundles;

        /// <summary>
        /// Raised after a new effect is listed and started, and by ReAddStatusEffect. It is not
        /// raised for merges or stacks.
        /// </summary>
        public OnyxEvent<StatusEffectManager, StatusEffectInstance> OnAddStatusEffect = new OnyxEvent<StatusEffectManager, StatusEffectInstance>();
        public OnyxEvent<StatusEffectManager, StatusEffectInstance> OnClearStatusEffect = new OnyxEvent<StatusEffectManager, StatusEffectInstance>();
        /// <summary>
        /// Raised together with the add and clear events whenever the set of listed effects
        /// changes, and by ReAddStatusEffect.
        /// </summary>
        public OnyxEvent<StatusEffectManager> OnStatusEffectsChanged = new OnyxEvent<StatusEffectManager>();

        #region static - status effect object pooling

        /// <summary>
        /// Maps each StatusEffectType to its type data. It is static and shared by all managers,
        /// and Init builds it once from the game data singleton.
        /// </summary>
        private static Dictionary<StatusEffectType, StatusEffectTypeData> s_typeDataCache = null;

        /// <summary>
        /// Fills the cache only while it is null, so the game data is read a single time. If two
        /// entries share a type, the later one overwrites the earlier. Every static lookup below
        /// calls this first.
        /// </summary>
        static void Init()
        {
            if (s_typeDataCache == null)
            {
                s_typeDataCache = DictionaryHelper.CreateWithEnumKey<StatusEffectType, StatusEffectTypeData>();
                // Copies each type-data record under its own StatusEffectType key.
                for (int i = 0; i < StatusEffectManagerGameData.Instance.StatusEffectTypeData.Length; i++)
                {
                    s_typeDataCache[StatusEffectManagerGameData.Instance.StatusEffectTypeData[i].StatusEffectType] = StatusEffectManagerGameData.Instance.StatusEffectTypeData[i];
                }
            }
        }

        /// <summary>
        /// Resolves a target by GUID: it looks up the object registered under the id and returns
        /// its IStatusEffectTarget component.
        /// </summary>
        public static IStatusEffectTarget GetEffectTargetByGuid(System.Guid id)
        {
            return ComponentUtils.GetComponent<IStatusEffectTarget>(InstanceID.GetObjectByID(id));
        }

        /// <summary>
        /// Tries a direct object lookup cast to IStatusEffectOrigin first. If that gives null, it
        /// falls back to the origin component on the instance registered under the same id.
        /// </summary>
        public static IStatusEffectOrigin GetEffectOriginByGuid(System.Guid id)
        {
            var effect = OnyxObject.FindObjectByID(id) as IStatusEffectOrigin;
            return effect != null ?
                effect :
                ComponentUtils.GetComponent<IStatusEffectOrigin>(InstanceID.GetObjectByID(id));
        }

        /// <summary>
        /// Convenience overloads that reduce an instance or its game data to a StatusEffectType and
        /// defer to the type-based check.
        /// </summary>
        public static bool DoesStatusEffectTypeUseParameter(StatusEffectInstance statusEffect, StatusEffectDataType dataType)
        {
            return DoesStatusEffectTypeUseParameter(statusEffect.GameData, dataType);
        }

        public static bool DoesStatusEffectTypeUseParameter(StatusEffectGameData effectData, StatusEffectDataType dataType)
        {
            return DoesStatusEffectTypeUseParameter(effectData.StatusEffectType, dataType);
        }

        /// <summary>
        /// Returns the cached type data, or null when the type has no entry in the game data.
        /// </summary>
        public static StatusEffectTypeData GetTypeData(StatusEffectType effectType)
        {
            Init();

            StatusEffectTypeData data = null;
            s_typeDataCache.TryGetValue(effectType, out data);
            return data;
        }

        /// <summary>
        /// Unknown types give a visible placeholder naming the type instead of null, so a missing
        /// data entry shows up in the UI text.
        /// </summary>
        public static string GetStatusEffectDisplayString(StatusEffectType effectType)
        {
            Init();

            StatusEffectTypeData data;
            if (s_typeDataCache.TryGetValue(effectType, out data))
                return data.GetDisplayString();

            return "*Unknown StatusEffectType '" + effectType + "'*";
        }

        /// <summary>
        /// When the type is known, str is always filled from the type data, but the method returns
        /// true only if WildcardString is zero or more. An unknown type gives a placeholder string
        /// and false.
        /// </summary>
        public static bool TryGetStatusEffectWildcardDisplayString(StatusEffectType effectType, out string str)
        {
            Init();

            StatusEffectTypeData data;
            if (s_typeDataCache.TryGetValue(effectType, out data))
            {
                str = data.GetWildcardString();
                // A negative WildcardString means the type has no wildcard text, even though str
                // has been set.
                return data.WildcardString >= 0;
            }

            str = "*Unknown StatusEffectType '" + effectType + "'*";
            return false;
        }

        /// <summary>
        /// Tests the flag bits by AND. For example, with DataType holding flags A|B, a query for B
        /// gives a non-None result and so true, and a query for C gives None and so false. An
        /// unknown type is false.
        /// </summary>
        public static bool DoesStatusEffectTypeUseParameter(StatusEffectType effectType, StatusEffectDataType dataType)
        {
            Init();

            StatusEffectTypeData typeData;
            return s_typeDataCache.TryGetValue(effectType, out typeData)
                && (typeData.DataType & dataType) != StatusEffectDataType.None;
        }

        /// <summary>
        /// Returns every parameter flag of the type at once, or None when the type is unknown.
        /// </summary>
        public static StatusEffectDataType GetStatusEffectTypeParameterFlags(StatusEffectType effectType)
        {
            Init();

            StatusEffectTypeData typeData;
            if (s_typeDataCache.TryGetValue(effectType, out typeData))
                return typeData.DataType;

            return StatusEffectDataType.None;
        }

        /// <summary>
        /// Creates a new instance bound to the given game data. Null data logs an error and returns
        /// null; empty data returns null quietly. Callers treat null as Invalid.
        /// </summary>
        private static StatusEffectInstance Allocate(StatusEffectGameData statusEffectGameData)
        {
            if (statusEffectGameData == null)
            {
                Debug.LogError("Attempted to allocate a status effect with a null game data object.");
                return null;
            }

            // Empty data gives null without logging, unlike the null case above.
            if (statusEffectGameData.IsEmpty())
                return null;

            var statusEffect = new StatusEffectInstance();
            statusEffect.GameData = statusEffectGameData;
            return statusEffect;
        }

        public static void Free(StatusEffectInstance statusEffect)
        {
        }

        #endregion

        #region MonoBehavior

        /// <summary>
        /// Subscribes to global events (combat end, world time jumps, character destruction) and to
        /// events on sibling components that may be absent. Each subscription is matched by an
        /// unsubscribe in OnyxDestroy, so any handler added here must also be removed there.
        /// </summary>
        protected override void OnyxStart()
        {
            base.OnyxStart();

            GameState.OnCombatEnd.Subscribe(HandleOnCombatEnd);

            WorldTime.Instance.OnTimeJump += HandleOnTimeJump;

            CharacterObjectManager.Instance.OnCharacterDestroyed.Subscribe(HandleOnCharacterDestroyed);

            // Each sibling component is optional; a character without it simply gets no forwarding
            // for that group of events.
            Health health = GetComponent<Health>();
            if (health != null)
            {
                health.OnDeath += HandleOnDeath;
                health.OnUnconscious += HandleOnUnconscious;
                health.OnDamaged += HandleOnDamaged;
                health.OnAttacked += HandleOnAttacked;
                health.OnHealed += HandleOnHealed;
            }

            Mover mover = GetComponent<Mover>();
            if (mover != null)
            {
                mover.OnMovementStarted.Subscribe(HandleOnMovementStarted);
                mover.OnMovementStopped.Subscribe(HandleOnMovementStopped);
            }

            CharacterStats stats = GetComponent<CharacterStats>();
            if (stats != null)
            {
                stats.OnAttackEnter += HandleOnAttackEnter;
                stats.OnAttackHitFrame += HandleOnAttackLaunch;
                stats.OnPreCalculateDamageDealt += HandleOnPreCalculateDamageDealt;
                stats.OnPostCalculateDamageDealt += HandleOnPostCalculateDamageDealt;
                stats.OnPreCalculateDamageTaken += HandleOnPreCalculateDamageTaken;
                stats.OnPostCalculateDamageTaken += HandleOnPostCalculateDamageTaken;
                stats.OnKill += HandleOnKill;
                stats.OnResting += HandleOnRest;
                stats.OnEngagement += HandleOnEngageOther;
                stats.OnEngagementBreak += HandleOnEngageOtherBroken;
                stats.OnEngagedByOther += HandleOnEngagedByOther;
                stats.OnEngagementByOtherBroken += HandleOnEngagementByOtherBroken;
                stats.OnWoundAdded += HandleOnWoundAdded;
                stats.OnPostIncomingAttackRollCalculated += HandlePostIncomingAttackRoll;
                stats.OnPreIncomingAttackRollCalculated += HandlePreIncomingAttackRoll;
            }

            Equipment equipment = GetComponent<Equipment>();
            if (equipment != null)
                equipment.OnEquipmentChanged += HandleOnEquipmentChanged;

            // AIController is tested with the engine's bool conversion, which is also false for a
            // destroyed component.
            AIController controller = GetComponent<AIController>();
            if (controller)
                controller.OnAttackingSameTargetAsAllyStateChange += HandleOnAttackingSameTargetAsAllyStateChange;

        }

        public virtual Guid GetTypeID()
        {
            return TypeID;
        }

        public virtual int GetSaveVersion()
        {
            return SaveVersion;
        }

        public virtual bool ShouldSave()
        {
            return true;
        }

        /// <summary>
        /// Binary layout: the top-level count, then for each effect its save version, its type GUID
        /// and its own payload; then the same block for the stacked list. PreSave on each effect
        /// runs right before its payload is written. The stacked list is rebuilt only by the
        /// manager's PreSave, so that must run before Save for the second block to match the
        /// current stacks.
        /// </summary>
        public virtual void Save(BinaryWriter writer)
        {
            PersistentUtils.WriteInt(writer, m_persistentStatusEffectManager.m_statusEffects.Count);
            for (int i = 0; i < m_persistentStatusEffectManager.m_statusEffects.Count; ++i)
            {
                PersistentUtils.WriteInt(writer, m_persistentStatusEffectManager.m_statusEffects[i].GetSaveVersion());
                PersistentUtils.WriteGuid(writer, m_persistentStatusEffectManager.m_statusEffects[i].GetTypeID());
                m_persistentStatusEffectManager.m_statusEffects[i].PreSave();
                m_persistentStatusEffectManager.m_statusEffects[i].Save(writer);
            }

            // Version 2 section. LoadVersion1 does not read it, which is why SaveVersion was
            // raised when it was added.
            PersistentUtils.WriteInt(writer, m_persistentStatusEffectManager.m_serializedStackedEffects.Count);
            for (int i = 0; i < m_persistentStatusEffectManager.m_serializedStackedEffects.Count; ++i)
            {
                PersistentUtils.WriteInt(writer, m_persistentStatusEffectManager.m_serializedStackedEffects[i].GetSaveVersion());
                PersistentUtils.WriteGuid(writer, m_persistentStatusEffectManager.m_serializedStackedEffects[i].GetTypeID());
                m_persistentStatusEffectManager.m_serializedStackedEffects[i].PreSave();
                m_persistentStatusEffectManager.m_serializedStackedEffects[i].Save(writer);
            }
        }

        /// <summary>
        /// Writes two named JSON arrays, one per list. Each element is an object filled by the
        /// effect's SaveJson after its PreSave.
        /// </summary>
        public virtual void SaveJson(StringBuilder writer)
        {
            PersistentUtils.WriteJsonArrayBegin(writer, "m_statusEffects");

            for (int i = 0; i < m_persistentStatusEffectManager.m_statusEffects.Count; ++i)
            {
                // A comma goes before every element except the first, so a three-item array gets
                // two separators.
                if (i != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }

                PersistentUtils.WriteJsonObjectBegin(writer);
                m_persistentStatusEffectManager.m_statusEffects[i].PreSave();
                m_persistentStatusEffectManager.m_statusEffects[i].SaveJson(writer);
                PersistentUtils.WriteJsonObjectEnd(writer);
            }

            // The array end writes no trailing separator, so the comma between the two arrays is
            // written by hand.
            PersistentUtils.WriteJsonArrayEnd(writer);

            // Comma is required because WriteJsonComma is not called after the previous WriteJsonArrayEnd
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonArrayBegin(writer, "m_serializedStackedEffects");
            for (int i = 0; i < m_persistentStatusEffectManager.m_serializedStackedEffects.Count; ++i)
            {
                if (i != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }

                PersistentUtils.WriteJsonObjectBegin(writer);
                m_persistentStatusEffectManager.m_serializedStackedEffects[i].PreSave();
                m_persistentStatusEffectManager.m_serializedStackedEffects[i].SaveJson(writer);
                PersistentUtils.WriteJsonObjectEnd(writer);
            }

            PersistentUtils.WriteJsonArrayEnd(writer);
        }

        /// <summary>
        /// Records the version and registers with SaveLoadManager before reading, then dispatches
        /// to the reader for that layout. An unsupported version throws and leaves the lists as
        /// they were.
        /// </summary>
        public virtual void Load(BinaryReader reader, int version)
        {
            m_loadVersion = version;
            // Registration happens before the data is read, so the manager is known to the save
            // system even if a reader throws afterwards.
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);

            // Reader chosen by version: 2 reads the main and stacked lists, 1 reads the main list
            // only.
            switch (m_loadVersion)
            {
                case 2:
                    LoadVersion2(reader);
                    break;
                case 1:
                    LoadVersion1(reader);
                    break;
                default:
                    throw new Exception("Invalid version number " + version + " passed into StatusEffectManager.");
            }
        }

        /// <summary>
        /// Registers this object with SaveLoadManager as version 1 when loading from JSON.
        /// </summary>
        public virtual void LoadJson(JsonTextReader jsonReader)
        {
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
        }

        /// <summary>
        /// Clears the main list and reads each effect back: it resolves the saved GUID to a type,
        /// creates that type with its parameterless constructor, loads it with its own saved
        /// version and appends it. It then does the same for the stacked list. Bundles are not
        /// touched; PostLoad rebuilds them.
        /// </summary>
        void LoadVersion2(BinaryReader reader)
        {
            m_persistentStatusEffectManager.m_statusEffects.Clear();
            int count = PersistentUtils.ReadInt(reader);
            for (int x = 0; x < count; ++x)
            {
                int typeVersion = PersistentUtils.ReadInt(reader);
                Guid typeGuid = PersistentUtils.ReadGuid(reader);
                Type type = SaveLoadManager.GetObjectTypeForIPersistentGuid(typeGuid);

                // Activator needs a public parameterless constructor on the resolved type. The
                // as-cast gives null if the type is not a StatusEffectInstance.
                StatusEffectInstance newEffect = Activator.CreateInstance(type) as StatusEffectInstance;
                newEffect.Load(reader, typeVersion);
                m_persistentStatusEffectManager.m_statusEffects.Add(newEffect);
            }

            // The stacked list is cleared through the property, which points at the same container
            // list that the loop fills.
            m_serializedStackedEffects.Clear();
            int stackCount = PersistentUtils.ReadInt(reader);
            for (int x = 0; x < stackCount; ++x)
            {
                int typeVersion = PersistentUtils.ReadInt(reader);
                Guid typeGuid = PersistentUtils.ReadGuid(reader);
                Type type = SaveLoadManager.GetObjectTypeForIPersistentGuid(typeGuid);

                StatusEffectInstance newEffect = Activator.CreateInstance(type) as StatusEffectInstance;
                newEffect.Load(reader, typeVersion);
                m_persistentStatusEffectManager.m_serializedStackedEffects.Add(newEffect);
            }
        }

        /// <summary>
        /// Older layout with only the top-level list. m_serializedStackedEffects is not cleared or
        /// filled here.
        /// </summary>
        void LoadVersion1(BinaryReader reader)
        {
            m_persistentStatusEffectManager.m_statusEffects.Clear();
            int count = PersistentUtils.ReadInt(reader);
            for (int x = 0; x < count; ++x)
            {
                int typeVersion = PersistentUtils.ReadInt(reader);
                Guid typeGuid = PersistentUtils.ReadGuid(reader);
                Type type = SaveLoadManager.GetObjectTypeForIPersistentGuid(typeGuid);

                StatusEffectInstance newEffect = Activator.CreateInstance(type) as StatusEffectInstance;
                newEffect.Load(reader, typeVersion);
                m_persistentStatusEffectManager.m_statusEffects.Add(newEffect);
            }
        }

        /// <summary>
        /// Rebuilds the stacked snapshot by appending each top-level effect's StackedEffects in
        /// list order. For example, heads with 2 and 0 stacked instances give a snapshot of 2. Save
        /// writes this snapshot, so it must run first.
        /// </summary>
        public virtual void PreSave()
        {
            m_serializedStackedEffects.Clear();
            for (int i = 0; i < m_statusEffects.Count; i++)
            {
                m_serializedStackedEffects.AddRange(m_statusEffects[i].StackedEffects);
            }
        }

        /// <summary>
        /// Rebuilds the bundles from scratch out of the loaded top-level list, in list order. Until
        /// this runs after a load, StatusEffectBundles is stale.
        /// </summary>
        public void PostLoad()
        {
            m_statusEffectBundles.Clear();
            for (int i = 0; i < m_statusEffects.Count; ++i)
            {
                AddStatusEffectToBundle(m_statusEffects[i]);
            }
        }

        /// <summary>
        /// Mirrors OnyxStart. The global singletons are checked before unsubscribing because they
        /// may already be gone during teardown. Combat-end and mover events use the safe
        /// unsubscribe helper.
        /// </summary>
        protected override void OnyxDestroy()
        {
            base.OnyxDestroy();

            OnyxEventUtility.UnsubscribeSafe<Action>(GameState.OnCombatEnd, HandleOnCombatEnd);

            // The singleton is tested with its bool conversion, which skips the call when the
            // instance has been destroyed.
            if (CharacterObjectManager.Instance)
                CharacterObjectManager.Instance.OnCharacterDestroyed.Unsubscribe(HandleOnCharacterDestroyed);

            if (WorldTime.Instance)
                WorldTime.Instance.OnTimeJump -= HandleOnTimeJump;

            Health health = GetComponent<Health>();
            if (health != null)
            {
                health.OnDeath -= HandleOnDeath;
                health.OnUnconscious -= HandleOnUnconscious;
                health.OnDamaged -= HandleOnDamaged;
                health.OnAttacked -= HandleOnAttacked;
                health.OnHealed -= HandleOnHealed;
            }

            Mover mover = GetComponent<Mover>();
            if (mover != null)
            {
                OnyxEventUtility.UnsubscribeSafe<Action<Mover>>(mover.OnMovementStarted, HandleOnMovementStarted);
                OnyxEventUtility.UnsubscribeSafe<Action<Mover>>(mover.OnMovementStopped, HandleOnMovementStopped);
            }

            CharacterStats stats = GetComponent<CharacterStats>();
            if (stats != null)
            {
                stats.OnAttackEnter -= HandleOnAttackEnter;
                stats.OnAttackHitFrame -= HandleOnAttackLaunch;
                stats.OnPreCalculateDamageDealt -= HandleOnPreCalculateDamageDealt;
                stats.OnPostCalculateDamageDealt -= HandleOnPostCalculateDamageDealt;
                stats.OnPreCalculateDamageTaken -= HandleOnPreCalculateDamageTaken;
                stats.OnPostCalculateDamageTaken -= HandleOnPostCalculateDamageTaken;
                stats.OnKill -= HandleOnKill;
                stats.OnResting -= HandleOnRest;
                stats.OnEngagement -= HandleOnEngageOther;
                stats.OnEngagementBreak -= HandleOnEngageOtherBroken;
                stats.OnEngagedByOther -= HandleOnEngagedByOther;
                stats.OnEngagementByOtherBroken -= HandleOnEngagementByOtherBroken;
                stats.OnWoundAdded -= HandleOnWoundAdded;
                stats.OnPostIncomingAttackRollCalculated -= HandlePostIncomingAttackRoll;
                stats.OnPreIncomingAttackRollCalculated -= HandlePreIncomingAttackRoll;
            }

            Equipment equipment = GetComponent<Equipment>();
            if (equipment != null)
                equipment.OnEquipmentChanged -= HandleOnEquipmentChanged;

            AIController controller = GetComponent<AIController>();
            if (controller)
                controller.OnAttackingSameTargetAsAllyStateChange -= HandleOnAttackingSameTargetAsAllyStateChange;
        }

        /// <summary>
        /// Ticks every effect by the frame's delta time, then asks root effects to push their state
        /// to their children.
        /// </summary>
        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            // The loop runs backwards because an effect's update may remove it from the list;
            // removing the current index leaves the lower indices, still to be visited, valid.
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.OnUpdate(Time.deltaTime);
            }

            // Charge effects can now have children effects we need to check and propagate to
            // (i.e. Stun dealt by mega shields type effects on the status effect itself, not the charge effect)
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                // Only roots propagate, so each chain is pushed down from its top once per frame,
                // after every effect has already been updated.
                if (m_statusEffects[i].ParentEffect == null)
                    m_statusEffects[i].PropagateStateToChildren();
            }
        }

        #endregion

        #region IEnumerable Implementation

        /// <summary>
        /// Appends the top-level effects to the caller's buffer without clearing it first, so
        /// several sources can be gathered into one list.
        /// </summary>
        public void GetContextStatusEffects(List<StatusEffectInstance> buffer)
        {
            buffer.AddRange(m_statusEffects);
        }

        public IEnumerator<StatusEffectInstance> GetEnumerator()
        {
            return m_statusEffects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_statusEffects.GetEnumerator();
        }

        #endregion

        #region Status Effects

        /// <summary>
        /// Looked up on first access and cached. While no component is found the lookup repeats on
        /// each access.
        /// </summary>
        public IStatusEffectTarget Target
        {
            get
            {
                if (m_target == null)
                {
                    m_target = GetComponent<IStatusEffectTarget>();
                }
                return m_target;
            }
        }

        /// <summary>
        /// Every stat query method below forwards to this context, which is built from this manager
        /// as its effect source.
        /// </summary>
        public StatusEffectContext Context
        {
            get
            {
                if (m_context == null)
                {
                    m_context = new StatusEffectContext(this);
                }
                return m_context;
            }
        }

        /// <summary>
        /// Lazily wraps m_statusEffects; callers can read but not change the list through this
        /// view.
        /// </summary>
        public ReadOnlyCollection<StatusEffectInstance> StatusEffects
        {
            get
            {
                if (m_readonlyStatusEffects == null)
                {
                    m_readonlyStatusEffects = new ReadOnlyCollection<StatusEffectInstance>(m_statusEffects);
                }
                return m_readonlyStatusEffects;
            }
        }

        /// <summary>
        /// Same lazy read-only wrapping for the bundles.
        /// </summary>
        public ReadOnlyCollection<StatusEffectBundle> StatusEffectBundles
        {
            get
            {
                if (m_readonlyStatusEffectBundles == null)
                {
                    m_readonlyStatusEffectBundles = new ReadOnlyCollection<StatusEffectBundle>(m_statusEffectBundles);
                }
                return m_readonlyStatusEffectBundles;
            }
        }

        /// <summary>
        /// Delegates the requirement check to the game data. Target is passed in both target
        /// positions, and failReason is filled in when the check fails.
        /// </summary>
        bool CanApplyStatusEffect(StatusEffectGameData gameData, IStatusEffectOrigin origin, bool empowered, ref string failReason)
        {
            return gameData.CanApply(Target, origin, Target, empowered, ref failReason);
        }

        /// <summary>
        /// Applies the game data's ApplicationBehavior against the effects already listed. It
        /// returns Merged or Stacked when an existing effect absorbed the new one, StackTooHigh
        /// when the stack is full, and Success when the new instance should be listed on its own.
        /// </summary>
        StatusEffectAddResult TryMergeWithExisting(StatusEffectInstance instance, IStatusEffectOrigin origin)
        {
            StatusEffectGameData statusEffectData = instance.GameData;
            StatusEffectApplyBehavior behavior = statusEffectData.ApplicationBehavior;

            switch (behavior)
            {
                // Similar effects are cleared with their stacks, and then Success lets the new one
                // be added in their place.
                case StatusEffectApplyBehavior.RemoveExistingIfAlreadyApplied:
                    if (HasSimilarEffect(statusEffectData))
                    {
                        ClearSimilarEffects(statusEffectData);
                    }

                    break;

                // Keeps one effect and raises its remaining time to the larger of old and new. For
                // example, 4 s left and a new duration of 10 s add 6 s of bonus, giving 10 s; with
                // 12 s left the bonus is 0 or less.
                case StatusEffectApplyBehavior.UseLongerDurationIfAlreadyApplied:
                    if (HasSimilarEffect(statusEffectData))
                    {
                        StatusEffectInstance oldestEffect = GetLongestDurationForSimilarEffect(statusEffectData);
                        if (oldestEffect != null)
                        {
                            float oldDuration = oldestEffect.LocalDurationLeft;
                            float newDuration = instance.IsDurationOverridden == false ? (float)statusEffectData.CalculateDuration(origin, Target, 1.0f, instance.Empowered) : instance.OverrideTotalDuration;
                            // The maximum is taken against LocalDurationLeft and the bonus is
                            // measured against DurationLeft; the example above assumes both read
                            // the same.
                            oldestEffect.AddBonusDuration(Mathf.Max(newDuration, oldDuration) - oldestEffect.DurationLeft);
                            return new StatusEffectAddResult(StatusEffectAddResultType.Merged, instance, oldestEffect);
                        }
                    }
                    break;

                // Extends the longest similar effect by the full new duration. For example, 4 s
                // left plus a new 6 s gives 10 s. The override duration is not consulted here.
                case StatusEffectApplyBehavior.AddDurationIfAlreadyApplied:
                    if (HasSimilarEffect(statusEffectData))
                    {
                        StatusEffectInstance oldestEffect = GetLongestDurationForSimilarEffect(statusEffectData);

                        if (oldestEffect != null)
                        {
                            float newDuration = (float)statusEffectData.CalculateDuration(origin, Target, 1.0f, instance.Empowered);

                            // The new instance is not listed; AddEffect only calls OnMerge on the
                            // existing effect.
                            oldestEffect.AddBonusDuration(newDuration);
                            return new StatusEffectAddResult(StatusEffectAddResultType.Merged, instance, oldestEffect);
                        }
                    }
                    break;

                // Stacks only when the first similar effect came from the same origin; with a
                // different or null origin the case falls through to Success and the new instance
                // is listed separately.
                case StatusEffectApplyBehavior.StackIfAlreadyApplied:
                    {
                        StatusEffectInstance oldEffect = GetSimilarEffect(statusEffectData);
                        // Both origins must be non-null before HasSameOrigin is called on the old
                        // one.
                        if (oldEffect != null && oldEffect.Origin != null && origin != null && oldEffect.Origin.HasSameOrigin(origin))
                        {
                            // A MaxStackQuantity of 0 means no cap. With a cap of 3, a StackCount
                            // of 3 gives StackTooHigh and the new instance is dropped.
                            if (statusEffectData.MaxStackQuantity == 0 || oldEffect.StackCount < statusEffectData.MaxStackQuantity)
                            {
                                float oldDuration = oldEffect.LocalDurationLeft;
                                float newDuration = instance.IsDurationOverridden == false ? (float)statusEffectData.CalculateDuration(origin, Target, 1.0f, instance.Empowered) : instance.OverrideTotalDuration;
                                // The instance with more time stays as the head. For example, old
                                // 5 s and new 3 s stack the new one under the old; old 2 s and new
                                // 8 s make the new one the head.
                                if (oldDuration >= newDuration)
                                {
                                    oldEffect.StackEffect(instance);
                                }
                                else
                                {
                                    // Swapping moves the old head and its stack under the new
                                    // instance and puts the new instance in the lists.
                                    SwapEffectStacks(oldEffect, instance);
                                }

                                return new StatusEffectAddResult(StatusEffectAddResultType.Stacked, instance, oldEffect);
                            }
                            else
                            {
                                return new StatusEffectAddResult(StatusEffectAddResultType.StackTooHigh, instance);
                            }
                        }
                    }
                    break;
            }

            // Reached for behaviors with no match, for no similar effect, and after
            // RemoveExistingIfAlreadyApplied has cleared the old ones.
            return new StatusEffectAddResult(StatusEffectAddResultType.Success, instance);
        }

        /// <summary>
        /// Adds without skipping resistance.
        /// </summary>
        public StatusEffectAddResult AddEffect(StatusEffectInstance newStatusEffect, IStatusEffectOrigin origin)
        {
            return AddEffect(newStatusEffect, origin, false);
        }

        /// <summary>
        /// Central add path. It returns Invalid for null, resolves merging first, and only for a
        /// plain add calls OnAdd, lists the effect, bundles it, starts it and raises events. It
        /// also rescales the character's pending recovery when the new effect changes recovery
        /// speed, and shows begin text for typed afflictions on a living, conscious target.
        /// </summary>
        public StatusEffectAddResult AddEffect(StatusEffectInstance newStatusEffect, IStatusEffectOrigin origin, bool skipResistance)
        {
            if (newStatusEffect == null)
            {
                return StatusEffectAddResult.Invalid;
            }

            // Cached stats are reset before merging so that duration and requirement calculations
            // read current values.
            var stats = GetComponent<CharacterStats>();
            if (stats)
                stats.ResetCachedStats();

            // Merging runs before OnAdd, so a merged or rejected instance never gets the add
            // callbacks unless it was stacked.
            StatusEffectAddResult mergeResult = TryMergeWithExisting(newStatusEffect, origin);

            // Stacked instances still get OnAdd and OnStart because they live on inside the head's
            // stack; they are not put in m_statusEffects or a bundle.
            if (!mergeResult.WasEffectAdded)
            {
                // No add or change events are raised on this path.
                if (mergeResult.ResultType == StatusEffectAddResultType.Stacked)
                {
                    newStatusEffect.OnAdd(Target, origin, skipResistance);
                    newStatusEffect.OnStart();
                }
                else if (mergeResult.OtherEffect != null)
                {
                    // Merged results notify the surviving effect. StackTooHigh has no other
                    // effect, so nothing is called for it.
                    mergeResult.OtherEffect.OnMerge();
                }

                return mergeResult;
            }

            // Get our recovery for future use
            float oldRecoveryTime = 1.0f;
            if (stats)
                oldRecoveryTime = (float)stats.AdjustRecoveryTime(1f, null);

            // OnAdd can leave the instance destroyed. In that case it is never listed, no events
            // fire, and the result from OnAdd is returned.
            StatusEffectAddResult result = newStatusEffect.OnAdd(Target, origin, skipResistance);

            // A destroyed instance is not listed.
            if (newStatusEffect.Destroyed)
                return result;

            // The effect is listed and bundled before OnStart, and the events fire only after it
            // has started.
            m_statusEffects.Add(newStatusEffect);
            AddStatusEffectToBundle(newStatusEffect);
            newStatusEffect.OnStart();

            // Listeners see the new effect already in the list and in a bundle.
            OnAddStatusEffect.Trigger(this, newStatusEffect);
            OnStatusEffectsChanged.Trigger(this);

            // Recovery for a unit of 1 is compared before and after the add. For example, 1.0
            // before and 1.25 after give a ratio of 1.25, so a remaining timer of 2 s is passed on
            // as 2.5 s.
            if (stats)
            {
                float newRecoveryTime = (float)stats.AdjustRecoveryTime(1f, null);
                if (newRecoveryTime != oldRecoveryTime)
                {
                    // Ratio of new to old time
                    float timeRatio = newRecoveryTime / oldRecoveryTime;

                    // Moving from % to actual time units
                    stats.AdjustRemainingRecovery(stats.RecoveryTimer * timeRatio);
                }
            }

            var health = GetComponent<Health>();

            // Begin text and the party tutorial trigger only for typed afflictions, and only while
            // the character is neither dead nor unconscious.
            if (newStatusEffect.IsTypedAffliction)
            {
                if (health != null && !health.IsDeadOrUnconscious)
                {
                    UI.UIPopcornTextManager.ShowEffectBeginText(newStatusEffect.GetName(), Target.GetStatusEffectTargetGameObject());

                    if (PartyManager.Instance.IsActivePartyMember(gameObject))
                    {
                        TutorialManager.STriggerTutorialsOfType(TutorialEventType.PartyMemberHasAffliction);
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Checks requirements, creates the instance, marks it empowered and hands it to AddEffect.
        /// A failed check gives FailedRequirement with the reason; empty or null game data gives
        /// Invalid.
        /// </summary>
        public StatusEffectAddResult AddNewEffect(StatusEffectGameData gameData, IStatusEffectOrigin origin, bool empowered = false, bool skipResistance = false)
        {
            string failReason = string.Empty;
            if (CanApplyStatusEffect(gameData, origin, empowered, ref failReason))
            {
                StatusEffectInstance statusEffect = CreateNewStatusEffect(gameData);
                if (statusEffect != null)
                {
                    statusEffect.Empowered = empowered;
                    return AddEffect(statusEffect, origin, skipResistance);
                }
                else
                {
                    return StatusEffectAddResult.Invalid;
                }
            }
            else
            {
                return new StatusEffectAddResult(StatusEffectAddResultType.FailedRequirement, gameData, failReason);
            }
        }

        /// <summary>
        /// Same as AddNewEffect but with a fixed total duration. It is set before AddEffect so that
        /// the merge rules use it in place of the calculated duration.
        /// </summary>
        public StatusEffectAddResult AddNewEffect(StatusEffectGameData gameData, IStatusEffectOrigin origin, float overrideDuration, bool empowered = false, bool skipResistance = false)
        {
            string failReason = string.Empty;
            if (CanApplyStatusEffect(gameData, origin, empowered, ref failReason))
            {
                StatusEffectInstance statusEffect = CreateNewStatusEffect(gameData);

                if (statusEffect != null)
                {
                    // The override must be set before AddEffect, because TryMergeWithExisting
                    // reads OverrideTotalDuration during the call.
                    statusEffect.OverrideTotalDuration = overrideDuration;
                    statusEffect.Empowered = empowered;
                    return AddEffect(statusEffect, origin, skipResistance);
                }
                else
                {
                    return StatusEffectAddResult.Invalid;
                }
            }
            else
            {
                return new StatusEffectAddResult(StatusEffectAddResultType.FailedRequirement, gameData, failReason);
            }
        }

        /// <summary>
        /// Adds an effect spawned by another effect. The parent instance acts as the origin for the
        /// requirement check and for AddEffect, and ParentEffect is set first so the child is
        /// excluded from root-only steps such as propagation in OnyxUpdate.
        /// </summary>
        public StatusEffectAddResult AddNewChildEffect(StatusEffectGameData gameData, StatusEffectInstance origin, bool empowered = false, bool skipResistance = false)
        {
            string failReason = string.Empty;
            if (CanApplyStatusEffect(gameData, origin, empowered, ref failReason))
            {
                StatusEffectInstance statusEffect = CreateNewStatusEffect(gameData);
                if (statusEffect != null)
                {
                    statusEffect.Empowered = empowered;
                    // Set before adding so that OnAdd and the merge logic already see the parent
                    // link.
                    statusEffect.ParentEffect = origin;
                    return AddEffect(statusEffect, origin, skipResistance);
                }
                else
                {
                    return StatusEffectAddResult.Invalid;
                }
            }
            else
            {
                return new StatusEffectAddResult(StatusEffectAddResultType.FailedRequirement, gameData, failReason);
            }
        }

        /// <summary>
        /// Same path, with OverrideValue set on the instance before it is added.
        /// </summary>
        public StatusEffectAddResult AddNewEffectWithValueOverride(StatusEffectGameData gameData, IStatusEffectOrigin origin, float overrideValue, bool empowered = false, bool skipResistance = false)
        {
            string failReason = string.Empty;
            if (CanApplyStatusEffect(gameData, origin, empowered, ref failReason))
            {
                StatusEffectInstance statusEffect = CreateNewStatusEffect(gameData);
                if (statusEffect != null)
                {
                    statusEffect.OverrideValue = overrideValue;
                    statusEffect.Empowered = empowered;
                    return AddEffect(statusEffect, origin, skipResistance);
                }
                else
                {
                    return StatusEffectAddResult.Invalid;
                }
            }
            else
            {
                return new StatusEffectAddResult(StatusEffectAddResultType.FailedRequirement, gameData, failReason);
            }
        }

        /// <summary>
        /// Same path, with DamageTypeOverride set on the instance before it is added.
        /// </summary>
        public StatusEffectAddResult AddNewEffectWithDamageTypeOverride(StatusEffectGameData gameData, IStatusEffectOrigin origin, DamageType overrideType, bool empowered = false, bool skipResistance = false)
        {
            string failReason = string.Empty;
            if (CanApplyStatusEffect(gameData, origin, empowered, ref failReason))
            {
                StatusEffectInstance statusEffect = CreateNewStatusEffect(gameData);
                if (statusEffect != null)
                {
                    statusEffect.DamageTypeOverride = overrideType;
                    statusEffect.Empowered = empowered;
                    return AddEffect(statusEffect, origin, skipResistance);
                }
                else
                {
                    return StatusEffectAddResult.Invalid;
                }
            }
            else
            {
                return new StatusEffectAddResult(StatusEffectAddResultType.FailedRequirement, gameData, failReason);
            }
        }

        /// <summary>
        /// Makes newEffect the head: the old head is stacked beneath it, and the old head is
        /// replaced by it in the list and the bundles. Called by TryMergeWithExisting when the
        /// newcomer has more time, and by ClearStatusEffect to promote the next stacked instance.
        /// </summary>
        public void SwapEffectStacks(StatusEffectInstance oldEffect, StatusEffectInstance newEffect)
        {
            // first "stack" old effect onto active new effect
            newEffect.StackEffect(oldEffect);

            // second move new effect into old effects position in our status effect lists
            RemoveInstanceFromLists(oldEffect);
            // List.Add appends, so the new head goes to the end of m_statusEffects and into
            // whichever bundle accepts it first.
            m_statusEffects.Add(newEffect);
            AddStatusEffectToBundle(newEffect);
        }

        /// <summary>
        /// Public entry to Allocate; returns null for null or empty game data.
        /// </summary>
        public StatusEffectInstance CreateNewStatusEffect(StatusEffectGameData gameData)
        {
            return Allocate(gameData);
        }

        /// <summary>
        /// Offers the effect to each existing bundle in order and stops at the first that accepts
        /// it. If none accepts, it gets a new bundle of its own, so every listed effect ends up in
        /// exactly one bundle.
        /// </summary>
        private void AddStatusEffectToBundle(StatusEffectInstance effect)
        {
            bool added = false;
            for (int i = 0; added == false && i < m_statusEffectBundles.Count; ++i)
            {
                if (m_statusEffectBundles[i].AddEffect(effect))
                    added = true;
            }

            // No bundle took the effect, so a new one is created for it.
            if (added == false)
            {
                StatusEffectBundle bundle = new StatusEffectBundle();
                bundle.AddEffect(effect);
                m_statusEffectBundles.Add(bundle);
            }
        }

        /// <summary>
        /// Raises the add and change events again for an instance that is already in the lists.
        /// </summary>
        public void ReAddStatusEffect(StatusEffectInstance instance)
        {
            // Notify that a status effect has been re-added. (we do not update bundles or the status effects list).
            OnAddStatusEffect.Trigger(this, instance);
            OnStatusEffectsChanged.Trigger(this);
        }

        /// <summary>
        /// Clears one effect; if it has stacks, the next stacked instance takes its place.
        /// </summary>
        public bool ClearStatusEffect(StatusEffectInstance baseInstance)
        {
            return ClearStatusEffect(baseInstance, false, false);
        }

        /// <summary>
        /// Returns false for an already destroyed instance. Otherwise it runs OnClear and either
        /// promotes the next stacked instance (when stacks exist and clearStacks is false) or
        /// removes the effect fully, raising events, notifying hostile-expiry listeners and showing
        /// end text. The return value is the OnClear result, or true when the game data is null or
        /// empty.
        /// </summary>
        public bool ClearStatusEffect(StatusEffectInstance baseInstance, bool isCounter, bool clearStacks)
        {
            // A destroyed instance is skipped, so clearing the same effect twice is harmless.
            if (baseInstance.Destroyed)
                return false;

            var stats = GetComponent<CharacterStats>();
            if (stats)
            {
                stats.ResetCachedStats();

                // The invisible linger starts before the effect is removed, while stats still
                // reflect it.
                if (baseInstance.HasKeyword(GlobalReferencesGameData.Instance.InvisibleKeyword))
                    stats.StartInvisibleLinger();
            }

            // OnClear runs on both paths below, including when a stacked instance is promoted.
            bool didCallCallback = DataObject.IsNullOrEmpty(baseInstance.GameData) || baseInstance.OnClear(this);

            // if more than one stack, then swap in the next stacked effect.
            if (baseInstance.StackCount > 1 && clearStacks == false)
            {
                // StackCount above 1 implies at least one entry in StackedEffects; the first entry
                // becomes the new head.
                StatusEffectInstance newNode = baseInstance.StackedEffects[0];
                SwapEffectStacks(baseInstance, newNode);

                // After the swap the old head sits inside the new head's stack, so it is taken out
                // to finish clearing it.
                newNode.RemoveStackedEffect(baseInstance);
            }
            else
            {
                // remove all stacked nodes
                if (clearStacks == true)
                    baseInstance.ClearStackedEffects();

                // Removed from the lists before the events fire, so listeners see it already gone.
                RemoveInstanceFromLists(baseInstance);
                OnClearStatusEffect.Trigger(this, baseInstance);
                OnStatusEffectsChanged.Trigger(this);

                // Remaining effects are told after removal, so the expired effect is not among
                // those notified.
                if (baseInstance.GameData.IsHostile)
                    HandleHostileEffectExpired(baseInstance);

                Health health = GetComponent<Health>();
                // End text is skipped for instances that are themselves inside another effect's
                // stack, so a stack shows one message.
                if (baseInstance.IsTypedAffliction && baseInstance.StackedParent == null)
                {
                    if (health != null && !health.IsDeadOrUnconscious)
                    {
                        UI.UIPopcornTextManager.ShowEffectEndText(baseInstance.GetName(), isCounter, Target.GetStatusEffectTargetGameObject());
                    }
                }
            }

            // Reports the OnClear outcome, not whether the effect left the list.
            return didCallCallback;
        }

        /// <summary>
        /// Removes the instance from the flat list and from every bundle, dropping bundles that
        /// become empty. It runs backwards so RemoveAt does not shift indices still to be visited.
        /// </summary>
        public void RemoveInstanceFromLists(StatusEffectInstance baseInstance)
        {
            m_statusEffects.Remove(baseInstance);

            // Every bundle is visited, not just the first match, so no bundle keeps a stale
            // reference.
            for (int i = m_statusEffectBundles.Count - 1; i >= 0; --i)
            {
                m_statusEffectBundles[i].RemoveEffect(baseInstance);
                if (m_statusEffectBundles[i].IsEmpty)
                {
                    m_statusEffectBundles.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Clears every effect matching the predicate, along with its stacks. It returns true if at
        /// least one clear reported true, and false for an empty list or no matches.
        /// </summary>
        public bool ClearStatusEffects(Predicate<StatusEffectInstance> predicate)
        {
            bool successful = false;
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                // The predicate is tested first, so ClearStatusEffect runs only for matches; the
                // loop runs backwards because clearing shrinks the list.
                if (predicate(m_statusEffects[i]) && ClearStatusEffect(m_statusEffects[i], false, true))
                    successful = true;
            }
            return successful;
        }

        /// <summary>
        /// Clears, with stacks, every effect whose origin is exactly this object. Returns true if
        /// any clear reported true.
        /// </summary>
        public bool ClearStatusEffectsByOrigin(IStatusEffectOrigin origin)
        {
            bool successful = false;
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                var effect = m_statusEffects[i];

                // Casting to object forces a reference comparison and bypasses any == overload on
                // the origin type, such as the engine's object equality.
                if ((object)effect.Origin == (object)origin)
                {
                    if (ClearStatusEffect(effect, false, true))
                        successful = true;
                }
            }
            return successful;
        }

        /// <summary>
        /// Removes all of the status effects
        /// </summary>
        public void ClearAllStatusEffects()
        {
            // going through cleanly removing each status effect one at a time
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                // Each effect is cleared with its stacks so its callbacks and events run.
                ClearStatusEffect(m_statusEffects[i], false, true);
            }

            // Drops anything left in the list after the clears. The bundle list is not touched
            // here.
            m_statusEffects.Clear();
        }

        /// <summary>
        /// Called when the character attacks. Effects from abilityOrigin are cleared only when
        /// their duration type is OneHitUse; effects from any other origin are cleared when their
        /// component has ClearWhenAttacks. An effect from the same origin with ClearWhenAttacks but
        /// another duration type is kept.
        /// </summary>
        public void ClearOneHitUseStatusEffects(GameObject originOwner, IStatusEffectOrigin abilityOrigin)
        {
            // only clear onehit effects by this origin. everything else is cleared automatically
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                var effect = m_statusEffects[i];

                // The else below applies only to effects from other origins.
                if (effect.HasSameOrigin(abilityOrigin))
                {
                    if (effect.DurationType == StatusEffectDurationType.OneHitUse)
                        ClearStatusEffect(effect);
                }
                else if (effect.GameData.StatusEffectComponent.ClearWhenAttacks)
                {
                    // Single clear without clearStacks, so a stacked effect loses one instance
                    // here.
                    ClearStatusEffect(effect);
                }
            }
        }

        /// <summary>
        /// Clears, with stacks, every effect of this type. Returns false if any matching clear
        /// reported false, and true when there are no matches at all.
        /// </summary>
        public bool ClearStatusEffectsByType(StatusEffectType effectType)
        {
            // Starts true, so the result means "no clear failed" rather than "something was
            // cleared".
            bool clearedEffect = true;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                var effect = m_statusEffects[i];
                if (effect.GameData.StatusEffectComponent.StatusEffectType == effectType)
                {
                    if (ClearStatusEffect(effect, false, true) == false)
                        clearedEffect = false;
                }
            }

            return clearedEffect;
        }

        /// <summary>
        /// Keyword version of the type clear. isCounter is passed through to the end text, and the
        /// result means no matching clear failed.
        /// </summary>
        public bool ClearStatusEffectsByKeyword(KeywordGameData keyword, bool isCounter)
        {
            bool clearedEffect = true;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                var effect = m_statusEffects[i];
                if (effect.HasKeyword(keyword))
                {
                    if (ClearStatusEffect(effect, isCounter, true) == false)
                        clearedEffect = false;
                }
            }

            return clearedEffect;
        }

        /// <summary>
        /// Clears, with stacks, every effect that is an instance of the given game data, with the
        /// same "no failure" result as the type clear.
        /// </summary>
        public bool ClearSimilarEffects(StatusEffectGameData effectData)
        {
            bool clearedEffect = true;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                var effect = m_statusEffects[i];
                if (GameDataUtility.IsInstanceOf(effect, effectData))
                {
                    if (ClearStatusEffect(effect, false, true) == false)
                        clearedEffect = false;
                }
            }

            return clearedEffect;
        }

        /// <summary>
        /// Clears effects whose game data is this exact object. With clearNoOriginOnly set, effects
        /// that have an origin are left alone.
        /// </summary>
        public bool ClearStatusEffectsByGameData(StatusEffectGameData effectData, bool clearNoOriginOnly = false)
        {
            bool clearedEffect = true;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                var effect = m_statusEffects[i];
                if (effect.GameData == effectData)
                {
                    // The clear call sits on the left of &&, so it runs for every match even after
                    // an earlier failure has set the flag false.
                    if (!(clearNoOriginOnly && effect.Origin != null))
                        clearedEffect = ClearStatusEffect(effect, false, true) && clearedEffect;
                }
            }

            return clearedEffect;
        }

        /// <summary>
        /// Clears typed afflictions of the given affliction type. Unlike the type and keyword
        /// clears, this returns true only if at least one clear reported true; null or empty input
        /// returns false.
        /// </summary>
        public bool ClearStatusEffectsByAfflictionType(AfflictionTypeGameData afflictionType, bool isCounter)
        {
            if (DataObject.IsNullOrEmpty(afflictionType))
                return false;

            // Starts false, so it reports that something was cleared, not that nothing failed.
            bool clearedEffect = false;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                var effect = m_statusEffects[i];

                if (effect.IsTypedAffliction && effect.AfflictionType.Equals(afflictionType))
                {
                    if (ClearStatusEffect(effect, isCounter, true))
                        clearedEffect = true;
                }
            }

            return clearedEffect;
        }

        /// <summary>
        /// Removes afflictions of the same type that are strictly weaker than statusEffect, which
        /// itself is skipped. For example, strength 3 removes a strength-2 effect but keeps another
        /// strength-3 one. Non-typed afflictions return false at once.
        /// </summary>
        public bool ClearWeakerAfflictions(StatusEffectInstance statusEffect)
        {
            if (!statusEffect.IsTypedAffliction)
                return false;

            bool clearedEffect = false;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                var effectInstance = m_statusEffects[i];

                // Reference comparison keeps the effect from removing itself when it is already
                // listed.
                if (effectInstance != statusEffect && effectInstance.IsAfflictionOfType(statusEffect.AfflictionType))
                {
                    // Strictly greater, so equal strengths both stay.
                    if (statusEffect.GetAfflictionStrength() > effectInstance.GetAfflictionStrength())
                    {
                        // Goes through the instance's own Remove instead of ClearStatusEffect.
                        effectInstance.Remove();
                        clearedEffect = true;
                    }

                }
            }

            return clearedEffect;
        }

        /// <summary>
        /// Looks up the keywords that oppose the given ones and clears every effect with opposite
        /// hostility that carries one of them, counting each as a counter. Cleared instances are
        /// appended to effects when a list is supplied. Returns true if anything was cleared.
        /// </summary>
        public bool ClearOpposingKeywords(bool hostile, IEnumerable<KeywordGameData> keywords, List<StatusEffectInstance> effects = null)
        {
            // Opposing keywords come from the global ability settings, not from the effects
            // themselves.
            var opposingKeywords = AbilitySettingsGameData.Instance.GetOpposingKeywords(keywords);

            bool cleared = false;

            foreach (var k in opposingKeywords)
            {
                for (int i = m_statusEffects.Count - 1; i >= 0; --i)
                {
                    var effectInstance = m_statusEffects[i];

                    // Effects whose hostility equals the hostile argument are skipped, so only the
                    // opposite side is cleared.
                    if (effectInstance.GameData.StatusEffectComponent.IsHostile == hostile)
                        continue;

                    if (effectInstance.HasKeyword(k))
                    {
                        // Once an effect is cleared it leaves the list, so a later opposing
                        // keyword cannot clear or report it a second time.
                        if (ClearStatusEffect(effectInstance, true, true))
                        {
                            if (effects != null)
                                effects.Add(effectInstance);
                            cleared = true;
                        }
                    }
                }
            }

            return cleared;
        }

        /// <summary>
        /// Clears afflictions of the hard-counter type of statusEffect's affliction type. It
        /// returns their joined display names when anything was cleared, otherwise null; with no
        /// affliction type it returns null without clearing.
        /// </summary>
        public string TryCancelExisting(StatusEffectInstance statusEffect)
        {
            if (!DataObject.IsNullOrEmpty(statusEffect.AfflictionType))
            {
                // The names are joined before clearing, because afterwards the matching
                // afflictions are no longer in the list.
                string clearedString = TextUtils.FuncJoin(IStatusEffectDisplayCommonExtender.GetDisplayStringLambda, GetAfflictionsByType(statusEffect.AfflictionType.HardCountersType), GuiStringTable.Comma());
                // The joined string is dropped when the clear reports nothing removed.
                return ClearStatusEffectsByAfflictionType(statusEffect.AfflictionType.HardCountersType, true) ? clearedString : null;
            }

            return null;
        }

        /// <summary>
        /// Hard countering effects are not cancelled, so no effect is reported as suppressing.
        /// </summary>
        public StatusEffectInstance GetSuppressingEffect(StatusEffectInstance statusEffect)
        {
            return null;
        }

        #endregion

        #region Status Effects Search

        /// <summary>
        /// Unlike the search methods further down, these similarity lookups do not skip unapplied
        /// effects.
        /// </summary>
        public bool HasSimilarEffect(StatusEffectGameData effectData)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                var effect = m_statusEffects[i];
                if (GameDataUtility.IsInstanceOf(effect, effectData))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches the same game data and additionally requires the owner of the effect's origin to
        /// be the given source object.
        /// </summary>
        public bool HasSimilarEffectFromSource(StatusEffectGameData effectData, GameObject source)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                var effect = m_statusEffects[i];
                if (GameDataUtility.IsInstanceOf(effect, effectData) && effect.GetStatusEffectOriginGameObjectOwner() == source)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first similar effect in list order, which is the one TryMergeWithExisting
        /// tests for stacking.
        /// </summary>
        public StatusEffectInstance GetSimilarEffect(StatusEffectGameData effectData)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                var effect = m_statusEffects[i];
                if (GameDataUtility.IsInstanceOf(effect, effectData))
                {
                    return m_statusEffects[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Picks the similar effect with the most DurationLeft. On a tie the earlier effect in the
        /// list wins, because the comparison is strictly greater.
        /// </summary>
        public StatusEffectInstance GetLongestDurationForSimilarEffect(StatusEffectGameData effectData)
        {
            // Starting at float.MinValue means any match, even one with a negative duration,
            // replaces the initial null.
            float longestDuration = float.MinValue;
            StatusEffectInstance longestEffect = null;

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                var effect = m_statusEffects[i];
                if (GameDataUtility.IsInstanceOf(effect, effectData))
                {
                    var duration = effect.DurationLeft;
                    if (duration > longestDuration)
                    {
                        longestEffect = effect;
                        longestDuration = duration;
                    }
                }
            }

            return longestEffect;
        }

        /// <summary>
        /// Counts matching list entries, not StackCount, so one head with three stacked instances
        /// counts as 1.
        /// </summary>
        public int GetStacksOfSimilarEffect(StatusEffectGameData effectData)
        {
            int result = 0;

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                var effect = m_statusEffects[i];
                if (GameDataUtility.IsInstanceOf(effect, effectData))
                {
                    ++result;
                }
            }

            return result;
        }

        /// <summary>
        /// Lazy iterator over typed afflictions of this type, newest first. TryCancelExisting
        /// enumerates it fully before clearing anything.
        /// </summary>
        public IEnumerable<StatusEffectInstance> GetAfflictionsByType(AfflictionTypeGameData afflictionType)
        {
            if (DataObject.IsNullOrEmpty(afflictionType))
                yield break;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                var statusEffect = m_statusEffects[i];

                if (statusEffect.IsTypedAffliction && statusEffect.AfflictionType.Equals(afflictionType))
                {
                    yield return m_statusEffects[i];
                }
            }
        }

        #endregion

        #region IStatusEffectContextInstanceSource Implementation

        /// <summary>
        /// These overloads forward unchanged to the shared context, which does the actual
        /// calculation over this manager's effects.
        /// </summary>
        public float CalculateStatValueForAttack(Game.GameData.StatusEffectType stat, Game.GameData.AttackBaseGameData attack, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(stat, attack, breakdown);
        }

        public AdjustedValue CalculateStatValueForAttack(AdjustedValue value, Game.GameData.StatusEffectType stat, Game.GameData.AttackBaseGameData attack, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(value, stat, attack, breakdown);
        }

        public float CalculateStatValueForAttack(Game.GameData.StatusEffectType stat, Game.GameData.AttackBaseGameData attack, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(stat, attack, queryParams, breakdown);
        }

        public float CalculateStatValueForAttack(Game.GameData.StatusEffectType stat, AttackBase attack, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(stat, attack, breakdown);
        }

        public AdjustedValue CalculateStatValueForAttack(AdjustedValue value, Game.GameData.StatusEffectType stat, AttackBase attack, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(value, stat, attack, breakdown);
        }

        public float CalculateStatValueForAttack(Game.GameData.StatusEffectType stat, AttackBase attack, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(stat, attack, queryParams, breakdown);
        }

        public float CalculateStatValueForAttack(Game.GameData.StatusEffectType stat, AttackBase attack, Game.GameData.AttackBaseGameData attackData, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(stat, attack, attackData, breakdown);
        }

        public AdjustedValue CalculateStatValueForAttack(AdjustedValue value, Game.GameData.StatusEffectType stat, AttackBase attack, Game.GameData.AttackBaseGameData attackData, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(value, stat, attack, attackData, breakdown);
        }

        public float CalculateStatValueForAttack(Game.GameData.StatusEffectType stat, AttackBase attack, Game.GameData.AttackBaseGameData attackData, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(stat, attack, attackData, queryParams, breakdown);
        }

        public AdjustedValue CalculateStatValueForAttack(AdjustedValue value, Game.GameData.StatusEffectType stat, AttackBase attack, Game.GameData.AttackBaseGameData attackData, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(value, stat, attack, attackData, queryParams, breakdown);
        }
        

        /// <summary>
        /// Value queries not tied to an attack; forwarded to the context like the attack overloads.
        /// </summary>
        public float CalculateValueForStat(
            StatusEffectType stat, 
            StatBreakdown breakdown = null)
        {
            return Context.CalculateValueForStat(stat, breakdown);
        }

        public AdjustedValue CalculateValueForStat(
            AdjustedValue value,
            StatusEffectType stat, 
            StatBreakdown breakdown = null)
        {
            return Context.CalculateValueForStat(value, stat, breakdown);
        }

        public float CalculateValueForStat(
            StatusEffectType stat,
            StatusEffectQueryParams queryParams,
            StatBreakdown breakdown = null)
        {
            return Context.CalculateValueForStat(stat, queryParams, breakdown);
        }

        public AdjustedValue CalculateValueForStat(
            AdjustedValue value,
            StatusEffectType stat,
            StatusEffectQueryParams queryParams,
            StatBreakdown breakdown = null)
        {
            return Context.CalculateValueForStat(value, stat, queryParams, breakdown);
        }

        /// <summary>
        /// Presence checks, also answered by the context.
        /// </summary>
        public bool HasStatusEffect(StatusEffectType stat)
        {
            return Context.HasStatusEffect(stat);
        }

        public bool HasStatusEffect(StatusEffectType stat, StatusEffectQueryParams queryParams)
        {
            return Context.HasStatusEffect(stat, queryParams);
        }

        public bool HasStatusEffectForAttack(StatusEffectType stat, AttackBaseGameData attackData)
        {
            return Context.HasStatusEffectForAttack(stat, attackData);
        }

        public bool HasStatusEffectForAttack(StatusEffectType stat, AttackBase attack)
        {
            return Context.HasStatusEffectForAttack(stat, attack);
        }

        #endregion

        #region Debug Search

        /// <summary>
        /// Sums StackCount over applied effects that match the predicate. For example, matches with
        /// stacks 2 and 1 give 3. A null predicate throws, and an empty list gives 0.
        /// </summary>
        public int CountStatusEffects(Predicate<StatusEffectInstance> searchFunction)
        {
            if (searchFunction == null)
                throw new ArgumentNullException("searchFunction");

            if (m_statusEffects == null || m_statusEffects.Count == 0)
                return 0;

            int result = 0;

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                // Unapplied effects are skipped by every Count, Has and Find method below.
                if (statusEffect.IsApplied == false)
                    continue;

                if (searchFunction(statusEffect))
                    result += statusEffect.StackCount;
            }
            return result;
        }

        /// <summary>
        /// Stack-weighted count by status effect type.
        /// </summary>
        public int CountStatusEffects(StatusEffectType statusEffectType)
        {
            int result = 0;

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.GameData.StatusEffectComponent.StatusEffectType == statusEffectType)
                    result += statusEffect.StackCount;
            }

            return result;
        }

        /// <summary>
        /// Stack-weighted count of effects whose origin is this exact object, compared by
        /// reference.
        /// </summary>
        public int CountStatusEffectsWithOrigin(IStatusEffectOrigin origin)
        {
            int result = 0;

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                // Cast to object for a reference comparison, as in ClearStatusEffectsByOrigin.
                if ((object)statusEffect.Origin == (object)origin)
                    result += statusEffect.StackCount;
            }

            return result;
        }

        /// <summary>
        /// Tests the runtime type of the origin; a null origin never matches.
        /// </summary>
        public int CountStatusEffectsWithOriginOfType<T>() where T : IStatusEffectOrigin
        {
            int result = 0;

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if ((object)statusEffect.Origin is T)
                    result += statusEffect.StackCount;
            }

            return result;
        }

        public int CountStatusEffects(StatusEffectGameData gameData)
        {
            int result = 0;

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.GameData == gameData)
                    result += statusEffect.StackCount;
            }

            return result;
        }

        /// <summary>
        /// Sums the single-keyword counts, so an effect carrying two of the keywords is counted
        /// once for each.
        /// </summary>
        public int CountStatusEffectsWithKeywords(List<KeywordGameData> keywords, bool ignoreChildren = false)
        {
            int result = 0;

            foreach (var k in keywords)
            {
                result += CountStatusEffectsWithKeyword(k, ignoreChildren);
            }

            return result;
        }

        /// <summary>
        /// Stack-weighted keyword count. With ignoreChildren set, effects that have a ParentEffect
        /// are left out.
        /// </summary>
        public int CountStatusEffectsWithKeyword(KeywordGameData keyword, bool ignoreChildren = false)
        {
            int result = 0;

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                // Child effects are counted only when ignoreChildren is false.
                if (statusEffect.ParentEffect != null)
                {
                    if (ignoreChildren)
                        continue;
                }

                if (statusEffect.HasKeyword(keyword))
                    result += statusEffect.StackCount;
            }

            return result;
        }

        /// <summary>
        /// Stack-weighted count of applied afflictions of the given type.
        /// </summary>
        public int CountStatusEffectsWithAfflictionType(AfflictionTypeGameData afflictionType)
        {
            int result = 0;

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.IsAfflictionOfType(afflictionType))
                    result += statusEffect.StackCount;
            }

            return result;
        }

        #endregion

        #region Debug Search With Return

        /// <summary>
        /// True as soon as an applied effect matches. A null predicate throws, and an empty list
        /// gives false.
        /// </summary>
        public bool HasStatusEffect(Predicate<StatusEffectInstance> searchFunction)
        {
            if (searchFunction == null)
                throw new ArgumentNullException("searchFunction");

            if (m_statusEffects == null || m_statusEffects.Count == 0)
                return false;

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (searchFunction(statusEffect))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The type is filtered before the predicate is called, so the predicate only sees effects
        /// of that type.
        /// </summary>
        public bool HasStatusEffect(StatusEffectType type, Predicate<StatusEffectInstance> searchFunction)
        {
            if (searchFunction == null)
                throw new ArgumentNullException("searchFunction");

            if (m_statusEffects == null || m_statusEffects.Count == 0)
                return false;

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.GameData.StatusEffectComponent.StatusEffectType != type)
                    continue;

                if (searchFunction(statusEffect))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reference comparison on the origin, the same as the origin count and clear methods.
        /// </summary>
        public bool HasStatusEffectByOrigin(IStatusEffectOrigin origin)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if ((object)statusEffect.Origin == (object)origin)
                    return true;
            }

            return false;
        }

        public bool HasStatusEffectByType(StatusEffectType statusEffectType)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.GameData.StatusEffectComponent.StatusEffectType == statusEffectType)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Both the type and the owner of the origin must match.
        /// </summary>
        public bool HasStatusEffectByTypeFromSource(StatusEffectType statusEffectType, GameObject source)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.GameData.StatusEffectComponent.StatusEffectType == statusEffectType && statusEffect.GetStatusEffectOriginGameObjectOwner() == source)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Exact game-data identity, unlike HasSimilarEffect, which uses IsInstanceOf.
        /// </summary>
        public bool HasStatusEffect(StatusEffectGameData statusEffectData)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.GameData == statusEffectData)
                    return true;
            }

            return false;
        }

        public bool HasStatusEffectWithKeyword(KeywordGameData keyword)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.HasKeyword(keyword))
                    return true;
            }

            return false;
        }

        public bool HasStatusEffectWithAfflictionType(AfflictionTypeGameData afflictionType)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.IsAfflictionOfType(afflictionType))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false for data with no AfflictionComponent. Otherwise it is true when an applied
        /// affliction of the same type is strictly stronger; an equal one does not count.
        /// </summary>
        public bool HasStrongerAffliction(StatusEffectGameData afflictionData)
        {
            var afflictionComponent = afflictionData.GetComponent<AfflictionComponent>();

            if (afflictionComponent == null)
                return false;

            var type = afflictionComponent.AfflictionType;

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                var statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                // Strictly greater, as in ClearWeakerAfflictions.
                if (statusEffect.IsAfflictionOfType(type) && statusEffect.GetAfflictionStrength() > afflictionData.GetAfflictionStrength())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Matches afflictions by comparing display names, not object identity.
        /// </summary>
        public bool HasStatusAffectOfAfflictionInstance(AfflictionGameData afflictionData)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                // IsAffliction is checked first so AfflictionComponent is read only on
                // afflictions.
                if (statusEffect.IsAffliction && statusEffect.AfflictionComponent.DisplayName == afflictionData.DisplayName)
                    return true;
            }

            return false;
        }

        #endregion

        #region Debug Find

        /// <summary>
        /// Lazy iterators: the list is read while the caller enumerates, and the count is taken
        /// when enumeration starts.
        /// </summary>
        public IEnumerable<StatusEffectInstance> FindStatusEffects(Predicate<StatusEffectInstance> searchFunction)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (searchFunction(statusEffect))
                    yield return statusEffect;
            }
        }

        public IEnumerable<StatusEffectInstance> FindStatusEffects(StatusEffectType effectType, Predicate<StatusEffectInstance> searchFunction)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.GameData.StatusEffectComponent.StatusEffectType != effectType)
                    continue;

                if (searchFunction(statusEffect))
                    yield return statusEffect;
            }
        }

        /// <summary>
        /// Yields applied effects of the given type in list order.
        /// </summary>
        public IEnumerable<StatusEffectInstance> FindStatusEffectsByType(StatusEffectType statusEffectType)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.GameData.StatusEffectComponent.StatusEffectType == statusEffectType)
                    yield return statusEffect;
            }
        }

        public IEnumerable<StatusEffectInstance> FindStatusEffectsByAfflictionType(AfflictionTypeGameData afflictionType)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.IsAfflictionOfType(afflictionType))
                    yield return statusEffect;
            }
        }

        /// <summary>
        /// First applied affliction of the type in list order, or null.
        /// </summary>
        public StatusEffectInstance FindFirstStatusEffectByAfflictionType(AfflictionTypeGameData afflictionType)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.IsAfflictionOfType(afflictionType))
                    return statusEffect;
            }

            return null;
        }

        public StatusEffectInstance FindFirstStatusEffect(Predicate<StatusEffectInstance> searchFunction)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (searchFunction(statusEffect))
                    return statusEffect;
            }
            return null;
        }

        public StatusEffectInstance FindFirstStatusEffectByType(StatusEffectType statusEffectType)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if (statusEffect.GameData.StatusEffectComponent.StatusEffectType == statusEffectType)
                    return statusEffect;
            }

            return null;
        }

        /// <summary>
        /// First applied effect whose origin is of runtime type T, or null.
        /// </summary>
        public StatusEffectInstance FindFirstStatusEffectWithOriginOfType<T>() where T : IStatusEffectOrigin
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsApplied == false)
                    continue;

                if ((object)statusEffect.Origin is T)
                    return statusEffect;
            }


            return null;
        }

        /// <summary>
        /// GUID lookup over the whole list, including unapplied effects.
        /// </summary>
        public StatusEffectInstance FindStatusEffect(Guid guid)
        {
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.GetUniqueID() == guid)
                    return m_statusEffects[i];

            }

            return null;
        }

        #endregion

        #region stat methods

        /// <summary>
        /// calculates a random status effect with this stat from the currently active status effects
        /// maintain call context for any invocation by assigning damageInfo to the current damageinfo, otherwise pass null
        /// </summary>
        /// <param name="stat"></param>
        /// <param name="damageInfo"></param>
        /// <returns></returns>
        public StatusEffectInstance GetRandomEffectWithStatMod(StatusEffectType stat, DamageInfo damageInfo)
        {
            // gather range
            float range = 0.0f;

            // The query filters are built only from damageInfo; when it is null they stay null and
            // the match test below is not used.
            StatusEffectQueryParams queryParams = new StatusEffectQueryParams()
            {
                FilterAttack = damageInfo == null ? null : damageInfo.Attack,
                FilterAttackData = damageInfo == null ? null : damageInfo.AttackData
            };

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                var effect = m_statusEffects[i];

                if (effect.IsApplied == false || effect.GameData.StatusEffectComponent.StatusEffectType != stat)
                    continue;

                // The same inclusion rule is used in both passes, so the total and the walk cover
                // the same set of effects.
                if (damageInfo == null || queryParams.Match(effect) == StatusEffectDataType.None)
                    range += effect.CalculateValue();

            }

            // pick a number between 0 and the range
            float pick = OEIRandom.Range(0.0f, range);
            // Second pass: walks the same effects with a running total and returns the first whose
            // cumulative value reaches the pick. For example, values 2 and 6 give a range of 8; a
            // pick of 5 passes 2 and stops at 8, returning the second effect.
            range = 0.0f;

            // find status effect randomly based on their proportion
            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                var effect = m_statusEffects[i];

                if (effect.IsApplied == false || effect.GameData.StatusEffectComponent.StatusEffectType != stat)
                    continue;

                if (damageInfo == null || queryParams.Match(effect) == StatusEffectDataType.None)
                {
                    range += effect.CalculateValue();
                    // The pick is drawn from the range 0 to range, so it can land in the final
                    // segment; an empty range leaves the pick at 0.
                    if (pick <= range)
                        return effect;
                }
            }

            // Reached when nothing qualifies, or when the pick exceeds every cumulative value.
            return null;
        }

        public void AdjustStatusEffectDurationsFromKeyword(KeywordGameData keyword, float DurationAdj)
        {
        }

        /// <summary>
        /// Lets a manager be passed where a context is expected; a null manager converts to a null
        /// context.
        /// </summary>
        public static implicit operator StatusEffectContext(StatusEffectManager manager)
        {
            return manager != null ? manager.Context : null;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// At combat end, clears with stacks any effect that is flagged ClearOnCombatEnd, comes
        /// from a combat-only generic ability, or is a damage-over-time effect. The checks run in
        /// that order.
        /// </summary>
        void HandleOnCombatEnd()
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                // The data flag is tested first; the origin and DOT checks apply only to effects
                // without it.
                if (se.GameData.ClearOnCombatEnd)
                {
                    ClearStatusEffect(se, false, true);
                }
                else
                {
                    // The origin helper may find no GenericAbility, which falls through to the DOT
                    // check.
                    GenericAbility genericAbility = IStatusEffectOriginUtility.GetOriginOfType<GenericAbility>(se.Origin);
                    if (genericAbility != null && genericAbility.GenericAbilityData.IsCombatOnly)
                    {
                        ClearStatusEffect(se, false, true);
                    }
                    else if (se.GameData.IsDOT)
                    {
                        ClearStatusEffect(se, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Advances every effect by the skipped time, converted from game seconds to real seconds.
        /// </summary>
        void HandleOnTimeJump(GameTimeInterval interval, WorldTimeJumpType jumpType)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                // For example, a jump of 3600 game seconds with a ratio of 24 updates each effect
                // by 150 seconds.
                se.OnUpdate(interval.TotalSeconds / WorldTimeSettings.TimeComponent.GameToRealTimeRatio);
            }
        }

        /// <summary>
        /// Notifies each effect of the death, then removes damage-over-time effects through their
        /// own Remove.
        /// </summary>
        void HandleOnDeath(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnDeathOrUnconscious(myObject, args);
                if (se.GameData.IsDOT)
                    se.Remove();
            }
        }

        /// <summary>
        /// Same handling as death: notify every effect, then remove damage-over-time effects.
        /// </summary>
        void HandleOnUnconscious(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnDeathOrUnconscious(myObject, args);
                if (se.GameData.IsDOT)
                    se.Remove();
            }
        }

        /// <summary>
        /// These handlers forward one event to every listed effect, walking backwards so an effect
        /// that removes itself in its callback does not skip the next one.
        /// </summary>
        void HandleOnHealed(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnHealed(myObject, args);
            }
        }

        void HandleOnDamaged(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnDamaged(myObject, args);
            }
        }
        
        void HandleOnAttacked(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnAttacked(myObject, args);
            }
        }

        /// <summary>
        /// Attack and damage hooks are forwarded unchanged; the effects decide what to do with the
        /// event data.
        /// </summary>
        void HandleOnAttackEnter(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnAttackEnter(myObject, args);
            }
        }

        void HandleOnAttackLaunch(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnAttackLaunch(myObject, args);
            }
        }

        void HandleOnPreCalculateDamageDealt(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnPreCalculateDamageDealt(myObject, args);
            }
        }

        void HandleOnPostCalculateDamageTaken(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnPostCalculateDamageTaken(myObject, args);
            }
        }

        void HandleOnPreCalculateDamageTaken(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnPreCalculateDamageTaken(myObject, args);
            }
        }

        void HandleOnPostCalculateDamageDealt(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnPostCalculateDamageDealt(myObject, args);
            }
        }

        void HandleOnMovementStarted(Mover sender)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnMovementStarted(sender);
            }
        }

        void HandleOnMovementStopped(Mover sender)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnMovementStopped(sender);
            }
        }

        /// <summary>
        /// Kill, rest, engagement and wound events follow the same backward fan-out.
        /// </summary>
        void HandleOnKill(object sender, CombatEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnKill(sender, e);
            }

        }

        void HandleOnRest(GameObject sender, RestEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnRest(sender, e);
            }
        }

        void HandleOnEngagedByOther(object sender, CombatEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnEngagedByOther(sender, e);
            }
        }

        void HandleOnEngagementByOtherBroken(object sender, CombatEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnEngagementByOtherBroken(sender, e);
            }
        }

        void HandleOnEngageOther(object sender, CombatEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnEngageOther(sender, e);
            }
        }

        void HandleOnEngageOtherBroken(object sender, CombatEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnEngageOtherBroken(sender, e);
            }
        }

        /// <summary>
        /// Pre-roll handler: the event has no sender, so only the args reach the effects.
        /// </summary>
        void HandlePreIncomingAttackRoll(CombatEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                m_statusEffects[i].NotifyOnPreIncomingAttackRoll(e);
            }
        }

        void HandlePostIncomingAttackRoll(object sender, CombatEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnPostIncomingAttackRoll(sender, e);
            }
        }

        void HandleOnEquipmentChanged(GameObject sender, EquipmentChangedEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnEquipmentChanged(sender, args);
            }
        }

        void HandleOnAttackingSameTargetAsAllyStateChange(GameObject sender, bool state)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnAttackingSameTargetAsAllyStateChange(sender, state);
            }
        }

        void HandleOnWoundAdded(object sender, EventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyOnWoundAdded(sender, args);
            }
        }

        /// <summary>
        /// Tells the remaining effects that a hostile effect ended; ClearStatusEffect calls it
        /// after the expired effect has left the list.
        /// </summary>
        void HandleHostileEffectExpired(StatusEffectInstance expiredEffect)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyHostileEffectExpired(this.gameObject, expiredEffect);                
            }
        }

        /// <summary>
        /// The destroyed-character event is global, so it is filtered down to this character.
        /// </summary>
        void HandleOnCharacterDestroyed(GameObject character)
        {
            // Destruction of other characters is ignored.
            if (character != gameObject)
                return;

            for (int i = m_statusEffects.Count - 1; i >= 0; i--)
            {
                var se = m_statusEffects[i];
                se.NotifyCharacterDestroyed();
            }
        }

        #endregion

        #region Debug

        /// <summary>
        /// Builds a debug text tree. Roots are effects with no parent, or whose parent is no longer
        /// listed, and each root is followed by its listed children, found recursively.
        /// </summary>
        public string DebugDisplay()
        {
            string eDisplay = string.Empty;

            for (int i = 0, imax = m_statusEffects.Count; i < imax; ++i)
            {
                StatusEffectInstance se = m_statusEffects[i];
                // A child whose parent is listed is skipped here, because it is printed under that
                // parent.
                if (se.ParentEffect != null && m_statusEffects.Contains(se.ParentEffect))
                    continue;

                eDisplay += GetDebugDisplayEffect(m_statusEffects[i]);
                eDisplay += GetDebugDisplayEffectChildren(se, "     .");
            }

            return eDisplay;
        }

        /// <summary>
        /// Recurses through ChildEffects, printing only children still in the list and growing the
        /// indent by one step per level.
        /// </summary>
        string GetDebugDisplayEffectChildren(StatusEffectInstance se, string indent)
        {
            string eDisplay = string.Empty;
            for (int i = 0; i < se.ChildEffects.Count; i++)
            {
                if (m_statusEffects.Contains(se.ChildEffects[i]))
                {
                    eDisplay += GetDebugDisplayEffect(se.ChildEffects[i]) + indent;
                    eDisplay += GetDebugDisplayEffectChildren(se.ChildEffects[i], indent + "     .");
                }

            }

            return eDisplay;
        }

        // Serviced by DebugDisplay
        string GetDebugDisplayEffect(StatusEffectInstance se)
        {
            // Unapplied effects get a different color tag from applied ones. Keywords are appended
            // only when the keyword debug flag is on.
            string eDisplay = "\n" + TextTagging.CreateColorTag(se.IsApplied == false ? "005555" : "00FFFF") + se.GetDisplayString(new StatusEffectFormatProvider(se.Origin)) + " (" + se.GetName() + ") ";
            if ((CharacterStats.ActiveDebugFlags & CharacterStats.DebugFlags.Keywords) != 0)
            {
                eDisplay += se.GetKeywordsDebugDisplay();
            }

            eDisplay += "</color>";

            return eDisplay;
        }

        #endregion
    }
}
