/*
 * Extension lookups that return the first conditional or script on a flow-chart node whose
 * Data.FullName equals a signature exactly, or null when none matches. The three script helpers
 * share one loop over the on-enter, on-update or on-exit list.
 */
using System.Collections.Generic;
using OEIFormats.FlowCharts;

namespace Onyx
{
    public static class FlowChartNodeExtender
    {
        /// <summary>
        /// Only ConditionalCall components are compared; components of any other type in the list
        /// are passed over.
        /// </summary>
        public static ConditionalCall GetFirstConditionalOfType(this FlowChartNode node, string signature)
        {
            foreach (var conditional in node.Conditionals.Components)
            {
                var conditionalCall = conditional as ConditionalCall;
                if (conditionalCall != null && conditionalCall.Data.FullName == signature)
                {
                    return conditionalCall;
                }
            }
            return null;
        }

        public static ScriptCall GetFirstOnEnterScriptOfType(this FlowChartNode node, string signature)
        {
            return GetFirstScriptOfType(node, node.OnEnterScripts, signature);
        }

        public static ScriptCall GetFirstOnUpdateScriptOfType(this FlowChartNode node, string signature)
        {
            return GetFirstScriptOfType(node, node.OnUpdateScripts, signature);
        }

        public static ScriptCall GetFirstOnExitScriptOfType(this FlowChartNode node, string signature)
        {
            return GetFirstScriptOfType(node, node.OnExitScripts, signature);
        }

        /// <summary>
        /// When several calls match, list order decides which one is returned.
        /// </summary>
        private static ScriptCall GetFirstScriptOfType(
            this FlowChartNode node,
            List<ScriptCall> scriptCalls,
            string signature)
        {
            foreach (var script in scriptCalls)
            {
                if (script.Data.FullName == signature)
                {
                    return script;
                }
            }
            return null;
        }
    }
}
