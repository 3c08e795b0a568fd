/*
 * Tests the level-up summary, the class window shown when a companion joins, and the option picker
 * window. Character builds a party character on an inactive object, fills its data references and
 * components, then activates it and waits a frame. LevelUp opens character creation in level-up
 * mode on a fresh character and returns the summary notification, whose private labels Label reads
 * by reflection. The companion tests call AddToPartyWithClassOverrides and click the window's
 * buttons; the picker tests fill UISelectorWindow with Set, subscribe to its Callback and show and
 * hide it.
 */
using System;
using System.Collections.Generic;
using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LevelUpTests
	{
		static readonly Guid MercenaryID = new Guid("00000000-0000-4000-8000-000000014101");
		static readonly Guid SellswordID = new Guid("00000000-0000-4000-8000-000000014102");
		/// <summary>
		/// The progression table that a companion is expected to end up with once Rogue is chosen.
		/// </summary>
		static readonly Guid RogueTableID = new Guid("00000000-0000-4000-8000-000000014103");
		static readonly Guid FighterID = new Guid("00000000-0000-4000-8000-000000000041");

		static T Data<T>(Guid id) where T : GameDataObject
		{
			return ResourceManager.GetGameDataObject<T>(id);
		}

		/// <summary>A party character as its prefab holds it (with the companion's instance ID, for a companion).</summary>
		static CharacterStatsMutable Character(Guid companionID)
		{
			GameObject go = new GameObject("Character");
			// The object stays inactive until every component and reference is in place, so the
			// components' Unity startup sees them all.
			go.SetActive(false);
			CharacterStatsMutable stats = go.AddComponent<CharacterStatsMutable>();
			stats.CharacterStatsData = new CharacterStatsGameDataReference();
			// Every character built here, companions included, points at the player character's
			// stats data.
			stats.CharacterStatsData.ID = Host.Start.PlayerCharacterID;
			// An empty companion ID builds a plain character without a CompanionInstanceID.
			if (companionID != Guid.Empty)
			{
				CompanionInstanceID instance = go.AddComponent<CompanionInstanceID>();
				instance.Companion = new CompanionGameDataReference();
				instance.Companion.ID = companionID;
			}
			go.AddComponent<NPCAppearance>();
			go.AddComponent<Portrait>();
			go.AddComponent<Equipment>();
			go.AddComponent<AIController>();
			go.SetActive(true);
			// One frame after activation lets the new components run before the tests use them.
			TestScene.Frames(1);
			return stats;
		}

		/// <summary>Opens the level-up of a fresh character to the level; returns the summary page's notification.</summary>
		static UILevelUpNotification LevelUp(int level)
		{
			GameObject target = Character(Guid.Empty).gameObject;
			// Each call builds a new character, so the summaries for different levels do not share
			// state.
			UICharacterCreationManager.Instance.OpenCharacterCreation(UICharacterCreationManager.CharacterCreationType.LevelUp, target, 0, level, 0, false);
			// Includes inactive objects, because the summary page may not be showing yet.
			return UICharacterCreationManager.Instance.GetComponentInChildren<UILevelUpNotification>(true);
		}

		static TMPro.TextMeshPro Label(UILevelUpNotification notification, string field)
		{
			// Reads a private instance field by name; GetField returns null for a name that does
			// not exist, and the GetValue call then throws.
			return (TMPro.TextMeshPro)typeof(UILevelUpNotification).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(notification);
		}

		[Fact]
		public void LevelUpSummaryTellsWhatTheCharacterGained()
		{
			TestScene.Boot();
			UILevelUpNotification notification = LevelUp(2);
			string name = IDisplayNameUtilities.GetName(UICharacterCreationManager.Instance.ActiveCharacter);
			Assert.Equal(name + " has reached level 2!", Label(notification, "m_characterLevelUpLabel").text);
			Assert.Equal(" • New skill points", Label(notification, "m_skillsLabel").text);
			Assert.Equal(" • New Fighter abilities", Label(notification, "m_abilitiesLabel").text);
			Assert.False(Label(notification, "m_powerLevelLabel").gameObject.activeSelf);
			Assert.False(Label(notification, "m_proficiencyLabel").gameObject.activeSelf);
		}

		[Fact]
		public void LevelUpSummaryShowsPowerLevelAndProficiencyOnlyAtTheirLevels()
		{
			TestScene.Boot();
			// Single-class power level goes 1, 1, 2, 2: it rises at level 3; proficiency every fourth level.
			UILevelUpNotification notification = LevelUp(3);
			Assert.True(Label(notification, "m_powerLevelLabel").gameObject.activeSelf);
			Assert.Equal(" • New Fighter abilities of a higher power level", Label(notification, "m_abilitiesLabel").text);
			Assert.False(Label(notification, "m_proficiencyLabel").gameObject.activeSelf);
			notification = LevelUp(4);
			Assert.False(Label(notification, "m_powerLevelLabel").gameObject.activeSelf);
			Assert.True(Label(notification, "m_proficiencyLabel").gameObject.activeSelf);
			Assert.Equal(" • Weapon proficiency +1", Label(notification, "m_proficiencyLabel").text);
			// A multiclass character's line names both classes, the higher level first.
			notification = LevelUp(2);
			// The character is made multiclass and given a Rogue level, and the class-change
			// signal makes the summary redraw its lines.
			UICharacterCreationManager.Instance.ActiveCharacter.IsMulticlassCharacter = true;
			IHasCharacterClassesUtility.IncrementClassLevel(UICharacterCreationManager.Instance.ActiveCharacter, CharacterClass.Rogue);
			UICharacterCreationManager.Instance.SignalValueChanged(UICharacterCreationElement.ValueType.Class);
			Assert.Equal(" • New Fighter and Rogue abilities", Label(notification, "m_abilitiesLabel").text);
		}

		[Fact]
		public void CompanionJoinsWithTheClassChosenInTheWindow()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			CharacterStatsMutable stats = Character(MercenaryID);
			UIPartyClassSelection window = UIPartyClassSelection.Instance;
			// The companion stays out of the party while the window is open, as asserted below.
			PartyManager.Instance.AddToPartyWithClassOverrides(Data<CompanionGameData>(MercenaryID).CompanionGuid);
			Assert.True(window.Visible);
			Assert.True(window.IsSelectingClass);
			Assert.Equal("Fighter", window.ButtonOptions[0].TextLabel.text);
			Assert.Equal("Rogue", window.ButtonOptions[1].TextLabel.text);
			// Only two classes are offered, so the third button is hidden.
			Assert.False(window.ButtonOptions[2].gameObject.activeSelf);
			Assert.Equal(PartyMemberStatus.NotInParty, PartyManager.Instance.GetPartyMemberStatus(stats.gameObject));

			// The second option, Rogue, is selected, and accept applies it.
			window.ButtonOptions[1].SendMessage("OnClick");
			window.AcceptButton.SendMessage("OnClick");
			Assert.False(window.Visible);
			Assert.False(window.IsSelectingClass);
			Assert.Equal(RogueTableID, stats.ProgressionTable.ID);
			Assert.Equal(PartyMemberStatus.Active, PartyManager.Instance.GetPartyMemberStatus(stats.gameObject));
		}

		[Fact]
		public void QueuedCompanionGetsTheWindowOnceTheFirstHasChosen()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			CharacterStatsMutable mercenary = Character(MercenaryID);
			CharacterStatsMutable sellsword = Character(SellswordID);
			UIPartyClassSelection window = UIPartyClassSelection.Instance;
			PartyManager.Instance.AddToPartyWithClassOverrides(Data<CompanionGameData>(MercenaryID).CompanionGuid);
			// A second join waits while the window is taken.
			PartyManager.Instance.AddToPartyWithClassOverrides(Data<CompanionGameData>(SellswordID).CompanionGuid);
			Assert.Equal("Fighter", window.ButtonOptions[0].TextLabel.text);

			// Accept applies the first option, Fighter, and the window then opens for the queued
			// sellsword.
			window.AcceptButton.SendMessage("OnClick");
			Assert.Equal(PartyMemberStatus.Active, PartyManager.Instance.GetPartyMemberStatus(mercenary.gameObject));
			Assert.True(window.Visible);
			// The sellsword is offered only Rogue, so the second button is hidden.
			Assert.Equal("Rogue", window.ButtonOptions[0].TextLabel.text);
			Assert.False(window.ButtonOptions[1].gameObject.activeSelf);
			Assert.Equal(PartyMemberStatus.NotInParty, PartyManager.Instance.GetPartyMemberStatus(sellsword.gameObject));

			// The close button does not cancel: it applies the selected option too.
			window.CloseButton.SendMessage("OnClick");
			Assert.False(window.Visible);
			Assert.Equal(RogueTableID, sellsword.ProgressionTable.ID);
			Assert.Equal(PartyMemberStatus.Active, PartyManager.Instance.GetPartyMemberStatus(sellsword.gameObject));
		}

		[Fact]
		public void OptionPickerReportsNoPickOnceAndRefillsItsButtons()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			UISelectorWindow selector = UISingletonHudWindow<UISelectorWindow>.Instance;
			CharacterClassGameData fighter = Data<CharacterClassGameData>(FighterID);
			List<IDisplayName> picked = new List<IDisplayName>();
			selector.Set(new IDisplayName[] { fighter, fighter }, "Title", "Text");
			// This Set replaces the two earlier options, so only one button is active.
			selector.Set(new IDisplayName[] { fighter }, "Soulbind", "Which class?");
			selector.Callback.Subscribe(picked.Add);
			selector.ShowWindow();
			Assert.Equal(1, selector.GetComponentInChildren<UIPopulator>().ActiveChildCount);
			selector.HideWindow();
			// Hiding without a click reports a single null to the subscriber.
			Assert.Equal(new IDisplayName[] { null }, picked);
			// The subscription was used up by the first hide.
			selector.ShowWindow();
			selector.HideWindow();
			Assert.Single(picked);
		}

		[Fact]
		public void OptionPickerHandsBackTheClickedOption()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			UISelectorWindow selector = UISingletonHudWindow<UISelectorWindow>.Instance;
			List<IDisplayName> picked = new List<IDisplayName>();
			CharacterClassGameData fighter = Data<CharacterClassGameData>(FighterID);
			CharacterClassGameData rogue = CustomGameDataLookup.GetCharacterClassGameDataObject(CharacterClass.Rogue);
			selector.Set(new IDisplayName[] { fighter, rogue }, "Soulbind", "Which class?");
			selector.Callback.Subscribe(picked.Add);
			selector.ShowWindow();
			UIPopulator buttons = selector.GetComponentInChildren<UIPopulator>();
			Assert.Equal(2, buttons.ActiveChildCount);
			// GetClone(1) is the second button, which shows the second option's name.
			Assert.Equal("Rogue", buttons.GetClone(1).GetComponentInChildren<TMPro.TextMeshPro>().text);

			// A click on the option hides the window and reports that option once.
			buttons.GetClone(1).SendMessage("OnClick");
			Assert.False(selector.Visible);
			Assert.Equal(new IDisplayName[] { rogue }, picked);
		}
	}
}
