/*
 * Describes one effect of a ship duel event: a type, a magnitude and a chance, parsed from JSON.
 * Apply first rolls the chance, then changes the given ship state or the player's supply count
 * according to the type. GetString builds the effect's display text from the type's format string,
 * adding chance text when the odds are below 1.
 */
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    public class ShipDuelEventEffect : GameDataStructure
    {
        public ShipDuelEventEffect() { }

        public ShipDuelEventType EventType { get; private set; }
        /// <summary>
        /// Value means damage, supplies lost or a round threshold depending on EventType. Chance is
        /// passed to OEIRandom.Chance, and GetString treats values below 1 as partial odds.
        /// </summary>
        public float Value { get; private set; }
        public float Chance { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propName = jsonReader.Value as string;
                    if (propName.Equals("EventType"))
                    {
                        this.EventType = (ShipDuelEventType)System.Enum.Parse(typeof(ShipDuelEventType), jsonReader.ReadAsString());
                    } else if (propName.Equals("Value"))
                    {
                        this.Value = (float)jsonReader.ReadAsDecimal().Value;
                    } else if (propName.Equals("Chance"))
                    {
                        this.Chance = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                } else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The chance roll comes first, so a failed roll skips every case, the sink check included.
        /// The damage cases truncate Value to int, so 2.7 deals 2.
        /// </summary>
        public void Apply(ShipDuelState parentState, ShipState shipState, ShipDuelEventInstance parentEvent)
        {
            if (!OEIRandom.Chance(this.Chance))
            {
                return;
            }

            switch (this.EventType)
            {
                case ShipDuelEventType.AboveDeckCrewDamage:
                    shipState.DoDamage(ShipDuelDamageType.AboveDeckCrew, (int)this.Value);
                    break;

                case ShipDuelEventType.BelowDeckCrewDamage:
                    shipState.DoDamage(ShipDuelDamageType.BelowDeckCrew, (int)this.Value);
                    break;

                case ShipDuelEventType.CrewDamage:
                    shipState.DoDamage(ShipDuelDamageType.AnyCrew, (int)this.Value);
                    break;

                case ShipDuelEventType.HullDamage:
                    shipState.DoDamage(ShipDuelDamageType.Hull, (int)this.Value);
                    break;

                case ShipDuelEventType.SailDamage:
                    shipState.DoDamage(ShipDuelDamageType.Sail, (int)this.Value);
                    break;

                // LoseResource and MultiplyCombatSpeed change nothing here, and any type without a
                // case throws NotImplementedException.
                case ShipDuelEventType.LoseResource:
                    break;

                case ShipDuelEventType.LoseRepairSupplies:
                    // Only affects the player and only the player's supplies count
                    if (shipState.IsPlayer && !parentState.IsSimulating)
                    {
                        // A simulated duel leaves the real count untouched; a Value of 3 removes 3
                        // repair supplies.
                        SingletonBehavior<ShipManager>.Instance.AdjustSupplyCount(ShipSupplyType.Repair, -(int)this.Value);
                    }
                    break;

                case ShipDuelEventType.MultiplyCombatSpeed:
                    // Do nothing.
                    break;

                case ShipDuelEventType.SinkClock:
                    // Compares the rounds the parent event has lasted against Value. With Value 3,
                    // the ship sinks by flooding on the first successful roll once RoundsAlive
                    // reaches 3.
                    if (parentEvent.RoundsAlive >= this.Value)
                    {
                        shipState.Sink(ShipDeathType.Flooded);
                    }
                    break;

                default:
                    throw new System.NotImplementedException();
            }
        }

        public string GetString()
        {
            // The effect itself is passed as the format argument, together with
            // ShipDuelEventEffectFormatProvider and the format string for this effect's type.
            string str = Onyx.StringUtility.Format(ShipDuelEventEffectFormatProvider.Default, ShipDuelSettingsGameData.Instance.GetEventData(this.EventType).GetFormatString(), this);

            // Only odds below 1 add chance text: string 4 wraps the effect text together with the
            // chance, clamped to 0..1 first. A Chance of 0.25 passes RatioAsPercent(0.25), and a
            // negative one passes RatioAsPercent(0).
            if (this.Chance < 1)
            {
                str = Onyx.StringUtility.Format(StringTableManager.GetText(StringTableType.ShipDuel, 4), str, TextUtils.RatioAsPercent(Mathf.Clamp01(this.Chance)));
            }

            return str;
        }
    }
}
