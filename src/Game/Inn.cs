/*
 * Inn behaviour on a GameObject that also has a Vendor: room prices use the vendor's inn
 * multiplier. A purchase moves money from the player to the vendor, rests the party and may apply
 * the room's rest bonus. CanPurchaseRoom gates PurchaseRoom, which checks it again before doing
 * anything.
 */
using Onyx;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(Vendor))]
    public class Inn : MonoBehaviour
    {
        [Tooltip( "If set, costs are negated and not displayed." )]
        public bool IsPlayerOwned;

        [Tooltip( "List of rooms in this inn." )]
        public GameData.InnRoomGameDataReference[] Rooms;

        /// <summary>
        /// Reads the rate from the Vendor on every call; InnRoomGameData.GetCost multiplies the
        /// room cost by it.
        /// </summary>
        public float GetCostMultiplier()
        {
            var vendor = GetComponent<Vendor>();
            var vendorRates = vendor.GetRates();
            return vendorRates.InnMultiplier;
        }

        public bool CanPurchaseRoom( GameData.InnRoomGameData room )
        {
            // Player-owned inns skip the affordability check, but a room hidden by its visibility
            // condition is refused either way.
            if( IsPlayerOwned == false )
            {
                if( GameState.PlayerCharacter.CanAfford( room.GetCost( this ) ) == false )
                {
                    return false;
                }
            }

            if( room.CanSee() == false )
            {
                return false;
            }

            return true;
        }

        public void PurchaseRoom( GameData.InnRoomGameData room )
        {
            if( CanPurchaseRoom( room ) == false )
            {
                return;
            }

            // The price is computed in both cases but moved only when the inn is not player-owned;
            // the player is charged even if no Vendor is found to credit.
            int price = room.GetCost( this );

            if( IsPlayerOwned == false )
            {
                GameState.PlayerCharacter.Inventory.Money -= price;
                var vendor = GetComponent<Vendor>();
                if( vendor != null )
                {
                    vendor.Money += price;
                }
            }

            {// Resting
                // Resting happens before the bonus is applied, and the bonus loop runs only for
                // rooms with a RestBonus, so earlier inn bonuses are cleared only when a new one
                // replaces them.
                Resting.Rest( GameData.RestMode.Inn, GameData.MovieType.None );
            }

            // If the selected room has a status effect to apply as a result of the rest (other than the Rested status effect) then add it
            if(!DataObject.IsNullOrEmpty(room.RestBonus))
            {
                // Remove bonus from previously resting in an inn
                foreach( PartyMember pm in SingletonBehavior<PartyManager>.Instance.GetActivePartyMembers() )
                {
                    if( pm != null )
                    {
                        var pmStats = pm.GetComponent<CharacterStats>();
                        if( pmStats != null )
                        {
                            pmStats.ClearInnBonuses();

                            pmStats.StatusEffectManager.AddNewEffect( room.RestBonus, null, false, false );
                        }
                    }
                }
            }
        }
    }
}
