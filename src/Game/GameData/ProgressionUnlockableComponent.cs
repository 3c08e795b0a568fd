#region

using Newtonsoft.Json;

#endregion

namespace Game.GameData
{
    /// <summary>
    /// Has no data of its own; Parse only moves the reader past the object.
    /// </summary>
    public class ProgressionUnlockableComponent : Onyx.GameDataComponent
    {
        private static ProgressionUnlockableComponent s_empty;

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
                // Property names are ignored; their values are read as ordinary tokens until the
                // closing EndObject.
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                }
                else if(jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
