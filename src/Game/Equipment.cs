using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Game.GameData;
using Onyx;
using UnityEngine;
using UnityEngine.Serialization;
using Newtonsoft.Json;

namespace Game
{
    [Serializable]
    public class Equipment : OnyxBehavior, IPersistentData, IPersistentDataJson, IItemContainer, IEnumerable<Item>
    {
        public const int SaveVersion = 2;

        public static readonly Guid TypeID = new Guid("97213dc3-7dad-4559-866c-0da6ba0c0a1a");

        // This class is a wrapper that contains the actual persistent data
        // to assist in the deserialization of Equipment
        [Serializable]
        private class PersistentData
        {
            [NonSerialized]
            public bool HasInstantiatedSet;
            [NonSerialized]
            public int[] LockedSlots = new int[(int)EquipmentSlot.NumStandardSlots];
            [NonSerialized]
            public EquipmentSet EquippedItems = new EquipmentSet();
            [NonSerialized]
            public List<PropInfoGameData> m_propList = new List<PropInfoGameData>();
            [NonSerialized]
            public Dictionary<Equippable, PushedItemData> m_unequippedItemData = new Dictionary<Equippable, PushedItemData>();
        };

        // This class contains the persistent data
        // because Equipment derives from MonoBehavior and MonoBehaviors can't be serialized in Unity
        // and I don't really want to turn this into a pure C# class.
        [HideInInspector]
        private PersistentData m_persistentEquipment = new PersistentData();

        [NonSerialized]
        private int m_loadVersion;

        private PropInfoGameData m_activeProps;

        /// <summary>
        /// True while a summoned weapon is pushed or popped. It stops EquipHelper and UnEquip from
        /// clearing summon effects again, which would re-enter PopSummonedWeapon, and it is passed
        /// in change events so listeners can tell summon swaps apart.
        /// </summary>
        private bool m_isSwappingSummonedWeapon;

        /// <summary>
        /// These properties forward to m_persistentEquipment so that replacing the whole
        /// PersistentData object replaces all the state at once.
        /// </summary>
        private int[] LockedSlots { get { return m_persistentEquipment.LockedSlots; } set { m_persistentEquipment.LockedSlots = value; } }
        private bool HasInstantiatedSet { get { return m_persistentEquipment.HasInstantiatedSet; } set { m_persistentEquipment.HasInstantiatedSet = value; } }
        public EquipmentSet EquippedItems { get { return m_persistentEquipment.EquippedItems; } set { m_persistentEquipment.EquippedItems = value; } }
        private List<PropInfoGameData> m_propList { get { return m_persistentEquipment.m_propList; } set { m_persistentEquipment.m_propList = value; } }
        private Dictionary<Equippable, PushedItemData> m_unequippedItemData { get { return m_persistentEquipment.m_unequippedItemData; } set { m_persistentEquipment.m_unequippedItemData = value; } }

        // Base equipment 
        [Tooltip("Reference to an equipment set to use. Individual slots can be overridden.")]
        [HideInInspector]
        public EquipmentSetDataReference BaseEquipment = new EquipmentSetDataReference();

        /// <summary>
        /// The old field names keep data serialized under those names loading into StartingItems.
        /// </summary>
        [FormerlySerializedAs("EquippedItems")]
        [FormerlySerializedAs("DefaultEquippedItems")]
        [HideInInspector]
        public EquipmentSetReferences StartingItems = new EquipmentSetReferences();


        #region IPersistentData Implementation
        public virtual Guid GetTypeID()
        {
            return TypeID;
        }

        public virtual int GetSaveVersion() 
        {
            return SaveVersion;
        }

        public virtual void PreSave() { }

        public virtual bool ShouldSave() { return true; }

        public virtual void Save(BinaryWriter writer)
        {
            // A null array is saved as a count of 0, which load turns back into an empty array,
            // not null.
            if (m_persistentEquipment.LockedSlots == null)
            {
                PersistentUtils.WriteInt(writer, 0);
            }
            else
            {
                PersistentUtils.WriteInt(writer, m_persistentEquipment.LockedSlots.Length);
                for (int slotIndex = 0; slotIndex < m_persistentEquipment.LockedSlots.Length; slotIndex++)
                {
                    PersistentUtils.WriteInt(writer, m_persistentEquipment.LockedSlots[slotIndex]);
                }
            }

            PersistentUtils.WriteBool(writer, m_persistentEquipment.HasInstantiatedSet);

            // Write out the equippable items, but be careful to write out the type too
            // This allows us to put different item types in this data container, such as Wearable.
            PersistentUtils.WriteInt(writer, m_persistentEquipment.EquippedItems.GetSaveVersion());
            PersistentUtils.WriteGuid(writer, m_persistentEquipment.EquippedItems.GetTypeID());
            // EquippedItems is written inline rather than through the generic persistence path, so
            // its PreSave hook has to be called by hand before Save.
            m_persistentEquipment.EquippedItems.PreSave(); // We need this here because equipment doesn't get IPersistentDataSerialized
            m_persistentEquipment.EquippedItems.Save(writer);

            // PropList
            PersistentUtils.WriteInt(writer, m_persistentEquipment.m_propList.Count);
            for (int propIndex = 0; propIndex < m_persistentEquipment.m_propList.Count; propIndex++)
            {
                PersistentUtils.WriteGuid(writer, m_persistentEquipment.m_propList[propIndex].ID);
            }

            // Unequipped Item Data
            PersistentUtils.WriteInt(writer, m_persistentEquipment.m_unequippedItemData.Count);

            // Save all the equippable items first and then all the corresponding pushed item data
            foreach (Equippable item in m_unequippedItemData.Keys)
            {
                PersistentUtils.WriteInt(writer, item.GetSaveVersion());
                PersistentUtils.WriteGuid(writer, item.GetTypeID());
                item.PreSave();
                item.Save(writer);
            }
            foreach (PushedItemData item in m_unequippedItemData.Values)
            {
                PersistentUtils.WriteInt(writer, item.GetSaveVersion());
                PersistentUtils.WriteGuid(writer, item.GetTypeID());
                item.PreSave();
                item.Save(writer);
            }
        }

        //  JSON SAVE.
        public virtual void SaveJson(StringBuilder writer)
        {
            
            // Locked slot values are written as bare array values with commas between them; a null
            // array writes nothing at all here.
            if (m_persistentEquipment.LockedSlots != null)
            {
                for (int slotIndex = 0; slotIndex < m_persistentEquipment.LockedSlots.Length; slotIndex++)
                {
                    if (slotIndex != 0)
                    {
                        PersistentUtils.WriteJsonComma(writer);
                    }
                    PersistentUtils.WriteJsonArrayValue(writer, m_persistentEquipment.LockedSlots[slotIndex].ToString());

                }
            }

            // m_hasinstantiatedSet -----
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonBool(writer, "HasInstantiatedSet", m_persistentEquipment.HasInstantiatedSet);

            // EquippedItems ---------
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonGuid(writer, "Type", m_persistentEquipment.EquippedItems.GetTypeID());
            m_persistentEquipment.EquippedItems.PreSave(); // We need this here because equipment doesn't get IPersistentDataSerialized
            m_persistentEquipment.EquippedItems.SaveJson(writer);
            
            // PropList -----------
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonArrayBegin(writer, "m_propList");
            for (int propIndex = 0; propIndex < m_persistentEquipment.m_propList.Count; propIndex++)
            {
                if (propIndex != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }
                PersistentUtils.WriteJsonArrayValue(writer, m_persistentEquipment.m_propList[propIndex].ID.ToString());
                
            }
            PersistentUtils.WriteJsonArrayEnd(writer);

            // unequipped item data -------
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonArrayBegin(writer, "m_unequippedItemData");

            // Tracks whether a comma is needed before the next entry, so the JSON array has no
            // leading comma.
            bool firstLoop = true;

                    foreach (Equippable item in m_unequippedItemData.Keys)
                    {
                        if (firstLoop == true)
                        {
                            firstLoop = false;
                        }
                        else
                        {
                            PersistentUtils.WriteJsonComma(writer);
                        }
                        // Each entry writes the item type, then the item paired with its push data
                        // as text, then the item's own JSON; there is no matching JSON reader for
                        // these entries.
                        PersistentUtils.WriteJsonGuid(writer, "m_unequippedItemData", item.GetTypeID());
                        PersistentUtils.WriteJsonKeyValuePair(writer, item, m_unequippedItemData[item].ToString());
                        item.PreSave();
                        item.SaveJson(writer);
                    }
                    PersistentUtils.WriteJsonArrayEnd(writer);
        }

        // start of binary load
        public virtual void Load(BinaryReader reader, int version)
        {
            m_loadVersion = version;
            // Registration happens before the version switch, so the object is recorded as loaded
            // even when an unknown version goes on to throw.
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
            // SaveVersion is the constant 2, so this case is the current layout. A new save
            // version needs a new case here and a bump of SaveVersion, or older saves will throw.
            switch (m_loadVersion)
            {
                case SaveVersion:
                    LoadVersion2(reader);
                    break;
                case 1:
                    LoadVersion1(reader);
                    break;
                default:
                    throw new System.Exception("Invalid version number " + version + " passed into Equipment.");
            }
        }

        /// <summary>
        /// Only registers the object with version 1; none of the JSON content written by SaveJson
        /// is read back here.
        /// </summary>
        public virtual void LoadJson(JsonTextReader jsonReader)
        {
            // Don't need to info from JSON at load time other then registering it for load.
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
        }
        // end of binary load

