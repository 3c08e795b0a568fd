/*
 * Holds a progression table's base data: ability unlocks, default AI decision trees and how one is
 * chosen, and two default custom AI definitions. Parse resets to the empty form, then reads the
 * arrays, the enum and the two IDs from JSON. UpdateReferences afterwards turns each ID into a
 * CustomAIDefinitionGameData and lets every array element resolve its own references.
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
    /// Parsed part of a BaseProgressionTable record: the values its record and references read.
    /// </summary>
    public class BaseProgressionTableComponent : GameDataComponent
    {
        private static BaseProgressionTableComponent s_empty;
        /// <summary>
        /// A single instance, set up by InitEmptyComponent on first access and shared by every
        /// table without this component.
        /// </summary>
        public static BaseProgressionTableComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BaseProgressionTableComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public BaseProgressionTableComponent()
        {
        }

        public UnlockableAbility[] AbilityUnlocks { get; private set; }
        public AIDecisionTreeCollectionItem[] DefaultDecisionTrees { get; private set; }
        public AIDecisionTreeSelectionType DecisionTreeSelectionType { get; private set; }
        /// <summary>
        /// The JSON supplies only DefaultCustomAIID. This record is filled from it by
        /// UpdateReferences, and likewise for the second slot.
        /// </summary>
        public CustomAIDefinitionGameData DefaultCustomAI { get; private set; }
        public Guid DefaultCustomAIID { get; private set; }
        public CustomAIDefinitionGameData DefaultCustomAI2 { get; private set; }
        public Guid DefaultCustomAI2ID { get; private set; }

        /// <summary>
        /// Runs after Parse, since the loops need the arrays and the lookups need the parsed IDs.
        /// The two AI slots are resolved independently, so one can hold a real definition while the
        /// other is Empty.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            for (int i = 0; i < AbilityUnlocks.Length; ++i)
            {
                AbilityUnlocks[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < DefaultDecisionTrees.Length; ++i)
            {
                DefaultDecisionTrees[i].UpdateReferences(gameDataManager);
            }
            // The as cast counts a record of another type as a miss. For example, if
            // DefaultCustomAIID names a weather audio record, DefaultCustomAI becomes
            // CustomAIDefinitionGameData.Empty.
            DefaultCustomAI = gameDataManager.GetGameDataObject(DefaultCustomAIID) as CustomAIDefinitionGameData;
            if (DefaultCustomAI == null)
            {
                DefaultCustomAI = Game.GameData.CustomAIDefinitionGameData.Empty;
            }
            DefaultCustomAI2 = gameDataManager.GetGameDataObject(DefaultCustomAI2ID) as CustomAIDefinitionGameData;
            if (DefaultCustomAI2 == null)
            {
                DefaultCustomAI2 = Game.GameData.CustomAIDefinitionGameData.Empty;
            }
        }

        /// <summary>
        /// The two IDs and DecisionTreeSelectionType are left untouched. On a fresh instance they
        /// keep Guid.Empty and the enum's zero value, so absent data leaves both AI slots to be
        /// resolved from Guid.Empty.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            AbilityUnlocks = new UnlockableAbility[0];
            DefaultDecisionTrees = new AIDecisionTreeCollectionItem[0];
            DefaultCustomAI = Game.GameData.CustomAIDefinitionGameData.Empty;
            DefaultCustomAI2 = Game.GameData.CustomAIDefinitionGameData.Empty;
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
                    if (propertyName.Equals("AbilityUnlocks"))
                    {
                        AbilityUnlocks = GameDataObject.ParseArray<UnlockableAbility>(jsonReader);
                    }
                    else if (propertyName.Equals("DefaultDecisionTrees"))
                    {
                        DefaultDecisionTrees = GameDataObject.ParseArray<AIDecisionTreeCollectionItem>(jsonReader);
                    }
                    else if (propertyName.Equals("DecisionTreeSelectionType"))
                    {
                        // Converted from the member name. An unknown name makes Enum.Parse throw
                        // ArgumentException.
                        DecisionTreeSelectionType = (AIDecisionTreeSelectionType)Enum.Parse(typeof(AIDecisionTreeSelectionType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DefaultCustomAIID"))
                    {
                        // A JSON null or a malformed string makes the Guid constructor throw, the
                        // same as for the second ID below.
                        DefaultCustomAIID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DefaultCustomAI2ID"))
                    {
                        DefaultCustomAI2ID = new Guid(jsonReader.ReadAsString());
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // The parse ends on this object's closing brace. Elements and AI slots stay
                    // unresolved until UpdateReferences.
                    return;
                }
            }
        }
    }
}
