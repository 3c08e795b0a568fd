/*
 * One extra-damage entry: a damage type and the fraction of the hit's damage dealt as that type.
 * It can be built empty and filled by Parse from JSON, copied from another proc, or built from the
 * two values directly. ToString turns the fraction into a whole percent followed by the type's GUI
 * name. Parse does not reset anything first, so properties missing from the JSON keep what the
 * instance already held.
 */
using System;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Extra damage of another type that rides on a hit: PercentOfBaseDamage (a fraction, 0.25 is a
    /// quarter) of the hit's final damage, dealt as DamageType.
    /// </summary>
    public class DamageProc : GameDataStructure
    {
        public DamageProc()
        {
        }

        /// <summary>
        /// Copies both values; other has to be non-null, since its members are read directly.
        /// </summary>
        public DamageProc(DamageProc other)
        {
            DamageType = other.DamageType;
            PercentOfBaseDamage = other.PercentOfBaseDamage;
        }

        public DamageProc(DamageType damageType, float percentOfBaseDamage)
        {
            DamageType = damageType;
            PercentOfBaseDamage = percentOfBaseDamage;
        }

        public DamageType DamageType { get; private set; }
        public float PercentOfBaseDamage { get; private set; }

        /// <summary>
        /// E.g. "25% Burn".
        /// </summary>
        public override string ToString()
        {
            // Worked example: 0.25 becomes 25 and formats as "25"; 0.333 becomes 33.3 and "#0"
            // drops the fraction to give "33"; 0 gives "0", because the 0 placeholder always
            // writes a digit.
            return (PercentOfBaseDamage * 100f).ToString("#0") + "% " + GuiStringTable.GetDamageTypeString(DamageType);
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("DamageType"))
                    {
                        DamageType = (DamageType)Enum.Parse(typeof(DamageType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("PercentOfBaseDamage"))
                    {
                        // The number is read as a decimal and narrowed to float; a JSON null makes
                        // .Value throw.
                        PercentOfBaseDamage = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
