/*
 * Parses one mesh's state within a visual state from a JSON object up to its EndObject: the mesh
 * name, its visibility, an animation event ID and an effect event enum.
 */
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
    public class VisualStateMeshState : GameDataStructure
    {
        public string MeshName { get; private set; }
        public bool Visible { get; private set; }
        public int AnimEventID { get; private set; }

        public VisualStateEffectEvent Event { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    var propertyName = jsonReader.Value as string;

                    if (propertyName.Equals("MeshName"))
                    {
                        MeshName = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("Visible"))
                    {
                        // bool.Parse throws on any text other than true or false, though the
                        // letter case of those words does not matter.
                        Visible = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AnimEventID"))
                    {
                        // Value throws InvalidOperationException when the JSON value is null, so
                        // an AnimEventID key must carry a number.
                        AnimEventID = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Event"))
                    {
                        // Enum.Parse is case-sensitive here and accepts a member name or a numeric
                        // string; an unknown name throws ArgumentException and a null value throws
                        // ArgumentNullException.
                        Event = (VisualStateEffectEvent)System.Enum.Parse(typeof(VisualStateEffectEvent), jsonReader.ReadAsString());
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }

                    continue;
                }

                if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
