using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields; Parse only moves the reader past this object.
    /// </summary>
    public class AIDeadComponent : GameDataComponent
    {
        public AIDeadComponent()
        {
        }
        #region Empty
        static AIDeadComponent s_empty = null;
        public static AIDeadComponent Empty {
            get {
                // The shared empty instance is built on first access and reused after that.
                if (s_empty == null)
                {
                    s_empty = new AIDeadComponent();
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
                    // Property values are skipped; the loop ends at the first EndObject token.
                    break;
                }
            }
        }
    }
}