        private void LoadVersion2(BinaryReader reader)
        {
            // The stored count can differ from NumStandardSlots, so the array is resized to match
            // the save. A shorter array is allowed, because LockSlot grows it again and
            // IsSlotLocked and UnlockSlot check the length.
            int lockedSlotCount = PersistentUtils.ReadInt(reader);
            if (m_persistentEquipment.LockedSlots == null)
            {
                m_persistentEquipment.LockedSlots = new int[lockedSlotCount];
            }
            if (m_persistentEquipment.LockedSlots.Length != lockedSlotCount)
            {
                // Array.Resize needs a ref to a field, which is why the field on
                // m_persistentEquipment is used here and not the LockedSlots property.
                Array.Resize(ref m_persistentEquipment.LockedSlots, lockedSlotCount);
            }
            for (int slotIndex = 0; slotIndex < lockedSlotCount; slotIndex++)
            {
                m_persistentEquipment.LockedSlots[slotIndex] = PersistentUtils.ReadInt(reader);
            }

            m_persistentEquipment.HasInstantiatedSet = PersistentUtils.ReadBool(reader);

            var equipmentSetDataVersion = PersistentUtils.ReadInt(reader);
            var equippedItemsType = PersistentUtils.ReadGuid(reader);
            Type equipmentSetType = SaveLoadManager.GetObjectTypeForIPersistentGuid(equippedItemsType);

            // The set type is read from the save rather than assumed, so a subclass of
            // EquipmentSet written by Save comes back as that same subclass; the version read just
            // before is passed on so the set can read its own older layouts.
            m_persistentEquipment.EquippedItems = Activator.CreateInstance(equipmentSetType) as EquipmentSet;
            m_persistentEquipment.EquippedItems.Load(reader, equipmentSetDataVersion);

            // Props are looked up by ID in the resource data. An ID that no longer resolves
            // becomes PropInfoGameData.Empty instead of null, so the list keeps its count and prop
            // indices from animation events still line up.
            m_propList.Clear();
            int listCount = PersistentUtils.ReadInt(reader);
            for (int loadIndex = 0; loadIndex < listCount; ++loadIndex)
            {
                // Loaded entries are added and then indexed by loadIndex, which is only valid
                // because the list was cleared just above and starts at index 0.
                m_persistentEquipment.m_propList.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as PropInfoGameData);

                // Sanitize here
                if (m_persistentEquipment.m_propList[loadIndex] == null)
                {
                    m_persistentEquipment.m_propList[loadIndex] = PropInfoGameData.Empty;
                }
            }

            m_unequippedItemData.Clear();

            // Read number of equipment slots
            int numEquipmentSlots = PersistentUtils.ReadInt(reader);

            // We need to read the objects and data in separate groups
            // because we used separate loops to write them out so they will
            // be in different order. If we try to pair them as we go along
            // its possible that we will link an equippable to the wrong push data.
            List<Equippable> unequippedItems = new List<Equippable>();
            // All the Equippable keys are read first and all the PushedItemData values second,
            // matching the two separate loops in Save; pairing is then done by index, so both
            // groups must keep the same count and order.
            for (int savedEquipmentIndex = 0; savedEquipmentIndex < numEquipmentSlots; ++savedEquipmentIndex)
            {
                int dataVersion = PersistentUtils.ReadInt(reader);
                Type objType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                Equippable item = Activator.CreateInstance(objType) as Equippable;
                item.Load(reader, dataVersion);
                unequippedItems.Add(item);
            }

            List<PushedItemData> pushedItems = new List<PushedItemData>();
            for (int pushItemIndex = 0; pushItemIndex < numEquipmentSlots; ++pushItemIndex)
            {
                int dataVersion = PersistentUtils.ReadInt(reader);
                Type pushedItemType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                PushedItemData pushedItemData = Activator.CreateInstance(pushedItemType) as PushedItemData;
                pushedItemData.Load(reader, dataVersion);
                pushedItems.Add(pushedItemData);
            }
            // Key i is paired with value i. This holds only because Save enumerated Keys and
            // Values of the same unchanged dictionary, which yields them in matching order.
            for (int itemIndex = 0; itemIndex < numEquipmentSlots; ++itemIndex)
            {
                // Dictionary.Add throws on a duplicate key, so each loaded Equippable instance
                // must be distinct; each instance is new here, so this holds unless Equippable
                // overrides equality.
                m_unequippedItemData.Add(unequippedItems[itemIndex], pushedItems[itemIndex]);
            }
        }

        /// <summary>
        /// Version 1 layout: locked slots, instantiated flag, equipment set, prop list, then N slot
        /// enums and N items. The temporary unequip data is not restored from this version.
        /// </summary>
        private void LoadVersion1(BinaryReader reader)
        {
            int lockedSlotCount = PersistentUtils.ReadInt(reader);
            if (m_persistentEquipment.LockedSlots == null)
            {
                m_persistentEquipment.LockedSlots = new int[lockedSlotCount];
            }
            if (m_persistentEquipment.LockedSlots.Length != lockedSlotCount)
            {
                Array.Resize(ref m_persistentEquipment.LockedSlots, lockedSlotCount);
            }
            for (int slotIndex = 0; slotIndex < lockedSlotCount; slotIndex++)
            {
                m_persistentEquipment.LockedSlots[slotIndex] = PersistentUtils.ReadInt(reader);
            }

            m_persistentEquipment.HasInstantiatedSet = PersistentUtils.ReadBool(reader);

            int equipmentSetDataVersion = PersistentUtils.ReadInt(reader);

            Guid equippedItemsType = PersistentUtils.ReadGuid(reader);
            Type equipmentSetType = SaveLoadManager.GetObjectTypeForIPersistentGuid(equippedItemsType);

            m_persistentEquipment.EquippedItems = Activator.CreateInstance(equipmentSetType) as EquipmentSet;
            m_persistentEquipment.EquippedItems.Load(reader, equipmentSetDataVersion);

            m_propList.Clear();
            int listCount = PersistentUtils.ReadInt(reader);
            for (int loadIndex = 0; loadIndex < listCount; ++loadIndex)
            {
                m_persistentEquipment.m_propList.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as PropInfoGameData);

                // Sanitize here
                if (m_persistentEquipment.m_propList[loadIndex] == null)
                {
                    m_persistentEquipment.m_propList[loadIndex] = PropInfoGameData.Empty;
                }
            }

            int numEquipmentSlots = PersistentUtils.ReadInt(reader);

            // We no longer save this out so this code should be unnecessary
            for (int savedEquipmentIndex = 0; savedEquipmentIndex < numEquipmentSlots; ++savedEquipmentIndex)
            {
                PersistentUtils.ReadEnum(reader, typeof(EquipmentSlot));
            }

