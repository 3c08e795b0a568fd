using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// An item that is used up (potion, food, scroll ...); its use runs Ability.
    /// </summary>
    public class ConsumableGameData : ItemGameData
    {
        public ConsumableGameData()
            : base()
        {
        }

        private static ConsumableGameData s_empty;
        public new static ConsumableGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ConsumableGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public ConsumableComponent ConsumableComponent { get; private set; }

        public ConsumableType Type { get { return ConsumableComponent.Type; } }
        public int UsageCount { get { return ConsumableComponent.UsageCount; } }
        public ConsumableUsageType UsageType { get { return ConsumableComponent.UsageType; } }
        public SkillValue SkillRequirement { get { return ConsumableComponent.SkillRequirement; } }
        public int AnimationVariation { get { return ConsumableComponent.AnimationVariation; } }
        public GenericAbilityGameData Ability { get { return ConsumableComponent.Ability; } }
        public GenericAbilityGameData PickpocketAbility { get { return ConsumableComponent.PickpocketAbility; } }
        public float Timer { get { return ConsumableComponent.Timer; } }

        /// <summary>
        /// A consumable's stats are those of the ability its use runs (its effects come from the same
        /// ability, see Consumable.GetStatBlockEffects); a consumable without one shows none.
        /// </summary>
        public override string GetStatBlockHelper(Item item, GameObject owner, StatusEffectFormatMode mode, bool advancedMode)
        {
            if (IsNullOrEmpty(Ability))
            {
                return string.Empty;
            }
            Consumable consumable = item as Consumable;
            return Ability.GetString(consumable != null ? consumable.Ability : null, owner, null, mode, StatBlockUtils.StringKeyColors.Default);
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            ConsumableComponent = GetComponent(typeof(ConsumableComponent)) as ConsumableComponent;
            if (ConsumableComponent == null)
            {
                ConsumableComponent = Game.GameData.ConsumableComponent.Empty;
            }
        }
    }
}
