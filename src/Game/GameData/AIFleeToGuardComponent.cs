using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields; Parse only advances the reader past the object.
    /// </summary>
    public class AIFleeToGuardComponent : GameDataComponent
    {
        public AIFleeToGuardComponent()
        {
        }
        #region Empty
        static AIFleeToGuardComponent s_empty = null;
        public static AIFleeToGuardComponent Empty {
            get {
                // Built lazily once; InitEmptyComponent runs only on that first access.
                if (s_empty == null)
                {
                    s_empty = new AIFleeToGuardComponent();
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
                    // Property values are ignored; the loop stops at the first EndObject token.
                    break;
                }
            }
        }
    }
}
