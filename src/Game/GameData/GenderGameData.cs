/*
 * Wraps a GenderComponent as a game data object and exposes its type and display name through
 * pass-through members. It is also an IInspectable whose stat block, type block and flavour text
 * are all empty and whose inspect window is the small kind. AssignComponentLinks has to run before
 * any pass-through is read. It finds the attached GenderComponent by type and uses
 * GenderComponent.Empty when none is attached, in which case the display name ID reads -1.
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
    /// A character gender choice; converts to its Gender value.
    /// </summary>
    public class GenderGameData : GameDataObject, IDisplayName, IInspectable
    {
        public GenderGameData()
            : base()
        {
        }

        /// <summary>
        /// Created on first read; every later call returns this same object.
        /// </summary>
        private static GenderGameData s_empty;
        public static GenderGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GenderGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public GenderComponent GenderComponent { get; private set; }

        public Gender Type { get { return GenderComponent.Type; } }
        public int DisplayName { get { return GenderComponent.DisplayName; } }
        public string GetDisplayName() { return GenderComponent.GetDisplayName(); }
        public string GetDisplayName(Gender gender) { return GenderComponent.GetDisplayName(gender); }

        /// <summary>
        /// Same result as GetDisplayName(gender).
        /// </summary>
        public string GetName(Gender gender)
        {
            return GetDisplayName(gender);
        }

        #region IInspectable interface
        public string GetStatBlock(GameObject owner)
        {
            // A gender record shows no stats, so all three text blocks are empty strings.
            return string.Empty;
        }

        public string GetTypeBlock()
        {
            return string.Empty;
        }

        public string GetFlavorText()
        {
            return string.Empty;
        }

        public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
        {
            // Returns the caller's effects unchanged, adding none.
            return stringEffects;
        }

        public InspectWindowType GetInspectWindowType()
        {
            // Always the small window, whatever the record holds.
            return InspectWindowType.Small;
        }
        #endregion

        /// <summary>
        /// The gender a gender record stands for.
        /// </summary>
        public static explicit operator Gender(GenderGameData genderGameData)
        {
            // Reads Type through the linked component, so with no component attached the result is
            // the Empty component's Type, which is Gender's default value.
            return genderGameData.Type;
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            // The as cast yields null when no component of this type is attached, which the next
            // check replaces.
            GenderComponent = GetComponent(typeof(GenderComponent)) as GenderComponent;
            if (GenderComponent == null)
            {
                GenderComponent = Game.GameData.GenderComponent.Empty;
            }
        }
    }
}
