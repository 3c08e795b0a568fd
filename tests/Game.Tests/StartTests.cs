/*
 * Checks the game's start-up and its travel through the world map overview. One test resets the
 * engine host and runs the start routine for a fixed number of frames. The other boots the test
 * scene and moves the party between the first map and the harbor through the overview window's
 * icons. Travel and the final wait both advance one frame at a time, at most 200 times, while a
 * scene switch or load is under way, so a load that never ends stops the wait rather than hanging
 * the test.
 */
using System;
using Game.GameData;
using Game.UI;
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
			// Reset comes first so the run starts from a fresh engine host, not one left behind by
			// another test.
			EngineHost.Reset();
			// TextWriter.Null throws away whatever the start routine writes.
			Host.Start.Report report = Host.Start.Run(10, System.IO.TextWriter.Null);
			Assert.Equal(10, report.Frames);
			Assert.True(report.GameDataObjects > 0);
			Assert.NotNull(report.Player);
		}

		static void Travel(MapGameData map)
		{
			GameState.ChangeLevel(map);
			for (int i = 0; i < 200 && SceneLoadManager.Instance.IsSwitchingScenes(); i++)
			{
				TestScene.Frames(1);
			}
		}

		[Fact]
		public void TheWorldMapsIconsShowTheMapsThePartyHasEnteredUnlockedAndTravelThere()
		{
			TestScene.Boot();
			TestScene.Frames(3);
			MapGameData town = ResourceManager.GetGameDataObject<MapGameData>(Host.Start.FirstMapID);
			MapGameData harbor = ResourceManager.GetGameDataObject<MapGameData>(HarborID);
			UIHudWindow overview = UIWindowManager.Instance.GetWindowByType(WindowType.WorldMapOverview);
			Assert.True(overview.ShowWindow());
			TestScene.Frames(1);
			UIWorldMapIcon[] icons = overview.GetComponentsInChildren<UIWorldMapIcon>();
			Assert.Equal(2, icons.Length);
			UIMultiSpriteImageButton townIcon = Array.Find(icons, icon => icon.MapData == town).GetComponent<UIMultiSpriteImageButton>();
			UIMultiSpriteImageButton harborIcon = Array.Find(icons, icon => icon.MapData == harbor).GetComponent<UIMultiSpriteImageButton>();
			// The town, where the party stands, is unlocked but not a destination; the harbor is locked.
			Assert.False(townIcon.AppearDisabled);
			// A disabled button can't be clicked, so the current map shows as unlocked but can't
			// be picked as a destination.
			Assert.False(townIcon.enabled);
			Assert.True(harborIcon.AppearDisabled);
			Assert.False(Conditionals.IsMapVisibility(MapType.Harbor, MapVisibilityType.Unlocked));

			// Entering the harbor unlocks it; the town can now be travelled to from its icon.
			Travel(harbor);
			TestScene.Frames(1);
			Assert.True(Conditionals.IsMapVisibility(MapType.Harbor, MapVisibilityType.Unlocked));
			Assert.False(harborIcon.AppearDisabled);
			Assert.False(harborIcon.enabled);
			Assert.True(townIcon.enabled);
			townIcon.SendMessage("OnClick");
			Assert.False(overview.IsVisible);
			for (int i = 0; i < 200 && (GameState.IsLoading || SceneLoadManager.Instance.IsSwitchingScenes()); i++)
			{
				TestScene.Frames(1);
			}
			Assert.Same(town, GameState.Instance.CurrentMap);
		}
	}
}
