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
	}
}
