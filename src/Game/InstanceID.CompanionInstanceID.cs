/*
 * Instance ID for companion objects, whose GUID comes from the companion's data rather than from
 * each instance, so every copy of one companion resolves to the same GUID. Binary saving nests the
 * base InstanceID data behind its own version number, and loading reads that number back and hands
 * it to the base loader. ValidateGUID gives prefabs an empty GUID, and otherwise checks the
 * companion GUID against the shared object dictionary to spot duplicates.
 */
using Game.GameData;
using Newtonsoft.Json;
using UnityEngine;
using System;
using Onyx;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Game
{
	[Serializable]
	public class CompanionInstanceID : InstanceID
	{
		public const int SaveVersion = 1;
		public static readonly System.Guid TypeID = new System.Guid("e4dc2073-82ff-4373-b543-cc28b8ebb104");

		[NonSerialized] int m_loadVersion = 0;

		public override System.Guid GetTypeID()
		{ return TypeID; }
		public override int GetSaveVersion()
		{ return SaveVersion; }

		[Serializable]
		private class PersistentData
		{}
		public Game.GameData.CompanionGameDataReference Companion;
		
		public override void Save(BinaryWriter writer)
		{
			// Writes the base class's version, not this class's, so LoadVersion1 can read it back
			// and pass it to base.Load.
			PersistentUtils.WriteInt(writer, base.GetSaveVersion());
			base.Save(writer);
		}

		public override void SaveJson(StringBuilder writer)
		{ base.SaveJson(writer); }

		public override void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			switch (m_loadVersion)
			{
			case 1:
				LoadVersion1(reader);
				break;
			default:
				// Any version other than 1 throws, so data saved with a newer version cannot be
				// read here.
				throw new System.Exception("Invalid version number " + version + " passed into CompanionInstanceID.");
			}
		}

		public override void LoadJson(JsonTextReader jsonReader)
		{
		}

		
		private void LoadVersion1(BinaryReader reader)
		{
			int instanceIDVersion = PersistentUtils.ReadInt(reader);
			base.Load(reader, instanceIDVersion);
		}

		//! If there are any issues with this object's GUID, they will be handled here.
		public override void ValidateGUID()
		{
			if (IsFromPrefab)
			{
				// Transform prefabs should not have a GUID.
				if (Guid != System.Guid.Empty || GetUniqueIDString() != string.Empty) { AssignEmptyGUID(this); }
				return;
			}
			
			// Copies of the same companion all produce this GUID, which is why a second live
			// object under the same key counts as a duplicate.
			System.Guid guid = GetCompanionGuid();
			GameObject inDictionary = null;
			if (s_extantObjects.TryGetValue(guid, out inDictionary))
			{
				// Unity's overloaded equality makes a destroyed object compare equal to null, so a
				// stale entry is simply overwritten.
				if (inDictionary == null)
				{
					// The object that was in the Dictionary has been destroyed, so it's safe to add this one.
					s_extantObjects[guid] = gameObject;
				}
				else if (inDictionary != gameObject)
				{
					// Warn about the error, and set this object's GUID to the one in the dictionary.
					UnityEngine.Debug.LogError("ValidateGuid(): Two instances found of Companion " + Companion.Data.DebugName +
					                           ". Obj1 = " + s_extantObjects[guid].name + ", Obj2 = " + gameObject.name +
					                           ". Obj2 will replace Obj1 in the extant object Dictionary.");
					// Both objects now hold the same GUID; the duplicate is logged but not
					// removed.
					AssignGUID(this, guid);
				}
			}
			else { AssignGUID(this, guid); }
		}

		public void InvalidateGUID()
		{ AssignEmptyGUID(this); }

		protected override void OnyxDestroy()
		{
			RemoveFromInstanceIDObjectDictionaries();
			base.OnyxDestroy();
		}

		public string GetCompanionUniqueID()
		{ return GetCompanionGuid().ToString(); }
		
		public System.Guid GetCompanionGuid()
		{
			// Without companion data, the GUID is parsed from this instance's own unique ID string
			// instead.
			if (DataReference.IsNullOrEmpty(Companion)) { return ScriptManager.StringToGuid(GetUniqueIDString()); }
			return Companion.Data.CompanionGuid;
		}

		public static System.Guid GetSpecialGuid(Game.GameData.CompanionGameData companion)
		{
			// Without companion data, each call returns a new random GUID, so two calls never
			// match.
			if (DataObject.IsNullOrEmpty(companion)) { return System.Guid.NewGuid(); }
			return companion.CompanionGuid;
		}
	}
}
