using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// An item that can be equipped: its slot, the proficiency it uses, a summon it grants and whether it can be sheathed.
    /// </summary>
    public class EquippableGameData : ItemGameData
    {
        public new const string DataTypeID = "d2f9432b-ed01-4374-8189-f0a1cbdc89f6";

        public EquippableGameData()
            : base()
        {
        }

        private static EquippableGameData s_empty;
        public new static EquippableGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new EquippableGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public EquippableComponent EquippableComponent { get; private set; }

        public EquipmentSlot EquipmentSlot { get { return EquippableComponent.EquipmentSlot; } }
        public GenericAbilityGameData ProficientAbility { get { return EquippableComponent.ProficientAbility; } }
        public AttackSummonGameData AttackSummon { get { return EquippableComponent.AttackSummon; } }
        public bool CannotSheathe { get { return EquippableComponent.CannotSheathe; } }
        public AppearancePiece AppearancePiece { get { return EquippableComponent.AppearancePiece; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            EquippableComponent = GetComponent(typeof(EquippableComponent)) as EquippableComponent;
            if (EquippableComponent == null)
            {
                EquippableComponent = Game.GameData.EquippableComponent.Empty;
            }
        }
    }
}
