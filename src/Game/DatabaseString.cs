using System;
using Newtonsoft.Json;
using Onyx;

namespace Game
{
    /// <summary>
    /// A string table entry named by table and row ID. A negative ID means "no string". Typed
    /// subclasses fix the table; this base keeps the table it was given. Game data holds it as a
    /// structure: { "StringID": 12 } (and "StringTable" where the table is mutable).
    /// </summary>
    [Serializable]
    public class DatabaseString : GameDataStructure
    {
        public DatabaseString()
            : this(StringTableType.Gui, -1)
        {
        }

        public DatabaseString(StringTableType stringTable)
            : this(stringTable, -1)
        {
        }

        public DatabaseString(StringTableType stringTable, int stringId)
        {
            StringTable = stringTable;
            StringID = stringId;
        }

        public StringTableType StringTable { get; set; }

        public int StringID { get; set; }

        /// <summary>
        /// Whether the table may be changed; the typed subclasses return false.
        /// </summary>
        public virtual bool IsStringTableMutable { get { return true; } }

        public virtual StringTableType GetStringTable()
        {
            return StringTable;
        }

        public bool IsValidString
        {
            get { return StringID >= 0; }
        }

        public string GetText()
        {
            return StringTableManager.GetText(GetStringTable(), StringID);
        }

        public string GetText(Game.GameData.Gender gender)
        {
            return StringTableManager.GetText(GetStringTable(), StringID, gender);
        }

        public string GetString()
        {
            return GetText();
        }

        public override string ToString()
        {
            return GetText();
        }

        protected override void InitEmptyComponent()
        {
            StringID = -1;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("StringID"))
                    {
                        StringID = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("StringTable") && IsStringTableMutable)
                    {
                        StringTable = (StringTableType)Enum.Parse(typeof(StringTableType), jsonReader.ReadAsString());
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
