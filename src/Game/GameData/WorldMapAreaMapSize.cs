/*
 * Places an area map texture on the world map, giving the texture name plus a top-left corner and
 * a size as Vector2 values, all parsed from a JSON object.
 */
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    public class WorldMapAreaMapSize : GameDataStructure
    {
        public string AreaMapTexture { get; private set; }

        public Vector2 TopLeft { get; private set; }

        public Vector2 Size { get; private set; }

        /// <summary>
        /// Missing keys leave AreaMapTexture null and leave TopLeft and Size at Vector2.zero;
        /// parsing stops at the first EndObject.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    var propertyName = jsonReader.Value as string;

                    if (propertyName.Equals("AreaMapTexture"))
                    {
                        AreaMapTexture = jsonReader.ReadAsString();
                    }
                    else if(propertyName.Equals("TopLeft"))
                    {
                        // ParseVector2 consumes the value from the shared reader, so the loop
                        // resumes at the next token after it; Size below is read the same way.
                        TopLeft = GameDataObject.ParseVector2(jsonReader);
                    }
                    else if (propertyName.Equals("Size"))
                    {
                        Size = GameDataObject.ParseVector2(jsonReader);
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
