using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields, so parsing just consumes tokens.
    /// </summary>
    public class AIGrappleMissComponent : GameDataComponent
    {
        public AIGrappleMissComponent()
        {
        }
		#region Empty
        static AIGrappleMissComponent s_empty = null;
        public static AIGrappleMissComponent Empty {
            get {
                // Created on first access; InitEmptyComponent runs only then.
                if (s_empty == null)
                {
                    s_empty = new AIGrappleMissComponent();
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
                    // Values are skipped; the loop ends at the first EndObject token or at end of
                    // input.
                    break;
                }
            }
        }
    }
}
