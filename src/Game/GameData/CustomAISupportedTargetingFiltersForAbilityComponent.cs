/*
 * Holds two arrays of targeting-filter mappings for an ability's custom AI: one for attacked or
 * forced targets and one for target types. Parse fills an array through GameDataObject.ParseArray
 * when its property appears and skips all other properties. UpdateReferences then asks each
 * element to resolve its own references. Both arrays start empty in InitEmptyComponent, so a
 * record that omits either one still yields a zero-length array and the matching loop in
 * UpdateReferences does nothing.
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
    /// Parsed part of a CustomAISupportedTargetingFiltersForAbility record: the values its record and references read.
    /// </summary>
    public class CustomAISupportedTargetingFiltersForAbilityComponent : GameDataComponent
    {
        /// <summary>
        /// Shared instance behind Empty; it is created on the first read of Empty and reused after
        /// that.
        /// </summary>
        private static CustomAISupportedTargetingFiltersForAbilityComponent s_empty;
        public static CustomAISupportedTargetingFiltersForAbilityComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CustomAISupportedTargetingFiltersForAbilityComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CustomAISupportedTargetingFiltersForAbilityComponent()
        {
        }

        public SupportedTargetingFiltersForAttackedForcedTarget[] AttackForcedTargetMappings { get; private set; }
        public SupportedTargetingFiltersForTargetType[] TargetTypeMappings { get; private set; }

        /// <summary>
        /// Elements resolve in array order, all AttackForcedTargetMappings first and then all
        /// TargetTypeMappings; the arrays themselves are kept, and only their elements update.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            for (int i = 0; i < AttackForcedTargetMappings.Length; ++i)
            {
                AttackForcedTargetMappings[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < TargetTypeMappings.Length; ++i)
            {
                TargetTypeMappings[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // Zero-length arrays rather than null, so the Length reads in UpdateReferences work
            // for records that omit either property.
            AttackForcedTargetMappings = new SupportedTargetingFiltersForAttackedForcedTarget[0];
            TargetTypeMappings = new SupportedTargetingFiltersForTargetType[0];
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
                    if (propertyName.Equals("AttackForcedTargetMappings"))
                    {
                        // ParseArray consumes the whole JSON array value; if the property appears
                        // twice, the later array replaces the earlier one.
                        AttackForcedTargetMappings = GameDataObject.ParseArray<SupportedTargetingFiltersForAttackedForcedTarget>(jsonReader);
                    }
                    else if (propertyName.Equals("TargetTypeMappings"))
                    {
                        TargetTypeMappings = GameDataObject.ParseArray<SupportedTargetingFiltersForTargetType>(jsonReader);
                    }
                    else
                    {
                        // Skipping the whole value keeps nested objects from ending the loop
                        // early.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returns at the component's own closing brace.
                    return;
                }
            }
        }
    }
}
