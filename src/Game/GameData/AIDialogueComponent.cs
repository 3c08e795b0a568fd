using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields, so parsing only consumes tokens.
    /// </summary>
    public class AIDialogueComponent : GameDataComponent
    {
        public AIDialogueComponent()
        {
        }
		#region Empty
        static AIDialogueComponent s_empty = null;
        public static AIDialogueComponent Empty {
            get {
                // Created once on first access; InitEmptyComponent runs only then.
                if (s_empty == null)
                {
                    s_empty = new AIDialogueComponent();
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
