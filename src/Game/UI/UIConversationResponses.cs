using OEIFormats.FlowCharts;
using OEIFormats.FlowCharts.Conversations;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The numbered list of the player's responses at the current node of a conversation: one
	/// UIConversationResponse per player response linked from the node, or a single Continue (the
	/// node leads on to another line) or End (the node leads nowhere). The number keys pick a
	/// response.
	/// </summary>
	public class UIConversationResponses : UIPopulator
	{
		public UIConversationStyle Style;

		private IUIConversationOwner m_parent;
		private FlowChartPlayer m_activeFlowChart;

		/// <summary>
		/// The window running the conversation: the nearest owner above this list.
		/// </summary>
		public IUIConversationOwner Parent
		{
			get
			{
				if (m_parent == null)
				{
					m_parent = GetComponentInParent<IUIConversationOwner>();
				}
				return m_parent;
			}
		}

		public FlowChartPlayer ActiveFlowChart
		{
			get { return m_activeFlowChart; }
		}

		public Conversation ActiveConversation
		{
			get { return m_activeFlowChart != null ? m_activeFlowChart.CurrentFlowChart as Conversation : null; }
		}

		/// <summary>
		/// Lists the responses of the player's current node.
		/// </summary>
		public void Set(FlowChartPlayer activeFlowChart)
		{
			m_activeFlowChart = activeFlowChart;
			Populate(0);

			Conversation conversation = ActiveConversation;
			FlowChartNode node = activeFlowChart != null ? activeFlowChart.CurrentNode : null;
			if (conversation == null || node == null)
			{
				return;
			}

			int index = 0;
			bool leadsOn = false;
			foreach (FlowChartLink link in node.Links)
			{
				FlowChartNode next = conversation.GetNode(link.ToNodeID);
				if (next is PlayerResponseNode)
				{
					UIConversationResponse response = ActivateClone<UIConversationResponse>();
					response.Set(next, index++);
				}
				else if (next != null)
				{
					leadsOn = true;
				}
			}

			if (index == 0)
			{
				UIConversationResponse response = ActivateClone<UIConversationResponse>();
				response.Set(leadsOn ? UIConversationResponse.SpecialResponse.Continue : UIConversationResponse.SpecialResponse.End, 0);
			}
		}

		/// <summary>
		/// Number key n picks the n-th response.
		/// </summary>
		public void HandleInput()
		{
			int count = ActiveChildCount;
			for (int i = 0; i < count && i < 9; i++)
			{
				if (Input.GetKeyDown(KeyCode.Alpha1 + i))
				{
					UIConversationResponse response = GetClone(i).GetComponent<UIConversationResponse>();
					if (response != null)
					{
						response.SelectResponse();
					}
					return;
				}
			}
		}

		public void Clear()
		{
			Populate(0);
			m_activeFlowChart = null;
		}
	}
}
