using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// An affliction: a status effect with a name, icon and affliction type.
    /// </summary>
    public class AfflictionGameData : StatusEffectGameData
    {
        public AfflictionGameData()
            : base()
        {
        }

        private static AfflictionGameData s_empty;
        public new static AfflictionGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AfflictionGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public AfflictionComponent AfflictionComponent { get; private set; }

        public int DisplayName { get { return AfflictionComponent.DisplayName; } }
        public string Icon { get { return AfflictionComponent.Icon; } }
        public AfflictionTypeGameData AfflictionType { get { return AfflictionComponent.AfflictionType; } }
        public bool IsThinUI { get { return AfflictionComponent.IsThinUI; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            AfflictionComponent = GetComponent(typeof(AfflictionComponent)) as AfflictionComponent;
            if (AfflictionComponent == null)
            {
                AfflictionComponent = Game.GameData.AfflictionComponent.Empty;
            }
        }
    }
}
