using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields; Parse only moves the reader forward.
    /// </summary>
    public class AIFleeComponent : GameDataComponent
    {
        public AIFleeComponent()
        {
        }
        #region Empty
        static AIFleeComponent s_empty = null;
        public static AIFleeComponent Empty {
            get {
                // Created on first access and returned unchanged on later calls.
                if (s_empty == null)
                {
                    s_empty = new AIFleeComponent();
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
                    // Values are skipped; the loop ends at the first EndObject token or at end of
                    // input.
                    break;
                }
            }
        }
    }
}