            // Read the saved items past, without keeping them
            for (int itemIndex = 0; itemIndex < numEquipmentSlots; ++itemIndex)
            {
                int dataVersion = PersistentUtils.ReadInt(reader);
                Guid objectID = PersistentUtils.ReadGuid(reader);
                Type objType = SaveLoadManager.GetObjectTypeForIPersistentGuid(objectID);
                Equippable item = Activator.CreateInstance(objType) as Equippable;
                item.Load(reader, dataVersion);
            }
        }

        #endregion IPersistentData Implementation

        public bool IsChangeFormEquip { get; set; }

        /// <summary>
        /// Returns the primary attack to use when in an unarmed state.
        /// </summary>
        public AttackBase PrimaryUnarmedAttack
        {
            get
            {
                CharacterStats parentStats = GetComponent<CharacterStats>();
                if (parentStats != null)
                {
                    return parentStats.PrimaryUnarmedAttack;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the secondary attack to use when in an unarmed state.
        /// </summary>
        public AttackBase SecondaryUnarmedAttack
        {
            get
            {
                CharacterStats parentStats = GetComponent<CharacterStats>();   
                if (parentStats != null)
                {
                    return parentStats.SecondaryUnarmedAttack;
                }
                else
                {
                    return null;
                }
            }
        }

        public delegate void EquipmentChanged(GameObject sender, EquipmentChangedEventArgs args);
        /// <summary>
        /// Raised when anything about this equipment changes, including visual changes.
        /// </summary>
        public event EquipmentChanged OnEquipmentChanged;

        public delegate void EquipmentVisualsChanged(GameObject sender);
        /// <summary>
        /// Raised when an animated equipment visual has changed.
        /// </summary>
        public event EquipmentVisualsChanged OnEquipmentVisualsChanged;

        /// <summary>
        /// Returns true if this character can put away their weapons.
        /// </summary>
        public bool CanSheathe
        {
            get
            {
                AnimationBoneMapper mapper = GetComponent<AnimationBoneMapper>();
                if (mapper && mapper.CanSheathe)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Two paths: a set that is already built, for example one restored from a save, only needs
        /// its owner and equipped visuals refreshed; otherwise the set is built from the starting
        /// items and base data.
        /// </summary>
        protected override System.Collections.IEnumerator PreactivateRoutine()
        {
            if (HasInstantiatedSet)
            {
                // Just update the parent-child relationship
                EquippedItems.SetOwner(this.gameObject);
                EquippedItems.ReEquipAll();
            }
            else
            {
                // Initialize if we haven't already
                IEnumerator initializeRoutine = Initialize();
                // The initialize routine is stepped by hand so each of its yields becomes one
                // frame of this routine.
                while (initializeRoutine.MoveNext())
                {
                    yield return null;
                }
            }

            // Let WeaponAudioManager know about any weapons we started with to preload their SFX
            WeaponAudioManager.Instance.PreloadData(this); // No handle registration because no current way of unregistering

            AnimationController animController = GetComponent<AnimationController>();
            if (animController != null)
            {
                animController.OnEventShowSlot += HandleAnimShowSlot;
                animController.OnEventHideSlot += HandleAnimHideSlot;
                animController.OnEventEquipProps += HandleEquipProps;
                animController.OnEventPropVFX += HandlePropVFX;
                animController.OnEventClearPropVFX += HandleClearPropVFX;
            }

            // Grimoire visibility is recomputed on every equipment change, including weapon swaps,
            // because it depends on what is held in the weapon slots.
            OnEquipmentChanged += UpdateGrimoireVisibility;
        }

        /// <summary>
        /// Unsubscribes the same handlers PreactivateRoutine added, then destroys all items in the
        /// set, since this component owns them.
        /// </summary>
        protected override void OnyxDestroy()
        {
            base.OnyxDestroy();

            AnimationController animController = GetComponent<AnimationController>();
            if (animController != null)
            {
                animController.OnEventShowSlot -= HandleAnimShowSlot;
                animController.OnEventHideSlot -= HandleAnimHideSlot;
                animController.OnEventEquipProps -= HandleEquipProps;
                animController.OnEventPropVFX -= HandlePropVFX;
                animController.OnEventClearPropVFX -= HandleClearPropVFX;
            }

            OnEquipmentChanged -= UpdateGrimoireVisibility;

            EquippedItems.DestroyAll();
        }

        /// <summary>
        /// The flag is set first so that CurrentItems, when read during initialization, does not
        /// start Initialize again.
        /// </summary>
        IEnumerator Initialize()
        {
            HasInstantiatedSet = true;

            // Overrides come from BaseEquipment; when it is empty the character's stats data
            // supplies the set component, and setData stays whatever BaseEquipment gave when there
            // are no stats.
            EquipmentSetComponent setData = BaseEquipment.Data.EquipmentSetComponent;

            // if we don't have any overrides set, etc., initialize from this NPC's Character Stats.
            if (BaseEquipment.IsEmpty())
            {
                CharacterStats myCharacterStats = GetComponent<CharacterStats>();
                if (myCharacterStats != null) // not going to be true for the player, it seems
                {
                    setData = myCharacterStats.CharacterStatsData.GetComponent<EquipmentSetComponent>();
                }
            }

            // Instantiate our equipment set, which will initialize all the item slots.
            IEnumerator instantiateRoutine = EquippedItems.InstantiateStartingItems(StartingItems, setData, this.gameObject);
            while (instantiateRoutine.MoveNext())
            {
                yield return null; // wait a frame before initializing our currently-equipped weapons
            }

            // The owner is set after all starting items exist so every item gets it.
            EquippedItems.SetOwner(this.gameObject);

            // Add Props
            LoadProps(setData);
        }

        /// <summary>
        /// After load the items have no link back to this object, so the owner is set again here.
        /// </summary>
        public void PostLoad()
        {
            // Fix the owner of all the equippables
            EquippedItems.SetOwner(this.gameObject);
        }

        #region Query
        #region GetAppearancePieces
        /// <summary>
        /// Before the set is built, only chest and head pieces are worked out, from StartingItems
        /// first and the base set data second, without building any items. Errors are logged and
        /// whatever was found so far is returned.
        /// </summary>
        public List<AppearancePiece> GetAppearancePieces()
        {
            // Need to initialize to get the correct gear on objects that haven't been activated yet
            if (!HasInstantiatedSet)
            {
                List<AppearancePiece> returnList = new List<AppearancePiece>();

                // determine our setdata reference like in Initialize()
                EquipmentSetComponent setData = BaseEquipment.Data.EquipmentSetComponent;

                // if we don't have any overrides set, etc., initialize from this NPC's Character Stats.
                if (BaseEquipment.IsEmpty())
                {
                    CharacterStats myCharacterStats = GetComponent<CharacterStats>();
                    if (myCharacterStats != null) // not going to be true for the player, it seems
                    {
                        setData = myCharacterStats.CharacterStatsData.GetComponent<EquipmentSetComponent>();
                    }
                }

                try
                {
                    // A non-empty StartingItems chest reference wins; otherwise the set data chest
                    // is used, and null means no body piece.
                    Game.GameData.AppearancePiece body = StartingItems.ChestReference.IsEmpty() ? ((setData != null && setData.Chest != null) ? setData.Chest.AppearancePiece : null) : StartingItems.ChestReference.AppearancePiece;
                    if (body != null)
                    {
                        returnList.Add(new AppearancePiece(body, AppearancePieceType.Body));
                    }

                    Game.GameData.AppearancePiece head = StartingItems.HeadReference.IsEmpty() ? ((setData != null && setData.Head != null) ? setData.Head.AppearancePiece : null) : StartingItems.HeadReference.AppearancePiece;
                    if (head != null)
                    {
                        returnList.Add(new AppearancePiece(head, AppearancePieceType.Helm));
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }

                return returnList;
            }
            else
            {
                return CurrentItems.GetAppearancePieces();
            }
        }
        #endregion GetAppearancePieces

        /// <summary>
        /// Returns the equipment set referenced by this item container, ensuring that it is first initialized.
        /// </summary>
        public EquipmentSet CurrentItems
        {
            get
            {
                if (!HasInstantiatedSet)
                {
                    IEnumerator initRoutine = Initialize();
                    // Every yield in Initialize is skipped without waiting, so this blocks until
                    // the set is fully built.
                    while (initRoutine.MoveNext()) { }
                }
                return EquippedItems;
            }
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return CurrentItems.GetEnumerator();
        }

        public IEnumerator<Item> GetEnumerator()
        {
            return CurrentItems.GetEnumerator();
        }

        /// <summary>
        /// Returns the weapon set at the specified index.
        /// </summary>
        public WeaponSet GetWeaponSet(int index)
        {
            return CurrentItems.WeaponSets[index];
        }

        /// <summary>
        /// Returns the number of valid weapon sets we carry. Some weapon sets may be empty.
        /// </summary>
        public int WeaponSetCount
        {
            get
            {
                // Needs a CharacterStats component; MaxWeaponSets is read from it whenever an
                // empty set is checked.
                CharacterStats stats = GetComponent<CharacterStats>(); 

                bool foundEmpty = false; // Only count one empty set
                int weaponSetCount = 0;
                foreach (var weaponSet in CurrentItems.WeaponSets)
                {
                    bool weaponSetEmpty = WeaponSet.IsNullOrEmpty(weaponSet);
                    // && binds tighter than ||, so a non-empty set always counts and an empty one
                    // counts only if it is the first empty set and there is room.
                    if (!weaponSetEmpty || !foundEmpty && weaponSetCount < stats.MaxWeaponSets)
                    {
                        if (weaponSetEmpty)
                            foundEmpty = true;

                        ++weaponSetCount;
                    }
                }
                return weaponSetCount;
            }
        }

        #region IsDualWielding
        /// <summary>
        /// Returns true if our primary and secondary weapons are both non-null.
        /// </summary>
        public bool IsDualWielding
        {
            get
            {
                // we don't use primary/secondary attacks because those aren't smart,
                // they default to unarmed.
                return PrimaryAttack != null && SecondaryAttack != null;
            }
        }
        #endregion IsDualWielding

        #region IsWieldingTwoHandedWeapon
        /// <summary>
        /// Returns if one of your two wielded weapons is two handed
        /// </summary>
        public bool IsWieldingTwoHandedWeapon
        {
            get
            {
                return CurrentItems.IsWieldingTwoHandedWeapon;
            }
        }
        #endregion IsWieldingTwoHandedWeapon

        /// <summary>
        /// Gets the attack that will be used by default. If the primary weapon is empty,
        /// this attack will be our primary unarmed attack.
        /// </summary>
        public AttackBase PrimaryAttack
        {
            get
            {
                if (this.CurrentItems != null && this.CurrentItems.PrimaryWeapon != null)
                {
                    AttackBase attack = this.CurrentItems.PrimaryWeapon.Attack;
                    // A primary weapon with no attack of its own still attacks with the unarmed
                    // primary attack.
                    return (attack == null) ? PrimaryUnarmedAttack : attack;
                }
                else
                {
                    return PrimaryUnarmedAttack;
                }
            }
        }

        /// <summary>
        /// Gets the secondary attack to use as backup if the primary attack is unavailable.
        /// This attack will come from the weapon in our secondary slot; however, if the primary
        /// weapon is not empty and empty-handed, the secondary attack will be unarmed.
        /// </summary>
        public AttackBase SecondaryAttack
        {
            get
            {
                if (this.CurrentItems != null && CurrentItems.SecondaryWeapon != null)
                {
                    return CurrentItems.SecondaryWeapon.Attack;
                }
                else if (CurrentItems.PrimaryWeapon == null)
                {
                    return SecondaryUnarmedAttack;
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion Query



        // Actions *********************************************************

        #region LockSlot
        /// <summary>
        /// Locks the specified slot so the player cannot unequip item in that slot.
        /// When emptying multiple slots, always unlock after locking each slot, otherwise
        /// you end up locking your weapons or just missing locking all the task armor
        /// slots (which caused the bug where task armor would disappear when you swapped forms).
        /// </summary>
        public void LockSlot(EquipmentSlot slot)
        {
            // Slots at or past NumStandardSlots cannot be locked, so the counter array never needs
            // to hold them.
            if (slot >= EquipmentSlot.NumStandardSlots)
            {
                throw new ArgumentOutOfRangeException("slot");
            }

            // A save may have loaded a shorter array; it is grown to the full standard size and
            // the old counters are kept.
            if (slot >= (EquipmentSlot)LockedSlots.Length)
            {
                int[] newArray = new int[(int)EquipmentSlot.NumStandardSlots];
                LockedSlots.CopyTo(newArray, 0);
                LockedSlots = newArray;
            }

            LockedSlots[(int)slot]++;
        }

        /// <summary>
        /// Unlocks the slot which allows the player to unequip it.
        /// </summary>
        public void UnlockSlot(EquipmentSlot slot)
        {
            // Slots outside the array are treated as never locked, so unlocking them does nothing.
            if (slot < (EquipmentSlot)LockedSlots.Length)
            {
                LockedSlots[(int)slot]--;
                // More unlocks than locks clamps the count to 0 and logs an error instead of
                // letting it go negative.
                if (LockedSlots[(int)slot] < 0)
                {
                    Debug.LogError("Mismatched UnlockSlot for slot '" + slot.ToString() + "'.", this);
                    LockedSlots[(int)slot] = 0;
                }
            }
        }
        #endregion LockSlot

        /// <summary>
        /// Head is missing only for Godlike characters, and a missing CharacterStats counts as
        /// having a head. Pet is present for the player or once pets are unlocked; every other slot
        /// always exists.
        /// </summary>
        public bool HasEquipmentSlot(EquipmentSlot slot)
        {
            CharacterStats stats = GetComponent<CharacterStats>();

            if (slot == EquipmentSlot.Head)
            {
                return !stats || (stats.CharacterRace != Game.GameData.Race.Godlike);
            }
            else if (slot == EquipmentSlot.Pet)
            {
                return GetComponent<Player>() || GameState.Instance.UnlockPets;
            }

            return true;
        }

        public bool IsAnyWeaponSlotLocked()
        {
            return IsSlotLocked(EquipmentSlot.PrimaryWeapon) || IsSlotLocked(EquipmentSlot.SecondaryWeapon);
        }

        public bool IsSlotLocked(EquipmentSlot slot)
        {
            // The second weapon-set slots share the lock counters of the first, so locking
            // PrimaryWeapon also locks PrimaryWeapon2.
            if (slot == EquipmentSlot.PrimaryWeapon2)
            {
                slot = EquipmentSlot.PrimaryWeapon;
            }
            if (slot == EquipmentSlot.SecondaryWeapon2)
            {
                slot = EquipmentSlot.SecondaryWeapon;
            }
            return slot < (EquipmentSlot)LockedSlots.Length && LockedSlots[(int)slot] > 0;
        }

        #region HasShieldEquipped
        /// <summary>
        /// Returns whether or not a shield has been equipped.
        /// </summary>
        public bool HasShieldEquipped()
        {
            if (CurrentItems.PrimaryWeapon != null)
            {
                ShieldComponent primaryShieldComponent = CurrentItems.PrimaryWeapon.GetShieldComponent();
                if (primaryShieldComponent != null)
                {
                    return true;
                }
            }
            if (CurrentItems.SecondaryWeapon != null)
            {
                ShieldComponent secondaryShieldComponent = CurrentItems.SecondaryWeapon.GetShieldComponent();
                if (secondaryShieldComponent != null)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion HasShieldEquipped

        #region GetShieldBaseDefenseBonus
        /// <summary>
        /// Gets the total base defense bonus from all equipped shields.
        /// </summary>
        public int GetShieldBaseDefenseBonus(DefenseType defense, StatBreakdown breakdown = null)
        {
            int rval = 0;

            EquipmentSet currentItems = CurrentItems;

            if (currentItems.PrimaryWeapon != null)
            {
                ShieldComponent primaryShieldComponent = currentItems.PrimaryWeapon.GetShieldComponent();
                if (primaryShieldComponent != null)
                {
                    rval += StatBreakdown.AddAdditiveBonus(breakdown, primaryShieldComponent.GetBaseDefenseBonus(defense), currentItems.PrimaryWeapon);
                }
            }
            if (currentItems.SecondaryWeapon != null)
            {
                ShieldComponent secondaryShieldComponent = currentItems.SecondaryWeapon.GetShieldComponent();
                if (secondaryShieldComponent != null)
                {
                    rval += StatBreakdown.AddAdditiveBonus(breakdown, secondaryShieldComponent.GetBaseDefenseBonus(defense), currentItems.SecondaryWeapon);
                }
            }

            return rval;
        }
        #endregion GetShieldBaseDefenseBonus

        #region GetShieldAccuracyBonus
        public int GetShieldAccuracyBonus(StatBreakdown breakdown = null)
        {
            int rval = 0;

            EquipmentSet currentItems = CurrentItems;

            if (currentItems.PrimaryWeapon != null)
            {
                ShieldComponent primaryShieldComponent = currentItems.PrimaryWeapon.GetShieldComponent();
                if (primaryShieldComponent != null)
                {
                    rval += StatBreakdown.AddAdditiveBonus(breakdown, primaryShieldComponent.BaseAccuracyBonus, currentItems.PrimaryWeapon);
                }
            }
            if (currentItems.SecondaryWeapon != null)
            {
                ShieldComponent secondaryShieldComponent = currentItems.SecondaryWeapon.GetShieldComponent();
                if (secondaryShieldComponent != null)
                {
                    rval += StatBreakdown.AddAdditiveBonus(breakdown, secondaryShieldComponent.BaseAccuracyBonus, currentItems.SecondaryWeapon);
                }
            }

            return rval;
        }
        #endregion GetShieldAccuracyBonus

        #region ShowGrimoireForCast
        /// <summary>
        /// Adjusts Grimoire rendering for casting anims.
        /// </summary>
        public void ShowGrimoireForCast()
        {
            // Only a real grimoire with grimoire data is affected; a trinket in the same slot is
            // left alone.
            Equippable grimoire = CurrentItems.GetItemInSlot(EquipmentSlot.GrimoireOrTrinket);
            if (grimoire != null && grimoire.IsGrimoire && grimoire.Grimoire != null)
            {
                grimoire.Grimoire.IsCasting = true;
                UpdateGrimoireVisibility(gameObject, null);
            }
        }
        #endregion ShowGrimoireForCast

        #region HideGrimoireForCast
        /// <summary>
        /// Adjusts Grimoire rendering for casting anims.
        /// </summary>
        public void HideGrimoireForCast()
        {
            Equippable grimoire = CurrentItems.GetItemInSlot(EquipmentSlot.GrimoireOrTrinket);
            if (grimoire != null && grimoire.IsGrimoire && grimoire.Grimoire != null)
            {
                grimoire.Grimoire.IsCasting = false;
                UpdateGrimoireVisibility(gameObject, null);
            }
        }
        #endregion HideGrimoireForCast

        #region ShouldGrimoireBeDisplayed
        /// <summary>
        /// Returns whether or not the grimoire should be displayed.
        /// </summary>
        public bool ShouldGrimoireBeDisplayed()
        {
            Equippable grimoire = CurrentItems.GetItemInSlot(EquipmentSlot.GrimoireOrTrinket);
            if (grimoire == null) // No grimoire equipped, not displayed
            {
                return false;
            }
            // Grimoire is read without a null check here, unlike in ShowGrimoireForCast, so an
            // item marked as a grimoire is expected to carry grimoire data.
            if (grimoire.IsGrimoire && grimoire.Grimoire.IsCasting) // grimoire is casting a spell, so yes we want to display!
            {
                return true;
            }
            if (CurrentItems.SecondaryWeapon != null || IsDualWielding) // dual wielding, no grimoire display
            {
                return false;
            }
            if (grimoire.IsSheathed) // grimoire is stored, no display
            {
                return false;
            }

            Weapon weapon = CurrentItems.PrimaryWeapon as Weapon;
            if (weapon != null)
            {
                // Bows are named on top of the stance test so they hide the grimoire even if their
                // stance is one-handed.
                if (weapon.Stance != Stance.OneHanded || weapon.EquipmentType == WeaponType.HuntingBow || weapon.EquipmentType == WeaponType.WarBow) // two handed weapon (including Bows), no grimoire rendering
                {
                    return false;
                }
            }

            // Nothing is preventing this grimoire, we can say yes to display the sucker.

            return true;
        }
        #endregion ShouldGrimoireBeDisplayed

        #region UpdateGrimoireVisibility
        /// <summary>
        /// Updates the visibility of the grimoire based the current equipment arrangement.
        /// </summary>
        public void UpdateGrimoireVisibility(GameObject sender, EquipmentChangedEventArgs e)
        {
            Equippable grimoire = CurrentItems.GetItemInSlot(EquipmentSlot.GrimoireOrTrinket);
            if (grimoire == null)
            {
                return;
            }

            ItemRenderer grimoireRenderer = grimoire.ItemRenderer;
            if (grimoireRenderer == null)
            {
                return;
            }

            // The old state is kept so the visuals event fires only when rendering really changes.
            bool wasGrimoireVisible = grimoireRenderer.RenderingEnabled;

            if (ShouldGrimoireBeDisplayed())
            {
                if (!wasGrimoireVisible)
                {
                    grimoireRenderer.SetRenderingEnabled(true);
                }
            }
            else if (wasGrimoireVisible)
            {
                grimoireRenderer.SetRenderingEnabled(false);
            }

            // Notify of appearance change
            if (wasGrimoireVisible != grimoireRenderer.RenderingEnabled && OnEquipmentVisualsChanged != null)
            {
                OnEquipmentVisualsChanged(this.gameObject);
            }
        }
        #endregion UpdateGrimoireVisibility

        #region SelectNextWeaponSet()
        /// <summary>
        /// Returns true if the currently wielded weapons can be unequipped to change weapon sets.
        /// </summary>
        public bool CanChangeWeaponSets()
        {
            if ((CurrentItems.PrimaryWeapon != null && !CurrentItems.PrimaryWeapon.CanUnequip()) ||
                (CurrentItems.SecondaryWeapon != null && !CurrentItems.SecondaryWeapon.CanUnequip()))
            {
                return false;
            }
            return true;
        }

        public bool IsWeaponSetValid(int index)
        {
            // When swapping is blocked, only the current set counts as valid, so a search lands
            // back on it.
            if (!CanChangeWeaponSets())
            {
                return index == CurrentItems.SelectedWeaponSet;
            }

            WeaponSet wset = CurrentItems.GetWeaponSet(index);
            return !WeaponSet.IsNullOrEmpty(wset);
        }

        /// <summary>
        /// Returns nothing while either weapon slot is locked; otherwise returns the primary
        /// weapon, or the secondary one when there is no primary.
        /// </summary>
        public Equippable GetPrimaryWeaponFromWeaponSet(int weaponSetIndex)
        {
            if (IsAnyWeaponSlotLocked())
            {
                return null;
            }
            var weaponSet = CurrentItems.GetWeaponSet(weaponSetIndex);
            if (weaponSet == null)
            {
                return null;
            }
            if (weaponSet.PrimaryWeapon != null)
            {
                return weaponSet.PrimaryWeapon;
            }
            return weaponSet.SecondaryWeapon;
        }


        /// <summary>
        /// Selects the next weapon set, skipping over weapon sets we don't have, and empty weapon sets.
        /// </summary>
        public void SelectNextWeaponSet()
        {
            // Swapping to an empty weapon set is allowed once, so the search cannot loop forever
            if (!CanChangeWeaponSets())
            {
                return;
            }

            CharacterStats stats = GetComponent<CharacterStats>();
            int currentSetIndex = CurrentItems.SelectedWeaponSet;
            // An empty current set counts as the one allowed empty stop, so the search will not
            // move onto another empty set.
            bool foundEmptySet = CurrentItems.GetWeaponSet(CurrentItems.SelectedWeaponSet).IsEmpty();
            bool weaponSetValid;
            // Steps through sets in a ring of MaxWeaponSets. Example: with 3 sets and set 2
            // selected it tries 0, then 1, then stops at 2 if nothing was valid.
            do
            {
                // go to next weapon set
                currentSetIndex = (currentSetIndex + 1) % stats.MaxWeaponSets;

                // check if this weapon set is null or empty (either is fine)
                bool isEmptyWeaponSet = CurrentItems.GetWeaponSet(currentSetIndex).IsEmpty();

                // determine if we're okay swapping to absolutely nothing (two empty weaponsets back to back or 
                // a weapon set is that are fully sheathed).
                weaponSetValid = IsWeaponSetValid(currentSetIndex) || ((isEmptyWeaponSet) && !foundEmptySet);

                // After the first empty set, later empty sets are not valid targets, so the player
                // never cycles through several empty sets in a row.
                if (isEmptyWeaponSet)
                {
                    foundEmptySet = true;
                }

                // if swap to null weapon set is valid (as determined by the previous line) or if the set is valid normally (not empty)
            } while (!weaponSetValid && currentSetIndex != CurrentItems.SelectedWeaponSet); // If by some chance all sets are invalid, we stop looking.

            // Ending on the current index makes SelectWeaponSet return false and nothing changes.
            SelectWeaponSet(currentSetIndex, true);
        }

        public bool SelectWeaponSet(int index, bool enforceRecoveryPenalty)
        {
            if(index < 0)
            {
                return false;
            }
            EquipmentSet equipSet = CurrentItems;

            if (index == equipSet.SelectedWeaponSet)
            {
                return false;
            }

            if (!CanChangeWeaponSets())
            {
                return false;
            }

            // Clear the effects on the weapons before swapping them
            ClearSummonEffectInSlot(EquipmentSlot.PrimaryWeapon);
            ClearSummonEffectInSlot(EquipmentSlot.SecondaryWeapon);

            Equippable oldPrimaryWeapon = equipSet.PrimaryWeapon;
            Equippable oldSecondaryWeapon = equipSet.SecondaryWeapon;

            // If we're in a synced task, you can't swap weapons manually.
            CharacterStats stats = GetComponent<CharacterStats>();
            // With locked equipment or locked weapon slots the set is not changed, yet the
            // recovery update, events, sound and animation below still run.
            if (stats == null || !stats.IsEquipmentLocked)
            {
                // Make the change
                if (!IsAnyWeaponSlotLocked())
                {
                    equipSet.SelectWeaponSet(index);
                }
            }

            // Update the recovery delays on those weapons
            PartyMember partyMember = GetComponent<PartyMember>();
            if (partyMember != null)
            {
                partyMember.UpdateStateAfterWeaponSetChange(false, true);
            }

            // Fire off an event that the weapon changed so people notice
            if (OnEquipmentChanged != null)
            {
                // One event per hand, giving the old and new weapons, with the recovery flag
                // passed on from the caller.
                OnEquipmentChanged(gameObject, new EquipmentChangedEventArgs(EquipmentSlot.PrimaryWeapon, oldPrimaryWeapon, equipSet.PrimaryWeapon, m_isSwappingSummonedWeapon,
                    IsChangeFormEquip, enforceRecoveryPenalty));
                OnEquipmentChanged(gameObject, new EquipmentChangedEventArgs(EquipmentSlot.SecondaryWeapon, oldSecondaryWeapon, equipSet.SecondaryWeapon, m_isSwappingSummonedWeapon,
                    IsChangeFormEquip, enforceRecoveryPenalty));
            }

            WeaponAudioManager.Instance.PlayEquip(equipSet.GetSelectedWeaponSet(), gameObject, WeaponAudioManager.EquipActionType.Switch);

            // Play the equip animation for the new weapon set
            AnimationController animController = GetComponent<AnimationController>();
            if (animController != null)
            {
                animController.PlayEquip();
            }

            return true;
        }
        #endregion SelectNextWeaponSet()

        #region Equip
        /// <summary>
        /// Equips the item into the item's desired slot, disacarding anything that it replaced.
        /// </summary>
        public void EquipDiscard(Equippable item)
        {
            // Uses the selected weapon set index as the set number.
            Equippable replacedItem = Equip(item, CurrentItems.GetDesiredSlot(item), CurrentItems.SelectedWeaponSet);
            if (replacedItem != null)
            {
                replacedItem.Destroy();
            }
        }

        public Equippable Equip(Equippable item)
        {
            return this.Equip(item, this.CurrentItems.GetDesiredSlot(item), this.CurrentItems.SelectedWeaponSet);
        }

        /// <summary>
        /// Equips the item into the specified slot, discarding anything that it replaces.
        /// </summary>
        /// <param name="item">The item to be equipped</param>
        /// <param name="slot">The slot to equip it in</param>
        /// <param name="enforceRecoveryPenalty">Whether to enforce any recovery penalty from equipping</param>
        public void EquipDiscard(Equippable item, EquipmentSlot slot, bool enforceRecoveryPenalty)
        {
            Equippable replacedItem = this.Equip(item, slot, enforceRecoveryPenalty);
            if (replacedItem != null)
            {
                replacedItem.Destroy();
            }
        }

        /// <summary>
        /// Equips the item into the specified slot of the first weapon set, returning anything that it replaces.
        /// </summary>
        /// <param name="item">The item to be equipped</param>
        /// <param name="desiredSlot">The slot to equip it in</param>
        /// <param name="enforceRecoveryPenalty">Whether to enforce any recovery penalty from equipping</param>
        public Equippable Equip(Equippable item, EquipmentSlot desiredSlot, bool enforceRecoveryPenalty)
        {
            // The bool overload always targets weapon set 0, not the selected set.
            return Equip(item, desiredSlot, 0, enforceRecoveryPenalty);
        }

        /// <summary>
        /// Equips the item into the specified slot into the current weapon set, discarding anything that it replaces.
        /// </summary>
        public void EquipDiscard(Equippable item, EquipmentSlot slot, int weaponSetNumber)
        {
            Equippable replacedItem = this.Equip(item, slot, weaponSetNumber);
            if (replacedItem != null)
            {
                replacedItem.Destroy();
            }
        }

        public Equippable Equip(Equippable item, EquipmentSlot slot, int weaponSetNumber)
        {
            return Equip(item, slot, weaponSetNumber, true);
        }

        /// <summary>
        /// Equips the item into the specified slot, discarding anything that it replaces.
        /// </summary>
        /// <param name="item">The item to be equipped</param>
        /// <param name="slot">The slot to equip it in</param>
        /// <param name="weaponSetNumber">The weaponset to equip it into</param>
        /// <param name="enforceRecoveryPenalty">Whether to enforce the recovery penalty for slots that have it</param>
        public void EquipDiscard(Equippable item, EquipmentSlot slot, int weaponSetNumber, bool enforceRecoveryPenalty)
        {
            Equippable replacedItem = this.Equip(item, slot, weaponSetNumber, enforceRecoveryPenalty);
            if (replacedItem != null)
            {
                replacedItem.Destroy();
            }
        }

        /// <summary>
        /// Equips the item at a slot in a pointer
        /// </summary>
        public Equippable EquipWeaponPointer(WeaponSlotPointer pointer, EquipmentSlot slot, int weaponSetNumber)
        {
            return EquipWeaponPointer(pointer, slot, weaponSetNumber, true);
        }
        

        /// <summary>
        /// Equips the item into the specified slot into the current weapon set.
        /// </summary>
        /// <param name="pointer">Points at the weapon to be equipped</param>
        /// <param name="slot">The slot to equip it in</param>
        /// <param name="weaponSetNumber">The weaponset to equip it into</param>
        /// <param name="enforceRecoveryPenalty">Whether to enforce the recovery penalty for slots that have it</param>
        /// <returns>The item that was replaced</returns>
        public Equippable EquipWeaponPointer(WeaponSlotPointer pointer,EquipmentSlot slot, int weaponSetNumber, bool enforceRecoveryPenalty)
        {
            Equippable itemPointer = CurrentItems.GetWeaponInSlot(pointer);
            Equippable replacedItem = null;
            // Equipping the weapon already in the other hand of the target set does nothing and
            // returns null.
            var sameItem = itemPointer == CurrentItems.GetWeaponInSlot(new WeaponSlotPointer(weaponSetNumber, slot).OtherSlot);
            if (sameItem) 
            {
                return null;
            }
            else
            {
                // EquipHelper may set itemPointer to null when the slot is locked; then nothing
                // moves and no event is raised.
                replacedItem = EquipHelper(ref itemPointer, ref slot, weaponSetNumber, enforceRecoveryPenalty);
                if (itemPointer != null)
                {
                    CurrentItems.EquipWeaponPointer(pointer, slot, weaponSetNumber);
                    // Fire off event for anyone who gives a damn
                    if (OnEquipmentChanged != null)
                    {
                        OnEquipmentChanged(this.gameObject, new EquipmentChangedEventArgs(slot, replacedItem, itemPointer, m_isSwappingSummonedWeapon, IsChangeFormEquip, true));
                    }
                }
            }

            return replacedItem;
        }

        /// <summary>
        /// Equips the item into the specified slot, outputting what was in the slot before.
        /// </summary>
        /// <param name="item">The item to be equipped</param>
        /// <param name="slot">The slot to equip it in</param>
        /// <param name="weaponSetNumber">The weaponset to equip it into</param>
        /// <param name="enforceRecoveryPenalty">Whether to enforce the recovery penalty for slots that have it</param>
        /// <returns>The item that was replaced</returns>
        public Equippable Equip(Equippable item, EquipmentSlot slot, int weaponSetNumber, bool enforceRecoveryPenalty)
        {
            // EquipHelper clears item when the slot is locked, maps the second-set slots onto the
            // first and returns what it took out.
            Equippable replacedItem = EquipHelper(ref item, ref slot, weaponSetNumber, enforceRecoveryPenalty);
            if (item != null)
            {
                CurrentItems.EquipItem(item, slot, weaponSetNumber);

                // Fire off event for anyone who gives a damn
                if (OnEquipmentChanged != null)
                {
                    OnEquipmentChanged(this.gameObject, new EquipmentChangedEventArgs(slot, replacedItem, item, m_isSwappingSummonedWeapon, IsChangeFormEquip, true));
                }

                // A cape change can affect how other worn pieces render, so every equipped item's
                // renderer is refreshed.
                if (slot == EquipmentSlot.Cape)
                {
                    foreach(Equippable e in CurrentItems)
                    {
                        if (e != null && e.ItemRenderer != null)
                        {
                            e.RefreshRenderer();
                        }
                    }
                }
            }

            return replacedItem;
        }

        /// <summary>
        /// Returns what was taken out of the slot. Locks block weapon slots only in the selected
        /// weapon set, so gear can still be placed in a locked slot of an inactive set; other
        /// locked slots always block.
        /// </summary>
        private Equippable EquipHelper(ref Equippable item, ref EquipmentSlot slot, int weaponSetNumber, bool enforceRecoveryPenalty)
        {
            if (item == null)
            {
                return null;
            }

            if (slot == EquipmentSlot.PrimaryWeapon2)
            {
                slot = EquipmentSlot.PrimaryWeapon;
            }
            if (slot == EquipmentSlot.SecondaryWeapon2)
            {
                slot = EquipmentSlot.SecondaryWeapon;
            }

            if (IsSlotLocked(slot))
            {
                if (Equippable.IsWeapon(slot))
                {
                    if (weaponSetNumber == CurrentItems.SelectedWeaponSet)
                    {
                        item = null;
                        return null;
                    }
                }
                else
                {
                    item = null;
                    return null;
                }
            }

            if (!m_isSwappingSummonedWeapon)
            {
                // A two-handed item fills both hands, so summons in both slots are dismissed.
                if (Equippable.IsPrimaryWeapon(slot) || item.IsTwoHanded)
                {
                    ClearSummonEffectInSlot(EquipmentSlot.PrimaryWeapon);
                }
                if (Equippable.IsSecondaryWeapon(slot) || item.IsTwoHanded)
                {
                    ClearSummonEffectInSlot(EquipmentSlot.SecondaryWeapon);
                }
            }

            if (slot == EquipmentSlot.GrimoireOrTrinket)
            {
                if (enforceRecoveryPenalty)
                {
                    CharacterStats stats = GetComponent<CharacterStats>();
                    if (stats)
                    {
                        // Equipping a grimoire with the recovery penalty puts grimoires on
                        // cooldown, so swapping between them cannot be used to recast quickly.
                        stats.CoolDownGrimoire(); // be sure to cooldown the Grimoire if equipping a new one, that way new Grimoires can't be spammed
                    }
                }

            }
            return UnEquip(slot, weaponSetNumber);
        }
        # endregion Equip

        #region UnEquip
        /// <summary>
        /// Weapons are looked up by weapon set and slot; any item not found in a weapon set goes
        /// through the non-weapon path.
        /// </summary>
        public Equippable UnEquip(Equippable item)
        {
            int weaponSetIndex = CurrentItems.GetWeaponSetIndexForItem(item);
            if (weaponSetIndex >= 0)
            {
                WeaponSet set = CurrentItems.GetWeaponSet(weaponSetIndex);
                return UnEquip(set.GetSlotForItem(item), weaponSetIndex);
            }
            else
            {
                return UnEquip(CurrentItems.GetSlot(item));
            }
        }

        /// <summary>
        /// Unequips the item from the specified non-weapon slot.
        /// </summary>
        public Equippable UnEquip(EquipmentSlot slot)
        {
            // Weapon slots need a set index, so this overload refuses them instead of guessing a
            // set.
            if (Equippable.IsWeapon(slot))
            {
                throw new InvalidOperationException("Cannot use UnEquip(EquipmentSlot) to unequip weapons. Use UnEquip(EquipmentSlot, int).");
            }

            // Weapon set -1 is passed because non-weapon slots do not belong to any set.
            return (UnEquip(slot, -1));
        }

        public Equippable UnEquip(EquipmentSlot slot, int weaponSet)
        {
            if (slot == EquipmentSlot.PrimaryWeapon2)
            {
                slot = EquipmentSlot.PrimaryWeapon;
            }
            if (slot == EquipmentSlot.SecondaryWeapon2)
            {
                slot = EquipmentSlot.SecondaryWeapon;
            }

            Equippable item;
            if (Equippable.IsWeapon(slot))
            {
                item = CurrentItems.GetWeaponInSlot(slot, weaponSet);
            }
            else
            {
                item = CurrentItems.GetItemInSlot(slot);
            }

            if (item == null)
            {
                return null;
            }

            // As in EquipHelper, a locked weapon slot blocks only in the selected set.
            if (IsSlotLocked(slot))
            {
                if (Equippable.IsWeapon(slot))
                {
                    if (weaponSet == CurrentItems.SelectedWeaponSet)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

            // May need to unsummon the weapon instead of unequipping
            if (item.IsSummoned && !m_isSwappingSummonedWeapon)
            {
                ClearSummonEffectInSlot(slot);
                item = CurrentItems.GetItemInSlot(slot);
            }

            Equippable replacedItem = CurrentItems.UnEquipItem(slot, weaponSet);
            if (replacedItem != null)
            {
                if (OnEquipmentChanged != null)
                {
                    OnEquipmentChanged(this.gameObject, new EquipmentChangedEventArgs(slot, replacedItem, null, m_isSwappingSummonedWeapon, IsChangeFormEquip, false));
                }

                // Summoned items never go back to the inventory: they are destroyed and the caller
                // gets null.
                if (replacedItem.IsSummoned)
                {
                    // "Discard"
                    replacedItem.Destroy();
                    return null;
                }
                else if (slot == EquipmentSlot.Cape)
                {
                    foreach (Equippable e in CurrentItems)
                    {
                        if (e != null && e.ItemRenderer != null)
                        {
                            e.RefreshRenderer();
                        }
                    }
                }
            }

            return replacedItem;
        }
        # endregion UnEquip

        #region GetItemCount
        /// <summary>
        /// Returns the count of the specified item that we have currently equipped.
        /// </summary>
        public OnyxInt GetItemCount(ItemGameData itemType)
        {
            // Counts stack sizes, not item entries. Example: two matching stacks of 5 and 3 give
            // 8.
            OnyxInt count = 0;

            foreach (Equippable item in CurrentItems)
            {
                if (item != null && GameDataUtility.IsInstanceOf(item, itemType))
                {
                    count += item.StackSize;
                }
            }

            return count;
        }
        #endregion GetItemCount

        #region DestroyItems
        /// <summary>
        /// Destroys the specified item wherever we can find it. Destroys no more than the value of count.
        /// Returns the number of items destroyed.
        /// </summary>
        public OnyxInt DestroyItems(ItemGameData itemType, OnyxInt count)
        {
            // Each matching item counts as one toward count, whatever its stack size, and it is
            // destroyed whole. The return is what remains of count, not the number destroyed.
            foreach (Equippable item in CurrentItems)
            {
                if (item != null && GameDataUtility.IsInstanceOf(item, itemType))
                {
                    EquipmentSlot itemSlot = item.EquippedSlot;
                    // Items are unequipped while the set is being enumerated; this depends on the
                    // set's enumerator allowing that.
                    Equippable removedItem = CurrentItems.UnEquipItem(itemSlot, CurrentItems.GetWeaponSetIndexForItem(item));
                    if (OnEquipmentChanged != null)
                    {
                        OnEquipmentChanged(this.gameObject, new EquipmentChangedEventArgs(itemSlot, removedItem, null, false, false, false));
                    }
                    // This path raises the change event with the summon and change-form flags set
                    // to false and skips slot locks.
                    removedItem.Destroy();
                    --count;
                    if (count <= 0)
                    {
                        break;
                    }
                }
            }

            return count;
        }
        #endregion DestroyItems

        #region CalculateArmorRating / IsImmuneToDamageType
        /// <summary>
        /// Calcualtes the armor rating contribution from this Equipment container, evaluating armor set bonuses along the way.
        /// </summary>
        public float CalculateArmorRating(DamageType dmgType, GameObject wearer, StatBreakdown breakdown = null)
        {
            if (CurrentItems != null)
            {
                return CurrentItems.CalculateArmorRating(dmgType, wearer, breakdown);
            }
            else
            {
                return 0f;
            }
        }

        /// <summary>
        /// Returns true if immune to this DamageType.
        /// </summary>
        public bool IsImmuneToDamageType(DamageType dmgType)
        {
            return CurrentItems != null && CurrentItems.IsImmuneToDamageType(dmgType);
        }
        #endregion CalculateArmorRating

        #region IsEquipped
        /// <summary>
        /// Determines whether the item corresponding to the given data is already equipped.
        /// </summary>
        public bool IsEquipped(EquippableGameData itemData)
        {
            // Only standard slots are checked, and items match by data ID, so any copy of the same
            // item data counts.
            for(EquipmentSlot curSlot = EquipmentSlot.Head;curSlot < EquipmentSlot.NumStandardSlots; ++curSlot)
            {
                Equippable item = CurrentItems.GetItemInSlot(curSlot);
                if( item != null && item.ItemData.ID == itemData.ID)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion IsEquipped

        #region SheatheWeapons
        /// <summary>
        /// Sets the visibility of attached weapons and grimoire.
        /// </summary>
        /// <param name="sheathe">Whether or not to show the sheathe anim.  Pass true to sheathe, or false to unsheathe.</param>
        /// <returns>Whether or not an anim should be played.</returns>
        public bool SheatheWeapons(bool sheathe)
        {
            bool animationPlayed = false;

            Equippable weapon1 = CurrentItems.PrimaryWeapon;
            if (weapon1 != null)
            {
                // Only items whose state actually changes report an animation; the setter is read
                // back because an item may refuse to change.
                if (weapon1.IsSheathed != sheathe)
                {
                    weapon1.IsSheathed = sheathe;
                    if (weapon1.IsSheathed == sheathe)
                    {
                        animationPlayed = true;
                    }
                }
            }
            Equippable weapon2 = CurrentItems.SecondaryWeapon;
            if (weapon2 != null)
            {
                if (weapon2.IsSheathed != sheathe)
                {
                    weapon2.IsSheathed = sheathe;
                    if (weapon2.IsSheathed == sheathe)
                    {
                        animationPlayed = true;
                    }
                }
            }
            Equippable grimoire = CurrentItems.GrimoireOrTrinket;
            if (grimoire != null)
            {
                if (grimoire.IsSheathed != sheathe)
                {
                    grimoire.IsSheathed = sheathe;
                    if (grimoire.IsSheathed == sheathe)
                    {
                        animationPlayed = true;
                    }
                }
            }

            if (animationPlayed && OnEquipmentVisualsChanged != null)
            {
                OnEquipmentVisualsChanged(this.gameObject);
            }

            return animationPlayed;
        }
        #endregion SheatheWeapons

        #region Summoned weapons
        /// <summary>
        /// Pushes a summoned weapon into a hand: the held weapon is kept in the Pushed slot and the
        /// hand is locked. The flag stays set for the whole call and is cleared in finally even if
        /// equipping throws.
        /// </summary>
        public void PushSummonedWeapon(EquippableGameData summonedWeapon, EquipmentSlot slot, StatusEffectInstance effect)
        {
            try
            {
                // Set the flag and attempt to equip the weapon
                m_isSwappingSummonedWeapon = true;
                Equippable newWeapon = ItemManager.AllocateEquippable(summonedWeapon, true);
                newWeapon.SummoningEffect = effect;
                newWeapon.Location = Item.ItemLocation.Stored;

                // Handle Secondary Equips
                if (slot == EquipmentSlot.SecondaryWeapon)
                {
                    if (CurrentItems.PushedSecondaryWeapon != null)
                    {
                        UIDebug.LogOnScreenWarning("Pushing into PushedSecondaryWeapon but it wasn't empty (contains '" + CurrentItems.PushedSecondaryWeapon.ItemData.DebugName + "').", UIDebug.Department.Programming, 10.0f);
                    }
                    // Equip returns the replaced real weapon, which becomes the pushed secondary
                    // to restore on pop.
                    CurrentItems.PushedSecondaryWeapon = Equip(newWeapon, slot, CurrentItems.SelectedWeaponSet);
                    LockSlot(EquipmentSlot.SecondaryWeapon);
                    PlayEquipAnimation();
                }
                else if (slot == EquipmentSlot.PrimaryWeapon)
                {
                    // Unequip whatever used to be in the secondary slot before
                    if (newWeapon.PermittedEquipmentSlot == PermittedEquipmentSlot.BothPrimaryAndSecondary)
                    {
                        if (CurrentItems.PushedSecondaryWeapon != null)
                        {
                            UIDebug.LogOnScreenWarning("Pushing into PushedSecondaryWeapon but it wasn't empty (contains '" + CurrentItems.PushedSecondaryWeapon.ItemData.DebugName + "').", UIDebug.Department.Programming, 10.0f);
                        }
                        CurrentItems.PushedSecondaryWeapon = UnEquip(EquipmentSlot.SecondaryWeapon, CurrentItems.SelectedWeaponSet);
                        LockSlot(EquipmentSlot.SecondaryWeapon);
                    }

                    if (CurrentItems.PushedPrimaryWeapon != null)
                    {
                        UIDebug.LogOnScreenWarning("Pushing into PushedPrimaryWeapon but it wasn't empty (contains '" + CurrentItems.PushedPrimaryWeapon.ItemData.DebugName + "').", UIDebug.Department.Programming, 10.0f);
                    }
                    CurrentItems.PushedPrimaryWeapon = Equip(newWeapon, slot, CurrentItems.SelectedWeaponSet);
                    LockSlot(EquipmentSlot.PrimaryWeapon);
                    PlayEquipAnimation();
                }
                else
                {
                    UIDebug.LogOnScreenWarning("Attempted to summon item into slot '" + slot.ToString() + "'. Not supported.", UIDebug.Department.Programming, 10.0f);
                }
            }
            finally
            {
                // Make sure we clear the flag
                m_isSwappingSummonedWeapon = false;
            }
        }

        /// <summary>
        /// Reverses PushSummonedWeapon: unlocks the slot, restores the pushed weapon or just
        /// removes the summon, and for a summon that used both hands also unlocks and restores the
        /// secondary.
        /// </summary>
        public void PopSummonedWeapon(EquipmentSlot slot)
        {
            try
            {
                m_isSwappingSummonedWeapon = true;
                bool willLockSecondary = false;
                Equippable weapon = CurrentItems.GetItemInSlot(slot);
                if (weapon != null && weapon.IsSummoned)
                {
                    UnlockSlot(slot);
                    // Switch it back to the alternative weapon
                    Equippable replacedWeapon;
                    if (slot == EquipmentSlot.PrimaryWeapon)
                    {
                        replacedWeapon = CurrentItems.PushedPrimaryWeapon;
                        CurrentItems.PushedPrimaryWeapon = null;
                    }
                    else
                    {
                        replacedWeapon = CurrentItems.PushedSecondaryWeapon;
                        CurrentItems.PushedSecondaryWeapon = null;
                    }

                    // Decided from the summon before it is replaced, since the matching off-hand
                    // lock was taken at push time.
                    willLockSecondary = weapon.PermittedEquipmentSlot == PermittedEquipmentSlot.BothPrimaryAndSecondary;

                    Equippable replacedByPoppedWeapon;
                    if (replacedWeapon != null)
                    {
                        // Actually restore - need to specify set in Equip to make this work properly for the primary wepaon set
                        replacedByPoppedWeapon = Equip(replacedWeapon, slot, CurrentItems.SelectedWeaponSet);
                    }
                    else
                    {
                        // Nothing in the push slot, just destroy the weapon
                        replacedByPoppedWeapon = UnEquip(slot, CurrentItems.SelectedWeaponSet);
                    }

                    // Anything returned here was a real item in the slot; it is only reported, and
                    // stays with the caller.
                    if (replacedByPoppedWeapon != null)
                    {
                        UIDebug.LogOnScreenWarning("Popped primary equippable '" + replacedByPoppedWeapon.ItemData.DebugName + "' that wasn't summoned.", UIDebug.Department.Programming, 10.0f);
                    }
                    PlayEquipAnimation();
                }

                if (willLockSecondary)
                {
                    UnlockSlot(EquipmentSlot.SecondaryWeapon);
                    // Equip ignores a null item, so an empty pushed secondary just leaves the off
                    // hand empty.
                    Equippable replacedByPoppedWeapon = Equip(CurrentItems.PushedSecondaryWeapon, EquipmentSlot.SecondaryWeapon, CurrentItems.SelectedWeaponSet);
                    CurrentItems.PushedSecondaryWeapon = null;
                    if (replacedByPoppedWeapon != null)
                    {
                        UIDebug.LogOnScreenWarning("Popped incidental equippable '" + replacedByPoppedWeapon.ItemData.DebugName + "' that wasn't summoned.", UIDebug.Department.Programming, 10.0f);
                    }
                }
            }
            finally
            { 
                // Make sure we clear the flag
                m_isSwappingSummonedWeapon = false;
            }
        }
        /// <summary>
        /// Without a StatusEffectManager nothing is cleared and no pop happens. The pop runs even
        /// with no summon present and does nothing then.
        /// </summary>
        public void ClearSummonEffectInSlot(EquipmentSlot slot)
        {
            StatusEffectManager manager = GetComponent<StatusEffectManager>();
            if (manager != null)
            {
                if (slot == EquipmentSlot.PrimaryWeapon)
                {
                    manager.ClearStatusEffectsByType(StatusEffectType.SummonWeaponPrimarySlot);
                }
                else if (slot == EquipmentSlot.SecondaryWeapon)
                {
                    manager.ClearStatusEffectsByType(StatusEffectType.SummonWeaponSecondarySlot);
                }
                else
                {
                    // Only the two weapon slots can hold summons; any other slot is a caller
                    // error.
                    throw new ArgumentException("Summoned items are only supported in the PrimaryWeapon and SecondaryWeapon slots.", "slot");
                }

                PopSummonedWeapon(slot);
            }
        }

        /// <summary>
        /// Returns true if we are currently holding a summoned weapon.
        /// </summary>
        public bool HasSummonedWeapon
        {
            get
            {
                Equippable weapon = CurrentItems.GetItemInSlot(EquipmentSlot.PrimaryWeapon);
                if (weapon != null && weapon.IsSummoned)
                {
                    return true;
                }

                weapon = CurrentItems.GetItemInSlot(EquipmentSlot.SecondaryWeapon);
                if (weapon != null && weapon.IsSummoned)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion Summoned weapons

        #region Props
        //----------------------
        // Prop System
        //
        public void LoadProps(EquipmentSetComponent setData)
        {
            // Replaces the tracked props with the set's own; any prop that was active is not
            // unequipped here.
            m_propList.Clear();
            if(setData != null && setData.Props != null)
            {
                m_propList.AddRange(setData.Props);
            }
        }

        public void PushProp(PropInfoGameData propInfo)
        {
            m_propList.Add(propInfo);
        }

        private void EquipProps(PropInfoGameData propInfo)
        {
            // Only tracked props can be equipped, since animation events refer to props by list
            // index.
            if(!m_propList.Contains(propInfo))
            {
                Debug.LogError("Trying to equip a prop has not been added to our tracking list");
                return;
            }

            if (m_activeProps != null)
            {
                ClearEquippedProps();
            }            

            m_activeProps = propInfo;
            if(!propInfo.PrimaryProp.IsEmpty())
            {
                ItemGameData itemData = propInfo.PrimaryProp;

                // Props are equipped with no recovery penalty and start hidden; animation events
                // show them later through ShowSlot.
                var propEq = ItemManager.Allocate(itemData, false) as Equippable;
                EquipDiscard(propEq, EquipmentSlot.PrimaryProp, false);
                if(propEq.ItemRenderer != null)
                {
                    propEq.ItemRenderer.SetRenderingEnabled(false);
                }
            }

            if(!propInfo.SecondaryProp.IsEmpty())
            {
                ItemGameData itemData = propInfo.SecondaryProp;
                var propEq = ItemManager.Allocate(itemData, false) as Equippable;
                EquipDiscard(propEq, EquipmentSlot.SecondaryProp, false);
                if (propEq.ItemRenderer != null)
                {
                    propEq.ItemRenderer.SetRenderingEnabled(false);
                }
            }

            if (OnEquipmentVisualsChanged != null)
            {
                OnEquipmentVisualsChanged(this.gameObject);
            }
        }

        public void PushAndEquipProps(PropInfoGameData propInfo)
        {
            PushProp(propInfo);
            EquipProps(propInfo);
        }

        public void ClearEquippedProps()
        {
            UnEquip(EquipmentSlot.PrimaryProp);
            UnEquip(EquipmentSlot.SecondaryProp);
            m_activeProps = null;
        }

        public void PopProp(PropInfoGameData propInfo)
        {
            if (m_propList.Contains(propInfo))
            {
                // An active prop is unequipped before it is dropped, so no prop item stays
                // equipped without its entry in the list.
                if(propInfo == m_activeProps)
                {
                    ClearEquippedProps();
                }
                m_propList.Remove(propInfo);
            }
        }
        //
        // Prop System
        //----------------------
        #endregion Props

        private void PlayEquipAnimation()
        {
            AnimationController animController = GetComponent<AnimationController>();
            if (animController)
            {
                animController.PlayEquip();
            }
        }


        #region Animation Event Handlers
        /// <summary>
        /// Causes the specified weapon slot to be unhidden
        /// </summary>
        public void HandleAnimShowSlot(object obj, EventArgs args)
        {
            EquipmentSlot slot;
            if (TryParseEquipmentSlot(obj.ToString(), out slot, gameObject))
            {
                AnimationController animController = GetComponent<AnimationController>();
                // While an ambient animation hides weapons, show events for the weapon slots are
                // ignored so they stay hidden.
                if(animController != null && animController.ActiveAmbient != null && animController.ActiveAmbient.GameData.HideWeapons != WeaponHideType.None )
                {
                    if(slot == EquipmentSlot.PrimaryWeapon || slot == EquipmentSlot.SecondaryWeapon)
                    {
                        return;
                    }
                }

                ShowSlot(slot);
            }
        }

        public void ShowSlot(EquipmentSlot slot)
        {
            Equippable item = CurrentItems.GetItemInSlot(slot);
            if (item != null && item.ItemRenderer != null && !item.ItemRenderer.RenderingEnabled)
            {
                item.ItemRenderer.SetRenderingEnabled(true);
                if (OnEquipmentVisualsChanged != null)
                {
                    OnEquipmentVisualsChanged(this.gameObject);
                }
            }
        }

        /// <summary>
        /// Causes the specified weapon slot to be hidden - hides the weapon, but sheath status is unchanged
        /// </summary>
        public void HandleAnimHideSlot(object obj, EventArgs args)
        {
            EquipmentSlot slot;
            if (TryParseEquipmentSlot(obj.ToString(), out slot, this.gameObject))
            {
                HideSlot(slot);
            }
        }

        public void HideSlot(EquipmentSlot slot)
        {
            Equippable item = CurrentItems.GetItemInSlot(slot);
            if (item != null && item.ItemRenderer != null && item.ItemRenderer.RenderingEnabled)
            {
                item.ItemRenderer.SetRenderingEnabled(false);
                if (OnEquipmentVisualsChanged != null)
                {
                    OnEquipmentVisualsChanged(this.gameObject);
                }
            }
        }

        private void HandleAnimMoveToHand(object obj, EventArgs args)
        {
            EquipmentSlot slot;
            if (TryParseEquipmentSlot(obj.ToString(), out slot, this.gameObject))
            {
                Equippable item = CurrentItems.GetItemInSlot(slot);
                if (item != null && item.ItemRenderer != null)
                {
                    // The item is moved to the primary weapon attach point whatever slot it is in.
                    item.ItemRenderer.AttachToSlot(this.gameObject, EquipmentSlot.PrimaryWeapon);
                }
            }
        }
        public void HandleAnimMoveFromHand(object obj, EventArgs args)
        {
            EquipmentSlot slot;
            if (TryParseEquipmentSlot(obj.ToString(), out slot, this.gameObject))
            {
                Equippable item = CurrentItems.GetItemInSlot(slot);
                if (item != null && item.ItemRenderer != null)
                {
                    item.ItemRenderer.AttachToSlot(this.gameObject, slot);
                }
            }
        }
        private void HandleEquipProps(object obj, EventArgs args)
        {
            // The event object must be a boxed int; an index past the end of the list is ignored,
            // but a negative one is not checked.
            int index = (int)obj;

            if(index < m_propList.Count)
            {
                EquipProps(m_propList[index]);
            }           
        }

        private void HandlePropVFX(object obj, EventArgs args)
        {
            // These handlers expect an AnimationEvent, with the slot name in its string parameter
            // and the effect index in its int parameter.
            AnimationEvent evt = (AnimationEvent)obj;
            EquipmentSlot slot;
            if (TryParseEquipmentSlot(evt.stringParameter, out slot, this.gameObject))
            {
                Equippable item = CurrentItems.GetItemInSlot(slot);
                if (item != null)
                {
                    item.LaunchPropVFX(evt.intParameter, VisualStateEffectEvent.OnAnimEvent);
                }
            }
        }
        private void HandleClearPropVFX(object obj, EventArgs args)
        {
            AnimationEvent evt = (AnimationEvent)obj;
            EquipmentSlot slot;
            if (TryParseEquipmentSlot(evt.stringParameter, out slot, this.gameObject))
            {
                Equippable item = CurrentItems.GetItemInSlot(slot);
                if (item != null)
                {
                    item.ClearPropVFX(evt.intParameter);
                }
            }
        }

        /// <summary>
        /// Toggles rendering of weapons
        /// </summary>
        public void ToggleHideWeapons(bool hide, WeaponHideType hideType)
        {
            // Loops over the enum values from PrimaryWeapon to SecondaryWeapon, so it covers
            // whatever slots lie between them in the enum.
            for (int loop = (int)EquipmentSlot.PrimaryWeapon; loop <= (int)EquipmentSlot.SecondaryWeapon; ++loop)
            {
                Equippable item = CurrentItems.GetItemInSlot((EquipmentSlot)loop);
                if (item != null && item.ItemRenderer != null)
                {
                    switch (hideType)
                    {
                        case WeaponHideType.All:
                            item.ItemRenderer.SetRenderingEnabled(!hide);
                            break;
                        case WeaponHideType.Held:
                            if (!item.IsSheathed)
                            {
                                item.ItemRenderer.SetRenderingEnabled(!hide);
                            }
                            break;
                        case WeaponHideType.Sheathed:
                            if (item.IsSheathed)
                            {
                                item.ItemRenderer.SetRenderingEnabled(!hide);
                            }
                            break;
                    }
                }
            }
        }
        #endregion Animation Event Handlers


        /// <summary>
        /// Translates the slotName string into a valid enum value.
        /// </summary>
        public static bool TryParseEquipmentSlot(string slotName, out EquipmentSlot slot, GameObject sourceObjectQuerying)
        {
            // Names are cached, failed ones too as None, so each warning is shown once per name.
            // The cache is static and shared by every instance.
            if (!s_equipmentSlotNames.TryGetValue(slotName, out slot))
            {
                try
                {
                    // Parsing ignores case, so animation events may use any casing of a slot name.
                    slot = (EquipmentSlot)Enum.Parse(typeof(EquipmentSlot), slotName, true);
                    s_equipmentSlotNames.Add(slotName, slot);
                }
                catch (ArgumentException)
                {
                    UIDebug.LogOnScreenWarning("The equipment slot: " + slotName + " does not exist. Please fix anim event referencing this on object: " + sourceObjectQuerying.name, UIDebug.Department.Animation, 10.0f);
                    slot = EquipmentSlot.None;
                    s_equipmentSlotNames.Add(slotName, slot);
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Takes off every equipped item and records its slot and weapon set for
        /// RestoreUnequippedItems. Locked slots return null from UnEquip and so stay on and are not
        /// recorded.
        /// </summary>
        public void TempUnequipItems()
        {
            if (m_unequippedItemData == null)
            {
                m_unequippedItemData = new Dictionary<Equippable, PushedItemData>();
            }

            foreach (Equippable item in CurrentItems)
            {
                // Items are unequipped while CurrentItems is enumerated; this depends on the set's
                // enumerator allowing removal during the loop.
                Equippable txItem = null;
                int weaponSetIndex = CurrentItems.GetWeaponSetIndexForItem(item);
                EquipmentSlot itemSlot = CurrentItems.GetSlot(item);

                if (weaponSetIndex >= 0)
                {
                    WeaponSet wset = CurrentItems.GetWeaponSet(weaponSetIndex);
                    itemSlot = wset.GetSlotForItem(item);
                    txItem = UnEquip(itemSlot, weaponSetIndex);
                }
                else
                {
                    txItem = UnEquip(CurrentItems.GetSlot(item));
                }

                if (txItem != null)
                {
                    PushedItemData pushData = new PushedItemData();
                    pushData.Slot = itemSlot;
                    pushData.WeaponSetIndex = weaponSetIndex;
                    // Add throws if the same item is already recorded, for example when this is
                    // called twice without a restore in between.
                    m_unequippedItemData.Add(txItem, pushData);
                }
            }

            var anim = GetComponent<NPCAppearance>();
            if(anim)
            {
                anim.Regenerate();
            }

        }



        /// <summary>
        /// Restores unequipped items saved during the earlier call to TempUnequipItems()
        /// </summary>
        public void RestoreUnequippedItems()
        {
            // Restores each item to its recorded slot and set with no recovery penalty; anything
            // it displaces goes to the party inventory, and is destroyed only if that fails.
            if (m_unequippedItemData == null || m_unequippedItemData.Count == 0)
            {
                return;
            }

            foreach (var itemPair in m_unequippedItemData)
            {
                Equippable item = itemPair.Key;
                if (item != null)
                {
                    var pushData = itemPair.Value;
                    Equippable replacedItem = Equip(item, pushData.Slot, pushData.WeaponSetIndex, false);
                    if (replacedItem != null)
                    {
                        // This shouldn't happen.
                        Item failedToReEquip = PartyManager.Instance.PartyAddItem(replacedItem, this.gameObject);
                        if (failedToReEquip != null)
                        {
                            Debug.LogError("RestoreUnequippedItems: lost already-equipped item in slot " + itemPair.Key.ToString());
                            failedToReEquip.Destroy();
                        }
                    }
                }
            }

            // Cleared only after the loop, so the dictionary is not changed while being
            // enumerated.
            m_unequippedItemData.Clear();

            var anim = GetComponent<NPCAppearance>();
            if (anim)
            {
                anim.Regenerate();
            }
            
        }

        /// <summary>
        /// True only when both hands hold weapons sharing this item's proficiency; with either hand
        /// empty the answer is false.
        /// </summary>
        public bool HasDuplicateProficiencies(Equippable equippable)
        {
            if (DataObject.IsNullOrEmpty(equippable.EquippableGameData.ProficientAbility))
            {
                return false;
            }

            if (CurrentItems.PrimaryWeapon == null || CurrentItems.SecondaryWeapon == null)
            {
                return false;
            }

            return CurrentItems.PrimaryWeapon.EquippableGameData.ProficientAbility == equippable.EquippableGameData.ProficientAbility
                && CurrentItems.SecondaryWeapon.EquippableGameData.ProficientAbility == equippable.EquippableGameData.ProficientAbility;
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public void DestroyItem(Item item)
        {
            CurrentItems.DestroyItem(item);
        }
        public Item ReplaceItem(Item currentItem, Item newItem)
        {
            return CurrentItems.ReplaceItem(currentItem, newItem);
        }

        // Cache of parsed slot names, so each name is parsed only once.
        private static Dictionary<string, EquipmentSlot> s_equipmentSlotNames = new Dictionary<string, EquipmentSlot>();
    }

}
