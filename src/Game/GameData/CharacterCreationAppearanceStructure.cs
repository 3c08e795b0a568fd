/*
 * Reads one preset look from a JSON object: subrace, gender, three model paths and six colours,
 * each filled as its property name comes up. Parse walks the tokens until this object's closing
 * brace. It skips the whole value of any name it does not know, so extra data cannot shift the
 * reader out of step. A property that never appears keeps the value it had before Parse, which is
 * null for the paths. Only Parse sets these values, since every setter is private.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// A default look for a subrace and gender in character creation: model paths and colours.
    /// </summary>
    public class CharacterCreationAppearanceStructure : GameDataStructure
    {
        public CharacterCreationAppearanceStructure()
        {
        }

        public Subrace Subrace { get; private set; }
        public Gender Gender { get; private set; }
        public string HeadVisualDataPath { get; private set; }
        public string HairVisualDataPath { get; private set; }
        public string FacialHairVisualDataPath { get; private set; }
        public OEIFormats.OEIColor MajorColor { get; private set; }
        public OEIFormats.OEIColor MinorColor { get; private set; }
        public OEIFormats.OEIColor HairColor { get; private set; }
        public OEIFormats.OEIColor Hair2Color { get; private set; }
        public OEIFormats.OEIColor SkinColor { get; private set; }
        public OEIFormats.OEIColor TattooColor { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Each Read moves one token forward. Only property names and the closing brace matter
            // here; other tokens, such as the opening brace, just pass through the loop.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("Subrace"))
                    {
                        // Enum.Parse with this overload is case-sensitive, so the text must match
                        // a Subrace member name exactly. It throws on unknown text, and on null
                        // when the value is JSON null.
                        Subrace = (Subrace)Enum.Parse(typeof(Subrace), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Gender"))
                    {
                        // Same rule as Subrace: the text must be an exact Gender member name.
                        Gender = (Gender)Enum.Parse(typeof(Gender), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("HeadVisualDataPath"))
                    {
                        HeadVisualDataPath = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("HairVisualDataPath"))
                    {
                        HairVisualDataPath = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("FacialHairVisualDataPath"))
                    {
                        FacialHairVisualDataPath = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("MajorColor"))
                    {
                        // ParseColor receives the reader while it still sits on the property name,
                        // so reading the colour value that follows is left to it.
                        MajorColor = GameDataObject.ParseColor(jsonReader);
                    }
                    else if (propertyName.Equals("MinorColor"))
                    {
                        MinorColor = GameDataObject.ParseColor(jsonReader);
                    }
                    else if (propertyName.Equals("HairColor"))
                    {
                        HairColor = GameDataObject.ParseColor(jsonReader);
                    }
                    else if (propertyName.Equals("Hair2Color"))
                    {
                        Hair2Color = GameDataObject.ParseColor(jsonReader);
                    }
                    else if (propertyName.Equals("SkinColor"))
                    {
                        SkinColor = GameDataObject.ParseColor(jsonReader);
                    }
                    else if (propertyName.Equals("TattooColor"))
                    {
                        TattooColor = GameDataObject.ParseColor(jsonReader);
                    }
                    else
                    {
                        // The unknown property's whole value is skipped, so that property names
                        // nested inside it are not taken for this object's own.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // The reads above consume nested values, so the first EndObject reached here
                    // closes this structure, and the reader is left on that brace for the caller.
                    return;
                }
            }
        }
    }
}
