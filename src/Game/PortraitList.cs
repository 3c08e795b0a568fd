/*
 * ScriptableObject asset whose only data is an array of Portrait entries.
 */
using UnityEngine;
using Game;

using Newtonsoft.Json;
using Polenter.Serialization;

using OEIFormats.FlowCharts;


namespace Game
{
    public class PortraitList : ScriptableObject
    {
        public Portrait[] portraits;
    }
}
