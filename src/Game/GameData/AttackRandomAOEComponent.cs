/*
 * Holds a random area attack's settings: the ID of the attack it fires, a target style, a hit
 * count and a per-target hit cap. Parse reads these from JSON after resetting RandomAttack to the
 * shared empty attack. UpdateReferences, run after parsing, swaps the ID for the attack record the
 * provider returns. RandomAttack therefore holds an object, never null, both before and after
 * references are resolved.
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
    /// Parsed part of a AttackRandomAOE record: the values its record and references read.
    /// </summary>
    public class AttackRandomAOEComponent : GameDataComponent
    {
        private static AttackRandomAOEComponent s_empty;
        public static AttackRandomAOEComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackRandomAOEComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AttackRandomAOEComponent()
        {
        }

        public AttackBaseGameData RandomAttack { get; private set; }
        public Guid RandomAttackID { get; private set; }
        public TargetStyle RandomTargetStyle { get; private set; }
        public int NumHits { get; private set; }
        public int MaxHitsPerTarget { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The as cast yields null both when the ID is unknown and when it names a record that
            // is not an AttackBaseGameData. Both cases fall back to the empty attack.
            RandomAttack = gameDataManager.GetGameDataObject(RandomAttackID) as AttackBaseGameData;
            if (RandomAttack == null)
            {
                RandomAttack = Game.GameData.AttackBaseGameData.Empty;
            }
        }

        /// <summary>
        /// Used by Empty and at the start of Parse. It sets only RandomAttack, so the ID and the
        /// numeric fields keep whatever they held.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            RandomAttack = Game.GameData.AttackBaseGameData.Empty;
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
                    if (propertyName.Equals("RandomAttackID"))
                    {
                        // new Guid throws FormatException if the string is not a valid GUID, which
                        // ends the parse.
                        RandomAttackID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("RandomTargetStyle"))
                    {
                        RandomTargetStyle = (TargetStyle)Enum.Parse(typeof(TargetStyle), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("NumHits"))
                    {
                        // A JSON null here makes .Value throw InvalidOperationException.
                        NumHits = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MaxHitsPerTarget"))
                    {
                        MaxHitsPerTarget = jsonReader.ReadAsInt32().Value;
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
