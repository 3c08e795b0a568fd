/*
 * Reads a list of boons, each pairing a global variable name with a Tooltips string id whose text
 * it can return, either plain or by gender. The component only parses and has no reference step.
 * Boons is set only when the JSON holds a "Boons" property. Each boon's Parse reads its two
 * fields, skips any other property, and stops at the boon's closing EndObject.
 */
#region

using Newtonsoft.Json;

#endregion

namespace Game.GameData
{
    public class PoE1GodBoonsComponent : Onyx.GameDataComponent
    {
        private static PoE1GodBoonsComponent s_empty;

        /// <summary>
        /// Created on first access and then shared by every caller.
        /// </summary>
        public static PoE1GodBoonsComponent Empty
        {
            get
            {
                if(s_empty == null)
                {
                    s_empty = new PoE1GodBoonsComponent();
                    s_empty.InitEmptyComponent();
                }

                return s_empty;
            }
        }

        public PoE1GodBoonStructure[] Boons { get; set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if(propertyName.Equals("Boons"))
                    {
                        // The array parser consumes the whole JSON array, so the loop resumes
                        // after it and next meets this component's EndObject rather than an
                        // element's.
                        Boons = Onyx.GameDataObject.ParseArray<PoE1GodBoonStructure>(jsonReader);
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

    public class PoE1GodBoonStructure : Onyx.GameDataStructure
    {
        public string GlobalVariable { get; private set; }

        public int String { get; private set; }

        /// <summary>
        /// Always the Tooltips table, the same one GetString reads from.
        /// </summary>
        public StringTableType StringStringTable
        {
            get { return StringTableType.Tooltips; }
        }

        public string GetString()
        {
            return StringTableManager.GetText(
                StringTableType.Tooltips,
                                              String);
        }

        /// <summary>
        /// Same lookup as GetString, but asks the string table for the form matching the given
        /// gender.
        /// </summary>
        public string GetString(Gender gender)
        {
            return StringTableManager.GetText(
                StringTableType.Tooltips,
                                              String, gender);
        }

        protected override void InitEmptyComponent()
        {
            // An empty boon uses -1 as its string id, and GlobalVariable stays null.
            String = -1;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if(propertyName.Equals("GlobalVariable"))
                    {
                        GlobalVariable = jsonReader.ReadAsString();
                    }
                    else if(propertyName.Equals("String"))
                    {
                        // ReadAsInt32 yields null for a JSON null, and Value then throws
                        // InvalidOperationException, ending the parse.
                        String = jsonReader.ReadAsInt32().Value;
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
