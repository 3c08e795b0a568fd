/*
 * Drives one clickable response line in a conversation or scripted-interaction panel. Awake caches
 * the parent UIConversationResponses, which supplies the style, active conversation and active
 * flow chart. One of the two Set overloads then fills the label with a one-based index, a
 * separator string and either a fixed special-response text or the node's text, and colours the
 * button. A click or a direct SelectResponse call then continues, steps back, or advances to the
 * response node. RunAdditionalInputScripts can first divert that choice to a party-member picker
 * or to the ship status window, whose accept callback advances the node later. Awake must run
 * before Set, because Set reads the cached parent and components without null checks.
 */
using UnityEngine;
using System;
using Onyx;
using Game.GameData;
using OEIFormats.FlowCharts;
using OEIFormats.FlowCharts.Conversations;

namespace Game.UI
{
    public class UIConversationResponse : MonoBehaviour
    {
        /// <summary>
        /// Raised from OnHover with this response and true when the pointer enters, false when it
        /// leaves.
        /// </summary>
        public readonly Onyx.OnyxEvent<UIConversationResponse, bool> OnHovered = new Onyx.OnyxEvent<UIConversationResponse, bool>();

        [UnityEngine.TooltipAttribute("Anchor used to push the response up if it would be occluded by the party selection instruction box.")]
        public UIAnchorToMaximum MaxAnchor;
        /// <summary>
        /// Must be assigned before Awake, which reads both the button and the glossary label
        /// components from this object.
        /// </summary>
        public TMPro.TextMeshPro Label;
		
        [SerializeField, UnityEngine.TooltipAttribute("Link colors to use when the response is enabled.")]
        UIGlobalColor.LinkColors m_enabledLinkColors;

        [SerializeField, UnityEngine.TooltipAttribute("Link colors to use when the response is disabled.")]
        UIGlobalColor.LinkColors m_disabledLinkColors;
		
        /// <summary>
        /// Zero-based position given to Set; the label shows Index + 1, while
        /// RunAdditionalInputScripts forwards the zero-based value to the interaction manager.
        /// </summary>
        public int Index { get; private set; }
        /// <summary>
        /// None means Node holds a flow-chart node; for Continue, Back and End, Node is null
        /// because the special overload of Set clears it.
        /// </summary>
        public SpecialResponse SpecialResponseType { get { return m_specialType; } }
        public FlowChartNode Node { get { return m_responseNode; } }

        private UIConversationResponses m_parent;
        private UIImageButtonRevised m_imageButton;
        private UIGlossaryEnabledLabel m_glossaryLabel;

        private SpecialResponse m_specialType;
        private FlowChartNode m_responseNode;

        /// <summary>
        /// None marks an ordinary node response; the other three are built without a node and each
        /// has its own branch in SelectResponse.
        /// </summary>
        public enum SpecialResponse
        {
            None,
            Continue,
            Back,
            End
        }

        /// <summary>
        /// Signatures of the scripts and conditionals that send a response to extra input;
        /// FlowChartNodeExtender compares them against each call's Data.FullName.
        /// </summary>
        private static readonly string s_shipActionFireCannonsSignature;
        private static readonly string s_shipActionReportSignature;
        private static readonly string s_interactionSelectPartyMemberAbilitySignature;
        private static readonly string s_interactionSelectPartyMemberSignature;
        private static readonly string s_interactionSelectPartyMemberClassSignature;
        
        /// <summary>
        /// Runs once for the type, reflecting on Scripts and Conditionals and converting each
        /// MethodInfo with ScriptManager; a node matches only if the converted string equals its
        /// call's Data.FullName exactly.
        /// </summary>
        static UIConversationResponse()
        {
            var scriptsType = typeof(Scripts);
            var conditionalsType = typeof(Conditionals);
            
            s_shipActionFireCannonsSignature = ScriptManager.ConvertMethodInfoToString(scriptsType.GetMethod("PlayerShipActionFireCannons"));
            s_shipActionReportSignature = ScriptManager.ConvertMethodInfoToString(scriptsType.GetMethod("PlayerShipActionReport"));
            s_interactionSelectPartyMemberAbilitySignature = ScriptManager.ConvertMethodInfoToString(conditionalsType.GetMethod("InteractionSelectPartyMemberAbility"));
            s_interactionSelectPartyMemberSignature = ScriptManager.ConvertMethodInfoToString(scriptsType.GetMethod("InteractionSelectPartyMember"));
            s_interactionSelectPartyMemberClassSignature = ScriptManager.ConvertMethodInfoToString(conditionalsType.GetMethod("InteractionSelectPartyMemberClass"));
        }

        private void Awake()
        {
            m_parent = GetComponentInParent<UIConversationResponses>();
            m_imageButton = Label.GetComponent<UIImageButtonRevised>();
            m_glossaryLabel = Label.GetComponent<UIGlossaryEnabledLabel>();
        }

