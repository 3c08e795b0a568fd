using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Saves and restores the persistent data (IPersistentData) of structures, objects and scenes.
	///
	/// Every persistent type names itself in a save by its static TypeID Guid; the registry maps
	/// those IDs back to types. An object's data is written as an object packet: its name, then
	/// for each persistent component its TypeID, save version and data (length-prefixed). Packets
	/// are kept per object (SavePersistentDataForObject) and per scene (SavePersistenceData).
	///
	/// Every object read registers itself through RegisterIPersistentDataObjectLoaded; once a load
	/// is done, PostLoad is called on each of them.
	/// </summary>
	public static class SaveLoadManager
	{
		public enum SaveGameType
		{
			Manual,
			Quick,
			Auto
		}

		private static Dictionary<Guid, Type> s_typeLookup = null;
		private static List<IPersistentData> s_loadedObjects = new List<IPersistentData>();
		private static Dictionary<Guid, byte[]> s_objectPackets = new Dictionary<Guid, byte[]>();
		private static Dictionary<string, Dictionary<Guid, byte[]>> s_sceneData = new Dictionary<string, Dictionary<Guid, byte[]>>();

		#region Type registry
		/// <summary>
		/// The persistent type saved under the TypeID, or null for an unknown ID.
		/// </summary>
		public static Type GetObjectTypeForIPersistentGuid(Guid typeID)
		{
			if (s_typeLookup == null)
			{
				BuildTypeLookup();
			}
			Type type;
			s_typeLookup.TryGetValue(typeID, out type);
			return type;
		}

		/// <summary>
		/// Finds every IPersistentData type in the loaded assemblies that declares a static Guid
		/// TypeID.
		/// </summary>
		private static void BuildTypeLookup()
		{
			s_typeLookup = new Dictionary<Guid, Type>();
			Type persistentType = typeof(IPersistentData);
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			for (int i = 0; i < assemblies.Length; ++i)
			{
				Type[] types;
				try
				{
					types = assemblies[i].GetTypes();
				}
				catch (ReflectionTypeLoadException exception)
				{
					types = exception.Types;
				}
				for (int t = 0; t < types.Length; ++t)
				{
					Type type = types[t];
					if (type == null || type.IsAbstract || type.IsInterface || !persistentType.IsAssignableFrom(type))
					{
						continue;
					}
					FieldInfo field = type.GetField("TypeID", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
					if (field != null && field.FieldType == typeof(Guid))
					{
						s_typeLookup[(Guid)field.GetValue(null)] = type;
					}
				}
			}
		}
		#endregion

		#region Loaded objects
		public static void RegisterIPersistentDataObjectLoaded(IPersistentData persistentData, int version)
		{
			s_loadedObjects.Add(persistentData);
		}

		/// <summary>
		/// Calls PostLoad on every object read since the last call, except components destroyed
		/// since they were read.
		/// </summary>
		private static void FinishLoad()
		{
			List<IPersistentData> loadedObjects = new List<IPersistentData>(s_loadedObjects);
			s_loadedObjects.Clear();
			for (int i = 0; i < loadedObjects.Count; ++i)
			{
				UnityEngine.Object unityObject = loadedObjects[i] as UnityEngine.Object;
				if (!ReferenceEquals(unityObject, null) && unityObject == null)
				{
					continue;
				}
				loadedObjects[i].PostLoad();
			}
		}
		#endregion

		#region Structures
		/// <summary>
		/// Writes a structure to its own file: TypeID, save version, then its data.
		/// </summary>
		public static void SaveAllPersistentDataForStructure(IPersistentData structure, string fileName)
		{
			string directory = Path.GetDirectoryName(fileName);
			if (!string.IsNullOrEmpty(directory))
			{
				Directory.CreateDirectory(directory);
			}
			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				PersistentUtils.WriteGuid(writer, structure.GetTypeID());
				PersistentUtils.WriteInt(writer, structure.GetSaveVersion());
				structure.PreSave();
				structure.Save(writer);
			}
		}

		/// <summary>
		/// Reads a structure written by SaveAllPersistentDataForStructure; null when the file is
		/// missing or names an unknown type.
		/// </summary>
		public static IPersistentData LoadPersistentStructureFromFile(string fileName)
		{
			if (!File.Exists(fileName))
			{
				return null;
			}
			IPersistentData structure = null;
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			using (BinaryReader reader = new BinaryReader(stream))
			{
				Guid typeID = PersistentUtils.ReadGuid(reader);
				int version = PersistentUtils.ReadInt(reader);
				Type type = GetObjectTypeForIPersistentGuid(typeID);
				if (type == null)
				{
					Debug.LogError("SaveLoadManager: unknown persistent type " + typeID + " in " + fileName + ".");
					return null;
				}
				structure = Activator.CreateInstance(type) as IPersistentData;
				structure.Load(reader, version);
			}
			FinishLoad();
			return structure;
		}
		#endregion

		#region Object packets
		private static List<IPersistentData> GetPersistentComponents(GameObject gameObject)
		{
			List<IPersistentData> persistentComponents = new List<IPersistentData>();
			Component[] components = gameObject.GetComponents<Component>();
			for (int i = 0; i < components.Length; ++i)
			{
				IPersistentData persistentData = components[i] as IPersistentData;
				if (persistentData != null)
				{
					persistentComponents.Add(persistentData);
				}
			}
			return persistentComponents;
		}

		/// <summary>
		/// The object's name and the data of each of its persistent components that wants saving.
		/// </summary>
		public static byte[] CreateObjectPacket(GameObject gameObject)
		{
			List<IPersistentData> persistentComponents = GetPersistentComponents(gameObject);
			using (MemoryStream stream = new MemoryStream())
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				PersistentUtils.WriteString(writer, gameObject.name);
				List<IPersistentData> toSave = persistentComponents.FindAll(persistentData => persistentData.ShouldSave());
				PersistentUtils.WriteInt(writer, toSave.Count);
				for (int i = 0; i < toSave.Count; ++i)
				{
					toSave[i].PreSave();
					using (MemoryStream componentStream = new MemoryStream())
					using (BinaryWriter componentWriter = new BinaryWriter(componentStream))
					{
						toSave[i].Save(componentWriter);
						componentWriter.Flush();
						byte[] data = componentStream.ToArray();
						PersistentUtils.WriteGuid(writer, toSave[i].GetTypeID());
						PersistentUtils.WriteInt(writer, toSave[i].GetSaveVersion());
						PersistentUtils.WriteInt(writer, data.Length);
						writer.Write(data);
					}
				}
				writer.Flush();
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Loads a packet into the object: each record goes to the component of its type, which is
		/// added when the object lacks it. Records of unknown types are skipped. The object is
		/// then found under its loaded instance ID.
		/// </summary>
		public static void ApplyObjectPacket(GameObject gameObject, byte[] packet)
		{
			// The object leaves the ID tables under the ID it has now and joins them again under
			// the loaded one.
			InstanceID instanceID = gameObject.GetComponent<InstanceID>();
			if (instanceID != null)
			{
				instanceID.RemoveFromInstanceIDObjectDictionaries();
			}

			List<IPersistentData> persistentComponents = GetPersistentComponents(gameObject);
			using (MemoryStream stream = new MemoryStream(packet))
			using (BinaryReader reader = new BinaryReader(stream))
			{
				PersistentUtils.ReadString(reader);
				int count = PersistentUtils.ReadInt(reader);
				for (int i = 0; i < count; ++i)
				{
					Guid typeID = PersistentUtils.ReadGuid(reader);
					int version = PersistentUtils.ReadInt(reader);
					int length = PersistentUtils.ReadInt(reader);
					byte[] data = reader.ReadBytes(length);

					IPersistentData target = persistentComponents.Find(persistentData => persistentData.GetTypeID() == typeID);
					if (target == null)
					{
						Type type = GetObjectTypeForIPersistentGuid(typeID);
						if (type == null || !typeof(Component).IsAssignableFrom(type))
						{
							Debug.LogWarning("SaveLoadManager: skipping saved data of unknown type " + typeID + " on " + gameObject.name + ".");
							continue;
						}
						target = gameObject.AddComponent(type) as IPersistentData;
					}
					else
					{
						persistentComponents.Remove(target);
					}

					using (MemoryStream componentStream = new MemoryStream(data))
					using (BinaryReader componentReader = new BinaryReader(componentStream))
					{
						target.Load(componentReader, version);
					}
				}
			}

			if (instanceID == null)
			{
				instanceID = gameObject.GetComponent<InstanceID>();
			}
			if (instanceID != null)
			{
				instanceID.ForceAssignGuid(instanceID.Guid);
				instanceID.Restored();
			}
		}

		private static string GetPacketObjectName(byte[] packet)
		{
			using (MemoryStream stream = new MemoryStream(packet))
			using (BinaryReader reader = new BinaryReader(stream))
			{
				return PersistentUtils.ReadString(reader);
			}
		}

		/// <summary>
		/// Keeps the object's data, under its instance ID, so it can be brought back after the
		/// object is gone.
		/// </summary>
		public static void SavePersistentDataForObject(GameObject gameObject)
		{
			Guid id = InstanceID.GetObjectID(gameObject);
			s_objectPackets[id] = CreateObjectPacket(gameObject);
		}

		/// <summary>
		/// Makes the object saved under the ID again and returns it; null when nothing is saved
		/// under the ID.
		/// </summary>
		public static GameObject LoadPersistentDataForObject(Guid id)
		{
			byte[] packet;
			if (!s_objectPackets.TryGetValue(id, out packet))
			{
				return null;
			}
			GameObject gameObject = CreateObjectFromPacket(packet);
			FinishLoad();
			return gameObject;
		}

		private static GameObject CreateObjectFromPacket(byte[] packet)
		{
			GameObject gameObject = new GameObject(GetPacketObjectName(packet));
			RootObjectContainer root = RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.LocalScene);
			if (root != null)
			{
				root.ParentGameObjectToRootContainer(gameObject);
			}
			ApplyObjectPacket(gameObject, packet);
			return gameObject;
		}
		#endregion

		#region Scenes
		/// <summary>
		/// Keeps the data of every object with an instance ID under the scene's root container.
		/// </summary>
		public static void SavePersistenceData(string sceneName, RootObjectContainer root)
		{
			Dictionary<Guid, byte[]> sceneData = new Dictionary<Guid, byte[]>();
			InstanceID[] instanceIDs = root.GetComponentsInChildren<InstanceID>(true);
			for (int i = 0; i < instanceIDs.Length; ++i)
			{
				if (instanceIDs[i].ShouldSave())
				{
					sceneData[instanceIDs[i].Guid] = CreateObjectPacket(instanceIDs[i].gameObject);
				}
			}
			s_sceneData[sceneName] = sceneData;
		}

		/// <summary>
		/// Restores the kept data of the scene onto its objects, one object a step. When a saved
		/// game is being loaded, objects that were saved but are not in the scene (made during
		/// play) are made again under the root container.
		/// </summary>
		public static IEnumerator RestorePersistenceData(string sceneName, RootObjectContainer root, bool restoreMissingObjects)
		{
			Dictionary<Guid, byte[]> sceneData;
			if (!s_sceneData.TryGetValue(sceneName, out sceneData))
			{
				yield break;
			}

			HashSet<Guid> restored = new HashSet<Guid>();
			InstanceID[] instanceIDs = root.GetComponentsInChildren<InstanceID>(true);
			for (int i = 0; i < instanceIDs.Length; ++i)
			{
				byte[] packet;
				Guid id = instanceIDs[i].Guid;
				if (sceneData.TryGetValue(id, out packet))
				{
					ApplyObjectPacket(instanceIDs[i].gameObject, packet);
					restored.Add(id);
					yield return null;
				}
			}

			if (restoreMissingObjects)
			{
				foreach (KeyValuePair<Guid, byte[]> entry in sceneData)
				{
					if (!restored.Contains(entry.Key))
					{
						GameObject gameObject = CreateObjectFromPacket(entry.Value);
						root.ParentGameObjectToRootContainer(gameObject);
						yield return null;
					}
				}
			}

			FinishLoad();
		}
		#endregion

		#region Json
		/// <summary>
		/// The text form of one persistent object: a JSON object with its TypeID, save version and
		/// data members.
		/// </summary>
		public static string SaveJson(IPersistentData persistentData)
		{
			StringBuilder writer = new StringBuilder();
			PersistentUtils.WriteJsonObjectBegin(writer);
			PersistentUtils.WriteJsonGuid(writer, "TypeID", persistentData.GetTypeID());
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "SaveVersion", persistentData.GetSaveVersion());
			IPersistentDataJson persistentDataJson = persistentData as IPersistentDataJson;
			if (persistentDataJson != null)
			{
				persistentData.PreSave();
				StringBuilder data = new StringBuilder();
				persistentDataJson.SaveJson(data);
				if (data.Length > 0)
				{
					PersistentUtils.WriteJsonComma(writer);
					writer.Append(data);
				}
			}
			PersistentUtils.WriteJsonObjectEnd(writer);
			return writer.ToString();
		}
		#endregion
	}
}
