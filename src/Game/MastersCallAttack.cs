/*
 * Teleport attack that adds a beam from the owner to the target object on impact and otherwise
 * uses the TeleportAttack behaviour. Saving writes the parent's save version before the parent's
 * data. Loading reads it back for the parent and accepts only version 1.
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
	/// An attack that jumps the character towards the target
	/// </summary>
	[Serializable]
	public class MastersCallAttack : TeleportAttack
	{
		public static readonly System.Guid TypeID = new System.Guid( "11e6fdc7-11ef-4502-830d-ed3bfe812425" );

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

		public MastersCallAttack()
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
			// The parent's version goes first because LoadVersion1 reads it before calling
			// base.Load.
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
				throw new System.Exception( "Invalid version number " + version + " passed into MastersCallAttack." );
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

		/// <summary>
		/// Null when AttackData is not MastersCallAttackGameData.
		/// </summary>
		public Game.GameData.MastersCallAttackGameData MastersCallData { get { return AttackData as Game.GameData.MastersCallAttackGameData; } }

		#endregion //Public Properties

		#region Public Functions

		public override string GetAnalyticName()
		{
			return "attack_mastersCall";
		}

		protected override void ImpactImpl()
		{
            // The beam from the owner to TargetObject is drawn before the parent impact runs.
            HandleBeam( Owner, TargetObject );
            base.ImpactImpl();
		}

		#endregion //Public Functions

	} // End class
} // End namespace
