// The core part's scene objects: the game state, the scene's root containers and the session-wide
// managers that the game's code reaches through their Instance holders.
using System.IO;
using Game;
using Onyx;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		static partial void BuildCore(Report report, TextWriter log)
		{
			CreateManager<GameState>("GameState");
			// The behaviours' per-frame dispatcher: the first behaviour would create it on its own; the
			// scene holds it from the start so that it runs before the other managers.
			OnyxBehaviorManager manager = OnyxBehaviorManager.Instance;

			// The scene's root containers: instantiated objects are made under Temporary and then
			// parented under the container their caller names (LocalScene by default).
			CreateContainer(RootObjectContainer.ContainerType.CrossScene, "CrossSceneRoot");
			CreateContainer(RootObjectContainer.ContainerType.LocalScene, "LocalSceneRoot");
			CreateContainer(RootObjectContainer.ContainerType.UI, "UIRoot");
			CreateContainer(RootObjectContainer.ContainerType.Temporary, "TemporaryRoot");

			CreateManager<Onyx.Console>("Console");
			CreateManager<GameInput>("GameInput");
			CreateManager<CharacterObjectManager>("CharacterObjectManager");
			CreateManager<DifficultyScaling>("DifficultyScaling");
			CreateManager<SkillManager>("SkillManager");
			CreateManager<AchievementTracker>("AchievementTracker");
			CreateManager<BestiaryManager>("BestiaryManager");
			CreateManager<GrimoireCollectionManager>("GrimoireCollectionManager");
			CreateManager<RecordKeeper>("RecordKeeper");
			CreateManager<CyclopediaManager>("CyclopediaManager");
			log.WriteLine("core: GameState, " + manager.name + ", root containers and session managers");
		}

		static partial void AfterPlayerCore(Report report, TextWriter log)
		{
			// The characters' equipment hands its weapons to the weapon audio manager as it sets up; the
			// scene holds one (the audio objects built before it may already have brought it).
			if (WeaponAudioManager.Instance == null)
			{
				CreateManager<WeaponAudioManager>("WeaponAudioManager");
			}
			// The inventory plays an item's sound through the item audio manager when the item is used.
			if (ItemAudioManager.Instance == null)
			{
				CreateManager<ItemAudioManager>("ItemAudioManager");
			}
			// The party's shared travel-fatigue timer, which the characters read when combat ends.
			if (AfflictionData.Instance == null)
			{
				CreateManager<AfflictionData>("AfflictionData");
			}
		}

		/// <summary>
		/// A root container of the given type, as a scene file holds it: its type is set before it wakes.
		/// </summary>
		static RootObjectContainer CreateContainer(RootObjectContainer.ContainerType type, string name)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			RootObjectContainer container = go.AddComponent<RootObjectContainer>();
			container.Type = type;
			go.SetActive(true);
			return container;
		}
	}
}
