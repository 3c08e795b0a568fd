/*
 * Declares a method-only script parameter attribute that forwards each constructor to its base,
 * and an abstract inventory UI zone that owns a list of grid-item children. The zone wraps
 * abstract add, remove and can-add steps in public methods that raise item added or removed
 * callbacks. It also decides which access level currently applies: in-combat or rest for
 * characters, and a ship level from combat, docking and shipyard state. Legacy per-zone access
 * fields are migrated into key fields during validation. Reload runs each time the component is
 * enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Onyx;
using Game.GameData;

namespace Game
{
    /// <summary>
    /// Each constructor forwards its arguments unchanged to the matching BaseScriptParamAttribute
    /// constructor, and the attribute may appear only once per method.
    /// </summary>
    [AttributeUsageAttribute(System.AttributeTargets.Method,AllowMultiple=false)]
    public sealed class ScriptParam3Attribute : BaseScriptParamAttribute
    {
        public ScriptParam3Attribute( string displayName, string description, object defaultValue ) : base(displayName,description,defaultValue) {}
		public ScriptParam3Attribute( string displayName, string description, string defaultValue ) : base(displayName,description,defaultValue) {}
		public ScriptParam3Attribute( string displayName, string description, string defaultValue, Scripts.BrowserType browser ) : base(displayName,description,defaultValue,browser) {}
		public ScriptParam3Attribute( string displayName, string description, string defaultValue, string dataTypeID, Scripts.BrowserType browser ) : base(displayName,description,defaultValue,dataTypeID,browser) {}
		public ScriptParam3Attribute( string displayName, string description, string defaultValue, string fileExtension, string rootDirectory ) : base(displayName,description,defaultValue,fileExtension,rootDirectory) {}
    }
}

namespace Game.UI
{
    public abstract class UIInventoryItemZone : OnyxBehavior
    {
        /// <summary>
        /// Both callbacks receive the item and its stack size at the moment of the add or remove.
        /// </summary>
        public delegate void ItemSwapDelegate( Item baseItem, OnyxInt quantity );
        public ItemSwapDelegate OnItemRemoved;
        public ItemSwapDelegate OnItemAdded;
        public bool AllowMultiDrop = true;
        
        // All inventories can have restrictions.
        [EnumFlags] public ItemFilter RemovalLocked = ItemFilter.None;
        [EnumFlags] public ItemFilter InsertionLocked = ItemFilter.None;
        public bool IsStore = false;
        [Tooltip("If set, the UI will ask the player to split infinite stacks dropped here, even if the inventory would allow it.")]
        public bool NoInfiniteStacks = false;
        
        // Access Level restrictions.
        [HideInInspector] [Obsolete] public AccessLevel RestrictExternalPlace = AccessLevel.InField;
        [HideInInspector] [Obsolete] public AccessLevel RestrictExternalTake = AccessLevel.InField;
        [HideInInspector] [Obsolete] public AccessLevel RestrictInternalMove = AccessLevel.InField;
        
        [Tooltip("Minimum access levels at which items can be placed here.")]
        public AccessLevelKey ExternalPlaceRestriction;
        [Tooltip("Minimum access levels at which items can be taken out of here.")]
        public AccessLevelKey ExternalTakeRestriction;
        [Tooltip("Minimum access levels at which items can be moved between slots within a zone.")]
        public AccessLevelKey InternalMoveRestriction;
        public static bool DebugDisableRestrictions = false;
        
        protected List<UIInventoryBaseGridItem> m_children = new List<UIInventoryBaseGridItem>();
        public UIInventoryItemZone[] RestrictTransferTo;
        public UIInventoryItemZone[] ProhibitTransferTo;
    
        public PickpocketType Pickpocket { get; set; }
        
        /// <summary>
        /// Each legacy field is copied into its key once and then set to the Validated sentinel, so
        /// later validations skip it and leave any edits made to the key in place.
        /// </summary>
        protected override void OnyxValidate()
        {
            base.OnyxValidate();

            // Copy data from legacy fields to keys.
            if (this.RestrictExternalPlace != AccessLevel.Validated)
            {
                this.ExternalPlaceRestriction.AccessLevel = this.RestrictExternalPlace;
                this.RestrictExternalPlace = AccessLevel.Validated;
            }
            if (this.RestrictExternalTake != AccessLevel.Validated)
            {
                this.ExternalTakeRestriction.AccessLevel = this.RestrictExternalTake;
                this.RestrictExternalTake = AccessLevel.Validated;
            }
            if (this.RestrictInternalMove != AccessLevel.Validated)
            {
                this.InternalMoveRestriction.AccessLevel = this.RestrictInternalMove;
                this.RestrictInternalMove = AccessLevel.Validated;
            }
        }
        
        /// <summary>
        /// InCombat is returned only when restrictions are enabled and GameState.InCombat is true;
        /// every other case gives Rest.
        /// </summary>
        public static AccessLevel GetCurrentAccessLevel()
        {
            if ( DebugDisableRestrictions )
            {
                return AccessLevel.Rest;
            }
            
            if ( GameState.InCombat )
            {
                return AccessLevel.InCombat;
            }
            
            return AccessLevel.Rest;
        }
        
        /// <summary>
        /// The checks run in priority order, so combat wins over any docked state. For example,
        /// being docked at a city with a shipyard while in a combat encounter still gives InCombat.
        /// With restrictions disabled, DockedAtShipyard is returned.
        /// </summary>
        public static ShipAccessLevel GetCurrentShipAccessLevel()
        {
            if ( DebugDisableRestrictions )
            {
                return ShipAccessLevel.DockedAtShipyard;
            }
            
            if(ShipDuelManager.IsInCombatEncounter()) return ShipAccessLevel.InCombat;
            if(ShipCrewManager.Instance.DockedState == ShipDockedState.AtLanding) return ShipAccessLevel.Anchored;
            if(ShipCrewManager.Instance.DockedState == ShipDockedState.AtCity)
            {
				// In backer beta mode any city dock counts as a shipyard, and the city lookup is
				// skipped.
				if ( GameState.BackerBetaMode )
				{
					return ShipAccessLevel.DockedAtShipyard;
				}
				
                Game.GameData.CityGameData cityData = Game.UI.UICityMapManager.GetCityForMap( ShipCrewManager.Instance.DockedLocation as MapGameData );
                // A city that is missing, or one without a shipyard, falls through to plain
                // Docked.
                if(!cityData.IsNullOrEmpty() && cityData.HasShipyard) return ShipAccessLevel.DockedAtShipyard;
                
                return ShipAccessLevel.Docked;
            }
            
            return ShipAccessLevel.AtSea;
        }
        
        public object OwnerObject { get; protected set; }
        /// <summary>
        /// Because the getter uses an as cast, it returns null whenever the owner is not a
        /// GameObject.
        /// </summary>
        public GameObject OwnerGameObject { get { return this.OwnerObject as GameObject; } protected set { this.OwnerObject = value; } }
        public bool IsExternalContainer = false;

        public virtual bool IsInventoryOfType<T>() where T : Game.BaseInventory { return false; }
        
        public virtual bool InfiniteStacking { get { return false; } }
        /// <summary>
        /// This is true only when the zone stacks without limit and the NoInfiniteStacks tooltip
        /// option is off.
        /// </summary>
        public bool InfiniteStackingInput { get { return this.InfiniteStacking && !this.NoInfiniteStacks; } }

        public virtual bool CareAboutIndividualSlots { get { return true; } }
        
        protected override void OnyxAwake()
        {
            // Children found at awake are added to the list; later RegisterChild calls skip
            // duplicates, and UnregisterChild on an absent child does nothing.
            this.m_children.AddRange(this.GetComponentsInChildren<UIInventoryBaseGridItem>());
            base.OnyxAwake();
        }
        
        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            // The zone reloads on every enable, so subclasses must tolerate repeated Reload calls.
            this.Reload();

        }
        
        public abstract void Reload();
        
        public virtual void RegisterChild(UIInventoryBaseGridItem child)
        {
            if (!this.m_children.Contains(child))
            {
                this.m_children.Add(child);
            }
        }
        
        public virtual void UnregisterChild(UIInventoryBaseGridItem child)
        {
            this.m_children.Remove(child);
        }
        
        /// <summary>
        /// The callback fires only when the implementation returns an item, and it reports the
        /// returned item's StackSize rather than that of the argument.
        /// </summary>
        public Item RemoveItem( Item item, UIInventoryBaseGridItem where )
        {
            Item original = this.RemoveItemImpl( item, where );
            
            if ( original != null && this.OnItemRemoved != null )
            {
                this.OnItemRemoved( original, original.StackSize );
            }   
            return original;         
        }
        
        protected abstract Item RemoveItemImpl( Item item, UIInventoryBaseGridItem where );
        
        public bool CanAddItem( Item item, UIInventoryGridItem where )
        {
            return this.CanAddItemImpl( item, where );
        }
        
        protected abstract bool CanAddItemImpl( Item item, UIInventoryGridItem where );
        
        public virtual bool IsItemGhosted( UIInventoryGridItem where )
        {
			return false;
        }
        
        /// <summary>
        /// A null item returns null without calling the callback or the implementation.
        /// </summary>
        public Item AddItem( Item item, UIInventoryGridItem where )
        {
			if(item == null)
			{
				return null;
			}
			
            // OnItemAdded fires before AddItemImpl runs, using the incoming item's stack size,
            // whatever the implementation then returns.
            if ( this.OnItemAdded != null )
            {
                this.OnItemAdded( item, item.StackSize );
            }
            return this.AddItemImpl( item, where );
        }
        
        protected abstract Item AddItemImpl( Item item, UIInventoryGridItem where );
    }
}
