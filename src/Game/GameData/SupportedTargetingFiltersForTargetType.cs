/*
 * Pairs one ability TargetType with the custom AI targeting filters allowed for it. Parse fills
 * the TargetType and a list of filter GUIDs from JSON. UpdateReferences, which must come after all
 * filter objects are loaded, resolves each GUID into a CustomAITargetingFilterGameData. An empty
 * instance gets an empty filter list instead of null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Structure that holds an AbilityTargetType value and a list of supported AI Targeting Filters
    /// </summary>
    public class SupportedTargetingFiltersForTargetType : GameDataStructure
    {
        /// <summary>Data value of the ability targeting type</summary>
        public TargetType TargetTypeValue { get; private set; }
        /// <summary>List of custom AI targeting filter for the AbilityTargetType</summary>
        public List<CustomAITargetingFilterGameData> SupportedTargetingFilters { get; private set; }
        /// <summary>List of filter IDs for storage in the XML</summary>
        public List<Guid> SupportedTargetingFiltersIDs { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // A new list is created each call, so repeated resolution replaces rather than
            // appends; a null ID list leaves it empty.
            SupportedTargetingFilters = new List<CustomAITargetingFilterGameData>();
            if (this.SupportedTargetingFiltersIDs != null)
            {
                for (int index = 0; index < SupportedTargetingFiltersIDs.Count; ++index)
                {
                    // Positions are preserved one-to-one with the ID list: Guid.Empty, a missing
                    // object or an object of another type each add the Empty filter. Example: IDs
                    // [X, Y], where only X is found, give [filterX, Empty].
                    if (SupportedTargetingFiltersIDs[index] != Guid.Empty)
                    {
                        CustomAITargetingFilterGameData AITargetingFilterGameData = gameDataManager.GetGameDataObject(SupportedTargetingFiltersIDs[index]) as CustomAITargetingFilterGameData;

                        if ((AITargetingFilterGameData) != null)
                        {
                            this.SupportedTargetingFilters.Add(AITargetingFilterGameData);
                        }
                        else
                        {
                            this.SupportedTargetingFilters.Add(CustomAITargetingFilterGameData.Empty);
                        }
                    }
                    else
                    {
                        this.SupportedTargetingFilters.Add(CustomAITargetingFilterGameData.Empty);
                    }
                }
            }
        }

        protected override void InitEmptyComponent()
        {
            SupportedTargetingFilters = new List<CustomAITargetingFilterGameData>();
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string property = jsonReader.Value as string;
                    if (property.Equals("TargetTypeValue"))
                    {
                        // The enum is stored by name, and Enum.Parse throws on a name that is not
                        // a TargetType member.
                        TargetTypeValue = (TargetType)Enum.Parse(typeof(TargetType), jsonReader.ReadAsString());
                    }
                    else if (property.Equals("SupportedTargetingFiltersIDs"))
                    {
                        this.SupportedTargetingFiltersIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else
                    {
                        // Any other property has its value skipped so parsing can continue with
                        // the next property.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Reading ends at the closing brace of this object so the caller can continue
                    // from there.
                    break;
                }
            }
        }
    }
}
