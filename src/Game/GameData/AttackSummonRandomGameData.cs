/*
 * Extends a summon attack record with a cap on how many summons a random summon attack makes.
 * AssignComponentLinks first links the inherited components, then finds this record's
 * AttackSummonRandomComponent by type. MaxSummons reads through that link, so the links must be
 * assigned before MaxSummons is read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record whose values are read through AttackSummonRandomComponent.
    /// </summary>
    public class AttackSummonRandomGameData : AttackSummonGameData
    {
        public AttackSummonRandomGameData()
            : base()
        {
        }

        private static AttackSummonRandomGameData s_empty;
        /// <summary>
        /// new hides the base Empty, so code typed as this class gets an empty instance of this
        /// class. It is built once, on first access.
        /// </summary>
        public new static AttackSummonRandomGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackSummonRandomGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public AttackSummonRandomComponent AttackSummonRandomComponent { get; private set; }

        public int MaxSummons { get { return AttackSummonRandomComponent.MaxSummons; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            AttackSummonRandomComponent = GetComponent(typeof(AttackSummonRandomComponent)) as AttackSummonRandomComponent;
            if (AttackSummonRandomComponent == null)
            {
                AttackSummonRandomComponent = Game.GameData.AttackSummonRandomComponent.Empty;
            }
        }
    }
}
