/*
 * Extends the base decision tree data with a GameDataComponent and a debug name. Empty hands out
 * one shared instance and puts a single AIConditionalNode into it whenever it is read with no
 * nodes. OverrideContents copies the extra fields only when the source is this subclass, and
 * ToString prefers DebugName when one is set.
 */
using System;
using OEIFormats.FlowCharts.AI;
using UnityEngine;

namespace Onyx
{
    public class AIDecisionTreeData : OEIFormats.FlowCharts.AI.AIDecisionTreeData
    {
        public static AIDecisionTreeData s_CurrentDecisionTreeProcessing = null;

        private static AIDecisionTreeData s_empty = new AIDecisionTreeData();

        public GameDataComponent Component;

        public static AIDecisionTreeData Empty
        {
            get
            {
                // Empty is shared, so changes made by one caller are seen by all. This check adds
                // a node back only when the list has been emptied.
                if (s_empty.Nodes.Count <= 0)
                {
                    s_empty.Nodes.Add(new AIConditionalNode());
                }
                return s_empty;
            }
        }

        public string DebugName { get; set; }

        public override void OverrideContents(OEIFormats.FlowCharts.AI.AIDecisionTreeData aiDecisionTreeData)
        {
            base.OverrideContents(aiDecisionTreeData);
            // A source of the base type passes this cast as null, which leaves Component and
            // DebugName unchanged.
            var item = aiDecisionTreeData as AIDecisionTreeData;

            if (item != null)
            {
                Component = item.Component;
                DebugName = item.DebugName;
            }
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(DebugName))
            {
                return DebugName;
            }
            return base.ToString();
        }
    }
}
