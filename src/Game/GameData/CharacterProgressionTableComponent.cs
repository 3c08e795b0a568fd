/*
 * Holds a class progression table read from JSON: a default class and a multiclass given by ID,
 * skill choices, subclasses given by ID, and a resources flag. Parse stores the IDs.
 * UpdateReferences then resolves them through the provider. A class ID that finds nothing gets the
 * shared empty class record, while a subclass ID that finds nothing is dropped. InitEmptyComponent
 * gives every reference a non-null starting value, so the record can be read before linking.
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
    /// Parsed part of a CharacterProgressionTable record: the values its record and references read.
    /// </summary>
    public class CharacterProgressionTableComponent : GameDataComponent
    {
        private static CharacterProgressionTableComponent s_empty;
        public static CharacterProgressionTableComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CharacterProgressionTableComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CharacterProgressionTableComponent()
        {
        }

        public CharacterClassGameData DefaultClass { get; private set; }
        /// <summary>
        /// InitEmptyComponent does not reset DefaultClassID, MultiClassID or IgnoreResources. A
        /// Parse without them keeps their current values, which are Guid.Empty and false on a new
        /// instance.
        /// </summary>
        public Guid DefaultClassID { get; private set; }
        public CharacterClassGameData MultiClass { get; private set; }
        public Guid MultiClassID { get; private set; }
        public ProgressionSkillChoice[] Skills { get; private set; }
        public List<CharacterSubClassGameData> Subclasses { get; private set; }
        public List<Guid> SubclassesIDs { get; private set; }
        public bool IgnoreResources { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // An ID that matches nothing, or matches a record of another type, falls back to
            // CharacterClassGameData.Empty instead of staying null.
            DefaultClass = gameDataManager.GetGameDataObject(DefaultClassID) as CharacterClassGameData;
            if (DefaultClass == null)
            {
                DefaultClass = Game.GameData.CharacterClassGameData.Empty;
            }
            // MultiClass follows the same fallback as DefaultClass.
            MultiClass = gameDataManager.GetGameDataObject(MultiClassID) as CharacterClassGameData;
            if (MultiClass == null)
            {
                MultiClass = Game.GameData.CharacterClassGameData.Empty;
            }
            // Each skill choice links its own references with the same provider.
            for (int i = 0; i < Skills.Length; ++i)
            {
                Skills[i].UpdateReferences(gameDataManager);
            }
            // Subclasses are handled differently from the classes above. A miss is dropped rather
            // than replaced, so the list may be shorter than SubclassesIDs. Example: two IDs with
            // one unknown give one subclass.
            Subclasses = new List<CharacterSubClassGameData>(SubclassesIDs.Count);
            for (int i = 0; i < SubclassesIDs.Count; ++i)
            {
                CharacterSubClassGameData gameDataObject = gameDataManager.GetGameDataObject(SubclassesIDs[i]) as CharacterSubClassGameData;
                if (gameDataObject != null)
                {
                    Subclasses.Add(gameDataObject);
                }
            }
        }

        protected override void InitEmptyComponent()
        {
            // Class references start as the empty record, matching the fallback UpdateReferences
            // uses, so readers need no null checks.
            DefaultClass = Game.GameData.CharacterClassGameData.Empty;
            MultiClass = Game.GameData.CharacterClassGameData.Empty;
            Skills = new ProgressionSkillChoice[0];
            SubclassesIDs = new List<Guid>();
            Subclasses = new List<CharacterSubClassGameData>();
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("DefaultClassID"))
                    {
                        // new Guid(string) throws FormatException on text that is not a GUID. It
                        // throws ArgumentNullException when the value is JSON null.
                        DefaultClassID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("MultiClassID"))
                    {
                        MultiClassID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Skills"))
                    {
                        Skills = GameDataObject.ParseArray<ProgressionSkillChoice>(jsonReader);
                    }
                    else if (propertyName.Equals("SubclassesIDs"))
                    {
                        SubclassesIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("IgnoreResources"))
                    {
                        // bool.Parse accepts only "true" or "false", in any letter case and with
                        // surrounding white space. Any other text throws FormatException, and null
                        // throws ArgumentNullException.
                        IgnoreResources = bool.Parse(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // The value of any other property is skipped whole, keeping the reader on
                        // this object's property names.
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
