/*
 * Holds the parsed values of one culture record and turns its background ids into objects. Parse
 * reads a JSON object property by property into the two string ids, the icon path, six attribute
 * values and the background id list. UpdateReferences then resolves those ids through the game
 * data provider into CharacterCreationBackgrounds. Parse has to come before UpdateReferences for
 * the resolved list to reflect the data. The shared Empty instance is used for records that have
 * no culture component.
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
    /// Values of a Culture record.
    /// </summary>
    public class CultureComponent : GameDataComponent
    {
        private static CultureComponent s_empty;
        /// <summary>
        /// Created on first read and set up by InitEmptyComponent, so DisplayName and Description
        /// are -1, the attributes are 0, both lists are empty and Icon is null; every caller gets
        /// this one instance.
        /// </summary>
        public static CultureComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CultureComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// Both lists start empty, so UpdateReferences and CharacterCreationBackgrounds still work
        /// on a component that was never parsed.
        /// </summary>
        public CultureComponent()
        {
            CharacterCreationBackgrounds = new List<BackgroundGameData>();
            CharacterCreationBackgroundsIDs = new List<Guid>();
        }

        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
        /// <summary>
        /// Looks DisplayName up in the Gui string table through StringTableManager; the overload
        /// below also passes the gender for gendered text.
        /// </summary>
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public int Description { get; private set; }
        public StringTableType DescriptionStringTable { get { return StringTableType.Gui; } }
        public string GetDescription() { return StringTableManager.GetText(DescriptionStringTable, Description); }
        public string GetDescription(Gender gender) { return StringTableManager.GetText(DescriptionStringTable, Description, gender); }
        public string Icon { get; private set; }
        public int Might { get; private set; }
        public int Constitution { get; private set; }
        public int Dexterity { get; private set; }
        public int Perception { get; private set; }
        public int Intellect { get; private set; }
        public int Resolve { get; private set; }
        /// <summary>
        /// The backgrounds offered for this culture when a character is created.
        /// </summary>
        public List<BackgroundGameData> CharacterCreationBackgrounds { get; private set; }
        /// <summary>
        /// These are the raw ids as read by Parse; CharacterCreationBackgrounds is filled from them
        /// only when UpdateReferences runs.
        /// </summary>
        public List<Guid> CharacterCreationBackgroundsIDs { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The list is rebuilt on each call, so a second call replaces it rather than
            // appending. Ids that find no object, or find an object that is not a
            // BackgroundGameData, are dropped, and order is kept: ids [A, B, C] with B unknown
            // give [A, C].
            CharacterCreationBackgrounds = new List<BackgroundGameData>(CharacterCreationBackgroundsIDs.Count);
            for (int i = 0; i < CharacterCreationBackgroundsIDs.Count; ++i)
            {
                BackgroundGameData gameDataObject = gameDataManager.GetGameDataObject(CharacterCreationBackgroundsIDs[i]) as BackgroundGameData;
                if (gameDataObject != null)
                {
                    CharacterCreationBackgrounds.Add(gameDataObject);
                }
            }
        }

        protected override void InitEmptyComponent()
        {
            // Only the two string ids are set here; on a new instance the attributes stay 0 and
            // Icon stays null.
            DisplayName = -1;
            Description = -1;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            // The loop returns at the first EndObject it reads, so each branch must consume its
            // whole value. Without an EndObject the loop ends when the reader runs out of tokens.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    // Property names match case-sensitively, so "might" would not set Might and
                    // would go to DiscardNextBlock.
                    if (propertyName.Equals("DisplayName"))
                    {
                        // ReadAsInt32 yields null for a JSON null, and .Value on that throws
                        // InvalidOperationException, so each int property needs a number.
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Description"))
                    {
                        Description = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Icon"))
                    {
                        Icon = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("Might"))
                    {
                        Might = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Constitution"))
                    {
                        Constitution = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Dexterity"))
                    {
                        Dexterity = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Perception"))
                    {
                        Perception = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Intellect"))
                    {
                        Intellect = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Resolve"))
                    {
                        Resolve = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("CharacterCreationBackgroundsIDs"))
                    {
                        CharacterCreationBackgroundsIDs = GameDataObject.ParseGuidArray(jsonReader);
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
