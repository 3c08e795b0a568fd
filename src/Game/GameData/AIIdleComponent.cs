using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields; Parse only moves the reader forward.
    /// </summary>
    public class AIIdleComponent : GameDataComponent
    {
        public AIIdleComponent()
        {
        }
        #region Empty
        static AIIdleComponent s_empty = null;
        public static AIIdleComponent Empty {
            get {
                // Created lazily once; later calls get the same object.
                if (s_empty == null)
                {
                    s_empty = new AIIdleComponent();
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
                    // Property values are skipped; the loop ends at the first EndObject token or
                    // at end of input.
                    break;
                }
            }
        }
    }
}
