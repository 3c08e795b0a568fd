using Onyx;
using System.IO;
using Newtonsoft.Json;
using System.Text;
using System;

namespace Game
{
	[Serializable]
	public class IntArray : IPersistentData, IPersistentDataJson
	{
		public const int SaveVersion = 1;
		public static readonly System.Guid TypeID = new System.Guid("d2d47e12-c414-4a2c-aa8a-5a8544dc5fef");
		public virtual System.Guid GetTypeID()
		{ return TypeID; }
		public virtual int GetSaveVersion()
		{ return SaveVersion; }

		[NonSerialized] int m_loadVersion = 0;

		[UnityEngine.HideInInspector]
		private PersistentData m_persistentIntArray = new PersistentData();

		/// <summary> 
		/// Each int in the array can be assigned anything, and it is up to the user to decide if it means flags or ints or an enum.
		/// </summary>
		public int[] ArrayData {
			get { return m_persistentIntArray.ArrayData; }
			set { m_persistentIntArray.ArrayData = value; }
		}

		public virtual void PreSave()
		{}
		
		public virtual void PostLoad()
		{}

		public virtual bool ShouldSave()
		{ return true; }

		public virtual void Save(BinaryWriter writer)
		{
			// A null array is written as length zero, so it loads back as an empty array rather
			// than null.
			if (m_persistentIntArray.ArrayData == null) { PersistentUtils.WriteInt(writer, 0); } else
			{
				PersistentUtils.WriteInt(writer, m_persistentIntArray.ArrayData.Length);
				for (int i = 0; i < m_persistentIntArray.ArrayData.Length; ++i) { PersistentUtils.WriteInt(writer, m_persistentIntArray.ArrayData[i]); }
			}
		}

		private void LoadVersion1(BinaryReader reader)
		{
			// Layout is the length followed by each value, e.g. {4, 9} is stored as 2, 4, 9.
			int arrayLength = PersistentUtils.ReadInt(reader);
			// The existing array is reused when the length matches; otherwise it is created or
			// resized, and every slot is then overwritten.
			if (m_persistentIntArray.ArrayData == null) { m_persistentIntArray.ArrayData = new int[arrayLength]; }
			if (m_persistentIntArray.ArrayData.Length != arrayLength) { Array.Resize(ref m_persistentIntArray.ArrayData, arrayLength); }
			for (int i = 0; i < arrayLength; ++i) { m_persistentIntArray.ArrayData[i] = PersistentUtils.ReadInt(reader); }
		}

		/// Saves all the ints in the array as a Json array.
		public virtual void SaveJson(StringBuilder writer)
		{
			if (m_persistentIntArray.ArrayData != null)
			{
				for (int i = 0; i < m_persistentIntArray.ArrayData.Length; ++i)
				{
					// The comma goes before every value but the first, giving 1,2,3; a null array
					// writes no values.
					if (i != 0) { PersistentUtils.WriteJsonComma(writer); }
					PersistentUtils.WriteJsonArrayValue(writer, m_persistentIntArray.ArrayData[i].ToString());
				}
			}
		}

		public virtual void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			// Registration happens before the version check, so an unknown version is still
			// registered before the exception.
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
			switch (m_loadVersion)
			{
			case 1:
				LoadVersion1(reader);
				break;
			default:
				throw new System.Exception("Invalid version number " + version + " passed into IntArray.");
			}
		}

		/// Registers this object as loaded by calling SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);.
		public virtual void LoadJson(JsonTextReader jsonReader)
		{
			// Nothing is read from the reader; the object is only registered, with the current
			// save version.
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, SaveVersion);
		}

		// When adding any data members, (1) assign a new save version, and (2) only add new Load methods.
		[Serializable]
		private class PersistentData
		{
			/// <summary>
			/// Starts as one zero element until assigned or loaded.
			/// </summary>
			[NonSerialized]
			public int[] ArrayData = new int[1];
		}
	}
}
