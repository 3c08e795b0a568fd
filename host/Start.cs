// The start's scene: the objects that the game's first scene would hold, created as the engine would load them.
// Each part of the program joins its objects in its own file (Scene.PART.cs) through the partial methods below.
using System;
using System.Collections.Generic;
using System.IO;
using Game;
using Game.GameData;
using Onyx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static partial class Start
	{
		/// <summary>The player character record that the start spawns (data/exported/design/gamedata/characters).</summary>
		public static readonly Guid PlayerCharacterID = new Guid("00000000-0000-4000-8000-000000000090");

		/// <summary>What one run of the start did.</summary>
		public class Report
		{
			public int Frames;
			public float Time;
			public int GameDataObjects;
			public GameObject Player;
			public int Exceptions;
		}

		// The parts' scene objects, in the order the scene holds them: managers first, then the player, then what
		// needs the player.
		static partial void BuildCore(Report report, TextWriter log);
		static partial void BuildRender(Report report, TextWriter log);
		static partial void BuildScript(Report report, TextWriter log);
		static partial void BuildAI(Report report, TextWriter log);
		static partial void BuildStats(Report report, TextWriter log);
		static partial void BuildAbilities(Report report, TextWriter log);
		static partial void BuildParty(Report report, TextWriter log);
		static partial void BuildWorld(Report report, TextWriter log);
		static partial void BuildUI(Report report, TextWriter log);
		static partial void BuildHud(Report report, TextWriter log);
		static partial void AddComponentsCore(GameObject character, bool isPlayer);
		static partial void AddComponentsRender(GameObject character, bool isPlayer);
		static partial void AddComponentsScript(GameObject character, bool isPlayer);
		static partial void AddComponentsAI(GameObject character, bool isPlayer);
		static partial void AddComponentsStats(GameObject character, bool isPlayer);
		static partial void AddComponentsAbilities(GameObject character, bool isPlayer);
		static partial void AddComponentsParty(GameObject character, bool isPlayer);
		static partial void AddComponentsWorld(GameObject character, bool isPlayer);
		static partial void AddComponentsUI(GameObject character, bool isPlayer);
		static partial void AddComponentsHud(GameObject character, bool isPlayer);
		static partial void AfterPlayerCore(Report report, TextWriter log);
		static partial void AfterPlayerRender(Report report, TextWriter log);
		static partial void AfterPlayerScript(Report report, TextWriter log);
		static partial void AfterPlayerAI(Report report, TextWriter log);
		static partial void AfterPlayerStats(Report report, TextWriter log);
		static partial void AfterPlayerAbilities(Report report, TextWriter log);
		static partial void AfterPlayerParty(Report report, TextWriter log);
		static partial void AfterPlayerWorld(Report report, TextWriter log);
		static partial void AfterPlayerUI(Report report, TextWriter log);
		static partial void AfterPlayerHud(Report report, TextWriter log);

		/// <summary>
		/// Boots the game as its first scene would, runs the given number of frames and tells what ran.
		/// </summary>
		public static Report Run(int frames, TextWriter log)
		{
			Report report = Boot(log);
			for (int i = 0; i < frames; i++)
			{
				EngineHost.Step();
			}
			report.Frames = UnityEngine.Time.frameCount;
			report.Time = UnityEngine.Time.time;
			report.Exceptions = EngineHost.ExceptionCount;
			log.WriteLine("ran " + report.Frames + " frames, " + report.Time.ToString("F2") + " s of game time, " + report.Exceptions + " exceptions");
			return report;
		}

		/// <summary>
		/// Sets the engine playing, loads the game data and creates the first scene's objects.
		/// </summary>
		public static Report Boot(TextWriter log)
		{
			Report report = new Report();
			EngineHost.Play();
			log.WriteLine("data: " + Application.dataPath);
			AssetBundle.PrefabBuilder = BuildPrefab;
			ResourceManager.Init();
			foreach (GameDataObject obj in ResourceManager.GetGameDataObjects())
			{
				report.GameDataObjects++;
			}
			log.WriteLine("game data: " + report.GameDataObjects + " records");

			BuildCore(report, log);
			BuildRender(report, log);
			BuildScript(report, log);
			BuildAI(report, log);
			BuildStats(report, log);
			BuildAbilities(report, log);
			BuildParty(report, log);
			BuildWorld(report, log);
			BuildUI(report, log);
			BuildHud(report, log);
			report.Player = SpawnCharacter("Player", PlayerCharacterID, true);
			log.WriteLine("player: " + report.Player.name);
			AfterPlayerCore(report, log);
			AfterPlayerRender(report, log);
			AfterPlayerScript(report, log);
			AfterPlayerAI(report, log);
			AfterPlayerStats(report, log);
			AfterPlayerAbilities(report, log);
			AfterPlayerParty(report, log);
			AfterPlayerWorld(report, log);
			AfterPlayerUI(report, log);
			AfterPlayerHud(report, log);
			// The first scene's objects are the game's global ones: they outlive the level loads.
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>(true))
			{
				if (go.transform.parent == null && go.scene == SceneManager.GetActiveScene())
				{
					UnityEngine.Object.DontDestroyOnLoad(go);
				}
			}
			return report;
		}

		/// <summary>
		/// Creates a scene object holding one component, as the scene file would.
		/// </summary>
		public static T CreateManager<T>(string name) where T : Component
		{
			GameObject go = new GameObject(name);
			return go.AddComponent<T>();
		}

		/// <summary>
		/// Spawns a character from its CharacterStats record, with the components that a character prefab holds.
		/// The object is built inactive and then activated, as the engine does when it instantiates a prefab.
		/// </summary>
		public static GameObject SpawnCharacter(string name, Guid characterStatsID, bool isPlayer)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			AddCharacterComponents(go, characterStatsID, isPlayer);
			go.SetActive(true);
			return go;
		}

		/// <summary>
		/// The components that a character prefab holds, with its CharacterStats record.
		/// </summary>
		static void AddCharacterComponents(GameObject go, Guid characterStatsID, bool isPlayer)
		{
			if (isPlayer)
			{
				go.AddComponent<Player>();
			}
			// The player's record is the character that character creation makes: its prefab holds the mutable stats
			// that the creation and level-up windows write onto (CharacterCreationCharacter.ApplyTo).
			CharacterStats stats = characterStatsID == PlayerCharacterID ? go.AddComponent<CharacterStatsMutable>() : go.AddComponent<CharacterStats>();
			stats.CharacterStatsData = new CharacterStatsGameDataReference();
			stats.CharacterStatsData.ID = characterStatsID;
			AddComponentsCore(go, isPlayer);
			AddComponentsRender(go, isPlayer);
			AddComponentsScript(go, isPlayer);
			AddComponentsAI(go, isPlayer);
			AddComponentsStats(go, isPlayer);
			AddComponentsAbilities(go, isPlayer);
			AddComponentsParty(go, isPlayer);
			AddComponentsWorld(go, isPlayer);
			AddComponentsUI(go, isPlayer);
			AddComponentsHud(go, isPlayer);
		}

		/// <summary>
		/// A prefab that an asset bundle names, as the engine loads it: built from the record that names it,
		/// with the components the code reads (no art ships). A character's prefab carries the CharacterStats
		/// record of its name and the pirates' team; a ranged attack's projectile its Projectile; a ship's prefab is
		/// its root.
		/// </summary>
		static void BuildPrefab(string path, GameObject prefab)
		{
			string name = Path.GetFileName(path);
			foreach (GameDataObject obj in ResourceManager.GetGameDataObjects())
			{
				if (obj is CharacterStatsGameData && string.Equals(obj.DebugName, name, StringComparison.OrdinalIgnoreCase))
				{
					AddCharacterComponents(prefab, obj.ID, false);
					prefab.GetComponent<Faction>().BaseTeam = ResourceManager.GetGameDataObject<TeamGameData>(PirateTeamID);
					return;
				}
				if (obj is AttackRangedGameData attack && attack.ProjectilePrefab == path)
				{
					prefab.AddComponent<Projectile>();
					return;
				}
			}
		}
	}
}
