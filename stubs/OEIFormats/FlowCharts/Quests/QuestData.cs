// Stand-in for the maker's data-format library (OEIFormats.FlowCharts.Quests): a quest flowchart as
// the quest bundles hold it.
using System;

namespace OEIFormats.FlowCharts.Quests
{
	[Serializable]
	public class QuestData : FlowChart
	{
	}
}
