/*
 * Gives BaseInventory unlimited stacking and no item cap, and puts one int in front of the base
 * binary data. Save writes the base class's save version and then the base data. Load takes only
 * version 1, and LoadVersion1 reads that int and passes it to base.Load as the version, so Save
 * and LoadVersion1 must change together.
 */
using System;
using System.Text;
using System.IO;
using UnityEngine;
using Onyx;
using Newtonsoft.Json;

namespace Game
{
	[Serializable]
	#region Class
	
	public class ShipUpgradeInventory : BaseInventory
	{
		public static readonly Guid TypeID = new Guid("b4d5a881-2eaa-4e47-a222-4f3a552c9fa7");
		public const int SaveVersion = 1;
		
		[NonSerialized]
		private int m_loadVersion;
		
		#region Class_PersistentData
		[Serializable]
		private class PersistentData
		{
		}
		#endregion
		
		#region Class_Constructors
		public ShipUpgradeInventory()
		{
		}
		#endregion
		
		#region Interface_IPersistent
		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public override int GetSaveVersion()
		{
			return SaveVersion;
		}
		
		public override void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteInt(writer, base.GetSaveVersion());
			
			base.Save(writer);
		}

		public override void SaveJson(StringBuilder writer)
		{
			base.SaveJson(writer);
		}

		public override void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			
			switch(m_loadVersion)
			{
				case SaveVersion:
					LoadVersion1(reader);
					break;
				
				default:
					throw new Exception("Invalid version number " + version + " passed into ShipUpgradeInventory.");
			}
		}

		public override void LoadJson(JsonTextReader jsonReader)
		{
		}

		private void LoadVersion1(BinaryReader reader)
		{
			int numItems = PersistentUtils.ReadInt(reader);
			
			base.Load(reader, numItems);
		}
		#endregion

		#region Accessors
		/// <summary>
		/// Overrides the base setting so that items stack without limit.
		/// </summary>
		public override bool InfiniteStacking
		{
			get { return true; }
		}
		
		public override OnyxInt GetMaxItems()
		{
			// An infinite value places no cap on the number of items.
			return OnyxInt.PositiveInfinity;
		}
		#endregion
	}
	#endregion
}
