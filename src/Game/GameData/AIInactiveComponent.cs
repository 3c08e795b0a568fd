using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields; Parse only advances the reader past the object.
    /// </summary>
    public class AIInactiveComponent : GameDataComponent
    {
        public AIInactiveComponent()
        {
        }
        #region Empty
        static AIInactiveComponent s_empty = null;
        public static AIInactiveComponent Empty {
            get {
                // The shared empty instance is created on first access and then reused.
                if (s_empty == null)
                {
                    s_empty = new AIInactiveComponent();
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
