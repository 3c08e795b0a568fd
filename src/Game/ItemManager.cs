/*
 * Builds runtime items from item game data and keeps consumables informed of game events. The
 * static Allocate picks the item class from the data's runtime type, sets the item's data and runs
 * FirstTimeInitialize. Consumables it creates also go into a static list of weak references. A
 * live ItemManager forwards resting and combat-end events to each tracked Consumable, and each
 * OnyxUpdate updates the tracked items and drops entries whose item has been collected.
 */
using Onyx;
using System.Collections.Generic;
using System;

namespace Game
{
    public class ItemManager : OnyxBehavior
    {
        public ItemManager()
        {
        }

        protected override void OnyxAwake ()
        {
            base.OnyxAwake();
            GameState.OnResting.Subscribe( OnGameStateRest );
            GameState.OnCombatEnd.Subscribe( OnGameStateCombatEnd );
        }

        protected override void OnyxDestroy ()
        {
            OnyxEventUtility.UnsubscribeSafe<Action>( GameState.OnResting, OnGameStateRest );
            OnyxEventUtility.UnsubscribeSafe<Action>( GameState.OnCombatEnd, OnGameStateCombatEnd );
            base.OnyxDestroy();
        }

        /// <summary>
        /// Logs an error and returns null for null or empty data; otherwise it always returns an
        /// item.
        /// </summary>
        public static Item Allocate( GameData.ItemGameData itemGameData, bool mirrored = false )
        {
            if( itemGameData.IsNullOrEmpty() )
            {
                UnityEngine.Debug.LogError( "Attempting to allocate an item with a null or empty game data object." );
                return null;
            }

            Item item = null;
            // Weapon data is tested before EquippableGameData, so it still gets a Weapon even if
            // it also matches that type. Data matching none of the branches gets a plain Item.
            if( itemGameData is GameData.WeaponGameData )
            {
                item = new Weapon();
            }
            else if( itemGameData is GameData.EquippableGameData )
            {
                item = new Equippable();
            }
            else if( itemGameData is GameData.ConsumableGameData )
            {
                item = new Consumable();
                // Only consumables are tracked. The item joins the list before its data is set and
                // before FirstTimeInitialize runs.
                TrackConsumable( item );
            }
            else if( itemGameData is GameData.ShipUpgradeGameData )
            {
                item = new ShipUpgradeItem();
            }
            else if( itemGameData is GameData.ShipCrewMemberData )
            {
                item = new ShipCrewMember();
            }
            else
            {
                item = new Item();
            }
            item.ItemData = itemGameData;
            item.FirstTimeInitialize( mirrored );
            return item;
        }

        public static Equippable AllocateEquippable( GameData.EquippableGameData equippableData, bool noDrop, GameData.EquippableGameData alternativeEquippableData = null )
        {
            // Only null is rejected here. Unlike Allocate, no IsNullOrEmpty check is made, and the
            // item is not tracked.
            if( equippableData == null )
            {
                UnityEngine.Debug.LogError( "Attempting to allocate an item with a null game data object." );
                return null;
            }

            Equippable equippable;
            if( equippableData is GameData.WeaponGameData )
            {
                equippable = new Weapon();
            }
            else
            {
                equippable = new Equippable();
            }
            equippable.ItemData = equippableData;
            if( noDrop )
            {
                equippable.SetToNeverDropAsLoot();
                equippable.SetLootDropAlternativeData( alternativeEquippableData );
            }
            equippable.FirstTimeInitialize( false );
            return equippable;
        }

        private void OnGameStateRest ()
        {
            // Walks the list backwards and skips collected entries without removing them; only
            // OnyxUpdate prunes the list.
            for( int i = m_consumableItems.Count - 1; i >= 0; --i )
            {
                var item = m_consumableItems[ i ].Target as Consumable;
                if( item != null )
                {
                    item.NotifyRest();
                }
            }
        }

        private void OnGameStateCombatEnd ()
        {
            for( int i = m_consumableItems.Count - 1; i >= 0; --i )
            {
                var item = m_consumableItems[ i ].Target as Consumable;
                if( item != null )
                {
                    item.NotifyCombatEnd();
                }
            }
        }

        protected override void OnyxUpdate ()
        {
            base.OnyxUpdate();

            // Tracked consumables get updated here; entries whose item has been collected are dropped.
            for( int i = m_consumableItems.Count - 1; i >= 0; --i )
            {
                // The cast is to Item rather than Consumable, so any item added through
                // TrackConsumable gets Update, while the rest and combat-end handlers reach only
                // Consumables.
                var item = m_consumableItems[ i ].Target as Item;
                if( item != null )
                {
                    item.Update();
                }
                else
                {
                    // Iterating from the end keeps RemoveAt from shifting entries not yet visited.
                    // With [A, dead, C], C is updated, the dead entry is removed to leave [A, C],
                    // and then A is updated.
                    m_consumableItems.RemoveAt( i );
                }
            }
        }

        public static void TrackConsumable( Item item )
        {
            m_consumableItems.Add( new WeakReference( item ) );
        }
        /// <summary>
        /// Static and shared by every ItemManager instance. Weak references let tracked items be
        /// garbage collected, after which Target is null.
        /// </summary>
        private static List<WeakReference> m_consumableItems = new List<WeakReference>();
    }
}
