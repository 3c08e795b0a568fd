/*
 * Holds one record pairing an object Guid with a float time, kept in a nested data object that
 * both properties read and write. Save writes the pair in binary or as JSON fields, and Load
 * checks the version number before reading the binary form back.
 */
using Onyx;
using System;
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using System.Text;

namespace Game
{
	[Serializable]
	public class StealthDetectionObject : IPersistentData, IPersistentDataJson
	{
		[Serializable]
		private class PersistentData
		{
			[NonSerialized]
			public Guid Object = new Guid("00000000-0000-0000-0000-000000000000");

			[NonSerialized]
			public float Time;
		}

		public const int SaveVersion = 1;

		/// <summary>
		/// Fixed identifier that GetTypeID reports to the save system for this record type.
		/// </summary>
		public static readonly Guid TypeID = new Guid("ab84cf40-361b-4b02-a2d5-a9fa3331e1e5");

		[HideInInspector]
		private PersistentData m_persistentStealthDetectionObject = new PersistentData();

		[NonSerialized]
		private int m_loadVersion;

		public Guid Object
		{
			get
			{
				return m_persistentStealthDetectionObject.Object;
			}
			set
			{
				m_persistentStealthDetectionObject.Object = value;
			}
		}

		public float Time
		{
			get
			{
				return m_persistentStealthDetectionObject.Time;
			}
			set
			{
				m_persistentStealthDetectionObject.Time = value;
			}
		}

		public StealthDetectionObject()
		{
			Object = Guid.Empty;
			Time = 0f;
		}

		public StealthDetectionObject(Guid key, float time)
		{
			Object = key;
			Time = time;
		}

		public virtual Guid GetTypeID()
		{
			return TypeID;
		}

		/// <summary>
		/// Returns the same value as SaveVersion and the only version Load accepts, so changing one
		/// means changing the others together.
		/// </summary>
		public virtual int GetSaveVersion()
		{
			return 1;
		}

		public virtual void PreSave()
		{
		}

		public virtual void PostLoad()
		{
		}

		public virtual bool ShouldSave()
		{
			return true;
		}

		/// <summary>
		/// Field order here, Guid then float, must match what LoadVersion1 reads back.
		/// </summary>
		public virtual void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteGuid(writer, m_persistentStealthDetectionObject.Object);
			PersistentUtils.WriteFloat(writer, m_persistentStealthDetectionObject.Time);
		}

		public virtual void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonGuid(writer, "Object", m_persistentStealthDetectionObject.Object);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "Time", m_persistentStealthDetectionObject.Time);
		}

		public virtual void Load(BinaryReader reader, int version)
		{
			// The object is registered with SaveLoadManager before its fields are read, even when
			// the version is rejected below.
			m_loadVersion = version;
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
			switch (m_loadVersion)
			{
			case 1:
				LoadVersion1(reader);
				break;
			default:
				// Any version other than 1 throws, with the rejected number in the message.
				throw new Exception("Invalid version number " + version + " passed into StealthDetectionObject.");
			}
		}

		public virtual void LoadJson(JsonTextReader jsonReader)
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
		}

		private void LoadVersion1(BinaryReader reader)
		{
			m_persistentStealthDetectionObject.Object = PersistentUtils.ReadGuid(reader);
			m_persistentStealthDetectionObject.Time = PersistentUtils.ReadFloat(reader);
		}
	}
}
