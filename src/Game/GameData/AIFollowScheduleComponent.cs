using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields; Parse reads tokens without keeping any value.
    /// </summary>
    public class AIFollowScheduleComponent : GameDataComponent
    {
        public AIFollowScheduleComponent()
        {
        }
        #region Empty
        static AIFollowScheduleComponent s_empty = null;
        public static AIFollowScheduleComponent Empty {
            get {
                // The shared empty instance is created on first access and then reused.
                if (s_empty == null)
                {
                    s_empty = new AIFollowScheduleComponent();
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
