// The HUD part's scene objects for the Journal windows: the bestiary page (the selected entry's picture and
// description, its image, its abilities and its immunities) and the cyclopedia page (an entry's text and image),
// both in the journal's content, the tabs of the pages and the entry list, and the cyclopedia's hand-written entry
// list that the cyclopedia manager holds.
using System.IO;
using Game;
using Game.UI;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		/// <summary>The cyclopedia's hand-written entries: title and text rows of the cyclopedia string table.</summary>
		static readonly int[][] CyclopediaEntryStrings = new int[][] { new int[] { 530, 531 }, new int[] { 532, 533 } };

		static void BuildHudJournal(TextWriter log)
		{
			if (CyclopediaManager.Instance != null && CyclopediaManager.Instance.EntryList == null)
			{
				CyclopediaEntryList entries = ScriptableObject.CreateInstance<CyclopediaEntryList>();
				foreach (int[] strings in CyclopediaEntryStrings)
				{
					CyclopediaEntry entry = new CyclopediaEntry();
					entry.Title.StringID = strings[0];
					entry.Text.StringID = strings[1];
					entries.Entries.Add(entry);
				}
				CyclopediaManager.Instance.EntryList = entries;
			}
			// The journal window, not awake yet: its singleton is set as the HUD root wakes.
			UIJournalManager journal = HudRoot.GetComponentInChildren<UIJournalManager>(true);
			if (journal == null)
			{
				return;
			}
			GameObject bestiary = new GameObject("Bestiary");
			bestiary.transform.SetParent(journal.Window.transform, false);
			UIJournalSimpleBestiary entryPage = AddWired<UIJournalSimpleBestiary>(bestiary, "Entry");
			entryPage.Picture.gameObject.AddComponent<UITexture>();
			GameObject image = new GameObject("Image");
			image.transform.SetParent(bestiary.transform, false);
			image.AddComponent<UIJournalBestiaryImage>();
			BestiaryAbilities(bestiary, "Abilities").AbilitiesOnly = true;
			BestiaryAbilities(bestiary, "Immunities").ImmunitiesOnly = true;
			GameObject cyclopedia = new GameObject("Cyclopedia");
			cyclopedia.transform.SetParent(journal.Window.transform, false);
			UIJournalCyclopediaContent content = AddWired<UIJournalCyclopediaContent>(cyclopedia, "Content");
			content.MaxWidthWithImage = 300;
			content.DescriptionLabel.lineWidth = 500;
			// A tab and a root object a page (the quest page's list is the journal's own), and the entry list that
			// clones its item template for each entry of the page.
			GameObject quests = new GameObject("Quests");
			quests.transform.SetParent(journal.Window.transform, false);
			UIJournalTutorial tutorial = journal.GetComponentInChildren<UIJournalTutorial>(true);
			tutorial.transform.SetParent(journal.Window.transform, false);
			journal.ScreenRoots = new GameObject[] { quests, bestiary, cyclopedia, tutorial.gameObject };
			journal.ScreenTabs = new UIMultiSpriteImageButton[journal.ScreenRoots.Length];
			for (int i = 0; i < journal.ScreenTabs.Length; i++)
			{
				journal.ScreenTabs[i] = AddWired<UIMultiSpriteImageButton>(journal.Window, ((UIJournalManager.JournalScreen)i) + "Tab");
			}
			journal.EntryList.transform.SetParent(journal.Window.transform, false);
			journal.EntryTemplate.transform.SetParent(journal.EntryList.transform, false);
			journal.EntryTemplate.gameObject.SetActive(false);
			log.WriteLine("hud journal: bestiary and cyclopedia pages");
		}

		/// <summary>
		/// A list of the selected bestiary entry's abilities, cloned from its ability template.
		/// </summary>
		static UIJournalBestiaryAbilities BestiaryAbilities(GameObject page, string name)
		{
			GameObject list = new GameObject(name);
			list.SetActive(false);
			list.transform.SetParent(page.transform, false);
			UIJournalBestiaryAbilities abilities = list.AddComponent<UIJournalBestiaryAbilities>();
			abilities.RootPopulatedObject = Template<UIJournalBestiaryAbility>(list, "Ability");
			Wire(abilities, 1);
			list.SetActive(true);
			return abilities;
		}
	}
}
