using System;
using Game.GameData;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		static readonly Guid HarborID = new Guid("00000000-0000-4000-8000-000000010001");

		[Fact]
		public void StartLoadsDataAndRunsFrames()
		{
			EngineHost.Reset();
			Host.Start.Report report = Host.Start.Run(10, System.IO.TextWriter.Null);
			Assert.Equal(10, report.Frames);
			Assert.True(report.GameDataObjects > 0);
			Assert.NotNull(report.Player);
		}

		[Fact]
		public void ABundlesPrefabIsBuiltOnceFromItsRecordOutsideTheScenesAndUnlistedNamesLoadNothing()
		{
			TestScene.Boot();
			GameObject pirate = (GameObject)ResourceManager.LoadAsset("Creatures/Pirate", AssetBundleHint.Characters, false);
			Assert.Equal("Pirate", pirate.GetComponent<CharacterStats>().CharacterStatsData.Data.DebugName);
			Assert.NotNull(pirate.GetComponent<AIController>());
			Assert.Null(pirate.GetComponent<Player>());
			// An asset: not found among the scene's objects, and it does not wake until instantiated.
			Assert.DoesNotContain(pirate.GetComponent<AIController>(), UnityEngine.Object.FindObjectsOfType<AIController>(true));
			GameObject copy = (GameObject)ResourceManager.LoadAsset("Creatures/Pirate", AssetBundleHint.Characters, true);
			Assert.NotSame(pirate, copy);
			Assert.Contains(copy.GetComponent<AIController>(), UnityEngine.Object.FindObjectsOfType<AIController>());
			Assert.Same(pirate, ResourceManager.LoadAsset("Creatures/Pirate", AssetBundleHint.Characters, false));

			Assert.NotNull(ResourceManager.GetProjectilePrefab("Projectiles/FireBolt").GetComponent<Projectile>());
			// A name that the bundle does not list (such as an appearance's model) loads nothing.
			Assert.Null(ResourceManager.LoadAsset("Creatures/Wolf", AssetBundleHint.Characters, false));
		}

		[Fact]
		public void AMapIsUnlockedOnTheWorldMapWhenThePartyEntersIt()
		{
			TestScene.Boot();
			TestScene.Frames(3);
			WorldMap worldMap = Onyx.SingletonBehavior<WorldMap>.Instance;
			Assert.Equal(MapVisibilityType.Unlocked, worldMap.GetVisibility(MapType.Town));
			Assert.Equal(MapVisibilityType.Hidden, worldMap.GetVisibility(MapType.Harbor));
			Assert.False(Conditionals.IsMapVisibility(MapType.Harbor, MapVisibilityType.Unlocked));

			GameState.ChangeLevel(ResourceManager.GetGameDataObject<MapGameData>(HarborID));
			for (int i = 0; i < 200 && SceneLoadManager.Instance.IsSwitchingScenes(); i++)
			{
				TestScene.Frames(1);
			}
			Assert.True(Conditionals.IsMapVisibility(MapType.Harbor, MapVisibilityType.Unlocked));
			Assert.Equal(MapVisibilityType.Unlocked, worldMap.GetVisibility(MapType.Town));
		}
	}
}
