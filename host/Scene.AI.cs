// The AI-and-movement part's scene objects.
using System;
using System.IO;
using Game;
using Game.GameData;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		/// <summary>The mover record that a character prefab names (data/exported/design/gamedata/ai).</summary>
		public static readonly Guid MoverDataID = new Guid("00000000-0000-4000-8000-000000008001");

		/// <summary>The player's team and the team of the town's people (data/exported/design/gamedata/ai).</summary>
		public static readonly Guid PlayerTeamID = new Guid("00000000-0000-4000-8000-000000008301");
		public static readonly Guid TownTeamID = new Guid("00000000-0000-4000-8000-000000008302");
		/// <summary>The team of the creatures that the asset bundles hold, hostile to the player's (data/exported/design/gamedata/world10).</summary>
		public static readonly Guid PirateTeamID = new Guid("00000000-0000-4000-8000-000000010014");

		/// <summary>Where the scene's NPC stands and where it walks to.</summary>
		public static readonly Vector3 NpcPosition = new Vector3(6f, 0f, 0f);
		public static readonly Vector3 NpcDestination = new Vector3(6f, 0f, 8f);

		/// <summary>The NPC that the start spawns beside the player.</summary>
		public static GameObject Npc;

		static partial void BuildAI(Report report, TextWriter log)
		{
			TeamManager teams = TeamManager.Instance;
			if (teams == null)
			{
				teams = CreateManager<TeamManager>("TeamManager");
			}
			teams.PlayerTeam = ResourceManager.GetGameDataObject<TeamGameData>(PlayerTeamID);
			teams.SetRelationship(teams.PlayerTeam, ResourceManager.GetGameDataObject<TeamGameData>(PirateTeamID), Relationship.Hostile);
			// The level's walkable ground, which the nav mesh lies on and the ground casts hit.
			GameObject ground = new GameObject("Ground");
			ground.layer = LayerUtility.FindLayerValue(LayerUtility.WalkableLayerName);
			BoxCollider floor = ground.AddComponent<BoxCollider>();
			floor.center = new Vector3(0f, -0.5f, 0f);
			floor.size = new Vector3(1000f, 1f, 1000f);
			if (RangeManager.Instance == null)
			{
				CreateManager<RangeManager>("RangeManager");
			}
			if (FormationManager.Instance == null)
			{
				CreateManager<FormationManager>("FormationManager");
			}
			// The preset and the user's custom AI behaviours, as a fresh start of the game holds them.
			CustomAIBehaviorManager.CustomAIBehaviors.Clear();
			CustomAIBehaviorManager.AllPreDefinedAbilityPackages.Clear();
			CustomAIBehaviorManager.LoadAllCustomBehaviors();
			log.WriteLine("ai: " + CustomAIBehaviorManager.CustomAIBehaviors.Count + " custom AI behaviour(s)");
		}

		static partial void AddComponentsAI(GameObject character, bool isPlayer)
		{
			Faction faction = character.AddComponent<Faction>();
			faction.BaseTeam = ResourceManager.GetGameDataObject<TeamGameData>(isPlayer ? PlayerTeamID : TownTeamID);
			Mover mover = character.AddComponent<Mover>();
			mover.MoverData = new MoverGameDataReference();
			mover.MoverData.ID = MoverDataID;
			character.AddComponent<AIController>();
		}

		static partial void AfterPlayerAI(Report report, TextWriter log)
		{
			// Two waypoints that lead to each other: the NPC's scripted default behaviour patrols them.
			Waypoint first = CreateManager<Waypoint>("Waypoint A");
			Waypoint second = CreateManager<Waypoint>("Waypoint B");
			first.transform.position = NpcPosition;
			second.transform.position = NpcDestination;
			first.NextWaypoint = second;
			second.NextWaypoint = first;

			Npc = SpawnCharacter("NPC", PlayerCharacterID, false);
			Npc.transform.position = NpcPosition;
			AIController ai = Npc.GetComponent<AIController>();
			ai.ScriptedBehavior = ScriptedBehaviorType.UseScriptedObject;
			ai.ScriptedUseObject = first.gameObject;
			log.WriteLine("npc: " + Npc.name + " patrols " + first.name + " - " + second.name);
		}
	}
}
