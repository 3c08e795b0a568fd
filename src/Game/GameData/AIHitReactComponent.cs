using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields, so Parse only consumes tokens.
    /// </summary>
    public class AIHitReactComponent : GameDataComponent
    {
        public AIHitReactComponent()
        {
        }
        #region Empty
        static AIHitReactComponent s_empty = null;
        public static AIHitReactComponent Empty {
            get {
                // The shared empty instance is built on first access and then reused.
                if (s_empty == null)
                {
                    s_empty = new AIHitReactComponent();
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
                    // Values are ignored; the loop stops at the first EndObject token or at end of
                    // input.
                    break;
                }
            }
        }
    }
}
