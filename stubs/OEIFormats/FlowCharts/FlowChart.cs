// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): a flowchart record, its
// nodes found by node ID.
using System;
using System.Collections.Generic;
using System.IO;

namespace OEIFormats.FlowCharts
{
	[Serializable]
	public class FlowChart : IDataObject
	{
		static FlowChart()
		{
			LibraryAssembly.Register();
		}

		public Guid ID { get; set; }
		public string Filename { get; set; } = string.Empty;
		public List<FlowChartNode> Nodes { get; set; } = new List<FlowChartNode>();

		/// <summary>
		/// The first node with this ID, or null.
		/// </summary>
		public FlowChartNode GetNodeByID(int nodeID)
		{
			for (int i = 0; i < Nodes.Count; ++i)
			{
				if (Nodes[i] != null && Nodes[i].NodeID == nodeID)
				{
					return Nodes[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Takes the contents of another record with the same ID; the ID is left unchanged.
		/// </summary>
		protected void CopyContents(FlowChart other)
		{
			Filename = other.Filename;
			Nodes = other.Nodes;
		}

		public override string ToString()
		{
			if (!string.IsNullOrEmpty(Filename))
			{
				return Path.GetFileNameWithoutExtension(Filename);
			}
			return ID.ToString();
		}
	}
}
