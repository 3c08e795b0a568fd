// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): the chatter file format.
using System;

namespace OEIFormats.FlowCharts
{
	public static class Chatter
	{
		/// <summary>
		/// One chatter file as the chatter bundles hold it.
		/// </summary>
		[Serializable]
		public class ChatterData : ChatterEventData
		{
		}

		/// <summary>
		/// A line of a chatter file: said for the event named by EventType (the event type's name)
		/// when its conditionals pass, by posting the audio event AudioEvent.
		/// </summary>
		[Serializable]
		public class LineNode : FlowChartNode
		{
			public string EventType { get; set; }
			public string AudioEvent { get; set; }
		}
	}
}
