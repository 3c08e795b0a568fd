// Stand-in for the maker's data-format library (OEIFormats.FlowCharts.Conversations): a line spoken
// in a conversation, who speaks it and to whom (speaker records by ID), and whether the speaker's
// name is kept off the screen.
using System;

namespace OEIFormats.FlowCharts.Conversations
{
	[Serializable]
	public class TalkNode : FlowChartNode
	{
		public Guid SpeakerGuid { get; set; }
		public Guid ListenerGuid { get; set; }
		public bool HideSpeaker { get; set; }
	}
}
