/*
 * Keeps a game object's abilities and exposes them as a mutable IList of GenericAbility. Abilities
 * arrive in two ways. AddAbility allocates a new instance from AbilityManager and records it as
 * owned. Add and Insert take instances created elsewhere. Every removal method here goes through
 * RemoveAt, which deallocates and destroys only owned instances. Inspector PermanentAbilities are
 * added once on awake or reset, guarded by a saved flag. Saving writes the ability instances, that
 * flag and the owned abilities' unique IDs; PreSave must fill those IDs before Save, and PostLoad
 * re-registers the loaded abilities and resolves the IDs back to live instances.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Onyx;
using Game.GameData;
using Newtonsoft.Json;

namespace Game
{
    [System.Serializable]
    public class AbilityList : OnyxBehavior, IPersistentData, IPersistentDataJson, IList<GenericAbility>, IAbilityOwner
    {
        public static readonly Guid TypeID = new Guid("34bda2b0-5c56-46ec-ab9d-2392691bfb79");
        /// <summary>
        /// Current binary format. Version 2 adds the owned-ability ID list after the
        /// permanent-abilities flag, and Load still accepts version 1.
        /// </summary>
        public const int SaveVersion = 2;
        /// <summary>
        /// Version passed to the most recent Load; it is kept after loading finishes.
        /// </summary>
        [NonSerialized]
        private int m_loadVersion;

        /// <summary>
        /// Groups everything that goes into a save. The fields are [NonSerialized], so they reach
        /// save data only through Save and SaveJson, never through Unity serialization.
        /// </summary>
        [System.Serializable]
        private class PersistentData
        {
            [NonSerialized]
            public bool HasAddedPermanentAbilities;
            [NonSerialized]
            public List<GenericAbility> Abilities = new List<GenericAbility>();
            /// <summary>
            /// Unique IDs of the owned abilities. Filled by PreSave before saving or by Load, then
            /// turned back into AllocatedAbilities and emptied by PostLoad.
            /// </summary>
            [NonSerialized]
            public List<Guid> m_serializedAllocatedAbilities = new List<Guid>();
        }

        [HideInInspector]
        private PersistentData m_persistentAbilityList = new PersistentData();

        /// <summary>
        /// Each entry is added once with AbilitySource.Native by AddPermanentAbilities; entries
        /// that are empty, or whose data already has an instance in the list, are skipped.
        /// </summary>
        [TooltipAttribute("Please use Character Progression Tables when possible. This is for special case specifying always-add abilities or for simple objects like Traps.")]
        [UnityEngine.Serialization.FormerlySerializedAs("StartingAbilities")]
        public List<GenericAbilityGameDataReference> PermanentAbilities = new List<GenericAbilityGameDataReference>();

        /// <summary>
        /// Abilities this list created through AbilityManager and therefore owns. RemoveAt
        /// deallocates and destroys only these, and merely clears Owner on the others. This list is
        /// not saved directly; PreSave stores the unique IDs instead.
        /// </summary>
        private List<GenericAbility> AllocatedAbilities = new List<GenericAbility>();

        /// <summary>
        /// Passed to AbilityManager.AllocateAbility by AddAbility. Being [NonSerialized], it starts
        /// as true on each new instance unless code changes it.
        /// </summary>
        [NonSerialized]
        public bool ShouldRegisterAbilitiesWithAbilityManager = true;

        public virtual Guid GetTypeID() { return TypeID; }

        public virtual int GetSaveVersion()
        {
            return SaveVersion;
        }

        /// <summary>
        /// Returns the persistent list itself, so the setter replaces what Save writes; every IList
        /// member below reads through this property.
        /// </summary>
        public List<GenericAbility> Abilities
        {
            get { return m_persistentAbilityList.Abilities; }
            set { m_persistentAbilityList.Abilities = value; }
        }

        private bool HasAddedPermanentAbilities
        {
            get { return m_persistentAbilityList.HasAddedPermanentAbilities; }
            set { m_persistentAbilityList.HasAddedPermanentAbilities = value; }
        }

        private List<Guid> m_serializedAllocatedAbilities
        {
            get { return m_persistentAbilityList.m_serializedAllocatedAbilities; }
            set { m_persistentAbilityList.m_serializedAllocatedAbilities = value; }
        }

        public virtual bool ShouldSave()
        {
            return true;
        }

        /// <summary>
        /// Binary layout is: ability count; then per ability its save version, type GUID and own
        /// payload; then the permanent-abilities flag; then the count and GUIDs of owned abilities.
        /// LoadVersion2 reads in exactly this order, so any change here needs a new SaveVersion and
        /// load branch. The owned IDs are whatever PreSave last stored.
        /// </summary>
        public virtual void Save(BinaryWriter writer)
        {
            PersistentUtils.WriteInt(writer, m_persistentAbilityList.Abilities.Count);
            for (int i = 0; i < m_persistentAbilityList.Abilities.Count; ++i)
            {
                PersistentUtils.WriteInt(writer, m_persistentAbilityList.Abilities[i].GetSaveVersion());
                PersistentUtils.WriteGuid(writer, m_persistentAbilityList.Abilities[i].GetTypeID());
                // Each ability prepares itself immediately before its payload is written.
                m_persistentAbilityList.Abilities[i].PreSave();
                m_persistentAbilityList.Abilities[i].Save(writer);
            }
            PersistentUtils.WriteBool(writer, m_persistentAbilityList.HasAddedPermanentAbilities);
            PersistentUtils.WriteInt(writer, m_persistentAbilityList.m_serializedAllocatedAbilities.Count);
            for (int i = 0; i < m_persistentAbilityList.m_serializedAllocatedAbilities.Count; ++i)
            {
                PersistentUtils.WriteGuid(writer, m_persistentAbilityList.m_serializedAllocatedAbilities[i]);
            }
        }

        /// <summary>
        /// Writes the same three values as Save, as JSON members: an Abilities array of objects,
        /// the flag, and the owned IDs as GUID strings. Commas go only between elements and between
        /// members, so an empty list produces an empty array.
        /// </summary>
        public virtual void SaveJson(System.Text.StringBuilder writer)
        {
            PersistentUtils.WriteJsonArrayBegin(writer, "Abilities");
            for (int i = 0; i < m_persistentAbilityList.Abilities.Count; ++i)
            {
                if (i != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                PersistentUtils.WriteJsonObjectBegin(writer);
                m_persistentAbilityList.Abilities[i].PreSave();
                m_persistentAbilityList.Abilities[i].SaveJson(writer);
                PersistentUtils.WriteJsonObjectEnd(writer);
            }
            PersistentUtils.WriteJsonArrayEnd(writer);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonBool(writer, "HasAddedPermanentAbilities", m_persistentAbilityList.HasAddedPermanentAbilities);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonArrayBegin(writer, "m_serializedAllocatedAbilities");
            for (int i = 0; i < m_persistentAbilityList.m_serializedAllocatedAbilities.Count; ++i)
            {
                if (i != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                PersistentUtils.WriteJsonArrayValue(writer, m_persistentAbilityList.m_serializedAllocatedAbilities[i].ToString());
            }
            PersistentUtils.WriteJsonArrayEnd(writer);
        }

        /// <summary>
        /// Registers the object with SaveLoadManager first, then picks the reader for the stored
        /// version; any version other than 1 or 2 throws before any data is read.
        /// </summary>
        public virtual void Load(BinaryReader reader, int version)
        {
            m_loadVersion = version;
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
            switch (m_loadVersion)
            {
                case 2:
                    LoadVersion2(reader);
                    break;
                case 1:
                    LoadVersion1(reader);
                    break;
                default:
                    throw new System.Exception("Invalid version number " + version + " passed into AbilityList.");
            };
        }

        public virtual void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
        }

        /// <summary>
        /// Reverses Save. Each ability's type GUID is resolved through SaveLoadManager and the type
        /// is created with Activator.CreateInstance, which needs a public parameterless
        /// constructor; the ability then reads its own payload using its stored version. The old
        /// list is cleared directly rather than through RemoveAt, so no events fire and nothing is
        /// deallocated. Owner and registration are set later in PostLoad.
        /// </summary>
        private void LoadVersion2(BinaryReader reader)
        {
            Abilities.Clear();
            int abilityCount = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < abilityCount; ++i)
            {
                int save = PersistentUtils.ReadInt(reader);
                Guid typeGuid = PersistentUtils.ReadGuid(reader);
                Type type = SaveLoadManager.GetObjectTypeForIPersistentGuid(typeGuid);
                GenericAbility a = Activator.CreateInstance(type) as GenericAbility;
                a.Load(reader, save);
                m_persistentAbilityList.Abilities.Add(a);
            }
            m_persistentAbilityList.HasAddedPermanentAbilities = PersistentUtils.ReadBool(reader);
            m_serializedAllocatedAbilities.Clear();
            int allocatedAbilityCount = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < allocatedAbilityCount; ++i)
            {
                m_persistentAbilityList.m_serializedAllocatedAbilities.Add(PersistentUtils.ReadGuid(reader));
            }
        }

        /// <summary>
        /// Version 1 data ends after the permanent-abilities flag, so the owned-ability ID list is
        /// neither cleared nor read here.
        /// </summary>
        private void LoadVersion1(BinaryReader reader)
        {
            Abilities.Clear();
            int abilityCount = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < abilityCount; ++i)
            {
                int save = PersistentUtils.ReadInt(reader);
                Guid typeGuid = PersistentUtils.ReadGuid(reader);
                Type type = SaveLoadManager.GetObjectTypeForIPersistentGuid(typeGuid);
                GenericAbility a = Activator.CreateInstance(type) as GenericAbility;
                a.Load(reader, save);
                m_persistentAbilityList.Abilities.Add(a);
            }
            m_persistentAbilityList.HasAddedPermanentAbilities = PersistentUtils.ReadBool(reader);
        }

        /// <summary>
        /// Raised by Insert with ItemAdded and by RemoveAt with ItemDeleted; OnyxDestroy removes
        /// all subscribers.
        /// </summary>
        public event ListChangedEventHandler OnListChanged;

        #region OnyxBehavior

        public override void CacheComponents()
        {
            base.CacheComponents();
            // Passes the call on so each ability caches its own references as well.
            for (int i = 0; i < Abilities.Count; ++i)
            {
                Abilities[i].CacheComponents();
            }
        }

        /// <summary>
        /// The flag is saved and restored, and Clear resets it, so inspector abilities are added
        /// once per cleared state rather than on every awake.
        /// </summary>
        protected override void OnyxAwake()
        {
            if (!HasAddedPermanentAbilities)
            {
                AddPermanentAbilities();
            }
            base.OnyxAwake();
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();
            // Active party members keep their running abilities when disabled; every other object
            // deactivates them, from the highest index down.
            if (SingletonBehavior<PartyManager>.Instance != null
                && SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(gameObject))
            {
                return;
            }

            for (int abilityIndex = Abilities.Count - 1; abilityIndex >= 0; --abilityIndex)
            {
                GenericAbility ability = Abilities[abilityIndex];
                if (ability.IsActive)
                {
                    ability.Deactivate(false);
                }
            }
        }

        protected override void OnyxDestroy()
        {
            // Subscribers are dropped before Clear, so its removals raise no ItemDeleted events
            // for a destroyed object.
            OnListChanged = null;
            Clear();
            base.OnyxDestroy();
        }

        #endregion

        /// <summary>
        /// Converts the owned abilities into unique IDs for saving. It must run before Save or
        /// SaveJson, because those write only this ID list and never read AllocatedAbilities.
        /// </summary>
        public void PreSave()
        {
            m_serializedAllocatedAbilities.Clear();
            for (int i = 0; i < AllocatedAbilities.Count; ++i)
            {
                m_serializedAllocatedAbilities.Add(AllocatedAbilities[i].GetUniqueID());
            }
        }

        /// <summary>
        /// Finishes a load. Abilities whose game data is empty are logged and removed. The rest get
        /// this object as Owner and are registered with AbilityManager. The saved owned-ability IDs
        /// are then looked up as live objects, and IDs that do not resolve to a GenericAbility are
        /// dropped. The ID list is emptied afterwards, so a later Save needs PreSave again.
        /// </summary>
        public void PostLoad()
        {
            if (Abilities == null)
            {
                UIDebug.LogOnScreenWarning("Null Ability list found on " + gameObject.name + " during PostLoad. This should not happen.", UIDebug.Department.Programming, 10.0f);
                return;
            }

            // Runs backwards so removals do not shift entries still to be visited. These removals
            // use the list directly, not this class's RemoveAt, so discarded abilities are not
            // deactivated, deallocated or announced.
            for (int i = Abilities.Count - 1; i >= 0; --i)
            {
                if (Abilities[i] == null)
                {
                    UIDebug.LogOnScreenWarning("Null Ability found on " + gameObject.name + " during PostLoad. This should not happen.", UIDebug.Department.Programming, 10.0f);
                    continue;
                }

                if (Abilities[i].GenericAbilityData.IsNullOrEmpty())
                {
                    Debug.LogError("Restored ability with null game data found. Throwing away!");
                    Abilities.RemoveAt(i);
                    continue;
                }

                Abilities[i].Owner = gameObject;

                AbilityManager.AddAbility(Abilities[i]);
            }

            for (int i = 0; i < m_serializedAllocatedAbilities.Count; ++i)
            {
                Guid abilityGuid = m_serializedAllocatedAbilities[i];
                GenericAbility instance = OnyxObject.FindObjectByID(abilityGuid) as GenericAbility;
                if (instance != null)
                {
                    AllocatedAbilities.Add(instance);
                }
            }
            m_serializedAllocatedAbilities.Clear();
        }

        /// <summary>
        /// The flag is set before adding, so it is set even when PermanentAbilities is empty. Each
        /// ability goes through AddAbility and so becomes owned by this list.
        /// </summary>
        public void AddPermanentAbilities()
        {
            HasAddedPermanentAbilities = true;
            for (int i = 0; i < PermanentAbilities.Count; ++i)
            {
                if (!PermanentAbilities[i].IsNullOrEmpty()
                    && !HasAbility(PermanentAbilities[i].Data))
                {
                    AddAbility(PermanentAbilities[i].Data, AbilitySource.Native);
                }
            }
        }

        #region IList<GenericAbility>

        public bool Contains(GenericAbility ability)
        {
            return HasAbility(ability);
        }

        /// <summary>
        /// Matches by reference with ==, not by game data.
        /// </summary>
        public bool HasAbility(GenericAbility ability)
        {
            foreach (GenericAbility entry in Abilities)
            {
                if (entry == ability)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True for any instance created from the given game data, whatever its source.
        /// </summary>
        public bool HasAbility(GenericAbilityGameData abilityData)
        {
            foreach (GenericAbility entry in Abilities)
            {
                if (GameDataUtility.IsInstanceOf(entry, abilityData))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the Native, Progression, Racial and Talent sources count as permanent. An instance
        /// from any other source does not count, though another matching instance still can.
        /// </summary>
        public bool HasAbilityPermanently(GenericAbilityGameData abilityData)
        {
            foreach (GenericAbility entry in Abilities)
            {
                if (GameDataUtility.IsInstanceOf(entry, abilityData))
                {
                    if (entry.Source == AbilitySource.Native || entry.Source == AbilitySource.Progression || entry.Source == AbilitySource.Racial || entry.Source == AbilitySource.Talent)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool HasAbilityOfType<T>() where T : GenericAbility
        {
            for (int i = 0; i < Abilities.Count; ++i)
            {
                var ability = Abilities[i];
                if (ability is T) { return true; }
            }

            return false;
        }

        public bool HasAbility(Predicate<GenericAbility> predicate)
        {
            foreach (GenericAbility entry in Abilities)
            {
                if (predicate.Invoke(entry))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lazy: the predicate runs while the caller enumerates. Adding or removing abilities
        /// during that enumeration makes the List enumerator throw.
        /// </summary>
        public IEnumerable<GenericAbility> GetAbilities(Predicate<GenericAbility> predicate)
        {
            foreach (var ability in Abilities)
            {
                if (predicate.Invoke(ability))
                {
                    yield return ability;
                }
            }
        }

        /// <summary>
        /// Returns the matching instance with the lowest index, or null when there is none.
        /// </summary>
        public GenericAbility FindAbilityInstance(GenericAbilityGameData abilityPrefab)
        {
            foreach (GenericAbility entry in Abilities)
            {
                if (GameDataUtility.IsInstanceOf(entry, abilityPrefab))
                {
                    return entry;
                }
            }
            return null;
        }

        public IEnumerable<GenericAbility> FindAbilityInstances(GenericAbilityGameData abilityPrefab)
        {
            foreach (GenericAbility knownAbility in Abilities)
            {
                if (GameDataUtility.IsInstanceOf(knownAbility, abilityPrefab))
                {
                    yield return knownAbility;
                }
            }
        }

        public int GetAbilityInstanceCount(GenericAbilityGameData abilityPrefab)
        {
            int count = 0;
            foreach (GenericAbility entry in Abilities)
            {
                if (GameDataUtility.IsInstanceOf(entry, abilityPrefab))
                {
                    ++count;
                }
            }
            return count;
        }

        /// <summary>
        /// Scans from the front, returning the lowest-index match. FindAbilitiesByType and
        /// FindAbilityByKeyword scan from the back instead.
        /// </summary>
        public T FindAbilityByType<T>() where T : GenericAbility
        {
            for (int i = 0; i < Abilities.Count; ++i)
            {
                T item = Abilities[i] as T;
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Yields matches from the highest index down.
        /// </summary>
        public IEnumerable<T> FindAbilitiesByType<T>() where T : GenericAbility
        {
            for (int i = Abilities.Count - 1; i >= 0; --i)
            {
                T ability = Abilities[i] as T;
                if (ability != null)
                {
                    yield return ability;
                }
            }
        }

        /// <summary>
        /// Returns the matching ability with the highest index and skips null entries.
        /// </summary>
        public GenericAbility FindAbilityByKeyword(KeywordGameData keyword)
        {
            for (int i = Abilities.Count - 1; i >= 0; --i)
            {
                var ability = Abilities[i];
                if (ability != null
                    && ability.HasKeyword(keyword))
                {
                    return ability;
                }
            }

            return null;
        }

        /// <summary>
        /// Allocates a new instance for this object through AbilityManager, sets its source, and
        /// resets m_characterLevelAdded to 0. It then inserts the ability, records it as owned so
        /// RemoveAt will deallocate and destroy it, and only then lets it apply its stats. When
        /// allocation yields null, it returns null and changes nothing.
        /// </summary>
        public GenericAbility AddAbility(GenericAbilityGameData abilityData, AbilitySource source)
        {
            GenericAbility ability = AbilityManager.AllocateAbility(abilityData, gameObject, ShouldRegisterAbilitiesWithAbilityManager);
            if (ability != null)
            {
                ability.Source = source;
                ability.m_characterLevelAdded = 0;
                Add(ability);
                AllocatedAbilities.Add(ability);
                ability.HandleStatsOnAdded();
                return ability;
            }

            return null;
        }

        public void Add(GenericAbility ability)
        {
            Insert(Abilities.Count, ability);
        }

        /// <summary>
        /// Null throws. An instance already in the list is not inserted again and raises no event,
        /// but the grimoire step below still runs for it.
        /// </summary>
        public void Insert(int index, GenericAbility ability)
        {
            if (ability == null) { throw new ArgumentNullException("ability"); }

            if (ability != null && !Abilities.Contains(ability))
            {
                Abilities.Insert(index, ability);

                if (OnListChanged != null)
                {
                    OnListChanged(this, new ListChangedEventArgs(ListChangedType.ItemAdded, Abilities.Count - 1));
                }
            }

            // Add It To Grimoire If NPC Learns Spell
            if (ability.IsSpell
                && ability.Source != AbilitySource.Grimoire
                && !SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(gameObject))
            {
                // Applies only to objects outside the active party and to spells not sourced from
                // a grimoire. The spell is copied into the object's grimoire when that grimoire's
                // data says NPCs fill it automatically.
                var grimoire = Grimoire.Find(gameObject);
                if (grimoire != null
                    && grimoire.GrimoireData.NPCsAutomaticallyFill)
                {
                    grimoire.AddSpell(ability.GenericAbilityData, true);
                }
            }
        }

        /// <summary>
        /// Deactivates the ability if it is running, removes it, raises ItemDeleted with the old
        /// index, then lets it undo its stats. Owned abilities are then deallocated and destroyed;
        /// others remain alive with Owner cleared. An out-of-range index throws before anything
        /// changes.
        /// </summary>
        public void RemoveAt(int index)
        {
            var ability = Abilities[index];
            if (ability.IsActive)
            {
                ability.Deactivate(false);
            }
            Abilities.RemoveAt(index);
            if (OnListChanged != null)
            {
                OnListChanged(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
            }
            ability.HandleStatsOnRemoved();
            if (AllocatedAbilities.Contains(ability))
            {
                AbilityManager.DeallocateAbility(ability);
                AllocatedAbilities.Remove(ability);
                ability.Destroy();
            }
            else
            {
                ability.Owner = null;
            }
        }

        /// <summary>
        /// Removes only the highest-index matching instance; RemoveAllAbilities removes every one.
        /// </summary>
        public bool RemoveAbility(GenericAbilityGameData abilityData)
        {
            for (int i = Abilities.Count - 1; i >= 0; --i)
            {
                GenericAbility instance = Abilities[i];
                if (GameDataUtility.IsInstanceOf(instance, abilityData))
                {
                    RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes only the highest-index instance that matches both the data and the source.
        /// </summary>
        public bool RemoveAbility(GenericAbilityGameData abilityData, AbilitySource source)
        {
            for (int i = Abilities.Count - 1; i >= 0; --i)
            {
                GenericAbility instance = Abilities[i];
                if (GameDataUtility.IsInstanceOf(instance, abilityData)
                    && instance.Source == source)
                {
                    RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes every entry equal by reference, scanning backwards so removals do not shift
        /// entries still to be visited.
        /// </summary>
        public bool Remove(GenericAbility removeAbility)
        {
            bool removedAbility = false;
            for (int i = Abilities.Count - 1; i >= 0; --i)
            {
                GenericAbility ability = Abilities[i];
                if (ability == removeAbility)
                {
                    RemoveAt(i);
                    removedAbility = true;
                }
            }
            return removedAbility;
        }

        public bool RemoveAllAbilities(GenericAbilityGameData ability)
        {
            bool removedAbility = false;
            for (int i = Abilities.Count - 1; i >= 0; --i)
            {
                GenericAbility instance = Abilities[i];
                if (GameDataUtility.IsInstanceOf(instance, ability))
                {
                    RemoveAt(i);
                    removedAbility = true;
                }
            }
            return removedAbility;
        }

        /// <summary>
        /// Clear resets the permanent-abilities flag, so the following call re-adds
        /// PermanentAbilities.
        /// </summary>
        protected override void OnyxReset()
        {
            Clear();
            AddPermanentAbilities();
            base.OnyxReset();
        }

        /// <summary>
        /// Removes every ability through RemoveAt, highest index first, so each is deactivated and
        /// owned ones are destroyed. Resetting the flag lets the next AddPermanentAbilities run
        /// again. Does nothing when the persistent data object is null.
        /// </summary>
        public void Clear()
        {
            if (m_persistentAbilityList != null)
            {
                for (int i = Abilities.Count - 1; i >= 0; --i)
                {
                    RemoveAt(i);
                }
                HasAddedPermanentAbilities = false;
            }
        }

        public void RemoveAbilitiesBySource(AbilitySource source)
        {
            for (int i = Abilities.Count - 1; i >= 0; --i)
            {
                if (Abilities[i] != null
                   && Abilities[i].Source == source)
                {
                    RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Adds up each matching status effect's calculated value as a float across all non-null
        /// abilities, truncating toward zero only at the end. For example, 1.5 and 1.7 give 3.2 and
        /// return 3, while a total of -2.6 returns -2.
        /// </summary>
        public int GetSumOfStatusEffectsOfTypeFromAllAbilities(StatusEffectType stat)
        {
            float value = 0;

            foreach (var ability in Abilities)
            {
                if (ability != null)
                {
                    foreach (var sei in ability.GenericAbilityData.StatusEffects)
                    {
                        if (sei.StatusEffectType == stat)
                        {
                            value += sei.CalculateValue(ability, null, false);
                        }
                    }
                }
            }

            return (int)value;
        }

        /// <summary>
        /// Appends to newSpells the game data of this list's Wizard, Druid or Priest spells at or
        /// below maxSpellLevel. A spell is skipped if the caster already knows it or newSpells
        /// already contains it. With maxSpellLevel 2, a level 3 spell is skipped, and a level 2
        /// spell is added once even if several instances exist. Returns without changes when
        /// casterAbilities compares equal to false.
        /// </summary>
        public void FindNewSpells(List<GenericAbilityGameData> newSpells, AbilityList casterAbilities, int maxSpellLevel)
        {
            if (casterAbilities == false)
            {
                return;
            }

            for (int i = 0; i < Abilities.Count; ++i)
            {
                GenericAbility ability = Abilities[i];
                if (ability.IsSpell)
                {
                    if (ability.AbilityClass == CharacterClass.Wizard
                        || ability.AbilityClass == CharacterClass.Druid
                        || ability.AbilityClass == CharacterClass.Priest)
                    {
                        if (ability.AbilityLevel <= maxSpellLevel)
                        {
                            bool addedAbility = false;
                            for (int j = 0; j < newSpells.Count; ++j)
                            {
                                if (GameDataUtility.IsInstanceOf(ability, newSpells[j]))
                                {
                                    addedAbility = true;
                                    break;
                                }
                            }
                            if (!addedAbility
                                && !casterAbilities.HasAbility(ability.GenericAbilityData))
                            {
                                newSpells.Add(ability.GenericAbilityData);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The setter replaces the entry directly, with no event, no duplicate check and no
        /// ownership bookkeeping.
        /// </summary>
        public GenericAbility this[int index]
        {
            get { return Abilities[index]; }
            set { Abilities[index] = value; }
        }

        public int IndexOf(GenericAbility item)
        {
            return Abilities.IndexOf(item);
        }

        public void CopyTo(GenericAbility[] array, int arrayIndex)
        {
            Abilities.CopyTo(array, arrayIndex);
        }

        public IEnumerator<GenericAbility> GetEnumerator()
        {
            return Abilities.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Abilities.GetEnumerator();
        }

        public int Count { get { return Abilities.Count; } }
        public bool IsReadOnly { get { return false; } }

        #endregion
    }
}
