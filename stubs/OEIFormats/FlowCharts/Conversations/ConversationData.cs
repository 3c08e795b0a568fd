// Stand-in for the maker's data-format library (OEIFormats.FlowCharts.Conversations): a conversation
// flowchart as the conversation bundles hold it.
using System;

namespace OEIFormats.FlowCharts.Conversations
{
	[Serializable]
	public class ConversationData : FlowChart
	{
	}
}
