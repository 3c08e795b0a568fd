/*
 * Describes one conditional rule of a custom AI: a cooldown, a movement setting, an array of
 * condition entries and an array of action entries. Parse fills the rule and hands the array
 * elements to the nested structures through ParseArray. UpdateReferences then walks both arrays so
 * each entry swaps its ids for game data objects. In the nested types, InitEmptyComponent and
 * failed lookups both leave each reference at its type's Empty object. Parse has to run before
 * UpdateReferences, because the arrays are null on a new instance.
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
    /// A rule of a preset custom AI: the conditions that must hold and the actions it then takes, with its cooldown and how it may move to a target.
    /// </summary>
    public class CustomAIConditionalActionSet : GameDataStructure
    {
        public CustomAIConditionalActionSet()
        {
        }

        public float Cooldown { get; private set; }
        public AllowedMovementToTargetType AllowedMovementToTarget { get; private set; }
        public ConditionalSetStructure[] ConditionalSets { get; private set; }
        public ActionSetStructure[] ActionSets { get; private set; }

        /// <summary>
        /// One condition of the rule, optionally negated.
        /// </summary>
        public class ConditionalSetStructure : GameDataStructure
        {
            public ConditionalSetStructure()
            {
            }

            /// <summary>
            /// Resolved from ConditionalSetID by UpdateReferences; it holds
            /// CustomAIConditionalScriptSetGameData.Empty until then, or when the id does not
            /// resolve.
            /// </summary>
            public CustomAIConditionalScriptSetGameData ConditionalSet { get; private set; }
            public Guid ConditionalSetID { get; private set; }
            public bool ShouldNotConditional { get; private set; }

            public override void UpdateReferences(IGameDataProvider gameDataManager)
            {
                // A missing id and an object of another type both give the Empty set, so consumers
                // need no null check.
                ConditionalSet = gameDataManager.GetGameDataObject(ConditionalSetID) as CustomAIConditionalScriptSetGameData;
                if (ConditionalSet == null)
                {
                    ConditionalSet = Game.GameData.CustomAIConditionalScriptSetGameData.Empty;
                }
            }

            protected override void InitEmptyComponent()
            {
                // Only the object reference is reset; the id and the flag keep the values a new
                // instance has.
                ConditionalSet = Game.GameData.CustomAIConditionalScriptSetGameData.Empty;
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
                        if (propertyName.Equals("ConditionalSetID"))
                        {
                            ConditionalSetID = new Guid(jsonReader.ReadAsString());
                        }
                        else if (propertyName.Equals("ShouldNotConditional"))
                        {
                            // The value is read as a string and passed to bool.Parse, which
                            // accepts "true" or "false" in any case and throws FormatException for
                            // anything else.
                            ShouldNotConditional = bool.Parse(jsonReader.ReadAsString());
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

        /// <summary>
        /// One action of the rule: the ability (or ability package) it uses and how it picks its target.
        /// </summary>
        public class ActionSetStructure : GameDataStructure
        {
            public ActionSetStructure()
            {
            }

            /// <summary>
            /// Each action carries four references, each resolved separately by UpdateReferences
            /// and each defaulting to its type's Empty. An action that names only an ability
            /// therefore still has non-null package, filter and preference objects.
            /// </summary>
            public GenericAbilityGameData AbilityReference { get; private set; }
            public Guid AbilityReferenceID { get; private set; }
            public CustomAIAbilityPackageGameData AbilityPackageReference { get; private set; }
            public Guid AbilityPackageReferenceID { get; private set; }
            public CustomAITargetingFilterGameData TargetingFilter { get; private set; }
            public Guid TargetingFilterID { get; private set; }
            public AITargetingPreferenceGameData TargetingPreference { get; private set; }
            public Guid TargetingPreferenceID { get; private set; }

            public override void UpdateReferences(IGameDataProvider gameDataManager)
            {
                // The four lookups do not depend on each other, so one unresolved id leaves only
                // that reference at Empty.
                AbilityReference = gameDataManager.GetGameDataObject(AbilityReferenceID) as GenericAbilityGameData;
                if (AbilityReference == null)
                {
                    AbilityReference = Game.GameData.GenericAbilityGameData.Empty;
                }
                // Both the package and the single ability are resolved, and nothing here chooses
                // between them. An action can hold a real object in one and Empty in the other.
                AbilityPackageReference = gameDataManager.GetGameDataObject(AbilityPackageReferenceID) as CustomAIAbilityPackageGameData;
                if (AbilityPackageReference == null)
                {
                    AbilityPackageReference = Game.GameData.CustomAIAbilityPackageGameData.Empty;
                }
                TargetingFilter = gameDataManager.GetGameDataObject(TargetingFilterID) as CustomAITargetingFilterGameData;
                if (TargetingFilter == null)
                {
                    TargetingFilter = Game.GameData.CustomAITargetingFilterGameData.Empty;
                }
                TargetingPreference = gameDataManager.GetGameDataObject(TargetingPreferenceID) as AITargetingPreferenceGameData;
                if (TargetingPreference == null)
                {
                    TargetingPreference = Game.GameData.AITargetingPreferenceGameData.Empty;
                }
            }

            /// <summary>
            /// All four references start at their Empty objects, so an action parsed without some
            /// ids still has usable references before UpdateReferences runs.
            /// </summary>
            protected override void InitEmptyComponent()
            {
                AbilityReference = Game.GameData.GenericAbilityGameData.Empty;
                AbilityPackageReference = Game.GameData.CustomAIAbilityPackageGameData.Empty;
                TargetingFilter = Game.GameData.CustomAITargetingFilterGameData.Empty;
                TargetingPreference = Game.GameData.AITargetingPreferenceGameData.Empty;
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
                        if (propertyName.Equals("AbilityReferenceID"))
                        {
                            // Each id property goes through new Guid(string), which throws
                            // FormatException for malformed text.
                            AbilityReferenceID = new Guid(jsonReader.ReadAsString());
                        }
                        else if (propertyName.Equals("AbilityPackageReferenceID"))
                        {
                            AbilityPackageReferenceID = new Guid(jsonReader.ReadAsString());
                        }
                        else if (propertyName.Equals("TargetingFilterID"))
                        {
                            TargetingFilterID = new Guid(jsonReader.ReadAsString());
                        }
                        else if (propertyName.Equals("TargetingPreferenceID"))
                        {
                            TargetingPreferenceID = new Guid(jsonReader.ReadAsString());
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

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Delegates to each entry so that entry's own fallback to Empty applies. Both arrays
            // must be non-null, which Parse ensures by calling InitEmptyComponent first.
            for (int i = 0; i < ConditionalSets.Length; ++i)
            {
                ConditionalSets[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < ActionSets.Length; ++i)
            {
                ActionSets[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // These are zero-length arrays, not null, so UpdateReferences loops zero times when
            // the JSON has no ConditionalSets or ActionSets.
            ConditionalSets = new ConditionalSetStructure[0];
            ActionSets = new ActionSetStructure[0];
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
                    if (propertyName.Equals("Cooldown"))
                    {
                        // ReadAsDecimal gives a decimal that is cast to float, so 0.25 becomes
                        // 0.25f; a JSON null throws on .Value.
                        Cooldown = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("AllowedMovementToTarget"))
                    {
                        // Enum.Parse matches the member name case-sensitively and throws
                        // ArgumentException for an unknown name; a numeric string also parses.
                        AllowedMovementToTarget = (AllowedMovementToTargetType)Enum.Parse(typeof(AllowedMovementToTargetType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ConditionalSets"))
                    {
                        // Here the array is only read; the references inside its entries are
                        // resolved later, in UpdateReferences.
                        ConditionalSets = GameDataObject.ParseArray<ConditionalSetStructure>(jsonReader);
                    }
                    else if (propertyName.Equals("ActionSets"))
                    {
                        ActionSets = GameDataObject.ParseArray<ActionSetStructure>(jsonReader);
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // The first EndObject reached at this level ends the rule.
                    return;
                }
            }
        }
    }
}
