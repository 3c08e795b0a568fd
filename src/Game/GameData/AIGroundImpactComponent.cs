using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Has no fields; Parse only advances the reader through the object.
    /// </summary>
    public class AIGroundImpactComponent : GameDataComponent
    {
        public AIGroundImpactComponent()
        {
        }
        #region Empty
        static AIGroundImpactComponent s_empty = null;
        public static AIGroundImpactComponent Empty {
            get {
                // Created once on first access, then the same instance is returned.
                if (s_empty == null)
                {
                    s_empty = new AIGroundImpactComponent();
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
                    // No value is stored; the loop ends at the first EndObject token.
                    break;
                }
            }
        }
    }
}
