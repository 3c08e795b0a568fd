/*
 * Pairs one AttackForcedTarget value with the custom AI targeting filters allowed for it, filled
 * in two steps. Parse reads the enum value and the raw list of filter GUIDs from JSON, and
 * UpdateReferences must run afterwards, once the filter objects are loaded, to turn those GUIDs
 * into CustomAITargetingFilterGameData references. InitEmptyComponent leaves an empty filter list
 * so an empty structure can still be iterated.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Structure that holds an AttackForcedTarget value and a list of supported AI Targeting Filters
    /// </summary>
    public class SupportedTargetingFiltersForAttackedForcedTarget : GameDataStructure
    {
        /// <summary>Data value from the AttackForcedTarget enum of an attack result</summary>
        public AttackForcedTarget AttackedForcedTargetValue { get; private set; }
        /// <summary>List of custom AI targeting filter for the AttackForcedTarget result</summary>
        public List<CustomAITargetingFilterGameData> SupportedTargetingFilters { get; private set; }

        /// <summary>List of filter IDs for storage in the XML</summary>
        public List<Guid> SupportedTargetingFiltersIDs { get; private set; }


        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The list is rebuilt on every call, so calling this again does not add duplicates; if
            // no IDs were parsed, the list stays empty.
            SupportedTargetingFilters = new List<CustomAITargetingFilterGameData>();
            if (this.SupportedTargetingFiltersIDs != null)
            {
                for (int index = 0; index < SupportedTargetingFiltersIDs.Count; ++index)
                {
                    // Each ID yields exactly one entry, so SupportedTargetingFilters[i] always
                    // matches SupportedTargetingFiltersIDs[i]. An empty GUID, or one that resolves
                    // to nothing or to another type, becomes the Empty filter instead of being
                    // dropped. Example: IDs [A, Guid.Empty, B], where B is not a filter, give
                    // [filterA, Empty, Empty].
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
                    if (property.Equals("AttackedForcedTargetValue"))
                    {
                        // Enum.Parse throws if the stored name is not an AttackForcedTarget
                        // member.
                        AttackedForcedTargetValue = (AttackForcedTarget)Enum.Parse(typeof(AttackForcedTarget), jsonReader.ReadAsString());
                    }
                    else if (property.Equals("SupportedTargetingFiltersIDs"))
                    {
                        this.SupportedTargetingFiltersIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else
                    {
                        // The value of an unknown property is skipped so the reader stops next on
                        // a property name.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // The loop ends at this structure's closing brace and returns control to the
                    // caller, with the reader past this object.
                    break;
                }
            }
        }
    }
}
