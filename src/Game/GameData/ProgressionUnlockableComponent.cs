/*
 * Parses a component that carries no data. Parse consumes the JSON object by skipping every
 * property with its value, and returns once it reads the object's EndObject.
 */
#region

using Newtonsoft.Json;

#endregion

namespace Game.GameData
{
    public class ProgressionUnlockableComponent : Onyx.GameDataComponent
    {
        private static ProgressionUnlockableComponent s_empty;

        /// <summary>
        /// Created on first access and then shared by every caller.
        /// </summary>
        public static ProgressionUnlockableComponent Empty
        {
            get
            {
                if(s_empty == null)
                {
                    s_empty = new ProgressionUnlockableComponent();
                    s_empty.InitEmptyComponent();
                }

                return s_empty;
            }
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while(jsonReader.Read())
            {
                // Properties are ignored; each value is skipped whole, up to the closing
                // EndObject.
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                }
                else if(jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
