using System;
using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// A ranged attack that lands on an area: everything valid within its blast radius of the
	/// impact point is hit.
	/// </summary>
	[Serializable]
	public class AttackAOE : AttackRanged
	{
		public AttackAOEGameData AttackAOEData
		{
			get { return AttackData as AttackAOEGameData; }
		}

		public float AdjustedBlastRadius
		{
			get { return (float)AttackAOEData.GetAdjustedBlastRadius( Owner ); }
		}

		public override string GetAnalyticName()
		{
			return "attack_AOE";
		}

		/// <summary>
		/// Hits the area around the impact point instead of a single target, then bounces or
		/// completes.
		/// </summary>
		protected override void ImpactImpl()
		{
			ApplyEffectsInArea( TargetLocation, AttackAOEData.ExcludePrimaryTarget ? TargetObject : null );
			// A pulse of a lingering projectile only hits: the projectile ends the attack when its
			// pulses run out.
			if ( CurrentProjectile == null || !CurrentProjectile.IsPulsing )
			{
				BounceOrDie();
			}
		}

		public virtual void ApplyEffectsInArea( Vector3 position, GameObject excludedObject )
		{
			Vector3 forward = Owner != null ? position - Owner.transform.position : Vector3.forward;
			forward.y = 0f;
			forward = forward.sqrMagnitude > float.Epsilon ? forward.normalized : ( Owner != null ? Owner.transform.forward : Vector3.forward );
			DebugAttacks.LogAttackAOEApplyEffectsInAreaStatic( position, forward, this );

			m_targetCache.Clear();
			FindAoeTargets( m_targetCache, forward, position, false );
			List<GameObject> targets = new List<GameObject>( m_targetCache );
			for ( int i = 0; i < targets.Count; ++i )
			{
				if ( targets[i] != excludedObject )
				{
					HitTarget( targets[i] );
				}
			}
		}

		/// <summary>
		/// Adds every valid target whose position lies within the blast radius of the hit position,
		/// measured on the ground plane.
		/// </summary>
		public virtual void FindAoeTargets( List<GameObject> myTargets, Vector3 parentForward, Vector3 hitPosition, bool forUi )
		{
			float radius = AdjustedBlastRadius;
			float radiusSquared = radius * radius;
			foreach ( Health health in UnityEngine.Object.FindObjectsOfType<Health>() )
			{
				GameObject candidate = health.gameObject;
				if ( myTargets.Contains( candidate ) || !IsValidTarget( candidate ) )
				{
					continue;
				}
				if ( Onyx.Math.Distance2DSquared( candidate.transform.position, hitPosition ) <= radiusSquared )
				{
					myTargets.Add( candidate );
				}
			}
		}

		/// <summary>
		/// How much to scale an effect made for the unadjusted blast radius.
		/// </summary>
		protected float GetDesiredEffectScale()
		{
			float baseRadius = AttackAOEData.BlastRadius;
			return baseRadius > 0f ? AdjustedBlastRadius / baseRadius : 1f;
		}
	}
}