        /// <summary>
        /// Configures a response that has no node. Colours come from the parent's Style, and
        /// OverrideDisabled makes the Invalid colour apply whenever the button is disabled. Passing
        /// None throws NotSupportedException, because a None response needs the node overload.
        /// </summary>
        public void Set(SpecialResponse specialResponse, int responseIndex)
        {
            m_specialType = specialResponse;
            m_responseNode = null;
            Index = responseIndex;

            // Forced increment since the player will not see '0' as a response option.
            int humanReadableIndex = Index + 1;
            // Both Set overloads put this same table string between the index and the text.
            string discriptorString = GuiStringTable.GetText(1884);
            m_imageButton.NeutralColor = UIGlobalColor.Instance.Get(m_parent.Style, UIGlobalColor.ConversationResponseType.Response);
            m_imageButton.MousedColor = UIGlobalColor.Instance.Get(m_parent.Style, UIGlobalColor.ConversationResponseType.MouseOver);
            m_imageButton.OverrideDisabledColor = UIGlobalColor.Instance.Get(m_parent.Style, UIGlobalColor.ConversationResponseType.Invalid);
            m_imageButton.OverrideDisabled = true;

            string inputText;

            switch(specialResponse)
            {
                case SpecialResponse.Continue:
                    inputText = GuiStringTable.GetText(27);
                    break;

                case SpecialResponse.Back:
                    inputText = "BACK";
                    break;
                
                case SpecialResponse.End:
                    // The End text depends on the parent's owner: a UIConversationManager gets one
                    // table string, and any other owner gets another.
                    if (m_parent.Parent is UIConversationManager)
                        inputText = GuiStringTable.GetText(28);
                    else
                        inputText = GuiStringTable.GetText(3290);
                    break;

                default:
                    throw new NotSupportedException();
            }

            // Only the response text is counted, not the index prefix.
            GameState.CountWords(inputText);
            
            // For example, responseIndex 2 gives a label that starts with "3", then the separator,
            // then the text.
            Label.text = humanReadableIndex.ToString() + discriptorString + inputText;
            m_imageButton.enabled = true;
            // The button was enabled just above, so the enabled link colours are always chosen in
            // this overload.
            m_glossaryLabel.LinkColors = m_imageButton.enabled ? m_enabledLinkColors : m_disabledLinkColors;
        }

        /// <summary>
        /// Configures a response backed by a node, with three outcomes. If the node passes its
        /// conditionals, or localization debugging is on, it shows the full text and stays
        /// clickable. If it fails but its display style is WithQualifiersShowText, it shows the
        /// text disabled. Otherwise it shows only the qualifiers plus a bracketed table string,
        /// disabled.
        /// </summary>
        public void Set(FlowChartNode responseNode, int responseIndex)
        {
            m_specialType = SpecialResponse.None;
            m_responseNode = responseNode;
            Index = responseIndex;

            int humanReadableIndex = Index + 1;
            string discriptorString = GuiStringTable.GetText(1884);
            
            // Only a PlayerResponseNode with SubTree persistence whose subtree is already read
            // gets the Read colour; every other node gets the Response colour.
            if (MarkedAsRead(responseNode))
                m_imageButton.NeutralColor = UIGlobalColor.Instance.Get(m_parent.Style, UIGlobalColor.ConversationResponseType.Read);
            else
                m_imageButton.NeutralColor = UIGlobalColor.Instance.Get(m_parent.Style, UIGlobalColor.ConversationResponseType.Response);

            m_imageButton.MousedColor = UIGlobalColor.Instance.Get(m_parent.Style, UIGlobalColor.ConversationResponseType.MouseOver);
            m_imageButton.OverrideDisabledColor = UIGlobalColor.Instance.Get(m_parent.Style, UIGlobalColor.ConversationResponseType.Invalid);
            m_imageButton.OverrideDisabled = true;

            // If building the text throws, the label shows the index with the exception message
            // and the exception is logged. The button's enabled state is then left as it was
            // before this call.
            try {
                string fullResponseText;

                if (m_parent.ActiveConversation.PassesConditionalsEx(responseNode, m_parent.ActiveFlowChart) || Conversation.LocalizationDebuggingEnabled)
                {
                    fullResponseText = m_parent.ActiveConversation.GetNodeText(m_parent.ActiveFlowChart, responseNode, Conversation.TextTagStyle.Beginning, true);
                    m_imageButton.enabled = true;
                }
                else if (m_parent.ActiveConversation.GetReponseNodeDisplayStyle(m_parent.ActiveFlowChart, responseNode) == Conversation.PlayerResponseDisplayStyle.WithQualifiersShowText)
                {
                    fullResponseText = m_parent.ActiveConversation.GetNodeText(m_parent.ActiveFlowChart, responseNode, Conversation.TextTagStyle.Beginning);
                    m_imageButton.enabled = false;
                }
                else
                {
                    string qualifierText = m_parent.ActiveConversation.GetNodeQualifiers(responseNode, m_parent.ActiveFlowChart);
                    fullResponseText = qualifierText + " [" + GuiStringTable.GetText(1425) + "]";
                    m_imageButton.enabled = false;
                }
                
                GameState.CountWords(fullResponseText);
                Label.text = humanReadableIndex.ToString() + discriptorString + fullResponseText;
            } catch (Exception ex) {
                Label.text = humanReadableIndex.ToString() + discriptorString + "ERROR: " + ex.Message;
                Debug.LogException(ex, this);
            }

            // Any node with at least one conditional triggers the stat-check tutorial, whether or
            // not it passed.
            if (responseNode.Conditionals.Components.Count > 0)
                TutorialManager.STriggerTutorialsOfType(GameData.TutorialEventType.ConversationStatCheck);

            // Link colours follow the enabled state that the branches above settled on.
            m_glossaryLabel.LinkColors = m_imageButton.enabled ? m_enabledLinkColors : m_disabledLinkColors;
        }

