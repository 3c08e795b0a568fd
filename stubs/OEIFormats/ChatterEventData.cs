// Stand-in for the maker's data-format library (OEIFormats): a chatter flowchart, the lines a
// character may say when a game event happens.
using System;
using OEIFormats.FlowCharts;

namespace OEIFormats
{
	[Serializable]
	public class ChatterEventData : FlowChart
	{
	}
}
