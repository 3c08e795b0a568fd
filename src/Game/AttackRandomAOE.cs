/*
 * A pulsed area attack that, on each area application, resolves a child attack once against one
 * random target or one random spot instead of applying the parent's area effects. The child attack
 * is allocated lazily from the game data and reused. In object mode, m_hitTargets counts how often
 * each target was chosen, and FindAoeTargets drops targets at the MaxHitsPerTarget cap; the counts
 * are cleared on each ImpactImpl. In location mode the point is picked inside the blast radius,
 * shrunk by the child's own radius, and snapped to the nav mesh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Game.GameData;
using Newtonsoft.Json;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// AOE effects that can be applied to many different targets
	/// </summary>
	[Serializable]
	public class AttackRandomAOE : AttackPulsedAOE
	{
		public static readonly System.Guid TypeID = new System.Guid( "80d7e797-20f1-472d-bb77-064735a52477" );

		[NonSerialized]
		private int m_loadVersion = 0;

		/// <summary>
		/// Cached child attack; it stays null until RandomAttack is first read with non-empty data.
		/// </summary>
		protected AttackBase m_randomAttack;

		public const int SaveVersion = 1;
	
		[Serializable]
		private class PersistentData
		{
			public PersistentData()
			{
			}
		}

		public AttackRandomAOE()
		{
		}
		

		#region Save

		public override System.Guid GetTypeID()
		{
			return TypeID;
		}

		public override int GetSaveVersion()
		{
			return SaveVersion;
		}

		public override void Save( BinaryWriter writer )
		{
			Onyx.PersistentUtils.WriteInt( writer, base.GetSaveVersion() );
			base.Save( writer );
		}

		public override void SaveJson( StringBuilder writer )
		{
			base.SaveJson( writer );
		}

		#endregion //Save

		#region Load

		public override void Load( BinaryReader reader, int version )
		{
			m_loadVersion = version;
	
			switch( m_loadVersion )
			{
			case 1:
				LoadVersion1( reader );
				break;
	
			default:
				throw new System.Exception( "Invalid version number " + version + " passed into AttackRandomAOE." );
			}
		}

		public override void LoadJson( JsonTextReader jsonReader )
		{
		}

		//	case 1:
		private void LoadVersion1( BinaryReader reader )
		{
			int baseVersion = Onyx.PersistentUtils.ReadInt( reader );

			base.Load( reader, baseVersion );
		}

		#endregion //Load

		#region Public Properties

		public Game.GameData.AttackRandomAOEGameData AttackRandomAOEData { get { return AttackData as Game.GameData.AttackRandomAOEGameData; } }

		/// <summary>
		/// Allocates the child once and sets this attack as its Origin and ParentAttack. If the
		/// data is empty or allocation returns null, null is returned and allocation is tried again
		/// on the next read.
		/// </summary>
		public virtual AttackBase RandomAttack
		{ 
			get
			{
				if( null == m_randomAttack && !Onyx.DataObject.IsNullOrEmpty( AttackRandomAOEData.RandomAttack ) )
				{
					m_randomAttack = AttackManager.AllocateAttack( AttackRandomAOEData.RandomAttack, Owner );
					if( m_randomAttack != null )
					{
						m_randomAttack.Origin = this;
						m_randomAttack.ParentAttack = this;
					}
				}
				return m_randomAttack;
			}
		}

		/// <summary>
		/// Spreads Duration over NumHits by dividing by NumHits - 1; for example, Duration 6 and
		/// NumHits 4 give 2. With NumHits of 1 or less the whole Duration is used, which also
		/// avoids dividing by zero.
		/// </summary>
		public override float PulseIntervalRate
		{
			get
			{
				if( AttackRandomAOEData.NumHits > 1 )
				{
					return AttackRandomAOEData.Duration / ( AttackRandomAOEData.NumHits - 1 );
				}
				else
				{
					return AttackRandomAOEData.Duration;
				}
			}
		}

		/// <summary>
		/// Maps each target to how many times object mode has chosen it.
		/// </summary>
		private Dictionary< GameObject, int > m_hitTargets = new Dictionary<GameObject, int>();

		#endregion //Public Properties

		#region Public Functions

		public override string GetAnalyticName()
		{
			return "attack_randomAOE";
		}

		#endregion //Public Functions

		#region Protected Functions

		protected override void ImpactImpl()
		{
			// Cleared before the pulsed impact logic runs, so hit caps start fresh on every
			// impact.
			m_hitTargets.Clear();
			base.ImpactImpl();
		}

		public override void ApplyEffectsInArea( Vector3 position, GameObject excludedObject )
		{
			GameObject owner = Owner;
			// Horizontal direction from the owner to the target location, normalized below. When
			// the two points coincide, the owner's facing is used instead of a zero vector.
			Vector3 forward = Onyx.Math.ToVector3( Onyx.Math.Subtract2D( TargetLocation, owner.transform.position ) );
			var magnitude = forward.magnitude;
			if( magnitude < float.Epsilon )
			{
				forward = owner.transform.forward;
			}
			else
			{
				forward /= magnitude;
			}
			
			AbilityAudioManager.Instance.PlayPulse( AbilityOrigin, position );

			DebugAttacks.LogAttackAOEApplyEffectsInAreaStatic( position, forward, this );

			// Object mode picks one target from the filtered list; any other style resolves the
			// child at a random point.
			if( AttackRandomAOEData.RandomTargetStyle == TargetStyle.Object )
			{
				m_targetCache.Clear();
				// Apply effects to gameobject targets
				FindAoeTargets( m_targetCache, forward, position, false );
				if( m_targetCache.Count > 0 )
				{
					// Picks an index into the list. An empty list skips the hit and leaves the
					// counts untouched.
					var randomIndex = OEIRandom.Range( 0, m_targetCache.Count );
					GameObject randomTarget = m_targetCache[randomIndex];
					if( RandomAttack != null )
					{
						InitChild( RandomAttack );
						RandomAttack.CloneAndResolveImmediately( randomTarget );
					}

					// The hit is counted even when there is no child attack; TryGetValue leaves
					// timesHit at 0 on a first hit.
					int timesHit = 0;
					m_hitTargets.TryGetValue( randomTarget, out timesHit );
					m_hitTargets[ randomTarget ] = timesHit + 1;
				}
			}
			else if( RandomAttack != null )
			{
				InitChild( RandomAttack );
				RandomAttack.CloneAndResolveImmediately( GetRandomLocation( position, AdjustedBlastRadius, RandomAttack ) );
			}
		}

		public override void FindAoeTargets( List<GameObject> myTargets, Vector3 parentForward, Vector3 hitPosition, bool forUi )
		{
			base.FindAoeTargets( myTargets, parentForward, hitPosition, forUi );

			// Remove all targets that have been hit more than are allowed
			if( AttackRandomAOEData.MaxHitsPerTarget > 0 )
			{
				for( int i = myTargets.Count - 1; i >= 0; --i )
				{
					int timesHit = 0;
					if( m_hitTargets.TryGetValue( myTargets[i], out timesHit ) && timesHit >= AttackRandomAOEData.MaxHitsPerTarget )
					{
						myTargets.RemoveAt( i );
					}
				}
			}
		}

		private Vector3 GetRandomLocation( Vector3 center, float radius, AttackBase randomAttack )
		{
			float adjustedRadius = radius;

			// Account for the radius of the random attack
			var aoe = randomAttack as AttackAOE;
			// If the child is itself an area attack, its blast radius is subtracted so its area
			// stays inside the parent's; radius 5 and child radius 2 give 3. When the child radius
			// is equal or larger, the full radius is kept.
			if( aoe != null )
			{
				if( adjustedRadius > aoe.AdjustedBlastRadius )
				{
					adjustedRadius -= aoe.AdjustedBlastRadius;
				};
			}

			float newX = 0;
			float newZ = 0;
			// insideUnitCircle gives a uniform point in the unit disc. It is scaled by the radius
			// in the XZ plane, with y set to 0.
			Vector2 randPoint = UnityEngine.Random.insideUnitCircle; 
			newX = center.x + randPoint.x * adjustedRadius;
			newZ = center.z + randPoint.y * adjustedRadius;

			Vector3 result = new Vector3( newX, 0, newZ );

			UnityEngine.AI.NavMeshHit hit;
			// Snaps the point to walkable nav mesh within 100 units. If none is found, the point
			// is returned with y left at 0.
			if( NavMeshUtility.SamplePosition( result, out hit, 100.0f, NavMeshUtility.WalkableAreasMask ) )
			{
				return hit.position;
			}
			else
			{
				return result;
			}
		}

		#endregion //Protected Functions

	} // End class
} // End namespace
