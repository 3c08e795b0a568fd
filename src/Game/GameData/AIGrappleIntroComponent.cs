using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields; Parse only moves the reader past this object.
    /// </summary>
    public class AIGrappleIntroComponent : GameDataComponent
    {
        public AIGrappleIntroComponent()
        {
        }
        #region Empty
        static AIGrappleIntroComponent s_empty = null;
        public static AIGrappleIntroComponent Empty {
            get {
                // The shared empty instance is built on first access, then returned unchanged.
                if (s_empty == null)
                {
                    s_empty = new AIGrappleIntroComponent();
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
                    // Values are skipped; the loop stops at the first EndObject token.
                    break;
                }
            }
        }
    }
}
