using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields, so Parse consumes tokens without storing anything.
    /// </summary>
    public class AIFallingComponent : GameDataComponent
    {
        public AIFallingComponent()
        {
        }
        #region Empty
        static AIFallingComponent s_empty = null;
        public static AIFallingComponent Empty {
            get {
                // The shared empty instance is created on first access.
                if (s_empty == null)
                {
                    s_empty = new AIFallingComponent();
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
                    // Values are skipped; the loop stops at the first EndObject token or at end of
                    // input.
                    break;
                }
            }
        }
    }
}
