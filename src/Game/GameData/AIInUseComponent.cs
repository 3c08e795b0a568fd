using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields; Parse reads tokens without storing any.
    /// </summary>
    public class AIInUseComponent : GameDataComponent
    {
        public AIInUseComponent()
        {
        }
        #region Empty
        static AIInUseComponent s_empty = null;
        public static AIInUseComponent Empty {
            get {
                // Built on first access and shared after that.
                if (s_empty == null)
                {
                    s_empty = new AIInUseComponent();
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
                    // Values are skipped; the loop stops at the first EndObject token or at end
                    // of input.
                    break;
                }
            }
        }
    }
}
