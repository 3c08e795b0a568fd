/*
 * Holds the list of player speaker entries, each linking a tag and a GUI display-name id to a
 * speaker record found by Guid and to a parsed condition. Loading runs in two steps: Parse fills
 * raw values from JSON, including each entry's speaker Guid. UpdateReferences later turns those
 * Guids into SpeakerGameData objects, falling back to SpeakerGameData.Empty when a lookup fails.
 * The component passes its provider down to every entry, so entries are resolved only through it.
 */
#region

using Newtonsoft.Json;
using OEIFormats.FlowCharts;

#endregion

namespace Game.GameData
{
    public class PlayerVoiceSetComponent : Onyx.GameDataComponent
    {
        private static PlayerVoiceSetComponent s_empty;

        public static PlayerVoiceSetComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new PlayerVoiceSetComponent();
                    s_empty.InitEmptyComponent();
                }

                return s_empty;
            }
        }

        public PlayerVoiceSetStructure[] PlayerSpeakers { get; set; }

        /// <summary>
        /// A missing array is replaced with an empty one so the loop below and later readers can
        /// iterate without a null check; with zero entries nothing is resolved.
        /// </summary>
        public override void UpdateReferences(Onyx.IGameDataProvider gameDataManager)
        {
            if(PlayerSpeakers == null)
            {
                PlayerSpeakers = new PlayerVoiceSetStructure[0];
            }
            for(int i = 0; i < PlayerSpeakers.Length; i++)
            {
                PlayerSpeakers[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            PlayerSpeakers = new PlayerVoiceSetStructure[0];
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Reads tokens until the EndObject of this component; property names other than
            // "PlayerSpeakers" are skipped together with their values.
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if(propertyName.Equals("PlayerSpeakers"))
                    {
                        PlayerSpeakers = Onyx.GameDataObject.ParseArray<
                            PlayerVoiceSetStructure>(jsonReader);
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

    /// <summary>
    /// One speaker entry. Parse only stores the speaker's Guid, so SpeakerReference holds whatever
    /// InitEmptyComponent or the last UpdateReferences set.
    /// </summary>
    public class PlayerVoiceSetStructure : Onyx.GameDataStructure
    {
        public string Tag { get; private set; }

        public int SpeakerDisplayName { get; private set; }

        public StringTableType SpeakerDisplayNameStringTable
        {
            get { return StringTableType.Gui; }
        }

        /// <summary>
        /// Both overloads read the id from the GUI table, matching SpeakerDisplayNameStringTable;
        /// the second asks for the form that matches the given gender.
        /// </summary>
        public string GetSpeakerDisplayName()
        {
            return StringTableManager.GetText(
                StringTableType.Gui,
                                              SpeakerDisplayName);
        }

        public string GetSpeakerDisplayName(Gender gender)
        {
            return StringTableManager.GetText(
                StringTableType.Gui,
                                              SpeakerDisplayName, gender);
        }

        public SpeakerGameData SpeakerReference { get; private set; }

        public System.Guid SpeakerReferenceID { get; private set; }

        public ConditionalExpression Conditionals
        {
            get;
            private set;
        }

        public override void UpdateReferences(Onyx.IGameDataProvider gameDataManager)
        {
            // The 'as' cast turns a found object of another type into null, which then falls
            // through to the shared empty speaker, just as an unknown Guid does.
            SpeakerReference = gameDataManager.GetGameDataObject(SpeakerReferenceID) as
                                   SpeakerGameData;
            if(SpeakerReference == null)
            {
                SpeakerReference = SpeakerGameData.Empty;
            }
        }

        protected override void InitEmptyComponent()
        {
            SpeakerReference = SpeakerGameData.Empty;
            // An empty entry points at the shared empty speaker and uses -1 rather than 0 as its
            // display name id.
            SpeakerDisplayName = -1;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Each recognised property reads its value at once and unknown ones are skipped whole,
            // so the first EndObject met is this entry's own.
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if(propertyName.Equals("Tag"))
                    {
                        Tag = jsonReader.ReadAsString();
                    }
                    else if(propertyName.Equals("SpeakerDisplayName"))
                    {
                        // ReadAsInt32 yields null for a JSON null, and Value then throws
                        // InvalidOperationException, stopping the parse.
                        SpeakerDisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if(propertyName.Equals("SpeakerReferenceID"))
                    {
                        // new Guid throws on a null or malformed string, so SpeakerReferenceID
                        // must be valid Guid text.
                        SpeakerReferenceID = new System.Guid(jsonReader.ReadAsString());
                    }
                    else if(propertyName.Equals("Conditionals"))
                    {
                        Conditionals = Onyx.GameDataObject.ParseConditional(jsonReader);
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
