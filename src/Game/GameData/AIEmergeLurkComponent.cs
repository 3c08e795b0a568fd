using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields; Parse only advances the reader past the object.
    /// </summary>
    public class AIEmergeLurkComponent : GameDataComponent
    {
        public AIEmergeLurkComponent()
        {
        }
        #region Empty
        static AIEmergeLurkComponent s_empty = null;
        public static AIEmergeLurkComponent Empty {
            get {
                // Built once, on first access, then shared by every caller.
                if (s_empty == null)
                {
                    s_empty = new AIEmergeLurkComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }
        #endregion
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    JsonUtilities.DiscardNextBlock(jsonReader);
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Property values are skipped; the loop stops at the first EndObject token.
                    break;
                }
            }
        }
    }
}
