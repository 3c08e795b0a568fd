/*
 * Drives the soulbind prompts, the scripted-interaction check notice, the party picker and the
 * status-effect bundle line through a booted test scene, asserting on the UI state each step
 * leaves. The helpers open a conversation either through a ScriptedInteraction component or
 * directly through ConversationManager, pick responses, and answer whichever message box is in
 * front, so each test reads as the player's sequence of clicks. Every test begins with
 * TestScene.Boot, and several run frames so that tweens and timers move before the asserts. The
 * state sits in singletons such as UIWindowManager, UIScriptedInteractionManager and
 * UIScriptedInteractionSuccessNotification, so the order of calls inside a test matters.
 */
using System;
using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class NoticeTests
	{
		/// <summary>
		/// Game data IDs loaded by the tests: two soulbindable equippables with different
		/// restrictions, the gate and hatch conversations, and the status effect shown on the
		/// bundle line.
		/// </summary>
		static readonly Guid PlayerOnlyID = new Guid("00000000-0000-4000-8000-000000014201");
		static readonly Guid WizardOnlyID = new Guid("00000000-0000-4000-8000-000000014202");
		static readonly Guid GateID = new Guid("00000000-0000-4000-8000-000000014210");
		static readonly Guid WeakenedID = new Guid("00000000-0000-4000-8000-000000014220");
		static readonly Guid HatchID = new Guid("00000000-0000-4000-8000-000000014410");

		/// <summary>
		/// Each call allocates a fresh equippable from the game data, and
		/// SoulbindAnswerActsOnlyOnItsOwnDialog relies on two calls with one ID giving two
		/// separately bound items.
		/// </summary>
		static Equippable Item(Guid id)
		{
			return ItemManager.AllocateEquippable(ResourceManager.GetGameDataObject<EquippableGameData>(id), false);
		}

		/// <summary>The message box in front, answered.</summary>
		static UIMessageBox Answer(UIMessageBox.Result result)
		{
			// The cast assumes the last action left a message box in front; if it did not, the
			// cast throws and the test fails here. The box is returned after closing so that
			// callers can still check its Style and text.
			UIMessageBox box = (UIMessageBox)UIWindowManager.Instance.FrontWindow;
			box.Close(result);
			return box;
		}

		/// <summary>The gate's conversation in the conversation window: run by a scripted interaction the player starts, or plain.</summary>
		static UIConversationManager Gate(GameObject player, bool scripted)
		{
			return Interaction(player, GateID, scripted);
		}

		/// <summary>
		/// Either path fills the same conversation window singleton, which is what makes the
		/// scripted and plain runs of one conversation comparable. On the scripted path,
		/// Assert.True fails the test at once if the interaction refuses to start.
		/// </summary>
		static UIConversationManager Interaction(GameObject player, Guid conversationID, bool scripted)
		{
			if (scripted)
			{
				// Each scripted call makes a new GameObject for the interaction, and that object
				// stays in the scene for the rest of the test.
				ScriptedInteraction interaction = new GameObject("Interaction").AddComponent<ScriptedInteraction>();
				interaction.Conversation = new ConversationReference(conversationID);
				Assert.True(interaction.StartInteraction(player));
			}
			else
			{
				ConversationManager.Instance.StartConversation(conversationID, player, false);
			}
			return UIConversationManager.Instance;
		}

		static void Click(Component button)
		{
			// SendMessage calls OnClick on every component of the button's GameObject that defines
			// it, which triggers the same handler a pointer click would.
			button.gameObject.SendMessage("OnClick");
		}

		/// <summary>Picks the response; in a scripted interaction its checks' character, the player, is confirmed in the party picker first.</summary>
		static void Respond(UIConversationManager window, int index)
		{
			// GetClone(index) is the response's position in the player box. When a scripted
			// interaction is active, the response's check waits in the party picker, so the picker
			// must be visible and the first portrait is clicked; in these scenes portrait 0 is the
			// player's, as the hatch test asserts.
			window.PlayerBox.Responses.GetClone(index).GetComponent<UIConversationResponse>().SelectResponse();
			if (ScriptedInteraction.ActiveInteraction != null)
			{
				UIScriptedInteractionManager picker = UIScriptedInteractionManager.Instance;
				Assert.True(picker.IsVisible);
				Click(picker.PartyPortraits[0].Frame);
			}
		}

		static UIScriptedInteractionPartyPortrait PortraitOf(GameObject character)
		{
			// Array.Find returns null when no portrait shows that character, so callers would then
			// fail with a NullReferenceException on the portrait.
			return Array.Find(UIScriptedInteractionManager.Instance.PartyPortraits, p => p.SelectedObject == character.GetComponent<CharacterStats>());
		}

		static GameObject Companion()
		{
			// Spawns a second character from the player's own character ID, lets two frames run,
			// and then requires that it joins as an active primary member, so the picker has two
			// portraits to compare.
			GameObject companion = Host.Start.SpawnCharacter("Companion", Host.Start.PlayerCharacterID, false);
			TestScene.Frames(2);
			Assert.True(PartyManager.Instance.AddToParty(companion, PartyMemberType.Primary, PartyMemberStatus.Active));
			return companion;
		}

		[Fact]
		public void InspectWindowsSoulbindButtonAsksAndBindsToTheOnlyClassOnYes()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(1);
			Equippable item = Item(PlayerOnlyID);
			// Examining the player-only item as the player shows the soulbind button; clicking it
			// only opens a prompt, and the item stays unbound until the prompt is answered.
			UIItemInspectManager.Examine(item, report.Player);
			UIMultiSpriteImageButton button = UIItemInspectManager.Instance.SoulbindButton;
			Assert.True(button.gameObject.activeInHierarchy);
			button.gameObject.SendMessage("OnClick");
			Assert.False(item.Soulbind.IsBound);
			UIMessageBox box = Answer(UIMessageBox.Result.Affirmative);
			Assert.Equal(UIMessageBox.ButtonStyle.YesNo, box.Style);
			// The yes/no prompt names Fighter because the player's only class is Fighter, and that
			// class is what the bind records.
			Assert.Contains("Fighter", box.TextLabel.text);
			Assert.True(item.Soulbind.IsBound);
			Assert.Equal(CharacterClass.Fighter, item.Soulbind.BoundClass);
			// Once bound, the button unbinds it.
			button.gameObject.SendMessage("OnClick");
			Answer(UIMessageBox.Result.Affirmative);
			Assert.False(item.Soulbind.IsBound);
			// An item without a soulbind has no button.
			UIItemInspectManager.Examine(ItemManager.AllocateEquippable(ResourceManager.GetGameDataObject<EquippableGameData>(Host.Start.StartItemID), false), report.Player);
			// activeSelf checks the button itself, so the assert still holds if a parent is
			// visible.
			Assert.False(button.gameObject.activeSelf);
		}

		[Fact]
		public void SoulbindRefusesOtherCharactersAndClasses()
		{
			Host.Start.Report report = TestScene.Boot();
			GameObject companion = Host.Start.SpawnCharacter("Companion", Host.Start.PlayerCharacterID, false);
			Equippable playerOnly = Item(PlayerOnlyID);
			// The companion is not in the party and is not the player, so the refusal comes as a
			// single-button Ok notice rather than a question, and the item stays unbound.
			UISoulbindMessages.TryBind(playerOnly, companion);
			Assert.Equal(UIMessageBox.ButtonStyle.Ok, Answer(UIMessageBox.Result.Affirmative).Style);
			Assert.False(playerOnly.Soulbind.IsBound);
			Equippable wizardOnly = Item(WizardOnlyID);
			UISoulbindMessages.TryBind(wizardOnly, report.Player);
			// A class mismatch gives a notice whose text starts "Only [", and the wizard-only item
			// is not bound to the Fighter player.
			Assert.StartsWith("Only [", Answer(UIMessageBox.Result.Affirmative).TextLabel.text);
			Assert.False(wizardOnly.Soulbind.IsBound);
		}

		[Fact]
		public void SoulbindOfMulticlassAsksWhichClassFirst()
		{
			Host.Start.Report report = TestScene.Boot();
			// One wizard level makes the player a Fighter-Wizard, so a bind first asks which class
			// to use, and the selector lists both classes as its two entries.
			report.Player.GetComponent<CharacterStats>().SetClassLevel(CharacterClass.Wizard, 1);
			Equippable item = Item(PlayerOnlyID);
			UISelectorWindow selector = UISingletonHudWindow<UISelectorWindow>.Instance;
			UISoulbindMessages.TryBind(item, report.Player);
			Assert.True(selector.Visible);
			Assert.Equal(2, selector.GetComponentInChildren<UIPopulator>(true).ActiveChildCount);
			// Closed without a choice: nothing more is asked.
			selector.HideWindow();
			Assert.False(UIWindowManager.Instance.FrontWindow is UIMessageBox);
			UISoulbindMessages.TryBind(item, report.Player);
			// Choosing the wizard class moves on to the confirmation box, whose text names that
			// class; answering yes binds the item to Wizard.
			selector.Select(CustomGameDataLookup.GetCharacterClassGameDataObject(CharacterClass.Wizard));
			Assert.Contains("Wizard class", Answer(UIMessageBox.Result.Affirmative).TextLabel.text);
			Assert.Equal(CharacterClass.Wizard, item.Soulbind.BoundClass);
		}

		[Fact]
		public void SoulbindAnswerActsOnlyOnItsOwnDialog()
		{
			Host.Start.Report report = TestScene.Boot();
			Equippable first = Item(PlayerOnlyID);
			Equippable second = Item(PlayerOnlyID);
			UISoulbindMessages.TryBind(first, report.Player);
			Answer(UIMessageBox.Result.Affirmative);
			// Keeping the first bound, then binding the second: the earlier dialogs' answers are not replayed.
			UISoulbindMessages.TryUnbind(first.Soulbind);
			Answer(UIMessageBox.Result.Negative);
			UISoulbindMessages.TryBind(second, report.Player);
			Answer(UIMessageBox.Result.Affirmative);
			Assert.True(first.Soulbind.IsBound);
			Assert.True(second.Soulbind.IsBound);
			// This yes must unbind only the first item. The second stays bound, showing that each
			// answer reaches only the box it closes.
			UISoulbindMessages.TryUnbind(first.Soulbind);
			Answer(UIMessageBox.Result.Affirmative);
			Assert.False(first.Soulbind.IsBound);
			Assert.True(second.Soulbind.IsBound);
		}

		[Fact]
		public void ScriptedInteractionCheckShowsSuccessNotice()
		{
			Host.Start.Report report = TestScene.Boot();
			UIConversationManager window = Gate(report.Player, true);
			// Response 0 runs one check that the player passes: the speaker line reports success,
			// the notice shows one stat row, and a forward tweener means the notice has scrolled
			// in.
			Respond(window, 0);
			UIScriptedInteractionSuccessNotification notice = UIScriptedInteractionSuccessNotification.Instance;
			Assert.EndsWith("It gives way.", window.SpeakerBox.Text);
			Assert.Equal("Success", notice.SuccessTypeLabel.text);
			Assert.Equal(1, notice.StatChecks.ActiveChildCount);
			Assert.True(notice.ScrollTweener.forward);
		}

		[Fact]
		public void ScriptedInteractionMixedChecksArePartialAndNextLineScrollsOut()
		{
			Host.Start.Report report = TestScene.Boot();
			UIConversationManager window = Gate(report.Player, true);
			// Response 1 runs two checks, and one of them fails. The label reads Partial Success,
			// and the failed row (clone 1) takes the FailedCheck colour.
			Respond(window, 1);
			UIScriptedInteractionSuccessNotification notice = UIScriptedInteractionSuccessNotification.Instance;
			Assert.EndsWith("It does not budge.", window.SpeakerBox.Text);
			Assert.Equal("Partial Success", notice.SuccessTypeLabel.text);
			Assert.Equal(2, notice.StatChecks.ActiveChildCount);
			Assert.Equal(UIGlobalColor.Instance.FailedCheck, notice.StatChecks.GetClone(1).GetComponent<UISprite>().color);
			// Moving to the next line sends the notice back out: the tweener plays in reverse.
			window.Continue();
			Assert.False(notice.ScrollTweener.forward);
		}

		[Fact]
		public void ScriptedInteractionNoticeStillInScrollsOutBeforeShowingNewChecks()
		{
			Host.Start.Report report = TestScene.Boot();
			UIConversationManager window = Gate(report.Player, true);
			Respond(window, 1);
			UIScriptedInteractionSuccessNotification notice = UIScriptedInteractionSuccessNotification.Instance;
			// Ten frames leave the notice on screen, so the next check result arrives while the
			// notice is still in.
			TestScene.Frames(10);
			window.Continue();
			Respond(window, 0);
			// Right after the new response the notice still shows the old partial result while it
			// scrolls out. After 70 frames it has come back in with the new Success result.
			Assert.Equal("Partial Success", notice.SuccessTypeLabel.text);
			Assert.False(notice.ScrollTweener.forward);
			TestScene.Frames(70);
			Assert.Equal("Success", notice.SuccessTypeLabel.text);
			Assert.True(notice.ScrollTweener.forward);
		}

		[Fact]
		public void ScriptedInteractionHiddenFailureIsLeftOutAndTwoPassesAreCompleteSuccess()
		{
			Host.Start.Report report = TestScene.Boot();
			UIConversationManager window = Gate(report.Player, true);
			// Response 3 has two passing checks and one hidden failing check. The hidden one is
			// neither shown nor counted, so the result is Complete Success with two rows.
			Respond(window, 3);
			UIScriptedInteractionSuccessNotification notice = UIScriptedInteractionSuccessNotification.Instance;
			Assert.EndsWith("It clicks open.", window.SpeakerBox.Text);
			Assert.Equal("Complete Success", notice.SuccessTypeLabel.text);
			Assert.Equal(2, notice.StatChecks.ActiveChildCount);
		}

		[Fact]
		public void CheckOnAPartyMemberAsksToConfirmOnlyThatMember()
		{
			Host.Start.Report report = TestScene.Boot();
			GameObject companion = Companion();
			UIConversationManager window = Gate(report.Player, true);
			// Clicking the response directly, rather than through Respond, keeps the picker open
			// so its portraits can be checked. The companion is unavailable because this check is
			// on the player only.
			Click(window.PlayerBox.Responses.GetClone(0).GetComponent<UIConversationResponse>());
			UIScriptedInteractionManager picker = UIScriptedInteractionManager.Instance;
			Assert.True(picker.IsVisible);
			Assert.False(PortraitOf(companion).IsAvailable);
			// The player's portrait previews the might that the checks after the response test.
			Assert.EndsWith(" 13", PortraitOf(report.Player).SkillsPreview.transform.Find("m_skillsLabel").GetComponent<TMPro.TMP_Text>().text);
			// A click on the unavailable companion does not run the response, so the speaker line
			// stays at its opening text.
			Click(PortraitOf(companion).Frame);
			Assert.EndsWith("rusted shut.", window.SpeakerBox.Text);
			// Closed without a pick, the response waits for another click.
			picker.HideWindow();
			// Hiding the picker also ends the interaction manager's pending pick, and the response
			// can be clicked again.
			Assert.False(picker.InteractionManager.IsActive);
			Assert.EndsWith("rusted shut.", window.SpeakerBox.Text);
			Click(window.PlayerBox.Responses.GetClone(0).GetComponent<UIConversationResponse>());
			Click(PortraitOf(report.Player).Frame);
			Assert.EndsWith("It gives way.", window.SpeakerBox.Text);
		}

		[Fact]
		public void OutsideScriptedInteractionNoCheckIsShown()
		{
			Host.Start.Report report = TestScene.Boot();
			// With scripted false no interaction is active, so Respond skips the picker. The
			// response still succeeds, but the notice is never scrolled in.
			UIConversationManager window = Gate(report.Player, false);
			Respond(window, 0);
			Assert.EndsWith("It gives way.", window.SpeakerBox.Text);
			Assert.False(UIScriptedInteractionSuccessNotification.Instance.ScrollTweener.forward);
		}

		[Fact]
		public void SelectPartyMemberResponseOpensThePickerWhosePickIsStoredAndMovesOn()
		{
			Host.Start.Report report = TestScene.Boot();
			// One frame runs before the interaction starts, unlike the gate tests.
			TestScene.Frames(1);
			UIConversationManager window = Interaction(report.Player, HatchID, true);
			Click(window.PlayerBox.Responses.GetClone(0).GetComponent<UIConversationResponse>());
			UIScriptedInteractionManager picker = UIScriptedInteractionManager.Instance;
			Assert.True(picker.IsVisible);
			Assert.EndsWith("Who will try it?", window.SpeakerBox.Text);
			// One portrait a party member: the player's, available and clickable.
			UIScriptedInteractionPartyPortrait portrait = picker.PartyPortraits[0];
			Assert.Same(report.Player.GetComponent<CharacterStats>(), portrait.SelectedObject);
			Assert.True(portrait.IsAvailable);
			Assert.False(picker.PartyPortraits[1].gameObject.activeSelf);
			Click(portrait.Frame);
			// The pick is stored as the player's object ID in skill-check slot 0. The picker then
			// closes, and the conversation moves to its next line.
			Assert.Equal(InstanceID.GetObjectID(report.Player), SpecialCharacterInstanceID.GetSkillCheckGuid(0));
			Assert.False(picker.Visible);
			Assert.EndsWith("The hatch creaks open.", window.SpeakerBox.Text);
		}

		[Fact]
		public void ClassPickOffersOnlyMembersOfTheClass()
		{
			Host.Start.Report report = TestScene.Boot();
			GameObject companion = Companion();
			report.Player.GetComponent<CharacterStats>().SetClassLevel(CharacterClass.Wizard, 1);
			UIConversationManager window = Interaction(report.Player, HatchID, true);
			// Response 1 asks for a wizard, and only the player was given a wizard level.
			Click(window.PlayerBox.Responses.GetClone(1).GetComponent<UIConversationResponse>());
			UIScriptedInteractionManager picker = UIScriptedInteractionManager.Instance;
			// The companion, no wizard, can't be picked.
			Assert.False(PortraitOf(companion).IsAvailable);
			Click(PortraitOf(companion).Frame);
			// A click on an unavailable portrait leaves the picker open and stores nothing.
			Assert.True(picker.IsVisible);
			Click(PortraitOf(report.Player).Frame);
			Assert.Equal(InstanceID.GetObjectID(report.Player), SpecialCharacterInstanceID.GetSkillCheckGuid(0));
			Assert.EndsWith("The ward fades.", window.SpeakerBox.Text);
		}

		[Fact]
		public void StatusEffectLineShowsBundleDurationAndAffliction()
		{
			Host.Start.Report report = TestScene.Boot();
			StatusEffectManager effects = report.Player.GetComponent<StatusEffectManager>();
			effects.AddNewEffect(ResourceManager.GetGameDataObject<StatusEffectGameData>(WeakenedID), null);
			StatusEffectBundle bundle = effects.StatusEffectBundles[0];
			UIStatusEffectBundleLine line = Host.Start.HudRoot.GetComponentInChildren<UIStatusEffectBundleLine>(true);
			// Load fills the line from the bundle. The name label holds the effect name, followed
			// by the time left to one decimal inside a black colour tag.
			line.Load(bundle);
			TMPro.TextMeshPro name = line.transform.Find("m_nameLabel").GetComponent<TMPro.TextMeshPro>();
			float left = bundle.GetMaxDurationLeft();
			// Requiring more than four seconds keeps the later one-second drop from reaching zero.
			Assert.True(left > 4f);
			Assert.Equal("Weakened<color=#000000> (" + left.ToString("0.0") + " sec)</color>", name.text);
			UIStatusEffectAfflictionLabel affliction = line.GetComponentsInChildren<UIStatusEffectAfflictionLabel>()[0];
			Assert.Equal("\u2022 <sprite name=\"Weakened\"> Weakened <sprite name=\"Tooltip_counterIcon\"> <sprite name=\"Strength\">",
				affliction.GetComponent<TMPro.TextMeshPro>().text);
			// The test expects 60 frames to take exactly one second off the displayed time, with
			// the label updated each time.
			TestScene.Frames(60);
			Assert.Contains("(" + (left - 1f).ToString("0.0") + " sec)", name.text);
		}

		[Fact]
		public void StatusEffectLineReloadedDropsOldAfflictionsAndTintsSuspendedEffect()
		{
			Host.Start.Report report = TestScene.Boot();
			StatusEffectManager effects = report.Player.GetComponent<StatusEffectManager>();
			effects.AddNewEffect(ResourceManager.GetGameDataObject<StatusEffectGameData>(WeakenedID), null);
			// A second, separate effect gives a second bundle, read below as index 1.
			effects.AddNewEffect(ResourceManager.GetGameDataObject<StatusEffectGameData>(new Guid("00000000-0000-4000-8000-000000006004")), null);
			UIStatusEffectBundleLine line = Host.Start.HudRoot.GetComponentInChildren<UIStatusEffectBundleLine>(true);
			UIPopulator afflictions = line.GetComponentInChildren<UIPopulator>(true);
			line.Load(effects.StatusEffectBundles[0]);
			Assert.Equal(1, afflictions.ActiveChildCount);
			Assert.True(line.HasAdvancedContent);
			StatusEffectBundle might = effects.StatusEffectBundles[1];
			// Suspending the second bundle's effect tints its name with SuppressedEffect.
			// Reloading the same line also clears the first bundle's affliction row and its
			// advanced content, so Load leaves nothing from the previous bundle behind.
			might.StatusEffects[0].Suspend();
			line.Load(might);
			Assert.Equal(0, afflictions.ActiveChildCount);
			Assert.False(line.HasAdvancedContent);
			Assert.Equal(UIGlobalColor.Instance.SuppressedEffect, line.transform.Find("m_nameLabel").GetComponent<TMPro.TextMeshPro>().color);
		}
	}
}
