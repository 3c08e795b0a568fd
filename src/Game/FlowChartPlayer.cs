using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// One running instance of a flowchart: which flowchart, which node it is on, and the object it
    /// runs for.
    /// </summary>
    public class FlowChartPlayer
    {
        public FlowChartPlayer(FlowChart flowChart, int startNodeID, GameObject owner)
        {
            CurrentFlowChart = flowChart;
            CurrentNodeID = startNodeID;
            OwnerObject = owner;
        }

        public FlowChart CurrentFlowChart { get; private set; }
        public int CurrentNodeID { get; set; }
        public GameObject OwnerObject { get; private set; }

        public OEIFormats.FlowCharts.FlowChartNode CurrentNode
        {
            get { return CurrentFlowChart != null ? CurrentFlowChart.GetNode(CurrentNodeID) : null; }
        }
    }
}
