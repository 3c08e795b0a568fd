/*
 * Holds one entry of a quest experience table: a tag string, a reference to a quest, an experience
 * amount and the region the quest originates from. Parse reads the quest only as an ID into a new
 * QuestReference. The QuestData itself is looked up later, when QuestReference.Data is first read.
 * Parsing ends at the object's EndObject, and absent keys leave Tag and QuestReference null.
 */
using System;

namespace Game.GameData
{
    public class QuestExperienceTableStructure : Onyx.GameDataStructure
    {
        public QuestExperienceTableStructure()
        {
        }

        public string Tag { get; private set; }

        public QuestReference QuestReference { get; private set; }

        public int ExperienceAmount { get; private set; }

        public RegionEnum OriginRegion { get; private set; }

        public override void Parse( Newtonsoft.Json.JsonTextReader jsonReader )
        {
            // Cheat-Sheet for how this data looks in the Json File:
            //"Tag": "",
            //"QuestReference": {
            //              "ID": "74d28df7-71a6-42cb-8544-6ff7cec38491"
            //            },
            //"ExperienceAmount": 40,
            //"OriginRegion": "The1500SloopForest"
            while( jsonReader.Read() )
            {
                if( jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName )
                {
                    string value = jsonReader.Value as string;
                    if( value.Equals( "Tag" ) )
                    {
                        // ReadAsString returns the empty string for "" and null for a JSON null,
                        // so Tag may be either.
                        Tag = jsonReader.ReadAsString();
                    }
                    else if( value.Equals( "QuestReference" ) )
                    {
                        // A fresh QuestReference is made for each key, so a repeated
                        // "QuestReference" key replaces the earlier one.
                        QuestReference = new QuestReference();
                        QuestReference.Assign( Onyx.GameDataObject.ParseReference( jsonReader ) );
                    }
                    else if( value.Equals( "ExperienceAmount" ) )
                    {
                        ExperienceAmount = (int)jsonReader.ReadAsInt32();
                    }
                    else if( value.Equals( "OriginRegion" ) )
                    {
                        // Needs the exact enum member name, as in "The1500SloopForest"; any other
                        // text throws ArgumentException.
                        OriginRegion = (RegionEnum)Enum.Parse( typeof( RegionEnum ), jsonReader.ReadAsString() );
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock( jsonReader );
                    }
                }
                else if( jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject )
                {
                    return;
                }
            }
        }
    }
}
