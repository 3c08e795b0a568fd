/*
 * Teleport attack that, on impact, also draws a beam from where the owner stood before teleporting
 * to the target. It can also sweep the owner's equipped weapon attacks along that path. Teleport
 * records the start position only on the first trigger, before the parent moves the owner, and
 * ImpactImpl reads it afterwards, so Teleport must run before the impact. Four flags in the game
 * data choose which weapon attacks hit the path or the target.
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
	/// An attack that allows you to teleport towards an object
	/// </summary>
	[Serializable]
	public class BeamTeleportAttack : TeleportAttack
	{
		public static readonly System.Guid TypeID = new System.Guid( "2a108b80-c80e-423f-b9d1-7e80ec736f63" );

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

		public BeamTeleportAttack()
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
				throw new System.Exception( "Invalid version number " + version + " passed into BeamTeleportAttack." );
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

		public Game.GameData.BeamTeleportAttackGameData BeamTeleportAttackData { get { return AttackData as Game.GameData.BeamTeleportAttackGameData; } }

		/// <summary>
		/// Owner's position just before the teleport; the beams in ImpactImpl start here.
		/// </summary>
		private Vector3 m_sourcePosition;

		#endregion //Public Properties

		#region Public Functions

		public override string GetAnalyticName()
		{
			return "attack_beamTeleport";
		}

		protected override void ImpactImpl()
		{
			base.ImpactImpl();

			// Do the beam effect for actual attack
			if( CurrentTargetStyle == TargetStyle.Object )
			{
				HandleBeam( m_sourcePosition, TargetObject, true );
			}
			else
			{
				HandleBeam( m_sourcePosition, TargetLocation, true, TargetType.None );
			}

			// Hit enemies with effects from Melee Attacks
			Equipment equipment = Owner.GetComponent<Equipment>();
			if( equipment )
			{
				var primaryAttack = equipment.PrimaryAttack;
				var secondaryAttack = equipment.SecondaryAttack;

				if( primaryAttack != null )
				{
					// Set true only while this attack uses the weapon attack and set back to false
					// afterwards, so the weapon's normal use keeps its usual range checks.
					primaryAttack.CannotForceRangeMiss = true;

					// Hit all enemies in the path
					if( BeamTeleportAttackData.HitWithPrimaryAttack )
					{
						if( CurrentTargetStyle == TargetStyle.Object )
						{
							primaryAttack.HandleBeam( m_sourcePosition, TargetObject, true, AttackData.GetAffectedTargetType( Owner ) );
						}
						else
						{
							primaryAttack.HandleBeam( m_sourcePosition, TargetLocation, true, AttackData.GetAffectedTargetType( Owner ) );
						}
					}

					// Hit the target if present
					if( TargetObject != null && BeamTeleportAttackData.HitTargetWithPrimaryAttack )
					{
						// Resolves the weapon attack directly on the target object, separately
						// from the path sweep.
						primaryAttack.ResolveImmediately( TargetObject );
					}

					primaryAttack.CannotForceRangeMiss = false;
				}

				if( secondaryAttack != null )
				{
					secondaryAttack.CannotForceRangeMiss = true;

					// Hit all enemies in the path
					if( BeamTeleportAttackData.HitWithSecondaryAttack )
					{
						if( CurrentTargetStyle == TargetStyle.Object )
						{
							secondaryAttack.HandleBeam( m_sourcePosition, TargetObject, true, AttackData.GetAffectedTargetType( Owner ) );
						}
						else
						{
							secondaryAttack.HandleBeam( m_sourcePosition, TargetLocation, true, AttackData.GetAffectedTargetType( Owner ) );
						}
					}

					// Hit the target if present
					if( TargetObject != null && BeamTeleportAttackData.HitTargetWithSecondaryAttack )
					{
						secondaryAttack.ResolveImmediately( TargetObject );
					}

					secondaryAttack.CannotForceRangeMiss = false;
				}
			}
		}

		public override void Teleport()
		{
			// Checks m_triggeredTeleport so that a repeated call keeps the position from the first
			// trigger.
			if( !m_triggeredTeleport )
			{
				m_sourcePosition = m_ownerTransform.position;
			}
			base.Teleport();
		}

		#endregion //Public Functions

	} // End class
} // End namespace
