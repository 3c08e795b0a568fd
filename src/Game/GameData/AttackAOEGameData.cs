using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// An attack that hits everything valid in an area around its impact point.
    /// </summary>
    public class AttackAOEGameData : AttackRangedGameData
    {
        public AttackAOEGameData()
            : base()
        {
        }

        private static AttackAOEGameData s_empty;
        public new static AttackAOEGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackAOEGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public AttackAOEComponent AttackAOEComponent { get; private set; }

        public float BlastRadius { get { return AttackAOEComponent.BlastRadius; } }
        public bool ExcludePrimaryTarget { get { return AttackAOEComponent.ExcludePrimaryTarget; } }

        /// <summary>
        /// The blast radius after the character's area bonuses (which scale the covered area);
        /// without CharacterStats it is the raw BlastRadius.
        /// </summary>
        public virtual AdjustedValue GetAdjustedBlastRadius(GameObject character, StatBreakdown breakdown = null)
        {
            AdjustedValue radius = StatBreakdown.SetBaseValue(breakdown, BlastRadius);
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(character);
            if (stats != null)
            {
                radius = stats.AdjustEffectRadius(radius, this, breakdown);
            }
            return radius;
        }

        /// <summary>
        /// Adds every valid target (not already listed) whose position lies within the caster's
        /// adjusted blast radius of the hit position, measured on the ground plane.
        /// </summary>
        public virtual void FindAoeTargets(List<GameObject> myTargets, GameObject caster, GenericAbility abilityOrigin, AttackBase parentAttack, Vector3 parentForward, Vector3 hitPosition, bool forUi)
        {
            float radius = (float)GetAdjustedBlastRadius(caster);
            float radiusSquared = radius * radius;
            foreach (Health health in UnityEngine.Object.FindObjectsOfType<Health>())
            {
                GameObject candidate = health.gameObject;
                if (myTargets.Contains(candidate) || !IsValidTarget(candidate, caster, abilityOrigin))
                {
                    continue;
                }
                if (Onyx.Math.Distance2DSquared(candidate.transform.position, hitPosition) <= radiusSquared)
                {
                    myTargets.Add(candidate);
                }
            }
        }

        /// <summary>
        /// For AI scoring: the candidates (already filtered by target type and death state) that a
        /// blast centred on the target would catch. Only candidates on the wanted side (hostile
        /// or not, as seen from the caster) count.
        /// </summary>
        public void FindAoeTargetsPrefiltered(bool hostile, List<Faction> potentialTargets, List<GameObject> aoeTargets, GameObject caster, Faction target)
        {
            if (target == null || potentialTargets == null)
            {
                return;
            }
            Faction casterFaction = ComponentUtils.GetComponent<Faction>(caster);
            float radius = (float)GetAdjustedBlastRadius(caster);
            float radiusSquared = radius * radius;
            Vector3 center = target.transform.position;
            for (int i = 0; i < potentialTargets.Count; ++i)
            {
                Faction candidate = potentialTargets[i];
                if (candidate == null)
                {
                    continue;
                }
                if (casterFaction != null && casterFaction.IsHostile(candidate) != hostile)
                {
                    continue;
                }
                if (Onyx.Math.Distance2DSquared(candidate.transform.position, center) <= radiusSquared)
                {
                    aoeTargets.Add(candidate.gameObject);
                }
            }
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            AttackAOEComponent = GetComponent(typeof(AttackAOEComponent)) as AttackAOEComponent;
            if (AttackAOEComponent == null)
            {
                AttackAOEComponent = Game.GameData.AttackAOEComponent.Empty;
            }
        }
    }
}
