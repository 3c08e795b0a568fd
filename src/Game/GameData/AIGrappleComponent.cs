using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields; Parse only advances the reader.
    /// </summary>
    public class AIGrappleComponent : GameDataComponent
    {
        public AIGrappleComponent()
        {
        }
        #region Empty
        static AIGrappleComponent s_empty = null;
        public static AIGrappleComponent Empty {
            get {
                // Created once, lazily, and shared by all callers of Empty.
                if (s_empty == null)
                {
                    s_empty = new AIGrappleComponent();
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
                    // Property values are ignored; the loop ends at the first EndObject token
                    // reached.
                    break;
                }
            }
        }
    }
}