        /// <summary>
        /// Toggles only the MaxAnchor object, not this response; nothing happens when MaxAnchor is
        /// unassigned.
        /// </summary>
        public void Hide()
        {
            if (MaxAnchor)
                MaxAnchor.gameObject.SetActive(false);
        }

        public void Show()
        {
            if (MaxAnchor)
                MaxAnchor.gameObject.SetActive(true);
        }

        /// <summary>
        /// Handles a click by taking the same path as a direct SelectResponse call.
        /// </summary>
        void OnClick()
        {
            SelectResponse();
        }

        void OnHover(bool over)
        {
            OnHovered.Trigger(this, over);
        }

        /// <summary>
        /// Continue and End both hand control to the parent's owner via Continue, reporting to
        /// analytics first when an AnalyticsManager exists. Back moves the conversation to its
        /// previous node. None re-checks the conditionals at click time, so a failing response does
        /// nothing even when this is called directly.
        /// </summary>
        public void SelectResponse()
        {
            switch (m_specialType)
            {
                case SpecialResponse.Continue:
                case SpecialResponse.End:
                    if (AnalyticsManager.Instance != null)
                        AnalyticsManager.Instance.ConversationResponse(m_parent.ActiveFlowChart.CurrentFlowChart.DebugName, m_parent.ActiveFlowChart.CurrentNodeID.ToString(), m_specialType.ToString());
                        
                    m_parent.Parent.Continue();
                    break;

                case SpecialResponse.Back:
                    m_parent.ActiveConversation.MoveToPreviousNode(m_parent.ActiveFlowChart);
                    break;
                
                case SpecialResponse.None:
                    bool conditionalPass = m_parent.ActiveConversation.PassesConditionalsEx(m_responseNode, m_parent.ActiveFlowChart) || Conversation.LocalizationDebuggingEnabled;
                    
                    if (conditionalPass)
                    {
                        UIAudioManager.Instance.Play(UIAudioEventType.ConversationResponse);

                        // A true result means another window now owns the choice and will advance
                        // it later, so the node must not be advanced here as well.
                        if (RunAdditionalInputScripts())
                            break;
                            
                        m_parent.Parent.AdvancePlayerResponse(m_responseNode.NodeID);    
                    }
                        
                    break;
            }
        }

