/*
 * Holds four flags read from a BeamTeleportAttack record. Two concern hitting with the primary or
 * secondary attack, and two concern hitting the target with each. Parse sets them from the JSON
 * object and stops at its end, and the private setters keep them as parsed.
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
    /// Parsed part of a BeamTeleportAttack record: the values its record and references read.
    /// </summary>
    public class BeamTeleportAttackComponent : GameDataComponent
    {
        private static BeamTeleportAttackComponent s_empty;
        /// <summary>
        /// Created on the first read and shared by every caller after that.
        /// </summary>
        public static BeamTeleportAttackComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BeamTeleportAttackComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public BeamTeleportAttackComponent()
        {
        }

        public bool HitWithPrimaryAttack { get; private set; }
        public bool HitWithSecondaryAttack { get; private set; }
        public bool HitTargetWithPrimaryAttack { get; private set; }
        public bool HitTargetWithSecondaryAttack { get; private set; }

        /// <summary>
        /// Nothing is reset before reading, so a flag the data leaves out stays false on a new
        /// instance.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("HitWithPrimaryAttack"))
                    {
                        // Each flag goes through bool.Parse on the text value, which accepts true
                        // or false in any case and throws on anything else or on a JSON null.
                        HitWithPrimaryAttack = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("HitWithSecondaryAttack"))
                    {
                        HitWithSecondaryAttack = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("HitTargetWithPrimaryAttack"))
                    {
                        HitTargetWithPrimaryAttack = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("HitTargetWithSecondaryAttack"))
                    {
                        HitTargetWithSecondaryAttack = bool.Parse(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // Unrecognized property names are passed to JsonUtilities.DiscardNextBlock
                        // and store nothing.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
