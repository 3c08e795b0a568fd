using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The script-command facade: the commands that conversations, quests and AI scripts call by
	/// name, and the lookups they share to turn their Guid parameters into objects. BrowserType
	/// tells the script editor which picker a parameter uses.
	/// </summary>
	public static partial class Scripts
	{
		public enum BrowserType
		{
			None,
			ObjectGuid,
			GameData,
			Quest,
			Conversation,
			GlobalVariable,
			GlobalConditional,
			GlobalPreference
		}

		/// <summary>
		/// What a script call changes that has to be kept in step elsewhere.
		/// </summary>
		public enum ScriptSyncType
		{
			None,
			Variable,
			GlobalVariables
		}

		/// <summary>
		/// The color of the console lines that script commands post.
		/// </summary>
		public static readonly Color ConsoleNotifyColor = Color.yellow;

		/// <summary>
		/// Shows or hides the object with the Guid.
		/// </summary>
		[Script("Activate Object", "Scripts\\General")]
		public static void ActivateObject(Guid objectGuid, bool activate)
		{
			GameObject gameObject = GetObjectByGuid(objectGuid);
			if (gameObject == null)
			{
				Debug.LogError("ActivateObject could not find object " + objectGuid + ".");
				return;
			}
			gameObject.SetActive(activate);
		}

		/// <summary>
		/// Runs the scripts of the global script with the Guid; an unknown global script runs nothing.
		/// </summary>
		[Script("Call Global Script", "Scripts\\Global")]
		public static void CallGlobalScript(Guid id)
		{
			OEIFormats.GlobalScripts.GlobalScriptData data = ResourceManager.GlobalScriptDataManager.GetGlobalScriptData(id);
			if (data != null)
			{
				ScriptManager.ExecuteScripts(data.Scripts, null);
			}
		}

		public static GameObject GetObjectByGuid(Guid objectGuid)
		{
			return InstanceID.GetObjectByID(objectGuid);
		}

		/// <summary>
		/// The component of the object with the Guid, or null (and an error in the log) when the
		/// object or the component is missing.
		/// </summary>
		public static T GetComponentByGuid<T>(Guid objectGuid) where T : class
		{
			T component = TryGetComponentByGuid<T>(objectGuid);
			if (component == null)
			{
				Debug.LogError("Script could not find " + typeof(T).Name + " on object " + objectGuid + ".");
			}
			return component;
		}

		/// <summary>
		/// The component of the object with the Guid, or null when the object or the component is
		/// missing.
		/// </summary>
		public static T TryGetComponentByGuid<T>(Guid objectGuid) where T : class
		{
			GameObject gameObject = InstanceID.GetObjectByID(objectGuid);
			if (gameObject == null)
			{
				return null;
			}
			T component = gameObject.GetComponent<T>();
			return UnityObjectUtilities.IsNullGeneric(component) ? null : component;
		}
	}
}
