using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields; Parse only advances the reader.
    /// </summary>
    public class AIEmergeComponent : GameDataComponent
    {
        public AIEmergeComponent()
        {
        }
        #region Empty
        static AIEmergeComponent s_empty = null;
        public static AIEmergeComponent Empty {
            get {
                // Lazily built shared instance; later calls return the same object.
                if (s_empty == null)
                {
                    s_empty = new AIEmergeComponent();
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
                    // Values are ignored; the loop ends at the first EndObject token or at end of
                    // input.
                    break;
                }
            }
        }
    }
}
