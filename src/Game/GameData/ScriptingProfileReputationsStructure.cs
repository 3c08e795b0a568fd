/*
 * Holds two integer reputation values, VailianTradingCompany and TikawaraHuana, read by Parse from
 * one JSON object that ends at its EndObject. Any other key goes to
 * Onyx.JsonUtilities.DiscardNextBlock, and a missing key leaves its value at 0.
 */
namespace Game.GameData
{
    public class ScriptingProfileReputationsStructure : Onyx.GameDataStructure
    {
        public ScriptingProfileReputationsStructure()
        {
        }

        /// <summary>
        /// Only Parse writes these, since both setters are private.
        /// </summary>
        public int VailianTradingCompany { get; private set; }

        public int TikawaraHuana { get; private set; }
        
        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            // Cheat-Sheet for how this data looks in the Json File:
            //"VailianTradingCompany": 10780,
            //"TikawaraHuana": 13360
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string value = jsonReader.Value as string;
                    if (value.Equals("VailianTradingCompany"))
                    {
                        // A value such as 10780 is stored as-is; a JSON null throws
                        // InvalidOperationException from the int cast.
                        VailianTradingCompany = (int)jsonReader.ReadAsInt32();
                    }
                    else if (value.Equals("TikawaraHuana"))
                    {
                        TikawaraHuana = (int)jsonReader.ReadAsInt32();
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
