using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using OEIFormats.FlowCharts;
using OEIFormats.FlowCharts.Conversations;
using UnityEngine;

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

        /// <summary>
        /// The path of the conversation's lines: StreamingAssets/text/&lt;language&gt;/conversations/
        /// &lt;conversation name&gt;.stringtable.json, in the string table format.
        /// </summary>
        public string GetTextTablePath()
        {
            string folder = Path.Combine(Path.Combine(Path.Combine(Application.streamingAssetsPath, "text"), StringTableManager.LanguageFolder), "conversations");
            return Path.Combine(folder, Path.GetFileNameWithoutExtension(Filename) + ".stringtable.json");
        }

        private Dictionary<int, StringTableManager.StringTableEntry> GetTextTable()
        {
            return StringTableManager.GetTable(GetTextTablePath());
        }

        /// <summary>
        /// The node's line, in the female form when the player's character is female and one is
        /// given, with the node's qualifier tags at the beginning or end as tagStyle asks. passing
        /// says whether the node's conditions passed: a failing node shows only the tags that show
        /// when unqualified. A line that is missing reads "*conversation node*".
        /// </summary>
        public string GetNodeText(FlowChartPlayer player, FlowChartNode node, TextTagStyle tagStyle, bool passing = false)
        {
            string text;
            StringTableManager.StringTableEntry entry;
            if (GetTextTable().TryGetValue(node.NodeID, out entry))
            {
                GameData.Gender gender = CharacterStatsUtility.GetGender(GameState.PlayerCharacter);
                text = (gender == GameData.Gender.Female && !string.IsNullOrEmpty(entry.FemaleText)) ? entry.FemaleText : (entry.DefaultText ?? string.Empty);
            }
            else
            {
                text = "*" + DebugName + " " + node.NodeID + "*";
            }

            if (tagStyle == TextTagStyle.None)
            {
                return text;
            }
            ConditionalExpressionTagFormat format = new ConditionalExpressionTagFormat(false, passing);
            format.OwnerFlowChart = this;
            format.OwnerFlowChartPlayer = player;
            string tag = GetConditionalExpressionTag(node.Conditionals, format);
            if (string.IsNullOrEmpty(tag))
            {
                return text;
            }
            return tagStyle == TextTagStyle.Beginning ? "[" + tag + "] " + text : text + " [" + tag + "]";
        }

        /// <summary>
        /// The object speaking the player's current line: the live object that stands for the
        /// line's speaker. With useOwner, the object the conversation runs for stands in when no
        /// such object is found.
        /// </summary>
        public static GameObject GetSpeaker(FlowChartPlayer player, bool useOwner)
        {
            if (player == null)
            {
                return null;
            }
            TalkNode node = player.CurrentNode as TalkNode;
            GameObject speaker = node != null ? ConversationManager.GetActiveSpeakerObject(node.SpeakerGuid) : null;
            if (speaker == null && useOwner)
            {
                speaker = player.OwnerObject;
            }
            return speaker;
        }

        public bool IsSpeakerNameOfActiveNodeHidden(FlowChartPlayer player)
        {
            TalkNode node = player != null ? player.CurrentNode as TalkNode : null;
            return node != null && node.HideSpeaker;
        }

        /// <summary>
        /// Steps back to the played node that leads to the current one; nothing happens when there
        /// is none.
        /// </summary>
        public void MoveToPreviousNode(FlowChartPlayer player)
        {
            if (Data == null)
            {
                return;
            }
            for (int i = 0; i < Data.Nodes.Count; ++i)
            {
                FlowChartNode node = Data.Nodes[i];
                if (node == null || !ConversationManager.Instance.HasConversationNodeBeenPlayed(ID, node.NodeID))
                {
                    continue;
                }
                for (int j = 0; j < node.Links.Count; ++j)
                {
                    if (node.Links[j].ToNodeID == player.CurrentNodeID)
                    {
                        ConversationManager.Instance.MoveToNode(player, node.NodeID);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The character whose stat the nodes after the response check: the object named by the
        /// first stat requirement, among the conditions of the nodes the response links to, that
        /// names one. Guid.Empty when none does.
        /// </summary>
        public Guid GetFutureStatCheckPrimaryTarget(FlowChartNode responseNode, FlowChartPlayer player)
        {
            Guid target = Guid.Empty;
            for (int i = 0; i < responseNode.Links.Count && target == Guid.Empty; ++i)
            {
                FlowChartNode next = GetNode(responseNode.Links[i].ToNodeID);
                if (next == null)
                {
                    continue;
                }
                ForEachDisplayAttribute(next.Conditionals, delegate (ConditionalCall call, ConditionalDisplayAttribute attribute)
                {
                    StatRequirementAttribute statRequirement = attribute as StatRequirementAttribute;
                    if (target != Guid.Empty || statRequirement == null || string.IsNullOrEmpty(statRequirement.ParamObjectName))
                    {
                        return;
                    }
                    int index = ScriptManager.GetIndexOfParameter(call, statRequirement.ParamObjectName);
                    object value = index < 0 ? null : ScriptManager.GetParameterValue(call, index);
                    if (value is Guid)
                    {
                        target = (Guid)value;
                    }
                });
            }
            return target;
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
