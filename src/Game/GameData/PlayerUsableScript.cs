using Onyx;
using OEIFormats.FlowCharts;
using Newtonsoft.Json;

namespace Game.GameData
{

    /// <summary>
    /// Localized display text for a player-usable script, plus its condition; Parse fills it from
    /// one JSON object.
    /// </summary>
    public class PlayerUsableScript : GameDataStructure
    {
        #region getters and setters
        public int DisplayString {
            get;
            private set;
        }
        
        /// <summary>
        /// Names the table that the DisplayString getters below read from, so the two must stay in
        /// step.
        /// </summary>
        public StringTableType DisplayStringStringTable {
            get { return StringTableType.CustomAI; }
        }

        public string GetDisplayString()
        {
            return StringTableManager.GetText(StringTableType.CustomAI, DisplayString);
        }
        
        /// <summary>
        /// Reads the same id from the same table and picks the variant for the given gender.
        /// </summary>
        public string GetDisplayString(Gender gender)
        {
            return StringTableManager.GetText(StringTableType.CustomAI, DisplayString, gender);
        }
        
        public int DisplayStringOld {
            get;
            private set;
        }
        
        /// <summary>
        /// The old id is looked up in the Gui table, not CustomAI.
        /// </summary>
        public StringTableType DisplayStringOldStringTable {
            get { return StringTableType.Gui; }
        }

        public string GetDisplayStringOld()
        {
            return StringTableManager.GetText(StringTableType.Gui, DisplayStringOld);
        }
        
        public string GetDisplayStringOld(Gender gender)
        {
            return StringTableManager.GetText(StringTableType.Gui, DisplayStringOld, gender);
        }
        
        public ConditionalExpression ConditionalScript {
            get;
            private set;
        }
        
        #endregion
        
        #region constructor

        public PlayerUsableScript()
        {
        }
        #endregion
        /// <summary>
        /// The empty instance holds -1 for both ids rather than 0.
        /// </summary>
        protected override void InitEmptyComponent()  {
            DisplayString = -1;
            DisplayStringOld = -1;
        }
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = (jsonReader.Value as string);
        
                    if (propertyName.Equals("DisplayString"))
                    {
                        // ReadAsInt32 returns int?, so a JSON null here makes the cast throw.
                        DisplayString = (int)(jsonReader.ReadAsInt32());
                    }
                    else if (propertyName.Equals("DisplayStringOld"))
                    {
                        DisplayStringOld = (int)(jsonReader.ReadAsInt32());
                    }
                    else if (propertyName.Equals("ConditionalScript"))
                    {
                        // Stays null when the object has no ConditionalScript property.
                        ConditionalScript = Onyx.GameDataObject.ParseConditional(jsonReader);
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                    
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Parsing stops at the first EndObject token. Unknown properties are
                    // skipped together with their values.
                    break;
                }
            }
        }
    }
}
