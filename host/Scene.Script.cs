// The script part's scene objects: the script system (conditionals and scripts found by reflection), the
// global variables, and the conversation, chatter and quest managers with their data.
using System.IO;
using Game;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		/// <summary>The global variable definitions, under each package's design folder (data/exported/design/global).</summary>
		public const string GlobalVariablesFile = "design/global/globalvariables.json";

		static partial void BuildScript(Report report, TextWriter log)
		{
			// The script system: the [ConditionalScript]/[Script] methods by signature. The global script bundles are
			// loaded by ResourceManager.Init.
			ScriptManager.Init();

			// Conversation manifests, then the quest and chatter bundles, which Init leaves to the caller.
			ResourceManager.ConversationDataManager.Init();
			ResourceManager.LoadQuestBundles();
			ResourceManager.LoadChatterBundles();

			GlobalVariables.Metadata.Clear();
			for (int i = 0; i < ProductConfiguration.PackageDataFolders.Length; ++i)
			{
				string path = Path.Combine(Application.dataPath, ProductConfiguration.PackageDataFolders[i], GlobalVariablesFile);
				if (File.Exists(path))
				{
					GlobalVariables.LoadMetadata(path);
				}
			}

			GameObject scripts = new GameObject("ScriptManagers");
			scripts.AddComponent<GlobalVariables>();
			scripts.AddComponent<ConversationManager>();
			scripts.AddComponent<ChatterManager>();
			scripts.AddComponent<QuestManager>();
			log.WriteLine("script: " + GlobalVariables.Metadata.Count + " global variables, "
				+ (ScriptManager.GetMethod("Boolean AlwaysTrue()") != null ? "conditionals found" : "no conditionals")
				+ (ScriptManager.GetMethod("Void SetGlobalValue(String, Int32)") != null ? ", script commands found" : ", no script commands"));
		}

		static partial void AfterPlayerScript(Report report, TextWriter log)
		{
			// Scripts name the player's character by its role's GUID (the conditionals' default "Object").
			SpecialCharacterInstanceID.Add(report.Player, SpecialCharacterInstanceID.PlayerGuid);
		}
	}
}
