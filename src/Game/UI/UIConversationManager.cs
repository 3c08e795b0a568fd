using OEIFormats.FlowCharts;
using OEIFormats.FlowCharts.Conversations;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The conversation window. It shows the line of the conversation's current node in the
	/// speaker's box and the player's responses in the player's box. Picking a response moves the
	/// flow chart to it and on to the next line whose conditions pass; a line that leads nowhere
	/// ends the conversation and closes the window.
	/// </summary>
	public class UIConversationManager : UISingletonHudWindow<UIConversationManager>, IUIConversationOwner
	{
		[Tooltip("Shows the line of the speaking character.")]
		public UIConversationBox SpeakerBox;

		[Tooltip("Shows the player's responses.")]
		public UIConversationBox PlayerBox;

		public Color ConversationPlayerNameColor = new Color(0.85f, 0.75f, 0.55f);

		private FlowChartPlayer m_activeFlowChart;

		public Conversation ActiveConversation
		{
			get { return m_activeFlowChart != null ? m_activeFlowChart.CurrentFlowChart as Conversation : null; }
		}

		public FlowChartPlayer GetFlowChartPlayer()
		{
			return m_activeFlowChart;
		}

		/// <summary>
		/// Opens the window on the conversation the player runs.
		/// </summary>
		public void StartConversation(FlowChartPlayer activeFlowChart)
		{
			m_activeFlowChart = activeFlowChart;
			if (m_activeFlowChart == null)
			{
				return;
			}
			// A scripted interaction's conversation is shown in its style: its responses may ask for a party member.
			if (PlayerBox != null)
			{
				PlayerBox.Responses.Style = ScriptedInteraction.ActiveInteraction != null ? UIConversationStyle.ScriptedInteraction : UIConversationStyle.Conversation;
			}
			ShowWindow();
			Refresh();
		}

		/// <summary>
		/// The text of the current node's line; with speaker names, the speaker's name is put in
		/// front.
		/// </summary>
		public string BuildTextForActiveNode(bool includeSpeakerName, bool includeTags)
		{
			Conversation conversation = ActiveConversation;
			if (conversation == null || m_activeFlowChart.CurrentNode == null)
			{
				return string.Empty;
			}
			string text = conversation.GetNodeText(m_activeFlowChart, m_activeFlowChart.CurrentNode, includeTags ? Conversation.TextTagStyle.Beginning : Conversation.TextTagStyle.None);
			if (includeSpeakerName && SpeakerBox != null && !string.IsNullOrEmpty(SpeakerBox.SpeakerName))
			{
				text = SpeakerBox.SpeakerName + ": " + text;
			}
			return text;
		}

		/// <summary>
		/// Moves on from the current node to the first linked line whose conditions pass, or ends
		/// the conversation when there is none.
		/// </summary>
		public void Continue()
		{
			Conversation conversation = ActiveConversation;
			if (conversation == null)
			{
				return;
			}
			// In a scripted interaction, the stat checks made to pick the next line are shown by its
			// success notice once the line is reached.
			UIScriptedInteractionSuccessNotification.IsListening = ScriptedInteraction.ActiveInteraction != null;
			FlowChartNode next = GetNextLine(conversation, m_activeFlowChart.CurrentNode);
			UIScriptedInteractionSuccessNotification.IsListening = false;
			if (next == null)
			{
				UIScriptedInteractionSuccessNotification.ClearOutstandingChecks();
				EndConversation();
				return;
			}
			SingletonBehavior<ConversationManager>.Instance.MoveToNode(m_activeFlowChart, next.NodeID);
			UIScriptedInteractionSuccessNotification.UpdateResultsAfterNodeChange();
			Refresh();
		}

		/// <summary>
		/// The player picked the response: the flow chart moves to it, then on to the line after it.
		/// </summary>
		public void AdvancePlayerResponse(int nodeID)
		{
			if (ActiveConversation == null)
			{
				return;
			}
			SingletonBehavior<ConversationManager>.Instance.MoveToNode(m_activeFlowChart, nodeID);
			Continue();
		}

		public override void HandleInput()
		{
			base.HandleInput();
			if (PlayerBox != null)
			{
				PlayerBox.HandleInput();
			}
		}

		protected override bool Hide(bool forced)
		{
			if (SpeakerBox != null)
			{
				SpeakerBox.Clear();
			}
			if (PlayerBox != null)
			{
				PlayerBox.Clear();
			}
			return base.Hide(forced);
		}

		/// <summary>
		/// Shows the current node: the line in the speaker's box and the responses in the player's.
		/// </summary>
		private void Refresh()
		{
			if (SpeakerBox != null)
			{
				SpeakerBox.FillContent(m_activeFlowChart);
				SpeakerBox.ResetPosition();
			}
			if (PlayerBox != null)
			{
				PlayerBox.FillContent(m_activeFlowChart);
			}
		}

		/// <summary>
		/// The first node linked from the node that is not a player response and whose conditions
		/// pass.
		/// </summary>
		private FlowChartNode GetNextLine(Conversation conversation, FlowChartNode node)
		{
			if (node == null)
			{
				return null;
			}
			foreach (FlowChartLink link in node.Links)
			{
				FlowChartNode next = conversation.GetNode(link.ToNodeID);
				if (next != null && !(next is PlayerResponseNode) && conversation.PassesConditionalsEx(next, m_activeFlowChart))
				{
					return next;
				}
			}
			return null;
		}

		private void EndConversation()
		{
			FlowChartPlayer player = m_activeFlowChart;
			m_activeFlowChart = null;
			SingletonBehavior<ConversationManager>.Instance.EndConversation(player);
			HideWindow(true);
		}
	}
}
