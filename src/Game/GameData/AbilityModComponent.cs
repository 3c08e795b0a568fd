/*
 * Holds one ability modification: its AbilityModType, a float amount, the status effects it
 * applies and the visual effects it replaces. Parse resets the list and array, then reads each
 * property the JSON names, keeping status effects only as Guids. UpdateReferences afterwards
 * resolves those Guids to StatusEffectGameData and lets each ReplacedVisualEffect resolve its own
 * references.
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
    /// Parsed part of a AbilityMod record: the values its record and references read.
    /// </summary>
    public class AbilityModComponent : GameDataComponent
    {
        private static AbilityModComponent s_empty;
        public static AbilityModComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AbilityModComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AbilityModComponent()
        {
        }

        /// <summary>
        /// InitEmptyComponent does not reset Type or Value. Data that omits them leaves their
        /// current values, which on a new object are the enum's zero value and 0.
        /// </summary>
        public AbilityModType Type { get; private set; }
        public float Value { get; private set; }
        public List<StatusEffectGameData> StatusEffects { get; private set; }
        public List<Guid> StatusEffectsIDs { get; private set; }
        public ReplacedVisualEffect[] ReplacedVisualEffects { get; private set; }

        /// <summary>
        /// Unresolved or wrongly typed Guids are dropped, so StatusEffects can be shorter than
        /// StatusEffectsIDs. For example, two IDs with one unknown give a single effect.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            StatusEffects = new List<StatusEffectGameData>(StatusEffectsIDs.Count);
            for (int i = 0; i < StatusEffectsIDs.Count; ++i)
            {
                StatusEffectGameData gameDataObject = gameDataManager.GetGameDataObject(StatusEffectsIDs[i]) as StatusEffectGameData;
                if (gameDataObject != null)
                {
                    StatusEffects.Add(gameDataObject);
                }
            }
            for (int i = 0; i < ReplacedVisualEffects.Length; ++i)
            {
                ReplacedVisualEffects[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            StatusEffectsIDs = new List<Guid>();
            StatusEffects = new List<StatusEffectGameData>();
            ReplacedVisualEffects = new ReplacedVisualEffect[0];
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("Type"))
                    {
                        // Enum.Parse accepts a member name or a number and throws on anything
                        // else, including null.
                        Type = (AbilityModType)Enum.Parse(typeof(AbilityModType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Value"))
                    {
                        // The JSON number is read as a decimal and narrowed to float, so 0.1 is
                        // stored as the nearest float. A JSON null makes .Value throw.
                        Value = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("StatusEffectsIDs"))
                    {
                        StatusEffectsIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("ReplacedVisualEffects"))
                    {
                        ReplacedVisualEffects = GameDataObject.ParseArray<ReplacedVisualEffect>(jsonReader);
                    }
                    else
                    {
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
