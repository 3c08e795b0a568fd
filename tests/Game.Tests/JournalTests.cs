/*
 * Tests the journal's bestiary, cyclopedia and tutorial pages by opening the journal with
 * ShowBestiaryReference or ShowWindow and a tab click, then reading the labels, images and list
 * items it builds. Entry resolves game data from a short numeric suffix, and List, ActiveLabels
 * and Entries find UI parts by GameObject name or component type. Click turns to a tab, waits a
 * frame for its list to be built, then clicks one entry. The kill-count test drives
 * BestiaryManager directly and reads the reveal through string.Format, with a bestiary entry as
 * the format provider.
 */
using System;
using System.Linq;
using Game.GameData;
using Game.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class JournalTests
	{
		static T Entry<T>(string id) where T : Onyx.GameDataObject
		{
			// Left-pads the suffix with zeros to twelve characters as the ID's last group, so
			// "5002" becomes "000000005002".
			return ResourceManager.GetGameDataObject<T>(new Guid("00000000-0000-4000-8000-" + id.PadLeft(12, '0')));
		}

		static UIJournalBestiaryAbilities List(string name)
		{
			// Includes inactive objects, so a list that is hidden can still be found; it is
			// matched by its GameObject name.
			return UIJournalManager.Instance.GetComponentsInChildren<UIJournalBestiaryAbilities>(true).First(l => l.name == name);
		}

		static string[] ActiveLabels(UIJournalBestiaryAbilities list)
		{
			// Reads only active ability items, so the hidden clones of a longer earlier list are
			// left out.
			return list.GetComponentsInChildren<UIJournalBestiaryAbility>().Select(a => a.Label.text).ToArray();
		}

		[Fact]
		public void BestiaryReferenceOpensTheJournalOnTheEntrysPages()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			BestiaryEntryGameData guard = Entry<BestiaryEntryGameData>("5002");
			UIJournalManager journal = UIJournalManager.Instance;
			journal.ShowBestiaryReference(guard);
			// The journal is checked a frame after the reference, once it has been shown.
			TestScene.Frames(1);
			Assert.True(journal.IsVisible);
			Assert.Equal(UIJournalManager.JournalScreen.Bestiary, journal.CurrentScreen);
			Assert.Equal("Bestiary/TownGuard.png", journal.GetComponentInChildren<UIJournalBestiaryImage>().GetComponent<UIDynamicLoadTexture>().Path);
			Assert.Equal(new[] { Entry<GenericAbilityGameData>("0051").GetDisplayName() }, ActiveLabels(List("Abilities")));
			// This entry has no immunities, so none of that list's items are active.
			Assert.Empty(ActiveLabels(List("Immunities")));

			UIJournalSimpleBestiary page = journal.GetComponentInChildren<UIJournalSimpleBestiary>();
			Assert.Equal("Town guards keep the peace in the harbour towns.", page.Description.text);
			Assert.Equal("Bestiary/TownGuard.png", page.Picture.Path);
		}

		[Fact]
		public void BestiaryAbilitiesListTheUnlocksInReachAndReuseTheirClones()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			UIJournalManager journal = UIJournalManager.Instance;
			// The wolf is level 1 and the settings list unlocks up to 2 levels above: its level 4 unlock stays out.
			journal.ShowBestiaryReference(Entry<BestiaryEntryGameData>("14503"));
			TestScene.Frames(1);
			UIJournalBestiaryAbilities abilities = List("Abilities");
			string[] wolf = { Entry<GenericAbilityGameData>("0051").GetDisplayName(), Entry<GenericAbilityGameData>("6011").GetDisplayName() };
			Assert.Equal(wolf, ActiveLabels(abilities));

			journal.CyclopediaCurrentBestiary = Entry<BestiaryEntryGameData>("5002");
			// Setting the current bestiary directly redraws the list: the guard has a single
			// ability.
			Assert.Single(ActiveLabels(abilities));
			// Counting inactive items too, the list holds three; with one taken off, two remain,
			// the wolf's count, so the guard's list made no new clones.
			Assert.Equal(2, abilities.GetComponentsInChildren<UIJournalBestiaryAbility>(true).Length - 1);

			// A reference that is not a bestiary entry opens the page without a selection: nothing is listed.
			journal.ShowBestiaryReference(Entry<GlossaryEntryGameData>("0101"));
			// The current bestiary is null, and the list and the image path are cleared along with
			// it.
			Assert.Null(journal.CyclopediaCurrentBestiary);
			Assert.Empty(ActiveLabels(abilities));
			Assert.Null(journal.GetComponentInChildren<UIJournalBestiaryImage>().GetComponent<UIDynamicLoadTexture>().Path);
		}

		[Fact]
		public void BestiaryRevealsEntriesAndStatsByKillCount()
		{
			TestScene.Boot();
			BestiaryManager bestiary = BestiaryManager.Instance;
			BestiaryEntryGameData humans = Entry<BestiaryEntryGameData>("5001");
			BestiaryEntryGameData guard = Entry<BestiaryEntryGameData>("5002");
			BestiaryEntryGameData wolf = Entry<BestiaryEntryGameData>("14503");
			string unknown = GuiStringTable.GetText((int)GuiStringTable.Index.BESTIARY_SECTION_UNKNOWN);
			string might = wolf.CharacterStats.GetPropertyByIndex(IndexableStat.Might).ToString();
			// The entry is passed as both format provider and argument, so format names such as
			// Name and Kills select a section, which reads as unknown before any kill.
			Assert.Equal(unknown + "|" + unknown, string.Format(wolf, "{0:Name}|{0:Kills}", wolf));

			// Name and kills show at the first kill (a wolf the player kills), health at half the kills to master, the rest at all of them.
			GameObject creature = Host.Start.SpawnCharacter("Wolf", new Guid("00000000-0000-4000-8000-000000014501"), false);
			TestScene.Frames(2);
			// A kill by the player's object is recorded, so the wolf's count becomes one.
			creature.GetComponent<Health>().Kill(GameState.PlayerCharacter.gameObject, null, false);
			Assert.Equal(wolf.CharacterStats.GetDisplayName(Gender.Neuter) + "|1|" + unknown, string.Format(wolf, "{0:Name}|{0:Kills}|{0: might }", wolf));
			// After the one kill the health section is already revealed while might stays unknown.
			Assert.NotEqual(unknown, wolf.GetStatByIndex(IndexableStat.Health));
			bestiary.RecordKill(wolf);
			// With a second kill recorded, might shows its real value.
			Assert.Equal(might, string.Format(wolf, "{0:Might}", wolf));

			// A group shows once one of its creatures is killed, with the killed ones under it.
			UITreeListItem item = new GameObject("Humans").AddComponent<UITreeListItem>();
			item.SetContent(humans);
			item.Expand();
			Assert.False(humans.IsVisible());
			Assert.Empty(item.Children);
			bestiary.RecordKill(guard);
			// SetContent and Expand run again, because the children are listed only when the item
			// is expanded.
			item.SetContent(humans);
			item.Expand();
			Assert.True(humans.IsVisible());
			// Only the killed guard is listed under the group.
			Assert.Equal(new object[] { guard }, item.Children);
		}

		/// <summary>The items of the journal's entry list that show an entry, in list order.</summary>
		static UITreeListItem[] Entries()
		{
			UITreeListItem list = UIJournalManager.Instance.EntryList;
			// GetComponentsInChildren also returns the list's own component, so it is filtered out
			// to leave only the entries.
			return list.GetComponentsInChildren<UITreeListItem>().Where(item => item != list).ToArray();
		}

		/// <summary>Turns to the tab's page and, a frame later, clicks the entry (its content, or its label's text).</summary>
		static UITreeListItem Click(UIMultiSpriteImageButton tab, object entry)
		{
			tab.gameObject.SendMessage("OnClick");
			TestScene.Frames(1);
			// Matches an entry by its content reference or, when a string is given, by its label
			// text.
			UITreeListItem item = Entries().First(e => e.Content == entry || e.Label.text == entry as string);
			item.gameObject.SendMessage("OnClick");
			return item;
		}

		[Fact]
		public void CyclopediaTabListsItsEntriesAndAClickShowsOneNarrowedByItsImage()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			UIJournalManager journal = UIJournalManager.Instance;
			journal.ShowWindow();
			TestScene.Frames(1);
			UIMultiSpriteImageButton tab = journal.ScreenTabs[(int)UIJournalManager.JournalScreen.Cyclopedia];
			CyclopediaEntry entry = CyclopediaManager.Instance.EntryList.Entries[1];
			// The entry list is shared through CyclopediaManager.Instance, so the added image is
			// removed in the finally block.
			entry.Image = new Texture2D(2, 2);
			try
			{
				Click(tab, "Souls");
				Assert.Equal(UIJournalManager.JournalScreen.Cyclopedia, journal.CurrentScreen);
				Assert.Equal(2, Entries().Count());
				UIJournalCyclopediaContent content = journal.GetComponentInChildren<UIJournalCyclopediaContent>();
				Assert.Equal("Every living being carries a soul.", content.DescriptionLabel.text);
				Assert.Equal(1f, content.Image.alpha);
				// With an image shown, the description is narrowed to MaxWidthWithImage; the entry
				// without one gets a wider line.
				Assert.Equal(content.MaxWidthWithImage, content.DescriptionLabel.lineWidth);
				Click(tab, CyclopediaManager.Instance.EntryList.Entries[0]);
				Assert.Equal(0f, content.Image.alpha);
				Assert.True(content.DescriptionLabel.lineWidth > content.MaxWidthWithImage);
				// The other pages are hidden.
				Assert.Null(journal.GetComponentInChildren<UIJournalSimpleBestiary>());
			}
			finally
			{
				entry.Image = null;
			}
		}

		[Fact]
		public void BestiaryAndTutorialTabsOpenTheirGroupsAndShowTheirEntries()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			UIJournalManager journal = UIJournalManager.Instance;
			journal.ShowWindow();
			BestiaryEntryGameData guard = Entry<BestiaryEntryGameData>("5002");
			// The guard's kill makes its group listed on the bestiary tab.
			BestiaryManager.Instance.RecordKill(guard);
			// The group of a killed creature is listed; its click shows it and lists the creatures killed in it.
			Click(journal.ScreenTabs[(int)UIJournalManager.JournalScreen.Bestiary], "Humans");
			Assert.Same(Entry<BestiaryEntryGameData>("5001"), journal.CyclopediaCurrentBestiary);
			// Opening the group lists only the creatures killed in it.
			Assert.Equal(new[] { "Town Guard" }, Entries().Select(e => e.Label.text));
			Entries().First().gameObject.SendMessage("OnClick");
			Assert.Same(guard, journal.CyclopediaCurrentBestiary);
			Assert.Equal("Town guards keep the peace in the harbour towns.", journal.GetComponentInChildren<UIJournalSimpleBestiary>().Description.text);

			// The tutorials are listed by category; a tutorial's click shows its title.
			TutorialGameData levelUp = Entry<TutorialGameData>("10003");
			UIMultiSpriteImageButton tutorials = journal.ScreenTabs[(int)UIJournalManager.JournalScreen.Tutorials];
			Click(tutorials, "Basics");
			// The tutorial is found in the category by its content reference, and clicking it sets
			// the journal title.
			Entries().First(e => e.Content == levelUp).gameObject.SendMessage("OnClick");
			Assert.Equal(levelUp.GetTitle(), journal.TitleLabel.text);
		}
	}
}
