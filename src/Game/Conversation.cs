using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using OEIFormats.FlowCharts;
using OEIFormats.FlowCharts.Conversations;

namespace Game
{
    /// <summary>
    /// A conversation flowchart: its data from the conversation data manager, its condition checks
    /// and the display tags that qualify player responses (from the ConditionalDisplayAttributes
    /// on the conditionals a response calls).
    /// </summary>
    public class Conversation : FlowChart
    {
        public enum PlayerResponseDisplayStyle
        {
            Standard,
            WithQualifiersShowText,
            WithQualifiersHideText,
        }

        public enum TextTagStyle
        {
            None,
            Beginning,
            End,
        }

        /// <summary>
        /// When set, every response counts as passing so that all text can be checked.
        /// </summary>
        public static bool LocalizationDebuggingEnabled = false;

        public ConversationData ConversationData
        {
            get { return Data as ConversationData; }
        }

        /// <summary>
        /// Loads by file name (with or without folder and extension).
        /// </summary>
        public override void Load(string filename)
        {
            Load(ResourceManager.ConversationDataManager.FindConversationIDByName(Path.GetFileNameWithoutExtension(filename)));
        }

        /// <summary>
        /// Takes a reference on the data; Unload gives it back.
        /// </summary>
        public void Load(Guid conversationID)
        {
            Unload();
            ID = conversationID;
            Filename = ResourceManager.ConversationDataManager.FindConversationNameByID(conversationID);
            Data = ResourceManager.ConversationDataManager.LoadConversationData(conversationID);
        }

        public void Unload()
        {
            if (Data != null)
            {
                ResourceManager.ConversationDataManager.FreeConversationData(ID);
                Data = null;
            }
        }

        public bool PassesConditionalsEx(FlowChartNode node, FlowChartPlayer player)
        {
            return ScriptManager.EvaluateExpression(node.Conditionals, player != null ? player.OwnerObject : null);
        }

        /// <summary>
        /// The first style other than Standard that an attribute of the node's conditionals asks
        /// for.
        /// </summary>
        public PlayerResponseDisplayStyle GetReponseNodeDisplayStyle(FlowChartPlayer player, FlowChartNode node)
        {
            PlayerResponseDisplayStyle style = PlayerResponseDisplayStyle.Standard;
            ForEachDisplayAttribute(node.Conditionals, delegate (ConditionalCall call, ConditionalDisplayAttribute attribute)
            {
                if (style == PlayerResponseDisplayStyle.Standard && attribute.GetShouldDisplay(call))
                {
                    style = attribute.GetResponseTextDisplayStyle();
                }
            });
            return style;
        }

        /// <summary>
        /// The node's qualifier tags in brackets, or an empty string when it has none.
        /// </summary>
        public string GetNodeQualifiers(FlowChartNode node, FlowChartPlayer player)
        {
            ConditionalExpressionTagFormat format = new ConditionalExpressionTagFormat(false, PassesConditionalsEx(node, player));
            format.OwnerFlowChart = this;
            format.OwnerFlowChartPlayer = player;
            string tag = GetConditionalExpressionTag(node.Conditionals, format);
            return string.IsNullOrEmpty(tag) ? string.Empty : "[" + tag + "]";
        }

        /// <summary>
        /// Joins the tags of every call in the expression that has a display attribute: ", " where
        /// calls are joined by And, " / " where by Or. Unless ShowAll is set, a failing expression
        /// leaves out the tags that should not show when unqualified.
        /// </summary>
        public static string GetConditionalExpressionTag(ConditionalExpression expression, ConditionalExpressionTagFormat tagFormat)
        {
            if (expression == null)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < expression.Components.Count; ++i)
            {
                ExpressionComponent component = expression.Components[i];
                string tag = string.Empty;
                if (component is ConditionalExpression)
                {
                    tag = GetConditionalExpressionTag((ConditionalExpression)component, tagFormat);
                }
                else if (component is ConditionalCall)
                {
                    tag = GetCallTag((ConditionalCall)component, tagFormat);
                }
                if (string.IsNullOrEmpty(tag))
                {
                    continue;
                }
                if (builder.Length > 0)
                {
                    builder.Append(component.Operator == LogicalOperator.Or ? " / " : ", ");
                }
                builder.Append(tag);
            }
            return builder.ToString();
        }

        private static string GetCallTag(ConditionalCall call, ConditionalExpressionTagFormat tagFormat)
        {
            StringBuilder builder = new StringBuilder();
            ForEachDisplayAttribute(call, delegate (ConditionalCall c, ConditionalDisplayAttribute attribute)
            {
                if (!attribute.GetShouldDisplay(c))
                {
                    return;
                }
                if (!tagFormat.ShowAll && tagFormat.Passing == false && !attribute.GetShowIfUnqualified(c))
                {
                    return;
                }
                string tag = attribute.GetTag(c, tagFormat);
                if (!string.IsNullOrEmpty(tag))
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(", ");
                    }
                    builder.Append(tag);
                }
            });
            return builder.ToString();
        }

        private static void ForEachDisplayAttribute(ExpressionComponent component, Action<ConditionalCall, ConditionalDisplayAttribute> action)
        {
            ConditionalExpression expression = component as ConditionalExpression;
            if (expression != null)
            {
                for (int i = 0; i < expression.Components.Count; ++i)
                {
                    ForEachDisplayAttribute(expression.Components[i], action);
                }
                return;
            }
            ConditionalCall call = component as ConditionalCall;
            if (call == null)
            {
                return;
            }
            MethodInfo method = ScriptManager.GetMethod(call.Data.FullName);
            if (method == null)
            {
                return;
            }
            foreach (ConditionalDisplayAttribute attribute in method.GetCustomAttributes(typeof(ConditionalDisplayAttribute), false))
            {
                action(call, attribute);
            }
        }
    }
}
