/*
 * Generic ability with no state of its own that wraps its base class's binary save data in a
 * version check. Save writes the base class's version and then the base data. Load accepts only
 * version 1, reads that stored base version back and hands it to base.Load, so Save and Load must
 * keep the same order.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace Game
{
	[Serializable]
	public class Frenzy : GenericAbility
	{
		public const int SaveVersion = 1;

		[NonSerialized]
		private int m_loadVersion;

		public static readonly Guid TypeID = new Guid( "33721c6e-46bf-48f4-9fee-a49bf170fc94" );
		public override Guid GetTypeID()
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

		public override void Load( BinaryReader reader, int version )
		{
			m_loadVersion = version;

			switch (m_loadVersion)
			{
				case SaveVersion: // v1
					LoadVersion1( reader );
					break;

				default:
					throw new Exception( "Invalid version number " + version + " passed into " + typeof( Frenzy ) + "." );
			}
		}

		public override void LoadJson( JsonTextReader jsonReader )
		{

		}

		/// <summary>
		/// Reads back the version that Save wrote first.
		/// </summary>
		private void LoadVersion1( BinaryReader reader )
		{
			int base_version = Onyx.PersistentUtils.ReadInt( reader );
			base.Load( reader, base_version );
		}

		[global::System.Serializable]
		private class PersistentData
		{

		}
	}
}