        /// <summary>
        /// Checks in a fixed order, and the first match wins. In the ScriptedInteraction style, it
        /// tries the ability conditional, then the party-member on-enter script, then the class
        /// conditional. After those it tries a forced confirm when a future stat check targets an
        /// active party member. In any style, it then tries the fire-cannons and report scripts. It
        /// returns false when nothing matches, and the caller then advances at once.
        /// </summary>
        private bool RunAdditionalInputScripts()
        {
            if (m_parent.Style == UIConversationStyle.ScriptedInteraction)
            {
                var player = m_parent.Parent.GetFlowChartPlayer();
    
                if (m_responseNode.HasConditional(s_interactionSelectPartyMemberAbilitySignature))
                {
                    var conditional = m_responseNode.GetFirstConditionalOfType(s_interactionSelectPartyMemberAbilitySignature);
                    // Parameter 0 is parsed as an integer score. Parameter 1 is turned into a Guid
                    // to look up a global expression; when that lookup returns null, a null
                    // expression is passed on.
                    int abilityScore = IntUtils.ParseInvariant(conditional.Data.Parameters[0]);
                    var expressionData = ResourceManager.GlobalScriptDataManager.GetGlobalExpressionData(ScriptManager.StringToGuid(conditional.Data.Parameters[1]));

                    UIScriptedInteractionManager.Instance.InteractionManager.RequirePartyMemberAndAbility(Index, m_responseNode.NodeID, abilityScore, expressionData?.Expression);
                    UIScriptedInteractionManager.Instance.InteractionManager.LoadFutureStatChecks(m_responseNode, player);

                    return true;
                }
                
                else if (m_responseNode.HasScript(s_interactionSelectPartyMemberSignature))
                {
                    // Only the first matching on-enter script is read, and its first parameter
                    // becomes the score.
                    var script = m_responseNode.GetFirstOnEnterScriptOfType(s_interactionSelectPartyMemberSignature);
                    int abilityScore = IntUtils.ParseInvariant(script.Data.Parameters[0]);

                    UIScriptedInteractionManager.Instance.InteractionManager.RequirePartyMember(Index, m_responseNode.NodeID, abilityScore);
                    UIScriptedInteractionManager.Instance.InteractionManager.LoadFutureStatChecks(m_responseNode, player);

                    return true;
                }
                
                else if (m_responseNode.HasConditional(s_interactionSelectPartyMemberClassSignature))
                {
                    var conditional = m_responseNode.GetFirstConditionalOfType(s_interactionSelectPartyMemberClassSignature);
                    int abilityScore = IntUtils.ParseInvariant(conditional.Data.Parameters[0]);
                    // Parameter 1 must name a CharacterClass member exactly, or Enum.Parse throws.
                    var characterClass = (CharacterClass)Enum.Parse(typeof(CharacterClass), conditional.Data.Parameters[1]);

                    UIScriptedInteractionManager.Instance.InteractionManager.RequirePartyMemberAndClass(Index, m_responseNode.NodeID, abilityScore, characterClass);
                    UIScriptedInteractionManager.Instance.InteractionManager.LoadFutureStatChecks(m_responseNode, player);

                    return true;
                }

                else if (player != null)
                {
                    // A forced confirm applies only while the player runs a Conversation and the
                    // future stat check's primary target is a non-empty Guid belonging to an
                    // active party member.
                    var conversation = player.CurrentFlowChart as Conversation;

                    if (conversation != null)
                    {
                        var primaryTarget = conversation.GetFutureStatCheckPrimaryTarget(m_responseNode, player);

                        if (primaryTarget != Guid.Empty && SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(InstanceID.GetObjectID(primaryTarget)))
                        {
                            UIScriptedInteractionManager.Instance.InteractionManager.RequireConfirmForced(Index, m_responseNode.NodeID, primaryTarget);
                            UIScriptedInteractionManager.Instance.InteractionManager.LoadFutureStatChecks(m_responseNode, player);

                            return true;
                        }
                    }
                }
            }
            
            // The window is subscribed to before it is shown. On this path only the window's
            // OnAccept, raised by its accept button, advances the node, so closing the window
            // another way leaves the conversation where it is.
            if (m_responseNode.HasScript(s_shipActionFireCannonsSignature))
            {
                // Register for close.
                UISingletonHudWindow<UIShipStatusManager>.Instance.OnAccept.Subscribe(OnFireCannons);

                UISingletonHudWindow<UIShipStatusManager>.Instance.ShowWindow(UIShipStatusManager.ShipStatusMode.FireCannons);

                return true;
            }
            else if (m_responseNode.HasScript(s_shipActionReportSignature))
            {
                // Register for close.
                UISingletonHudWindow<UIShipStatusManager>.Instance.OnAccept.Subscribe(OnReport);

                UISingletonHudWindow<UIShipStatusManager>.Instance.ShowWindow(UIShipStatusManager.ShipStatusMode.ReportCrew);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Advances first, then unsubscribes, so a later accept of the same window cannot advance
        /// this node again.
        /// </summary>
        private void OnFireCannons()
        {
            m_parent.Parent.AdvancePlayerResponse(m_responseNode.NodeID);

            UISingletonHudWindow<UIShipStatusManager>.Instance.OnAccept.UnsubscribeSafe(OnFireCannons);
        }

        private void OnReport()
        {
            m_parent.Parent.AdvancePlayerResponse(m_responseNode.NodeID);

            UISingletonHudWindow<UIShipStatusManager>.Instance.OnAccept.UnsubscribeSafe(OnReport);
        }

        /// <summary>
        /// Returns true only for a PlayerResponseNode with SubTree persistence that the
        /// ConversationManager records as read in the active conversation.
        /// </summary>
        private bool MarkedAsRead(FlowChartNode responseNode)
        {
            var playerResponseNode = responseNode as PlayerResponseNode;
            if (playerResponseNode != null)
            {
                if (playerResponseNode.Persistence == OEIFormats.FlowCharts.PersistenceType.SubTree)
                {
                    return SingletonBehavior<ConversationManager>.Instance.GetSubtreeRead(m_parent.ActiveConversation, responseNode.NodeID);
                }
            }

            return false;
        }
    }
}
