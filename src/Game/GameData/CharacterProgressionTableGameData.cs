/*
 * Wraps a progression-table record so callers read its default class, multiclass, skill choices,
 * subclasses and resource flag straight from the parsed CharacterProgressionTableComponent.
 * AssignComponentLinks must run before any of those accessors, because each one dereferences the
 * component property. After that call, the property holds either the component found on the record
 * or the shared empty one.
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
    /// Record whose values are read through CharacterProgressionTableComponent.
    /// </summary>
    public class CharacterProgressionTableGameData : BaseProgressionTableGameData
    {
        public CharacterProgressionTableGameData()
            : base()
        {
        }

        /// <summary>
        /// Built on first read and shared by every caller, and filled by InitEmptyGameDataObject
        /// before it is returned. The new modifier hides the base class's Empty, so code typed as
        /// the base class still gets the base record.
        /// </summary>
        private static CharacterProgressionTableGameData s_empty;
        public new static CharacterProgressionTableGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CharacterProgressionTableGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public CharacterProgressionTableComponent CharacterProgressionTableComponent { get; private set; }

        /// <summary>
        /// Each forwarding accessor reads through CharacterProgressionTableComponent, which stays
        /// null until AssignComponentLinks has run, so reading one earlier throws
        /// NullReferenceException.
        /// </summary>
        public CharacterClassGameData DefaultClass { get { return CharacterProgressionTableComponent.DefaultClass; } }
        public CharacterClassGameData MultiClass { get { return CharacterProgressionTableComponent.MultiClass; } }
        public ProgressionSkillChoice[] Skills { get { return CharacterProgressionTableComponent.Skills; } }
        public List<CharacterSubClassGameData> Subclasses { get { return CharacterProgressionTableComponent.Subclasses; } }
        public bool IgnoreResources { get { return CharacterProgressionTableComponent.IgnoreResources; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            CharacterProgressionTableComponent = GetComponent(typeof(CharacterProgressionTableComponent)) as CharacterProgressionTableComponent;
            if (CharacterProgressionTableComponent == null)
            {
                CharacterProgressionTableComponent = Game.GameData.CharacterProgressionTableComponent.Empty;
            }
        }
    }
}
