/*
 * Record that exposes the level scaling rules of its attached component. AssignComponentLinks must
 * run before ExpectedCharacterLevelAdjustments is read. That accessor goes straight through the
 * component property, which stays null until then. If no component is attached, the shared empty
 * component stands in and the accessor returns zero rules.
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
    /// Record whose values are read through CharacterLevelScalingTableComponent.
    /// </summary>
    public class CharacterLevelScalingTableGameData : GameDataObject
    {
        public CharacterLevelScalingTableGameData()
            : base()
        {
        }

        private static CharacterLevelScalingTableGameData s_empty;
        /// <summary>
        /// Built on first use and shared by every caller; InitEmptyGameDataObject gives it its
        /// empty state.
        /// </summary>
        public static CharacterLevelScalingTableGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CharacterLevelScalingTableGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public CharacterLevelScalingTableComponent CharacterLevelScalingTableComponent { get; private set; }

        public LevelScalingRule[] ExpectedCharacterLevelAdjustments { get { return CharacterLevelScalingTableComponent.ExpectedCharacterLevelAdjustments; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            // The base linking runs first, before this record looks up its own component.
            base.AssignComponentLinks();

            // The as cast yields null when no component of this type is attached, and the check
            // below covers that case.
            CharacterLevelScalingTableComponent = GetComponent(typeof(CharacterLevelScalingTableComponent)) as CharacterLevelScalingTableComponent;
            if (CharacterLevelScalingTableComponent == null)
            {
                CharacterLevelScalingTableComponent = Game.GameData.CharacterLevelScalingTableComponent.Empty;
            }
        }
    }
}
