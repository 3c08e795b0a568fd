/*
 * Turns an area attack into one that stays on the ground and pulses. The first impact gives the
 * projectile a pulse duration and a hit point instead of resolving. Once the projectile reports it
 * is pulsing, later impacts fall through to the normal area impact. Each area application also
 * fires the pulse visual effect, and an optional looping linger effect starts with the pulse and
 * ends in ProjectileCleanup. Saving writes the parent's save version before the parent's data, and
 * loading reads them back in that order.
 */
using System;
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
	public class AttackPulsedAOE : AttackAOE
	{
		public static readonly System.Guid TypeID = new System.Guid( "6c11f4cc-1bda-4e7e-9817-095a6be02a7e" );

		[NonSerialized]
		private int m_loadVersion = 0;

		public const int SaveVersion = 1;
	
		[Serializable]
		private class PersistentData
		{
			public PersistentData()
			{
			}
		}

		public AttackPulsedAOE()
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

		/// <summary>
		/// Writes the parent class's save version, not this class's, ahead of the parent data.
		/// LoadVersion1 reads it back and passes it to base.Load, so the two must keep the same
		/// order.
		/// </summary>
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

		/// <summary>
		/// Only version 1 is accepted and any other value throws, so raising SaveVersion needs a
		/// new case here.
		/// </summary>
		public override void Load( BinaryReader reader, int version )
		{
			m_loadVersion = version;
	
			switch( m_loadVersion )
			{
			case 1:
				LoadVersion1( reader );
				break;
	
			default:
				throw new System.Exception( "Invalid version number " + version + " passed into AttackPulsedAOE." );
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

		public Game.GameData.AttackPulsedAOEGameData AttackPulsedAOEData { get { return AttackData as Game.GameData.AttackPulsedAOEGameData; } }

		#endregion //Public Properties

		#region Public Functions

		/// <summary>
		/// With no projectile, an error is logged and the impact resolves as a plain area attack.
		/// Before pulsing starts, the impact only starts the pulse at TargetLocation. Once the
		/// projectile is pulsing, the impact resolves normally.
		/// </summary>
		protected override void ImpactImpl()
		{
			if( CurrentProjectile == null )
			{
				Debug.LogError( "AttackPulseAOE '" +  DebugName + "' does not have a projectile set. Projectiles are required for pulsed AOEs." );
				base.ImpactImpl();
			}
			else if( !CurrentProjectile.IsPulsing )
			{
				BeginPulse( TargetLocation );
			}
			else
			{
				base.ImpactImpl();
			}
		}

		public override string GetAnalyticName()
		{
			return "attack_pulseAOE";
		}

		public override void ApplyEffectsInArea( Vector3 position, GameObject excludedObject )
		{
			base.ApplyEffectsInArea( position, excludedObject );

			// With Scale off the effect plays at size 1.0; otherwise it follows
			// GetDesiredEffectScale.
			var scale = AttackPulsedAOEData.Scale ? GetDesiredEffectScale() : 1.0f;

			// Fire visual effect
			GameUtilities.FireVisualEffect( AttackPulsedAOEData.PulsedVisualEffect, EffectAttachType.Ground, EffectAttachMode.Position, AbilityOrigin, position, scale );
		}

		protected override void PlayCriticalMiss()
		{
			// not needed for AOEs
		}

		#endregion //Public Functions

		#region Protected Functions

		/// <summary>
		/// Gives the projectile the adjusted PulseDuration and the hit position. If a linger effect
		/// is named, it starts at the projectile's current position, and the handle is kept in
		/// m_lingerVFX for ProjectileCleanup.
		/// </summary>
		private void BeginPulse( Vector3 hitPosition )
		{
			if( CurrentProjectile != null )
			{
				float duration = PulseDuration;
				CurrentProjectile.SetPulse( duration, hitPosition );

				if( !string.IsNullOrEmpty( AttackPulsedAOEData.LingerVisualEffect ) )
				{
					var scale = AttackPulsedAOEData.Scale ? GetDesiredEffectScale() : 1.0f;

					m_lingerVFX = GameUtilities.FireLoopingEffect( AttackPulsedAOEData.LingerVisualEffect, AttackPulsedAOEData.LingerEffectAttachPoint, AttackPulsedAOEData.LingerEffectAttachMode, AbilityOrigin, CurrentProjectile.transform.position, scale, Quaternion.identity, TargetObject, null );
				}
			}
			else
			{
				BounceOrDie();
			}
		}

		private GameObject m_lingerVFX;
		public override void ProjectileCleanup()
		{
			base.ProjectileCleanup();
			// Ends the linger effect after the parent's cleanup; m_lingerVFX stays null when
			// BeginPulse started no linger effect.
			GameUtilities.EndVisualEffect( m_lingerVFX );
		}

		/// <summary>
		/// Casts the stat-adjusted duration from the game data to float, so the owner's current
		/// stats apply each time it is read.
		/// </summary>
		public float PulseDuration { get { return (float)AttackPulsedAOEData.GetAdjustedDuration( Owner ); } }

		public virtual float PulseIntervalRate { get { return AttackPulsedAOEData.PulseIntervalRate; } }

		#endregion //Protected Functions

	} // End class
} // End namespace
