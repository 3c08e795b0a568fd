using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields, so Parse only consumes tokens.
    /// </summary>
    public class AIGrabbedComponent : GameDataComponent
    {
        public AIGrabbedComponent()
        {
        }
        #region Empty
        static AIGrabbedComponent s_empty = null;
        public static AIGrabbedComponent Empty {
            get {
                // Built on first access; later calls get the same instance.
                if (s_empty == null)
                {
                    s_empty = new AIGrabbedComponent();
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
