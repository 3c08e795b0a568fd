using System;
using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TextRollTests
	{
		const string First = "hen the storm passed, the fleet sailed home.";
		const string Second = "The islands were quiet again.";

		static TextRollSettingsGameData Epilogue()
		{
			return ResourceManager.GetGameDataObject<TextRollSettingsGameData>(new Guid("00000000-0000-4000-8000-000000014300"));
		}

		/// <summary>Runs frames of 0.1 s until the condition holds, at most the given seconds; returns whether it held.</summary>
		static bool Until(Func<bool> condition, float seconds)
		{
			for (float t = 0f; t < seconds; t += 0.1f)
			{
				if (condition())
				{
					return true;
				}
				EngineHost.Step(0.1f);
			}
			return condition();
		}

		static void Press(KeyCode key)
		{
			GameInput.KeyPressed(key);
			EngineHost.Step(0.1f);
			GameInput.KeyReleased(key);
			EngineHost.Step(0.1f);
		}

		/// <summary>Whether the audio event was posted since the sound engine had posted the given count.</summary>
		static bool PostedSince(int mark, string audioEvent)
		{
			for (int i = mark; i < AkSoundEngine.PostedEvents.Count; i++)
			{
				if (AkSoundEngine.PostedEvents[i].EventName == audioEvent)
				{
					return true;
				}
			}
			return false;
		}

		static UITextRollWindow StartEpilogue()
		{
			TestScene.Boot();
			TestScene.Frames(2);
			UITextRollWindow window = UITextRollWindow.Instance;
			window.StartTextRoll(Epilogue());
			return window;
		}

		[Fact]
		public void TextRollFadesInEachParagraphThenHandsBack()
		{
			UITextRollWindow window = StartEpilogue();
			int mark = AkSoundEngine.PostedEvents.Count;
			Assert.True(window.IsVisible);
			// The first letter goes to the capital labels, the rest to the text label.
			Assert.Equal("W", window.CapitularLabels[0].text);
			Assert.Equal(First + "\n" + Second, window.TextLabel.text);
			// A second roll is refused while one plays.
			window.StartTextRoll(TextRollSettingsGameData.Empty);
			Assert.Equal(First + "\n" + Second, window.TextLabel.text);

			Assert.True(Until(() => window.TextLabel.text.Contains("<alpha=#FF>" + First), 10f));
			Assert.Equal("mus_epilogue", SingletonBehavior<GameMusicManager>.Instance.CurrentScriptedMusic);
			Assert.Contains("<alpha=#00>" + Second, window.TextLabel.text);
			Assert.StartsWith("<alpha=#FF>", window.CapitularLabels[1].text);
			Assert.True(PostedSince(mark, "vo_epilogue_01"));
			Assert.False(PostedSince(mark, "vo_epilogue_02"));
			// The next paragraph starts 5 s after the first began to fade in (1 s after its fade ended).
			Assert.True(Until(() => PostedSince(mark, "vo_epilogue_02"), 1.5f));
			Assert.True(Until(() => window.TextLabel.text.Contains("<alpha=#FF>" + Second), 5f));

			// Then the hold, the panel's fade out, and the window hands back to the game.
			Assert.True(Until(() => !window.IsVisible, 15f));
			Assert.Equal(First + "\n" + Second, window.TextLabel.text);
			Assert.Equal(0f, window.TextPanel.alpha);
			Assert.Null(SingletonBehavior<GameMusicManager>.Instance.CurrentScriptedMusic);
			Assert.True(SingletonBehavior<FadeManager>.Instance.IsFadedToBlack);
		}

		[Fact]
		public void CloseStopsTheRollAndLetsAnotherStart()
		{
			UITextRollWindow window = StartEpilogue();
			Assert.True(Until(() => window.TextLabel.text.Contains("<alpha=#80>" + First), 6f));
			Press(KeyCode.Escape);
			Assert.False(window.IsVisible);
			Assert.Null(SingletonBehavior<GameMusicManager>.Instance.CurrentScriptedMusic);
			Assert.True(SingletonBehavior<FadeManager>.Instance.IsFadedToBlack);
			window.StartTextRoll(Epilogue());
			Assert.True(window.IsVisible);
			Assert.Equal(First + "\n" + Second, window.TextLabel.text);
		}

		[Fact]
		public void ContinueSkipsTheFadeAndTheWaitAfterIt()
		{
			UITextRollWindow window = StartEpilogue();
			int mark = AkSoundEngine.PostedEvents.Count;
			Assert.True(Until(() => PostedSince(mark, "vo_epilogue_01"), 4f));
			Press(KeyCode.Space);
			Assert.Contains("<alpha=#FF>" + First, window.TextLabel.text);
			Assert.True(Until(() => PostedSince(mark, "vo_epilogue_02"), 0.2f));
			// The press is spent: the second paragraph fades in at its own pace.
			EngineHost.Step(0.1f);
			Assert.DoesNotContain("<alpha=#FF>" + Second, window.TextLabel.text);
		}

		static UIVersionNumber Overlay()
		{
			TestScene.Boot();
			TestScene.Frames(2);
			UIVersionNumber overlay = Host.Start.HudRoot.GetComponentInChildren<UIVersionNumber>();
			// The overlay is blank while the game scene is up; it shows in the front end.
			Assert.Equal(string.Empty, overlay.GetComponent<IUIText>().text);
			UnityEngine.Object.DestroyImmediate(GameUtilities.Instance.gameObject);
			return overlay;
		}

		[Fact]
		public void VersionOverlayShowsTheVersionAndTestArguments()
		{
			IUIText label = Overlay().GetComponent<IUIText>();
			try
			{
				Conditionals.AddTestCommandLineArg("uibroll");
				Assert.StartsWith(ProductConfiguration.GetVersion() + " ", label.text);
				Assert.EndsWith(" uibroll", label.text);
				Conditionals.RemoveTestCommandLineArg("uibroll");
				Assert.DoesNotContain("uibroll", label.text);
			}
			finally
			{
				Conditionals.RemoveTestCommandLineArg("uibroll");
			}
		}

		[Fact]
		public void VersionOverlayNamesTheOwnedExpansions()
		{
			UIVersionNumber overlay = Overlay();
			ProductConfiguration.EnsurePackagesInitialized();
			try
			{
				// A free pack alone is no expansion; with a paid one, each owned pack adds its letter.
				ProductConfiguration.ActivePackage = ProductPackage.BaseGame | ProductPackage.LAXA;
				overlay.UpdateText();
				Assert.DoesNotContain("LAX", overlay.GetComponent<IUIText>().text);
				ProductConfiguration.ActivePackage = ProductPackage.BaseGame | ProductPackage.LAX2 | ProductPackage.LAXA;
				overlay.UpdateText();
				Assert.StartsWith(ProductConfiguration.GetVersion() + "  LAX2A", overlay.GetComponent<IUIText>().text);
			}
			finally
			{
				ProductConfiguration.ActivePackage = ProductPackage.BaseGame;
			}
		}
	}
}
