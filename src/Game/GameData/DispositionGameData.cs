/*
 * A disposition record that exposes its name and icon by forwarding to its DispositionComponent.
 * AssignComponentLinks has to run before any accessor is used, because it is what sets the
 * component. It takes the component from the record or falls back to the shared empty one, where
 * DisplayName reads -1 and CircularIcon reads null. GetName simply returns the gendered display
 * name.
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
    /// A player disposition: its name and round icon.
    /// </summary>
    public class DispositionGameData : GameDataObject, IDisplayName
    {
        public DispositionGameData()
            : base()
        {
        }

        private static DispositionGameData s_empty;
        public static DispositionGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new DispositionGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// This is null until AssignComponentLinks runs, and every accessor below dereferences it.
        /// </summary>
        public DispositionComponent DispositionComponent { get; private set; }

        public int DisplayName { get { return DispositionComponent.DisplayName; } }
        public string GetDisplayName(Gender gender) { return DispositionComponent.GetDisplayName(gender); }
        public string CircularIcon { get { return DispositionComponent.CircularIcon; } }

        public string GetName(Gender gender)
        {
            // Gives the same text as GetDisplayName(gender).
            return GetDisplayName(gender);
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            // Base links run first; this override only adds the disposition component.
            base.AssignComponentLinks();

            // The as cast gives null when the record has no such component.
            DispositionComponent = GetComponent(typeof(DispositionComponent)) as DispositionComponent;
            if (DispositionComponent == null)
            {
                DispositionComponent = Game.GameData.DispositionComponent.Empty;
            }
        }
    }
}
