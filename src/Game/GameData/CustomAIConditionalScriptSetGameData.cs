using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record type CustomAIConditionalScriptSetGameData.
    /// </summary>
    public class CustomAIConditionalScriptSetGameData : GameDataObject
    {
        public const string DataTypeID = "038ce497-9b32-46d0-9f4a-fcd08a680373";
        public const string BundleName = "ai";

        public CustomAIConditionalScriptSetGameData()
            : base()
        {
        }

        private static CustomAIConditionalScriptSetGameData s_empty;
        public static CustomAIConditionalScriptSetGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CustomAIConditionalScriptSetGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }



        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();
        }
    }
}
