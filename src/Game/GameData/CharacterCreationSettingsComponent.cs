/*
 * Holds the preset looks that character creation offers for male and female characters. Parse
 * reads them from JSON, and UpdateReferences links them afterwards. Parse first resets both lists
 * to empty arrays, so a list missing from the data ends up empty rather than null.
 * UpdateReferences can then loop over both lists without checks. Empty is a shared instance, built
 * on first use, whose two lists are empty arrays.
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
    /// Character creation defaults: the preset looks offered per gender.
    /// </summary>
    public class CharacterCreationSettingsComponent : GameDataComponent
    {
        private static CharacterCreationSettingsComponent s_empty;
        /// <summary>
        /// Built on the first read and then shared, so every caller gets the same object. Anything
        /// written into its arrays would be seen by all of them.
        /// </summary>
        public static CharacterCreationSettingsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CharacterCreationSettingsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CharacterCreationSettingsComponent()
        {
        }

        public CharacterCreationAppearanceStructure[] MaleAppearances { get; private set; }
        public CharacterCreationAppearanceStructure[] FemaleAppearances { get; private set; }

        /// <summary>
        /// Passes the provider to each look in both lists. An empty list makes its loop do nothing.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            for (int i = 0; i < MaleAppearances.Length; ++i)
            {
                MaleAppearances[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < FemaleAppearances.Length; ++i)
            {
                FemaleAppearances[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            MaleAppearances = new CharacterCreationAppearanceStructure[0];
            FemaleAppearances = new CharacterCreationAppearanceStructure[0];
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
                    if (propertyName.Equals("MaleAppearances"))
                    {
                        // Replaces the empty array set at the start of Parse. If the data gives
                        // the same property twice, the later value wins.
                        MaleAppearances = GameDataObject.ParseArray<CharacterCreationAppearanceStructure>(jsonReader);
                    }
                    else if (propertyName.Equals("FemaleAppearances"))
                    {
                        FemaleAppearances = GameDataObject.ParseArray<CharacterCreationAppearanceStructure>(jsonReader);
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Ends parsing at this object's closing brace. Nested values have already been
                    // consumed by ParseArray or DiscardNextBlock.
                    return;
                }
            }
        }
    }
}
