using System;
using System.IO;
using OEIFormats.FlowCharts;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A flowchart asset the game runs (a conversation, a quest): the data loaded from its bundle,
    /// found by file name or ID. Saved games store it by file name (ScriptableObjectConverter).
    /// </summary>
    public abstract class FlowChart : ScriptableObject
    {
        public Guid ID { get; protected set; }
        public string Filename { get; protected set; }

        /// <summary>
        /// The loaded data, or null before Load or when it was not found.
        /// </summary>
        public OEIFormats.FlowCharts.FlowChart Data { get; protected set; }

        public string DebugName
        {
            get { return string.IsNullOrEmpty(Filename) ? ID.ToString() : Path.GetFileNameWithoutExtension(Filename); }
        }

        /// <summary>
        /// Loads the data of the flowchart stored under this file name.
        /// </summary>
        public abstract void Load(string filename);

        public FlowChartNode GetNode(int nodeID)
        {
            return Data != null ? Data.GetNodeByID(nodeID) : null;
        }

        public override string ToString()
        {
            return DebugName;
        }
    }
}
