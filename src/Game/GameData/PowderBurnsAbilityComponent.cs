/*
 * Links three attack records, one each for pistol, arquebus and blunderbuss, and holds an effect
 * duration for each weapon. Parse stores each attack only as a Guid. UpdateReferences, run
 * afterwards with the game data provider, resolves each Guid to an AttackBaseGameData, using
 * AttackBaseGameData.Empty for any that is missing or of another type. On a freshly constructed
 * instance the attack properties are null until UpdateReferences runs.
 */
#region

using System;
using Newtonsoft.Json;

#endregion

namespace Game.GameData
{
    public class PowderBurnsAbilityComponent : Onyx.GameDataComponent
    {
        private static PowderBurnsAbilityComponent s_empty;

        public static PowderBurnsAbilityComponent Empty
        {
            get
            {
                if(s_empty == null)
                {
                    s_empty = new PowderBurnsAbilityComponent();
                    s_empty.InitEmptyComponent();
                }

                return s_empty;
            }
        }


        /// <summary>
        /// Object resolved from AttackPistolID; the arquebus and blunderbuss properties below are
        /// paired with their IDs the same way.
        /// </summary>
        public AttackBaseGameData AttackPistol { get; private set; }

        public System.Guid AttackPistolID { get; private set; }


        public AttackBaseGameData AttackArquebus { get; private set; }

        public System.Guid AttackArquebusID { get; private set; }


        public AttackBaseGameData AttackBlunderbuss { get; private set; }

        public System.Guid AttackBlunderbussID { get; private set; }



        /// <summary>
        /// Each duration stays 0 when its property is absent from the JSON.
        /// </summary>
        public float PistolEffectDuration { get; private set; }

        public float ArquebusEffectDuration { get; private set; }

        public float BlunderbussEffectDuration { get; private set; }

        public override void UpdateReferences(Onyx.IGameDataProvider gameDataManager)
        {
            // Each lookup is checked on its own, so one missing attack falls back to the empty
            // record without affecting the other two.
            AttackPistol = gameDataManager.GetGameDataObject(AttackPistolID) as AttackBaseGameData;
            if(AttackPistol == null)
            {
                AttackPistol = AttackBaseGameData.Empty;
            }
            AttackArquebus = gameDataManager.GetGameDataObject(AttackArquebusID) as AttackBaseGameData;
            if(AttackArquebus == null)
            {
                AttackArquebus = AttackBaseGameData.Empty;
            }
            AttackBlunderbuss = gameDataManager.GetGameDataObject(AttackBlunderbussID) as AttackBaseGameData;
            if(AttackBlunderbuss == null)
            {
                AttackBlunderbuss = AttackBaseGameData.Empty;
            }

        }

        /// <summary>
        /// Sets all three attacks to the shared empty record so the Empty instance returns no null
        /// attacks; the durations stay 0.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            AttackPistol = AttackBaseGameData.Empty;
            AttackArquebus = AttackBaseGameData.Empty;
            AttackBlunderbuss = AttackBaseGameData.Empty;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                   if(propertyName.Equals("AttackPistolID"))
                    {
                        // new Guid throws on null or malformed text, which stops the parse at that
                        // property.
                        AttackPistolID = new System.Guid(jsonReader.ReadAsString());
                    }
                   else if(propertyName.Equals("AttackArquebusID"))
                    {
                        AttackArquebusID = new System.Guid(jsonReader.ReadAsString());
                    }
                   else if(propertyName.Equals("AttackBlunderbussID"))
                    {
                        AttackBlunderbussID = new System.Guid(jsonReader.ReadAsString());
                    }
                    else if(propertyName.Equals("PistolEffectDuration"))
                    {
                        // The number is read as decimal and narrowed to float, so 1.5 becomes
                        // 1.5f. A JSON null makes Value throw InvalidOperationException.
                        PistolEffectDuration = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if(propertyName.Equals("ArquebusEffectDuration"))
                    {
                        ArquebusEffectDuration = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if(propertyName.Equals("BlunderbussEffectDuration"))
                    {
                        BlunderbussEffectDuration = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if(jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
