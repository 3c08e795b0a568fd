/*
 * Ranged attack type that adds only a type ID, an analytics name and a typed view of its game
 * data; all attack logic comes from AttackRanged. Saving writes the parent's save version before
 * the parent's data. Loading reads that version back and hands it to the parent loader.
 */
using System;
using System.IO;
using System.Text;
using Game.GameData;
using Newtonsoft.Json;

namespace Game
{
	/// <summary>
	/// A simple thrown projectile attack
	/// </summary>
	[Serializable]
	public class AttackRangedHorizontal : AttackRanged
	{
		public static readonly System.Guid TypeID = new System.Guid( "6c37f81e-e9b7-4800-befb-399503b27255" );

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

		public AttackRangedHorizontal()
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
		/// The version written here is the parent's, and LoadVersion1 expects it to come first.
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
		/// Only version 1 is valid; any other value throws.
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
				throw new System.Exception( "Invalid version number " + version + " passed into AttackRangedHorizontal." );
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
		/// Null when AttackData is some other game data type.
		/// </summary>
		public Game.GameData.AttackRangedHorizontalGameData AttackRangedHorizontalData { get { return AttackData as Game.GameData.AttackRangedHorizontalGameData; } }

		#endregion //Public Properties

		#region Public Functions

		public override string GetAnalyticName()
		{
			return "attack_rangedHorizontal";
		}

		#endregion //Public Functions

	} // End class
} // End namespace
