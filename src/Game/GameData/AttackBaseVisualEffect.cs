/*
 * Reads one visual-effect entry from a JSON stream: the effect name as a string, plus an attach
 * point and an attach mode converted from enum names. Parse advances the reader property by
 * property and stops at the first EndObject it reaches, so the caller hands it a reader at the
 * entry's object.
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
    /// A visual effect an attack plays, and where it attaches.
    /// </summary>
    public class AttackBaseVisualEffect : GameDataStructure
    {
        public AttackBaseVisualEffect()
        {
        }

        public string VisualEffect { get; private set; }
        public EffectAttachType AttachPoint { get; private set; }
        public EffectAttachMode AttachMode { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("VisualEffect"))
                    {
                        VisualEffect = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("AttachPoint"))
                    {
                        // Enum.Parse is case-sensitive here and throws ArgumentException for a
                        // name not in EffectAttachType. A numeric string is accepted even when no
                        // member has that value.
                        AttachPoint = (EffectAttachType)Enum.Parse(typeof(EffectAttachType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AttachMode"))
                    {
                        AttachMode = (EffectAttachMode)Enum.Parse(typeof(EffectAttachMode), jsonReader.ReadAsString());
                    }
                    else
                    {
                        // Any other property goes to JsonUtilities.DiscardNextBlock and is not
                        // stored.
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
