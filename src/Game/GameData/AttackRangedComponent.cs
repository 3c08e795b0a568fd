/*
 * Holds the projectile settings of a ranged attack as read from JSON. These are the projectile
 * count, cone angle and prefab name; the multi-hit travel distance and hit cap; flags for
 * launching on collision and ignoring magic defense; and where the projectile launches from, with
 * a fixed and a random offset. Parse takes the properties in any order. It converts booleans with
 * bool.Parse, numbers through ReadAsInt32 or ReadAsDecimal, the launch source by enum name and the
 * offsets through GameDataObject.ParseVector3. Empty is a shared instance made on first access for
 * records that lack this part.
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
    /// Parsed part of a AttackRanged record: the values its record and references read.
    /// </summary>
    public class AttackRangedComponent : GameDataComponent
    {
        private static AttackRangedComponent s_empty;
        public static AttackRangedComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackRangedComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AttackRangedComponent()
        {
        }

        public bool LaunchAttackOnCollision { get; private set; }
        public int ProjectileCount { get; private set; }
        public bool IgnoreMagicDefense { get; private set; }
        public float ProjectileConeAngle { get; private set; }
        public string ProjectilePrefab { get; private set; }
        public bool IsMultiHit { get; private set; }
        public float MultiHitTravelDist { get; private set; }
        public int MultiHitMaxHits { get; private set; }
        public EffectAttachObject LaunchSource { get; private set; }
        public Vector3 LaunchOffset { get; private set; }
        public Vector3 LaunchOffsetRandom { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("LaunchAttackOnCollision"))
                    {
                        LaunchAttackOnCollision = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ProjectileCount"))
                    {
                        // ReadAsInt32().Value throws InvalidOperationException on a JSON null, so
                        // a ProjectileCount that is present must be a number.
                        ProjectileCount = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("IgnoreMagicDefense"))
                    {
                        IgnoreMagicDefense = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ProjectileConeAngle"))
                    {
                        // The decimal is narrowed to float, so 30.5 in the data becomes 30.5f
                        // here.
                        ProjectileConeAngle = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("ProjectilePrefab"))
                    {
                        ProjectilePrefab = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("IsMultiHit"))
                    {
                        IsMultiHit = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("MultiHitTravelDist"))
                    {
                        MultiHitTravelDist = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("MultiHitMaxHits"))
                    {
                        MultiHitMaxHits = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("LaunchSource"))
                    {
                        // Names are matched case-sensitively, and an unknown EffectAttachObject
                        // name throws ArgumentException.
                        LaunchSource = (EffectAttachObject)Enum.Parse(typeof(EffectAttachObject), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("LaunchOffset"))
                    {
                        // The vector's JSON is handed to GameDataObject.ParseVector3 on the same
                        // reader, and the loop goes on from wherever that call leaves it.
                        LaunchOffset = GameDataObject.ParseVector3(jsonReader);
                    }
                    else if (propertyName.Equals("LaunchOffsetRandom"))
                    {
                        LaunchOffsetRandom = GameDataObject.ParseVector3(jsonReader);
                    }
                    else
                    {
                        // Any other property is given to JsonUtilities.DiscardNextBlock and is not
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
