/*
 * Exposes a companion record by forwarding each accessor to its CompanionComponent.
 * AssignComponentLinks takes that component from the record's components, or uses the shared empty
 * component when there is none. GetDataForTopic runs a linear search over the component's Topics.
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
    /// A companion record; CompanionManager finds it by CompanionGuid.
    /// </summary>
    public class CompanionGameData : GameDataObject
    {
        /// <summary>
        /// The type ID that CompanionGameDataReference returns from GetDataTypes to say which
        /// records it may point at.
        /// </summary>
        public const string DataTypeID = "e4a20a9c-e7ad-48ea-ae50-dfbb9cbe42c2";

        public CompanionGameData()
            : base()
        {
        }

        private static CompanionGameData s_empty;
        public static CompanionGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CompanionGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public CompanionComponent CompanionComponent { get; private set; }

        /// <summary>
        /// Each accessor reads through CompanionComponent, which AssignComponentLinks never leaves
        /// null, so callers need no null check once links are assigned.
        /// </summary>
        public Guid CompanionGuid { get { return CompanionComponent.CompanionGuid; } }
        public bool IsSidekick { get { return CompanionComponent.IsSidekick; } }
        public List<CharacterProgressionTableGameData> ProgressionTables { get { return CompanionComponent.ProgressionTables; } }
        public CompanionTopic[] Topics { get { return CompanionComponent.Topics; } }
        public ThresholdInfo[] PlayerRelationship { get { return CompanionComponent.PlayerRelationship; } }
        public CompanionThresholdInfo[] CompanionRelationships { get { return CompanionComponent.CompanionRelationships; } }

        /// <summary>
        /// The companion's entry for a topic, or null when it has no opinion on it.
        /// </summary>
        public CompanionTopic GetDataForTopic(TopicGameData topic)
        {
            // Topics are compared by reference, so the argument must be the same object that the
            // entry's UpdateReferences resolved. If a topic is listed twice, the first entry wins.
            // With no topics the result is null.
            for (int i = 0; i < Topics.Length; ++i)
            {
                if (Topics[i].Topic == topic)
                {
                    return Topics[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            // The base runs first, so GetComponent below can find the record's components.
            base.AssignComponentLinks();

            CompanionComponent = GetComponent(typeof(CompanionComponent)) as CompanionComponent;
            if (CompanionComponent == null)
            {
                // Fully qualified because, inside this class, the property named
                // CompanionComponent hides the type of the same name.
                CompanionComponent = Game.GameData.CompanionComponent.Empty;
            }
        }
    }
}
