/*
 * Represents a stack of one game item: a count, a reference to its static item data and a few
 * per-instance flags. All of these live in one PersistentData object, which the binary and JSON
 * save paths write and the versioned loaders read back in the same field order. The count changes
 * through a property that tells the holding container when it goes up or down, and splitting,
 * unstacking, merging and reallocation all go through that property. Prices, stat blocks, tooltips
 * and pickpocket rules are worked out on demand from the item data, the holding container's NPC
 * and an optional store, so they reflect the current state each time they are asked for.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

using Newtonsoft.Json;
using Onyx;
using Game.GameData;


namespace Game
{
	/// <summary>
	/// Most members read ItemData, so they expect it to be set; the default is ItemGameData.Empty
	/// rather than null. Several interface members further down return fixed empty answers.
	/// </summary>
	[Serializable]
	public class Item : OnyxObject, IGameDataInstance, IAbilityTooltipContent, IInspectable, IStatusEffectOrigin, IDisplayName, IIcon, IKeywordSource, IUniqueID, IStatusEffectOriginLite
    {
        #region Classes

        /// <summary>
        /// Represents an item that is equipped on the party member.
        /// </summary>
        public class UIEquippedItem : IAbilityTooltipContent, IDisplayName, IIcon
        {
            /* PUBLIC FIELDS */
            public Equippable Equippable;

            /* CONSTRUCTORS */
            public UIEquippedItem( Equippable equippable ) { this.Equippable = equippable; }
            
            /* PUBLIC METHODS */
            public virtual string GetTooltipContent( GameObject owner, bool advancedMode )
            {
	            // The shared static builder is cleared first, or the previous tooltip's text would
	            // stay at the front. The result is a coloured header line from the string table,
	            // then the equipped item's own tooltip with outer whitespace trimmed. ToString
	            // copies the text out, so the next call can reuse the builder.
	            StringBuilderExtender.Clear(s_stringBuilder);
	            s_stringBuilder.AppendLine(TextTagging.CreateColorTag("9AABFF") + GuiStringTable.Format(1731, GuiStringTable.GetText(1648)) + "</color>");
	            s_stringBuilder.AppendLine(Equippable.GetTooltipContent(owner, advancedMode).Trim());
	            return s_stringBuilder.ToString();
            }

            /// <summary>
            /// Name and icon come straight from the wrapped Equippable, so this wrapper only
            /// changes the tooltip.
            /// </summary>
            public string GetName( GameData.Gender gender )
            {
                return this.Equippable.GetName(gender);
            }

            public SpriteKey GetSpriteIcon()
            {
                return Equippable.GetSpriteIcon();
            }
        }


        /// <summary>
        /// Holds every per-instance value that Save, SaveJson and the loaders handle, so the Item
        /// properties are thin forwards into this object. A new field here needs matching writes in
        /// both save methods and a new load version that reads it.
        /// </summary>
        [Serializable]
        private class PersistentData
        {
            /// <summary>
            /// Part of the stacking test: HasSameUniqueData refuses to stack items whose Original
            /// flags differ. The pickpocket tooltip section also only appears for original items.
            /// </summary>
            [NonSerialized] public bool Original;
            [NonSerialized] public bool GeneratedItem;
            [NonSerialized] public bool LootedPreviously;
            [NonSerialized] public bool LockedVisible;
            /// <summary>
            /// Read back only from version 5 and 6 records; older saves leave it at 0.
            /// </summary>
            [NonSerialized] public int ChronologicalIndex;
            /// <summary>
            /// Read back only from version 6 records; older saves leave it false.
            /// </summary>
            [NonSerialized] public bool HasSeen;

            /// <summary>
            /// Backing store for StackSize; Save writes it with its own version number ahead of its
            /// data.
            /// </summary>
            [NonSerialized] public OnyxInt m_stackSize = new OnyxInt();

            /// <summary>
            /// Starts at -1 rather than 0, so CompareUiSlot sorts items that were never given a
            /// slot ahead of slot 0.
            /// </summary>
            [NonSerialized] public int UiSlot = -1;

            /// <summary>
            /// Defaults to Empty instead of null, so members that read ItemData work on an item
            /// built with the parameterless constructor. The loaders also fall back to Empty when a
            /// saved ID does not resolve.
            /// </summary>
            [NonSerialized] public ItemGameData ItemData = ItemGameData.Empty;
        }


        /// <summary>
        /// Within this class, only Destroy assigns a value, and that value is Destroyed.
        /// </summary>
        public enum ItemLocation
        {
            None,
            Stored,
            Equipped,
            Dragged,
            Destroyed
        }
        #endregion

        #region Constructors

	    /// <summary>
	    /// Assigns through the StackSize property; no container is set yet, so no inventory
	    /// notification fires.
	    /// </summary>
	    public Item()
	    {
		    StackSize = 1;
	    }

	    /// <summary>
	    /// Sets the data before the count. The data passed here can be null, unlike the Empty
	    /// default left by the other constructor.
	    /// </summary>
	    public Item( ItemGameData data, int quantity )
        {
            ItemData = data;
            StackSize = quantity;
        }

        #endregion

        #region OnyxObject
        /// <summary>
        /// Newest binary format written by Save. Load needs a case for this value, so raising it
        /// means adding a matching LoadVersionN and a case for it.
        /// </summary>
        public const int SaveVersion = 6;


	    /// <summary>
	    /// Returned by GetTypeID as this type's identifier for OnyxObject persistence.
	    /// </summary>
	    public static readonly Guid TypeID = new Guid("8bc1c2b4-e210-4cd1-a726-69f33dac40b3");
        public override Guid GetTypeID()
        {
            return TypeID;
        }

        /// <summary>
        /// Version passed to the last Load call; it is stored before dispatching to the per-version
        /// reader.
        /// </summary>
        [NonSerialized]
        private int m_loadVersion;

        public override int GetSaveVersion()
        {
            return SaveVersion;
        }

        /// <summary>
        /// Writes fields in exactly the order LoadVersion6 reads them: base version and data,
        /// stack-size version and data, UiSlot, Original, item data ID, GeneratedItem,
        /// LootedPreviously, LockedVisible, ChronologicalIndex, HasSeen. Reordering any write
        /// without a new load version shifts every later field on load.
        /// </summary>
        public override void Save( BinaryWriter writer )
        {
            // version of the base object data
            PersistentUtils.WriteInt( writer, base.GetSaveVersion() );
            // Base data goes after its own version number, so the loader can call base.Load with
            // the version that wrote it.
            base.Save(writer);

            // stack size version
            PersistentUtils.WriteInt( writer, m_persistentItem.m_stackSize.GetSaveVersion());
            // invoke callback
            m_persistentItem.m_stackSize.PreSave();
            // and save
            m_persistentItem.m_stackSize.Save(writer);

            PersistentUtils.WriteInt( writer, m_persistentItem.UiSlot );
            PersistentUtils.WriteBool( writer, m_persistentItem.Original );


            // A null ItemData is written as Guid.Empty so the record keeps the same layout. On
            // load, an ID that does not resolve becomes ItemGameData.Empty.
            if ( m_persistentItem.ItemData != null )
            {
                PersistentUtils.WriteGuid( writer, m_persistentItem.ItemData.ID );
            }
            else
            {
                PersistentUtils.WriteGuid( writer, Guid.Empty );
            }

            PersistentUtils.WriteBool( writer, m_persistentItem.GeneratedItem );

            PersistentUtils.WriteBool(writer, m_persistentItem.LootedPreviously);
            PersistentUtils.WriteBool(writer, m_persistentItem.LockedVisible);
            PersistentUtils.WriteInt(writer, m_persistentItem.ChronologicalIndex);
            PersistentUtils.WriteBool(writer, m_persistentItem.HasSeen);
        }

        /// <summary>
        /// Writes the same fields as Save as named JSON values, with a comma between each pair and
        /// none after the last. Unlike the binary path, no version numbers are written, and the
        /// stack size writes its own JSON entry.
        /// </summary>
        public override void SaveJson( StringBuilder writer)
        {
            base.SaveJson(writer);

            // stack size
            m_persistentItem.m_stackSize.PreSave();
            m_persistentItem.m_stackSize.SaveJson(writer);
            // comma
            PersistentUtils.WriteJsonComma( writer );

            // UiSlot
            PersistentUtils.WriteJsonInt( writer, "UiSlot", m_persistentItem.UiSlot );
            // comma
            PersistentUtils.WriteJsonComma( writer );

            // Original
            PersistentUtils.WriteJsonBool( writer, "Original", m_persistentItem.Original );
            // comma
            PersistentUtils.WriteJsonComma( writer );

            // ItemData id
            if ( m_persistentItem.ItemData != null )
            {
                PersistentUtils.WriteJsonGuid( writer, "ItemData", m_persistentItem.ItemData.ID );
            }
            else
            {
                PersistentUtils.WriteJsonGuid( writer, "ItemData", Guid.Empty );
            }

            // comma
            PersistentUtils.WriteJsonComma( writer );

            // GeneratedItem
            PersistentUtils.WriteJsonBool( writer, "GeneratedItem", m_persistentItem.GeneratedItem );
            // comma
            PersistentUtils.WriteJsonComma( writer );

            // LootedPreviously
            PersistentUtils.WriteJsonBool(writer, "LootedPreviously", m_persistentItem.LootedPreviously);
            // comma
            PersistentUtils.WriteJsonComma(writer);

            // LockedVisible
            PersistentUtils.WriteJsonBool( writer, "LockedVisible", m_persistentItem.LockedVisible );
            // comma
            PersistentUtils.WriteJsonComma( writer );

            // Sorting Index
            PersistentUtils.WriteJsonInt(writer, "ChronologicalIndex", m_persistentItem.ChronologicalIndex);
            // comma
            PersistentUtils.WriteJsonComma(writer);

            // HasSeen
            PersistentUtils.WriteJsonBool(writer, "HasSeen", m_persistentItem.HasSeen);

        }

        /// <summary>
        /// Dispatches on the saved version. Each older reader stops after the fields that version
        /// had and leaves later fields at their PersistentData defaults. Any version outside 1 to
        /// 6, including a newer one, throws.
        /// </summary>
        public override void Load( BinaryReader reader, int version )
        {
            m_loadVersion = version;

	        switch (m_loadVersion)
	        {
		        case 6:
			        LoadVersion6(reader);
			        break;
		        case 5:
			        LoadVersion5(reader);
			        break;
		        case 4:
			        LoadVersion4( reader );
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
					throw new Exception("Invalid version number " + version + " passed into Item.");
			}
		}

        public override void LoadJson( JsonTextReader jsonReader )
        {

        }

        /// <summary>
        /// Mirror of Save: every read must stay in the same order as the matching write.
        /// </summary>
        private void LoadVersion6(BinaryReader reader)
        {
            int baseVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);

            // version for stack size - necessary for existing saves
            int stackSizeVersion = PersistentUtils.ReadInt(reader);
            // load from stream
            m_persistentItem.m_stackSize.Load(reader, stackSizeVersion);

            m_persistentItem.UiSlot = PersistentUtils.ReadInt(reader);
            m_persistentItem.Original = PersistentUtils.ReadBool(reader);

            // The saved ID is resolved through the resource manager. A missing object, or one that
            // is not item data, gives null and falls back to Empty. Reallocate then reports the
            // item and does not clone it.
            m_persistentItem.ItemData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ItemGameData;

            if (m_persistentItem.ItemData == null)
            {
                m_persistentItem.ItemData = ItemGameData.Empty;
            }

            m_persistentItem.GeneratedItem = PersistentUtils.ReadBool(reader);

            m_persistentItem.LootedPreviously = PersistentUtils.ReadBool(reader);
            m_persistentItem.LockedVisible = PersistentUtils.ReadBool(reader);
            m_persistentItem.ChronologicalIndex = PersistentUtils.ReadInt(reader);

            m_persistentItem.HasSeen = PersistentUtils.ReadBool(reader);
        }

	    /// <summary>
	    /// Same as version 6 without the trailing HasSeen flag, which stays false.
	    /// </summary>
	    private void LoadVersion5(BinaryReader reader)
	    {
		    int baseVersion = PersistentUtils.ReadInt(reader);
		    base.Load(reader, baseVersion);

		    // version for stack size - necessary for existing saves
		    int stackSizeVersion = PersistentUtils.ReadInt( reader );
		    // load from stream
		    m_persistentItem.m_stackSize.Load( reader, stackSizeVersion );

		    m_persistentItem.UiSlot = PersistentUtils.ReadInt( reader );
		    m_persistentItem.Original = PersistentUtils.ReadBool( reader );

		    m_persistentItem.ItemData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ItemGameData;

		    if ( m_persistentItem.ItemData == null )
		    {
			    m_persistentItem.ItemData = ItemGameData.Empty;
		    }

		    m_persistentItem.GeneratedItem = PersistentUtils.ReadBool( reader );

		    m_persistentItem.LootedPreviously = PersistentUtils.ReadBool( reader );
		    m_persistentItem.LockedVisible = PersistentUtils.ReadBool(reader);
		    m_persistentItem.ChronologicalIndex = PersistentUtils.ReadInt(reader);
	    }

        /// <summary>
        /// Ends after LockedVisible; ChronologicalIndex stays 0 and HasSeen stays false.
        /// </summary>
        private void LoadVersion4(BinaryReader reader)
        {
            int baseVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);

            // version for stack size - necessary for existing saves
            int stackSizeVersion = PersistentUtils.ReadInt(reader);
            // load from stream
            m_persistentItem.m_stackSize.Load(reader, stackSizeVersion);

            m_persistentItem.UiSlot = PersistentUtils.ReadInt(reader);
            m_persistentItem.Original = PersistentUtils.ReadBool(reader);

            m_persistentItem.ItemData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ItemGameData;

            if (m_persistentItem.ItemData == null)
            {
                m_persistentItem.ItemData = ItemGameData.Empty;
            }

            m_persistentItem.GeneratedItem = PersistentUtils.ReadBool(reader);

            m_persistentItem.LootedPreviously = PersistentUtils.ReadBool(reader);
            m_persistentItem.LockedVisible = PersistentUtils.ReadBool(reader);
        }

        /// <summary>
        /// Ends after LootedPreviously; LockedVisible, ChronologicalIndex and HasSeen keep their
        /// defaults.
        /// </summary>
        private void LoadVersion3(BinaryReader reader)
        {
            int baseVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);

            // version for stack size - necessary for existing saves
            int stackSizeVersion = PersistentUtils.ReadInt(reader);
            // load from stream
            m_persistentItem.m_stackSize.Load(reader, stackSizeVersion);

            m_persistentItem.UiSlot = PersistentUtils.ReadInt(reader);
            m_persistentItem.Original = PersistentUtils.ReadBool(reader);

            m_persistentItem.ItemData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ItemGameData;

            if (m_persistentItem.ItemData == null)
            {
                m_persistentItem.ItemData = ItemGameData.Empty;
            }

            m_persistentItem.GeneratedItem = PersistentUtils.ReadBool(reader);

            m_persistentItem.LootedPreviously = PersistentUtils.ReadBool(reader);
        }

        /// <summary>
        /// Ends after GeneratedItem; all later flags keep their defaults.
        /// </summary>
        private void LoadVersion2(BinaryReader reader)
        {
            int baseVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);

            // version for stack size - necessary for existing saves
            int stackSizeVersion = PersistentUtils.ReadInt(reader);
            // load from stream
            m_persistentItem.m_stackSize.Load(reader, stackSizeVersion);

            m_persistentItem.UiSlot = PersistentUtils.ReadInt(reader);
            m_persistentItem.Original = PersistentUtils.ReadBool(reader);

            m_persistentItem.ItemData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ItemGameData;

            if (m_persistentItem.ItemData == null)
            {
                m_persistentItem.ItemData = ItemGameData.Empty;
            }

            m_persistentItem.GeneratedItem = PersistentUtils.ReadBool(reader);
        }
        
        /// <summary>
        /// Version 1 records carry one extra GUID after GeneratedItem.
        /// </summary>
        private void LoadVersion1(BinaryReader reader)
        {
            int baseVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);

            // version for stack size - necessary for existing saves
            int stackSizeVersion = PersistentUtils.ReadInt(reader);
            // load from stream
            m_persistentItem.m_stackSize.Load(reader, stackSizeVersion);

            m_persistentItem.UiSlot = PersistentUtils.ReadInt(reader);
            m_persistentItem.Original = PersistentUtils.ReadBool(reader);

            m_persistentItem.ItemData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ItemGameData;

            if (m_persistentItem.ItemData == null)
            {
                m_persistentItem.ItemData = ItemGameData.Empty;
            }

            m_persistentItem.GeneratedItem = PersistentUtils.ReadBool(reader);

            // Read and discarded only to move the stream past that trailing GUID.
            PersistentUtils.ReadGuid(reader);
        }

        #endregion

        #region Enchanting

        /// <summary>
        /// Setting the count compares it with the old one and notifies the holding BaseInventory. A
        /// decrease reports a removal, an increase reports an addition and an unchanged count
        /// reports nothing. For example, a stack of 5 set to 3 gives a delta of -2 and one
        /// NotifyItemRemoved call. Containers that are not a BaseInventory get no notice.
        /// </summary>
        public OnyxInt StackSize
        {
            get { return m_stackSize; }
            set 
            {
            	 // The delta has to be taken before the assignment, because m_stackSize reads the
            	 // same backing field.
            	 OnyxInt delta = value - m_stackSize;
				m_stackSize = value;
				BaseInventory baseInventory = StoredInventory as BaseInventory;
				if(baseInventory != null)
				{
					
					if(delta < 0)
					{
						baseInventory.NotifyItemRemoved(this, Original);
					}
					else if(delta > 0)
					{
						baseInventory.NotifyItemAdded(this);
					}
				}
            }
        }

        /// <summary>
        /// Forwards to the PersistentData field, so the count used here is the one that is saved
        /// and loaded.
        /// </summary>
        private OnyxInt m_stackSize
        {
            get { return m_persistentItem.m_stackSize; }
            set { m_persistentItem.m_stackSize = value; }
        }
        #endregion

        #region Inventory Processing

        
        
        /// <summary>
        /// Returns a file name without folder or extension, not a texture.
        /// </summary>
        public virtual string IconSmallTexture
        {
            get { return GetSmallIcon(ItemData); }
        }

        public virtual Texture2D IconLargeTexture
        {
            get { return GetLargeIcon(ItemData); }
        }

        public int MaxStackSize
        {
            get { return ItemData.MaxStackSize; }
        }

        public bool IsPlaceholder
        {
            get { return ItemData.IsPlaceholder; }
        }

        /// <summary>
        /// Strips folder and extension, so a path like Icons/Sword.png gives Sword. Null data gives
        /// the fixed fallback icon name instead.
        /// </summary>
        public static string GetSmallIcon(ItemGameData itemData)
        {
            if(itemData != null)
            {
                return Path.GetFileNameWithoutExtension(itemData.IconTextureSmall);
            }
            return "MissingInventoryIcon_42px";
        }

        /// <summary>
        /// Returns null for null data, so callers must handle a missing texture.
        /// </summary>
        public static Texture2D GetLargeIcon(ItemGameData itemData)
        {
            if(itemData != null)
            {
                return itemData.GetLargeIcon();
            }
            return null;
        }

        /// <summary>
        /// Exposes the item data through IGameDataInstance.
        /// </summary>
        public GameDataObject GetGameData()
        {
            return ItemData;
        }

		/// <summary>
		/// A null destination simply takes the source reference, and a null source counts as
		/// success with nothing done. Stackable items add their counts and the source is destroyed:
		/// a destination of 3 and a source of 2 leave the destination at 5. When the items cannot
		/// stack, it returns false and changes neither.
		/// </summary>
		public static bool MergeStacks( ref Item destination, Item source )
		{
			if ( destination == null )
			{
				destination = source;
				return true;
			}
			else if ( source == null )
			{
				return true;
			}
			else if ( ItemsCanStack( destination, source ) )
			{
				// The count rises through StackSize, so the destination's container is notified
				// before the source is destroyed.
				destination.StackSize += source.StackSize;
				source.Destroy();
				return true;
			}

			return false;
		}

        /// <summary>
        /// Sorts ascending by UiSlot and can be passed to List.Sort as a Comparison; both items
        /// must be non-null.
        /// </summary>
        public static int CompareUiSlot(Item x, Item y)
        {
            return x.UiSlot.CompareTo(y.UiSlot);
        }

		/// <summary>
		/// Both checks are needed: IsSameItem compares data IDs only, while HasSameUniqueData also
		/// requires equal data objects and the same Original flag. Subclasses can override the
		/// second check to compare more.
		/// </summary>
		public static bool ItemsCanStack( Item a, Item b )
		{
			return a.IsSameItem( b ) && a.HasSameUniqueData( b );
		}

		public static bool IsOriginal( Item item )
		{
			return item.Original;
		}

		public static bool IsCurrency( Item item )
		{
			return item.ItemData.IsCurrency;
		}

		/// <summary>
		/// Only Consumable items can be food; any other item returns false without its data being
		/// checked.
		/// </summary>
		public static bool IsFood( Item item )
		{
			var itemEater = item as Consumable;

			return itemEater != null && Consumable.IsFoodType( itemEater.ConsumableType );
		}


        /// <summary>
        /// Swaps this item in its container for a fresh clone with the same count, or for null when
        /// the item data is missing or empty. The container must be set. Whatever item ReplaceItem
        /// hands back is destroyed afterwards.
        /// </summary>
        public void Reallocate()
        {
            if(StoredInventory == null)
            {
                Debug.LogError("Failed to reallocate item '" + this.GetDebugName() + "': not in an IItemContainer.");
                return;
            }

            Item clone = null;
	        if (DataObject.IsNullOrEmpty(ItemData))
	        {
		        // For an EquipmentSet, the log names the set's Owner rather than the set itself.
		        object owner = StoredInventory;

		        if (owner is EquipmentSet)
		        {
			        owner = ((EquipmentSet)StoredInventory).Owner;
		        }

		        Debug.LogError(String.Format("An item was missing its game data after load. It will be destroyed. Owner: " +
		                                     "'{0}' ({1}).", GameUtilities.GetDebugName(owner), StoredInventory.GetType().Name));
	        }
	        else
	        {
				clone = Clone();

		        if (clone == null)
		        {
			        Debug.LogError("Failed to reallocate item '" + this.GetDebugName() + "': Clone failed.");
		        }
		        else
		        {
			        // Clone resets the count to 1, so the original count is copied back here.
			        clone.StackSize = StackSize;
		        }
	        }


            Item oldItem = StoredInventory.ReplaceItem(this, clone);

            // If ReplaceItem hands back the clone itself, the swap did not take place; the block
            // below then destroys that clone.
            if (clone != null && oldItem == clone)
            {
                Debug.LogError("Failed to replace reallocated item '" + clone.GetDebugName() + "'.");
            }

            if (oldItem != null)
            {
                oldItem.Destroy();
            }
        }

        /// <summary>
        /// Debug text such as {3x Sword}; it reads ItemData.DebugName, so it needs non-null data.
        /// </summary>
        public override string ToString()
        {
            return "{" + StackSize + "x " + ItemData.DebugName + "}";
        }

        
        #endregion

        #region Generic Properties
        /// <summary>
        /// One instance is created per item at construction; the loaders fill it in place rather
        /// than replacing it.
        /// </summary>
        [HideInInspector]
        private Item.PersistentData m_persistentItem = new Item.PersistentData();
        
        public bool Original
        {
            get { return m_persistentItem.Original; }
            set { m_persistentItem.Original = value; }
        }

        public bool GeneratedItem
        {
            get { return m_persistentItem.GeneratedItem; }
            set { m_persistentItem.GeneratedItem = value; }
        }

        public bool LootedPreviously
        {
            get { return m_persistentItem.LootedPreviously; }
            set { m_persistentItem.LootedPreviously = value; }
        }

        public bool LockedVisible
        {
            get { return m_persistentItem.LockedVisible; }
            set { m_persistentItem.LockedVisible = value; }
        }

        public int ChronologicalIndex
        {
            get { return m_persistentItem.ChronologicalIndex; }
            set { m_persistentItem.ChronologicalIndex = value; }
        }

        public bool HasSeen
        {
            get { return m_persistentItem.HasSeen; }
            set { m_persistentItem.HasSeen = value; }
        }
        
        public ItemGameData ItemData
        {
            get { return m_persistentItem.ItemData; }
            set { m_persistentItem.ItemData = value; }
        }

        /// <summary>
        /// Not part of PersistentData, so it is not saved. Several methods here treat null as not
        /// being in an inventory.
        /// </summary>
        public IItemContainer StoredInventory { get; set; }

        public int UiSlot
        {
            get { return m_persistentItem.UiSlot; }
            set { m_persistentItem.UiSlot = value; }
        }

		
        public virtual ItemLocation Location { get; set; }

        

        /// <summary>
        /// Clone this item and return the cloned item
        /// </summary>
        /// <returns></returns>
        public virtual Item Clone()
        {
            // Copies only the data, Original and GeneratedItem; UiSlot, LootedPreviously,
            // LockedVisible, ChronologicalIndex and HasSeen are not carried over. The count is
            // forced to 1, so callers set the real count themselves.
            Item tempItem = ItemManager.Allocate( ItemData );

            tempItem.StackSize = 1;
            tempItem.Original = Original;
            tempItem.GeneratedItem = GeneratedItem;

            return tempItem;
        }

        /// <summary>
        /// Split off a certain quantity from a stack, and return the new item.
        /// </summary>
        /// <param name="quantity"></param>
        /// <returns></returns>
        public Item SplitStack( OnyxInt quantity )
        {
            // Asking for the whole stack or more returns this item instead of a copy, so callers
            // must check whether the result is the same object. A stack of 5 split by 2 leaves
            // this item at 3 and returns a clone of 2; a split by 5 returns this item with 5.
            if ( quantity >= StackSize )
            {
                return this;
            }

            // The original shrinks first, which sends its container the removal notice.
            StackSize -= quantity;

            Item tempItem = Clone();
            tempItem.StackSize = quantity;

            return tempItem;
        }

        /// <summary>
        /// Compares data IDs only; both items need non-null data.
        /// </summary>
        public bool IsSameItem( Item other )
        {
            return ItemData.ID == other.ItemData.ID;
        }

        /// <summary>
        /// Virtual so derived items can add their own per-instance data to the stacking test.
        /// </summary>
        public virtual bool HasSameUniqueData( Item other )
        {
            return ItemData.Equals( other.ItemData ) && Original == other.Original;
        }

        /// <summary>
        /// Returns this when the stack is 1. Otherwise it returns a new single-unit clone taken
        /// out of this stack. It returns null when there is no container or the stack is 0.
        /// </summary>
        public Item UnstackInstance()
        {
            // The order matters: a single item is returned even without a container, while larger
            // stacks need one. A stack of 4 becomes 3 and a one-unit clone is returned, and the
            // decrement goes through StackSize so the container is notified.
            if ( StackSize == 1 )
            {
                return this;
            }
            else if ( StoredInventory == null )
            {
                UIDebug.LogOnScreenWarning( "Failed to unstack an item instance because the item wasn't in an inventory.", UIDebug.Department.Programming, 10.0f );
                return null;
            }
            else if ( StackSize == 0 )
            {
                return null;
            }

            Item clone = Clone();
            --StackSize;
            return clone;
        }

        /// <summary>
        /// Hands the instance to the container's AddItem. Outside a BaseInventory nothing happens
        /// and the instance is left as it is.
        /// </summary>
        public void RestackInstance( Item instance )
        {
            BaseInventory baseInventory = StoredInventory as BaseInventory;

            if ( baseInventory != null )
            {
                baseInventory.AddItem( instance );
            }
        }

        /// <summary>
        /// A stack of 1 or less is removed through the container, so StoredInventory must be set in
        /// that case; larger stacks just lose one.
        /// </summary>
        public void DestroyOne()
        {
            if ( StackSize > 1 )
            {
                --StackSize;
            }
            else
            {
                StoredInventory.DestroyItem( this );
            }
        }
        #endregion

        #region State Functions

        /// <summary>
        /// The mirrored flag is ignored, so first-time setup is the same as ordinary
        /// initialization.
        /// </summary>
        public virtual void FirstTimeInitialize(bool mirrored) { Initialize(); }

        /// <summary>
        /// Registers item audio when the audio manager exists. Destroy unregisters it, and PostLoad
        /// calls this again for loaded items.
        /// </summary>
        public virtual void Initialize()
        {
            if (ItemAudioManager.Instance != null)
            {
                ItemAudioManager.Instance.LoadData(this);
            }
        }

        /// <summary>
        /// Audio is unloaded first, then Location is set to Destroyed.
        /// </summary>
        public virtual void Destroy()
        {
            if (ItemAudioManager.Instance != null)
            {
                ItemAudioManager.Instance.UnloadData(this);
            }
            Location = ItemLocation.Destroyed;
        }

        public virtual void Update()
        {
        }

        #endregion

        #region Utility Methods
        /// <summary>
        /// Base items are never enchantable. Unless a subclass overrides this, HasEnchantAvailable
        /// is false and IsFullyEnchanted is true for them.
        /// </summary>
        public virtual bool IsPlayerEnchantableItem()
        {
	        return false;
        }


        /// <summary>
        /// Check whether an item can be enchanted at all
        /// </summary>
        /// <returns></returns>
        public virtual bool CanEnchantItem()
        {
            return IsPlayerEnchantableItem();
        }


        /// <summary>
        /// used by UI to not show displayed items that can(will) never be enchanted by the player
        /// </summary>
        /// <returns></returns>
        public bool HasEnchantAvailable()
        {
            // The visibility expression is only evaluated for recipes that already apply to this
            // item and can be built for it. The first such match returns true.
            if ( CanEnchantItem() )
            {
                foreach ( var recipe in CustomGameDataLookup.GetAllRecipes() )
                {
                    if ( recipe.IsModifiableItem( this ) && recipe.CanCreate( this ) && ScriptManager.EvaluateExpression(recipe.VisibilityConditions))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// returns if all the recipes applyable to the item are fully upgraded
        /// </summary>
        /// <returns></returns>
        public bool IsFullyEnchanted()
        {
            // Returns false at the first applicable recipe that can still partially apply. Items
            // that cannot be enchanted at all count as fully enchanted.
            if ( CanEnchantItem() )
            {
                foreach (var recipe in CustomGameDataLookup.GetAllRecipes())
                {
                    if ( recipe.IsModifiableItem( this ))
                    {
                        if (recipe.CanCreateModPartial(this ))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
        #endregion

        #region Pickpocket
        /// <summary>
        /// Starts from the item-type modifier for its FilterType and adds the holding NPC's
        /// difficulty when the container's object has an NPCInteraction. For example, a type
        /// modifier of 2 held by an NPC with difficulty 3 gives 5. With no container or no NPC,
        /// only the type modifier counts.
        /// </summary>
        public int GetPickpocketDifficulty()
        {
            var difficulty = SkillManager.GetSleightOfHandItemModifier( ItemData.FilterType );

            if ( StoredInventory != null )
            {
                var npcInteraction = ComponentUtils.GetComponent<NPCInteraction>( StoredInventory.GetGameObject() );

                if ( npcInteraction != null )
                {
                    difficulty += npcInteraction.PickpocketDifficulty;
                }
            }

            return difficulty;
        }

        /// <summary>
        /// Returns whether or not this item is being kept by a pickpocketable occupant.
        /// </summary>
        /// <returns></returns>
        public bool IsPickpocket()
        {
	        // True only when the container's object has an NPCInteraction and is not an active
	        // party member, so inventories of active party members never count.
	        var hasInventory = StoredInventory != null;

			if ( hasInventory )
			{
				var npcInteraction = ComponentUtils.GetComponent<NPCInteraction>( StoredInventory.GetGameObject() );

				if ( npcInteraction != null )
				{
					return !PartyManager.Instance.IsActivePartyMember( npcInteraction.gameObject );
				}
			}

            return false;
        }

        /// <summary>
        /// Without a holding NPC the answer is always false.
        /// </summary>
        public bool IsPickpocketDetected()
        {
			if ( StoredInventory != null )
			{
				var npcInteraction = ComponentUtils.GetComponent<NPCInteraction>( StoredInventory.GetGameObject() );

				if ( npcInteraction != null )
				{
					return npcInteraction.IsPickpocketDetected( this );
				}
			}

            return false;
        }
        
        /// <summary>
        /// Falls back to the item-type detection modifier when there is no holding NPC, whereas
        /// IsPickpocketDetected returns false in that case.
        /// </summary>
        public int GetPickpocketDetectedValue()
        {
            if (StoredInventory != null)
            {
                var npcInteraction = ComponentUtils.GetComponent<NPCInteraction>(StoredInventory.GetGameObject());

                if (npcInteraction != null)
                {
                    return npcInteraction.GetPickpocketDetectedRequirement( this );
                }
            }

            return SkillManager.GetSleightOfHandDetectionModifier( ItemData.FilterType );
        }
        
        /// <summary>
        /// Returns whether pickpocketing this item is allowed.
        /// </summary>
        /// <returns></returns>
        public bool IsPickpocketAllowed()
        {
			// The item data can forbid pickpocketing before the NPC is asked; without a holding
			// NPC the answer is also false.
			if (!ItemData.CanBePickpocketed)
			{
				return false;
			}

			if ( StoredInventory != null )
			{
				var npcInteraction = ComponentUtils.GetComponent<NPCInteraction>(StoredInventory.GetGameObject());

				if (npcInteraction != null)
                {
                    return npcInteraction.IsPickpocketAllowed( this );
				}
            }

            return false;
        }

        /// <summary>
        /// The tooltip shows this as the requirement when pickpocketing is blocked. Without an NPC
        /// it is the item-type modifier, the same base that GetPickpocketDifficulty starts from.
        /// </summary>
        public int GetPickpocketAllowedValue()
        {
            if (StoredInventory != null)
            {
                var npcInteraction = ComponentUtils.GetComponent<NPCInteraction>(StoredInventory.GetGameObject());

                if (npcInteraction != null)
                {
                    return npcInteraction.GetPickpocketAllowedRequirement( this );
                }
            }

            return SkillManager.GetSleightOfHandItemModifier( ItemData.FilterType );
        }

        public bool IsReversePickpocketAllowed()
        {
            return true;
        }

	    #endregion

		#region Items Prices
	    /// <summary>
	    /// Whole-stack value: a unit value of 10 on a stack of 3 gives 30.
	    /// </summary>
	    public OnyxInt GetValue()
	    {
		    return GetSingleItemValue() * StackSize;
	    }

	    /// <summary>
	    /// Virtual so derived items can price a unit differently from the raw data value.
	    /// </summary>
	    public virtual OnyxInt GetSingleItemValue()
	    {
		    return ItemData.GetValue();
	    }
		#endregion

		#region Store Buy/Sell Rates

	    /// <summary>
	    /// Share of the value paid when the player sells: 1.0 for items flagged to sell at full
	    /// value, otherwise 0.2.
	    /// </summary>
	    public float GetDefaultBuyMultiplier()
	    {
			if ( ItemData.CanSellForFullValue )
			{
				return 1.0f;
			}

		    return 0.2f;
		}

	    /// <summary>
	    /// A full-value item ignores the store's rate; otherwise the store's own buy multiplier
	    /// applies.
	    /// </summary>
	    public float GetBuyMultiplier( Store store )
	    {
			if ( ItemData.CanSellForFullValue )
			{
				return 1.0f;
			}

		    return store.GetBuyMultiplier();
	    }

	    /// <summary>
	    /// The buy multiplier is either 1.0 or 0.2, so this always comes to 1.5.
	    /// </summary>
	    public float GetDefaultSellMultiplier()
	    {
		    return Mathf.Max(1.5f, GetDefaultBuyMultiplier());
	    }

	    /// <summary>
	    /// Taking the larger rate keeps the store's selling rate at or above its buying rate, so an
	    /// item never costs less to buy back than it earned when sold. A null store uses the
	    /// default rates.
	    /// </summary>
	    public float GetSellMultiplier( Store store )
	    {
		    if ( store == null )
		    {
			    return GetDefaultSellMultiplier();
		    }

			return Mathf.Max( store.GetSellMultiplier(), GetBuyMultiplier( store ) );
		}
		#endregion

		#region Buy/Sell Values
	    /// <summary>
	    /// Sale proceeds round down and purchase prices round up. With a stack value of 30 and a
	    /// 0.2 rate, the player receives 6; buying the same stack at 1.5 costs 45.
	    /// </summary>
	    public OnyxInt GetDefaultSellValue()
	    {
		    return GetValue().MultiplyAndFloor(GetDefaultBuyMultiplier());
	    }

	    /// <summary>
	    /// Per-unit variant; GetValueBlock displays this value rather than the stack total.
	    /// </summary>
	    public OnyxInt GetSingleItemDefaultSellValue()
	    {
		    return GetSingleItemValue().MultiplyAndFloor(GetDefaultBuyMultiplier());
	    }

	    public OnyxInt GetDefaultBuyValue()
	    {
		    return GetValue().MultiplyAndCeil(GetDefaultSellMultiplier());
	    }

	    public OnyxInt GetSingleItemDefaultBuyValue()
	    {
		    return GetSingleItemValue().MultiplyAndCeil(GetDefaultSellMultiplier());
	    }

		/// <summary>
		/// A null store falls back to the default rates. Otherwise the store's buy rate, or 1.0 for
		/// full-value items, applies to the whole stack.
		/// </summary>
		public OnyxInt GetSellValue( Store store )
		{
			if ( store == null )
			{
				return GetDefaultSellValue();
			}

			return GetValue().MultiplyAndFloor( GetBuyMultiplier( store ) );
		}

	    public OnyxInt GetSingleItemSellValue( Store store )
	    {
		    if ( store == null )
		    {
			    return GetSingleItemDefaultSellValue();
		    }

		    return GetSingleItemValue().MultiplyAndFloor( GetBuyMultiplier( store ) );
	    }

		/// <summary>
		/// The store defaults to null, which uses the default 1.5 markup. A store's own markup is
		/// raised to at least its buy rate by GetSellMultiplier.
		/// </summary>
		public OnyxInt GetBuyValue( Store store = null )
		{
			if ( store == null )
			{
				return GetDefaultBuyValue();
			}

			return GetValue().MultiplyAndCeil( GetSellMultiplier( store ) );
		}

	    public OnyxInt GetSingleItemBuyValue(Store store)
	    {
		    if (store == null)
		    {
			    return GetSingleItemDefaultBuyValue();
		    }

		    return GetSingleItemValue().MultiplyAndCeil(GetSellMultiplier(store));
	    }
	    #endregion

	    #region Item Descriptions
        /// <summary>
        /// Equippable data gets only its helper text, and currency gets only the value line.
        /// Anything else gets the value line, a newline, then the helper text.
        /// </summary>
        public String GetStatBlock( GameObject owner )
        {
            if(!DataObject.IsNullOrEmpty( ItemData ) && (ItemData as EquippableGameData) != null)
            {
                return ItemData.GetStatBlockHelper(this, owner);
            }
            else if (ItemData.IsCurrency)
            {
                return GetValueBlock();
            }
            else
            {
                return GetValueBlock() + "\n" + ItemData.GetStatBlockHelper(this, owner);
            }
            
        }

        public virtual String GetTypeBlock()
        {
            return string.Empty;
        }

        /// <summary>
        /// Quest items show no value; others show the per-unit default sell value, not the stack
        /// total.
        /// </summary>
        public String GetValueBlock()
        {
            if(!ItemData.IsQuestItem)
            {
                return StatBlockUtils.FormatPropertyWC( GuiStringTable.GetText( 2576 ), StatBlockUtils.StringKeyColors.Default, GuiStringTable.Format( 466, GetSingleItemDefaultSellValue() ) );
            }

            return string.Empty;
        }


        public virtual String GetFlavorText()
        {
            // A negative DescriptionText index means there is no description, giving an empty
            // string.
            return ( ItemData.DescriptionText >= 0 ) ? ItemTextUtils.GetDescription( ItemData ) : string.Empty;
        }

        public virtual StringEffects GetStatBlockEffects( StringEffects stringEffects, GameObject owner )
        {
            return stringEffects;
        }

        public virtual InspectWindowType GetInspectWindowType()
        {
            // The description length picks the window: 600 characters or fewer gives Small, 601 or
            // more gives Large.
            return ItemData.GetDescriptionText().Length <= 600 ? InspectWindowType.Small : InspectWindowType.Large;
        }

        // returns text that would be displayed on the tean inventory item tooltip
        public string GetTooltipContent( GameObject owner, bool advancedMode )
        {
			// Starts from the data's stat block in tooltip mode, then adds sections in a fixed
			// order. These are the equippable type line at the front, the pickpocket status, the
			// vendor lock text and finally the right-click hint, which is always added. A later
			// section gets a blank line before it only when text already exists, so the tooltip
			// never starts with blank lines.
			StringBuilder tooltip = new StringBuilder( ItemData.GetStatBlockHelper( this, owner, StatusEffectFormatMode.Tooltip, advancedMode ).Trim() );
	        Equippable equippable = this as Equippable;

	        if ( equippable != null )
	        {
		        string type = equippable.GetTypeBlock().Trim();
		        if ( !string.IsNullOrEmpty( type ) )
		        {
					tooltip.Insert( 0, type + "\n" );
		        }
	        }

	        // Shown only for original items held by an NPC outside the active party. Blocked theft
	        // appears in red with the required value and skill; allowed theft appears as one plain
	        // line.
	        if ( IsPickpocket() && Original )
			{
	            if ( !string.IsNullOrEmpty( tooltip.ToString() ) )
	            {
	                tooltip.Append( "\n\n" );
	            }

		        if ( !IsPickpocketAllowed() )
		        {
			        tooltip.Append( TextTagging.CreateColorTag( Color.red ) );
			        tooltip.Append( GuiStringTable.GetText( 2745 ) );
			        tooltip.Append( "\n" );
			        tooltip.Append( GuiStringTable.Format( 76, GetPickpocketAllowedValue(), SkillManager.SleightOfHandSkill ) );
			        tooltip.Append( "</color>" );
				}
		        else
		        {
			        tooltip.Append( GuiStringTable.GetText( 2747 ) );
		        }

			}

			// Vendor lock text needs a LockedVisible item and a store manager instance with a
			// vendor; empty text adds nothing.
			if ( LockedVisible && UI.UISingletonHudWindow<UI.UIStoreManager>.Instance != null && UI.UISingletonHudWindow<UI.UIStoreManager>.Instance.Vendor != null )
			{
				string nltdText = UI.UISingletonHudWindow< UI.UIStoreManager >.Instance.Vendor.GetLockedDescriptionText();
				if ( !string.IsNullOrEmpty( nltdText ) )
				{
					if ( !string.IsNullOrEmpty( tooltip.ToString() ) )
					{
						tooltip.Append( "\n\n" );
					}

					tooltip.Append( TextTagging.CreateColorTag( Color.red ) );
					tooltip.Append( nltdText );
					tooltip.Append( "</color>" );
				}
			}

	        if (!string.IsNullOrEmpty(tooltip.ToString()))
				tooltip.Append( "\n\n" );

	        tooltip.Append( GuiStringTable.RightClickForDetails() );
			return tooltip.ToString();
		}

        /// <summary>
        /// Returns the name of the item. If Gendered, then this should return a staticly stored string.
        /// </summary>
        public virtual String GetName( Gender gender )
        {
            return ItemData.GetName( gender );
        }

        /// <summary>
        /// Uses the same extension-stripped file name as GetSmallIcon, looked up in the UI atlas's
        /// item icon set.
        /// </summary>
        public SpriteKey GetSpriteIcon()
        {
            return new SpriteKey( SingletonBehavior<UI.UIAtlasManager>.Instance.ItemIcons, Path.GetFileNameWithoutExtension( ItemData.IconTextureSmall ) );
        }
        #endregion

        #region IStatusEffectOrigin
        /// <summary>
        /// For status effects they cause, items give no parent origin, no owning object and a
        /// duration override of 0.
        /// </summary>
        public IStatusEffectOrigin GetOrigin()
        {
            return null;
        }

        public virtual GameObject GetStatusEffectOriginGameObjectOwner()
        {
            return null;
        }

        public float GetStatusEffectDurationOverride()
        {
            return 0f;
        }

        public void OnEffectClear( StatusEffectInstance statusEffect )
        {
        }
        #endregion

        #region IKeywordSource
        /// <summary>
        /// Base items have no keywords; the iterator methods yield empty sequences rather than
        /// null.
        /// </summary>
        public bool HasKeyword( KeywordGameData keyword )
        {
            return false;
        }

        public IEnumerable<KeywordGameData> GetKeywords()
        {
            yield break;
        }

        public bool HasAdditionalStatusEffectKeyword( KeywordGameData keyword )
        {
            return false;
        }

        public IEnumerable<KeywordGameData> GetAdditionalStatusEffectKeywords()
        {
            yield break;
        }
        #endregion

        #region IFormattableSource
        /// <summary>
        /// Delegates to the item data.
        /// </summary>
        public FormattableTarget GetSelfTarget()
        {
            return ItemData.GetSelfTarget();
        }
        #endregion

        #region Static String Builder
        /// <summary>
        /// Shared by every UIEquippedItem tooltip call, and each call clears it first.
        /// </summary>
        private static StringBuilder s_stringBuilder = new StringBuilder();
        #endregion

	    /// <summary>
	    /// Runs the base post-load work first, then Initialize, so loaded items register their
	    /// audio as newly initialized ones do.
	    /// </summary>
	    public override void PostLoad()
	    {
		    base.PostLoad();

            Initialize();
	    }
	}
}
