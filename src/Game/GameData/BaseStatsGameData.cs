/*
 * Wraps a BaseStats record so game code can read its base defenses, accuracy bonuses and health
 * values, each property forwarding to the linked BaseStatsComponent. AssignComponentLinks must run
 * before any of these is read, because until then the component property is null and every
 * accessor would throw. GetBaseDefense maps a defense type to the matching base value.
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
    /// Record whose values are read through BaseStatsComponent.
    /// </summary>
    public class BaseStatsGameData : GameDataObject
    {
        public BaseStatsGameData()
            : base()
        {
        }

        private static BaseStatsGameData s_empty;
        /// <summary>
        /// Built lazily on the first read and shared by every caller afterwards.
        /// </summary>
        public static BaseStatsGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BaseStatsGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public BaseStatsComponent BaseStatsComponent { get; private set; }

        /// <summary>
        /// Each accessor reads through the component at call time, so when the shared Empty
        /// component is linked, these return its values.
        /// </summary>
        public bool IsPlayerClass { get { return BaseStatsComponent.IsPlayerClass; } }
        public int BaseDeflection { get { return BaseStatsComponent.BaseDeflection; } }
        public int BaseFortitude { get { return BaseStatsComponent.BaseFortitude; } }
        public int BaseReflexes { get { return BaseStatsComponent.BaseReflexes; } }
        public int BaseWill { get { return BaseStatsComponent.BaseWill; } }
        public int MeleeAccuracyBonus { get { return BaseStatsComponent.MeleeAccuracyBonus; } }
        public int RangedAccuracyBonus { get { return BaseStatsComponent.RangedAccuracyBonus; } }
        public int MaxHealth { get { return BaseStatsComponent.MaxHealth; } }
        public int HealthPerLevel { get { return BaseStatsComponent.HealthPerLevel; } }


        /// <summary>
        /// The base value of one defense; types without a base value give 0.
        /// </summary>
        public int GetBaseDefense(DefenseType defenseType)
        {
            // For example, DefenseType.Will returns BaseWill, while any type other than the four
            // listed cases falls to default and returns 0.
            switch (defenseType)
            {
                case DefenseType.Deflect:
                    return BaseDeflection;
                case DefenseType.Fortitude:
                    return BaseFortitude;
                case DefenseType.Reflex:
                    return BaseReflexes;
                case DefenseType.Will:
                    return BaseWill;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            // The as cast also turns a component of another type into null, and that null is then
            // replaced by the shared Empty component.
            BaseStatsComponent = GetComponent(typeof(BaseStatsComponent)) as BaseStatsComponent;
            if (BaseStatsComponent == null)
            {
                BaseStatsComponent = Game.GameData.BaseStatsComponent.Empty;
            }
        }
    }
}
