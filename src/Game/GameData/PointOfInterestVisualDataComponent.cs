/*
 * Describes how a point of interest is drawn: its type, icon names for the normal, visited and XP
 * states, an arrow name, and two display flags. Parse is its only logic; it resolves no references
 * and skips any property it does not recognise, together with its value. Fields absent from the
 * JSON keep their defaults: null strings, false flags and the enum's zero value.
 */
#region

using Newtonsoft.Json;

#endregion

namespace Game.GameData
{
    public class PointOfInterestVisualDataComponent : Onyx.GameDataComponent
    {
        private static PointOfInterestVisualDataComponent s_empty;

        public static PointOfInterestVisualDataComponent Empty
        {
            get
            {
                if(s_empty == null)
                {
                    s_empty = new PointOfInterestVisualDataComponent();
                    s_empty.InitEmptyComponent();
                }

                return s_empty;
            }
        }

        public PointOfInterestType Type { get; private set; }

        public string Icon { get; private set; }

        public string VisitedIcon { get; private set; }

        public string XPIcon { get; private set; }

        public string Arrow { get; private set; }

        public bool AlwaysShowText { get; private set; }

        public bool UseFriendlyColorForIcon { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if(propertyName.Equals("Type"))
                    {
                        // Enum.Parse matches the member name and throws ArgumentException for a
                        // name not in PointOfInterestType, so a bad Type aborts the parse.
                        Type = (PointOfInterestType)
                               System.Enum.Parse(typeof(PointOfInterestType),
                                                 jsonReader.ReadAsString());
                    }
                    else if(propertyName.Equals("Icon"))
                    {
                        // Icon names are kept as the raw strings from the JSON.
                        Icon = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("VisitedIcon"))
                    {
                        VisitedIcon = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("XPIcon"))
                    {
                        XPIcon = jsonReader.ReadAsString();
                    }
                    else if(propertyName.Equals("Arrow"))
                    {
                        Arrow = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("AlwaysShowText"))
                    {
                        // The value is read as text, so bool.Parse receives a string and accepts
                        // "true" or "false" in any letter case. Other text, such as "1", throws
                        // FormatException.
                        AlwaysShowText = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("UseFriendlyColorForIcon"))
                    {
                        // Same parsing rule as AlwaysShowText.
                        UseFriendlyColorForIcon = bool.Parse(jsonReader.ReadAsString());
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if(jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
