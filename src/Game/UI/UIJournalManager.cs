using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.GameData;
using OEIFormats.FlowCharts.Quests;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The journal window. Its quest list holds the quests the party has started, the finished
	/// and failed ones only while "show completed" is on, narrowed by the filter bar's search text
	/// and ordered by the filter bar's sort (difficulty puts active quests before finished ones,
	/// chronological keeps the order the quests were loaded in). Its tabs turn the pages; the entry
	/// list holds the page's entries, and a click on one shows it on its page (and lists the
	/// entries below it, if it has any). Its bestiary page follows the selected bestiary entry; the
	/// title label shows the page's title.
	/// </summary>
	public class UIJournalManager : UISingletonHudWindow<UIJournalManager>
	{
		/// <summary>
		/// The journal's pages.
		/// </summary>
		public enum JournalScreen
		{
			Quests,
			Bestiary,
			Cyclopedia,
			Tutorials,
		}

		public TextMeshPro TitleLabel;

		public UIJournalFilterManager FilterManager;

		[Tooltip("The tab of each page, in JournalScreen order.")]
		public UIMultiSpriteImageButton[] ScreenTabs = new UIMultiSpriteImageButton[0];

		[Tooltip("The root object of each page, in JournalScreen order.")]
		public GameObject[] ScreenRoots = new GameObject[0];

		[Tooltip("The entry list's root: the page's entries are the items below it.")]
		public UITreeListItem EntryList;

		[Tooltip("The entry list's item template, cloned under its parent once for each entry listed.")]
		public UITreeListItem EntryTemplate;

		private readonly List<UITreeListItem> m_entries = new List<UITreeListItem>();

		/// <summary>
		/// Called with the bestiary entry whenever another one is selected.
		/// </summary>
		public event Action<BestiaryEntryGameData> OnBestiarySelectionChanged;

		/// <summary>
		/// Called after the quest list was rebuilt.
		/// </summary>
		public event Action OnItemsRefreshed;

		private BestiaryEntryGameData m_currentBestiary;

		private JournalScreen m_currentScreen = JournalScreen.Quests;

		private readonly List<QuestData> m_visibleQuests = new List<QuestData>();

		public BestiaryEntryGameData CyclopediaCurrentBestiary
		{
			get
			{
				return m_currentBestiary;
			}
			set
			{
				m_currentBestiary = value;
				if (OnBestiarySelectionChanged != null)
				{
					OnBestiarySelectionChanged(value);
				}
			}
		}

		/// <summary>
		/// The quests shown, in display order.
		/// </summary>
		public IList<QuestData> VisibleQuests
		{
			get
			{
				return m_visibleQuests;
			}
		}

		public JournalScreen CurrentScreen
		{
			get
			{
				return m_currentScreen;
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			for (int i = 0; i < ScreenTabs.Length; i++)
			{
				JournalScreen screen = (JournalScreen)i;
				ScreenTabs[i].onClick += sender => ChangeScreen(screen);
			}
		}

		/// <summary>
		/// Turns to the page; the filter bar shows only the controls the page uses.
		/// </summary>
		public void ChangeScreen(JournalScreen screen)
		{
			m_currentScreen = screen;
			if (FilterManager != null)
			{
				FilterManager.ChangeScreen(screen);
			}
			for (int i = 0; i < ScreenRoots.Length; i++)
			{
				ScreenRoots[i].SetActive(i == (int)screen);
			}
			EntryList.SetContent(null);
			if (screen == JournalScreen.Quests)
			{
				RefreshItems();
			}
			else if (screen == JournalScreen.Tutorials)
			{
				EntryList.SetContent(new JournalTreeListTutorialsPage());
				EntryList.Expand();
			}
			else
			{
				IEnumerable<object> entries = (screen == JournalScreen.Bestiary)
					? BestiaryManager.GetAllEntries().Where(entry => entry.IsTopLevel && entry.IsVisible()).OrderBy(entry => entry.GetTreeListDisplayName())
					: (IEnumerable<object>)CyclopediaManager.Instance.EntryList.Entries;
				foreach (object entry in entries)
				{
					EntryList.AddChild(entry);
				}
			}
			ShowEntries(new List<object>(EntryList.Children));
		}

		/// <summary>
		/// Lists the contents in the entry list, reusing its items.
		/// </summary>
		private void ShowEntries(IEnumerable<object> contents)
		{
			int count = 0;
			foreach (object content in contents)
			{
				if (count == m_entries.Count)
				{
					m_entries.Add(NGUITools.AddChild(EntryTemplate.transform.parent.gameObject, EntryTemplate.gameObject).GetComponent<UITreeListItem>());
				}
				m_entries[count].gameObject.SetActive(true);
				m_entries[count++].SetContent(content);
			}
			for (int i = count; i < m_entries.Count; i++)
			{
				m_entries[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// A click on an item of the entry list: its entry goes on its page, and the entries below
		/// it, if it has any, are listed.
		/// </summary>
		public void SelectEntry(UITreeListItem item)
		{
			LoadEntry(item.Content);
			if (item.Content is ITreeListContentWithChildren)
			{
				item.Expand();
				ShowEntries(new List<object>(item.Children));
			}
		}

		/// <summary>
		/// Shows a bestiary entry, a cyclopedia entry or a tutorial on its page.
		/// </summary>
		private void LoadEntry(object content)
		{
			BestiaryEntryGameData bestiary = content as BestiaryEntryGameData;
			if (bestiary != null)
			{
				CyclopediaCurrentBestiary = bestiary;
				GetComponentInChildren<UIJournalSimpleBestiary>(true).Load(bestiary);
			}
			if (content is CyclopediaEntry)
			{
				GetComponentInChildren<UIJournalCyclopediaContent>(true).Load((CyclopediaEntry)content);
			}
			if (content is TutorialGameData)
			{
				GetComponentInChildren<UIJournalTutorial>(true).Load((TutorialGameData)content);
			}
		}

		/// <summary>
		/// Opens the journal on the bestiary entry (of a beaten creature, for instance). Anything
		/// that is not a bestiary entry opens the bestiary page without a selection.
		/// </summary>
		public void ShowBestiaryReference(Onyx.GameDataObject entry)
		{
			ShowWindow();
			ChangeScreen(JournalScreen.Bestiary);
			CyclopediaCurrentBestiary = entry as BestiaryEntryGameData;
			LoadEntry(CyclopediaCurrentBestiary);
		}

		public void SetTitle(string title)
		{
			if (TitleLabel != null)
			{
				TitleLabel.text = title ?? string.Empty;
			}
		}

		protected override void Show()
		{
			base.Show();
			ChangeScreen(m_currentScreen);
		}

		/// <summary>
		/// Whether the text the player reads of the quest holds the search text: the lines of its
		/// string table, which is kept as a conversation's is (StreamingAssets/text/&lt;language&gt;/
		/// quests/&lt;quest name&gt;.stringtable.json).
		/// </summary>
		private static bool QuestTextContains(QuestData quest, string text)
		{
			string path = Path.Combine(Path.Combine(Path.Combine(Path.Combine(Application.streamingAssetsPath, "text"), StringTableManager.LanguageFolder), "quests"), quest + ".stringtable.json");
			return StringTableManager.GetTable(path).Values.Any(entry => entry.DefaultText != null && entry.DefaultText.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0);
		}

		/// <summary>
		/// Rebuilds the quest list from the quest states and the filter bar's choices.
		/// </summary>
		public void RefreshItems()
		{
			m_visibleQuests.Clear();
			QuestManager quests = QuestManager.Instance;
			bool showCompleted = GameState.Option != null && GameState.Option.ShowCompletedQuests;
			string filterText = (FilterManager != null && FilterManager.UseFilter) ? FilterManager.FilterText : null;
			if (quests != null)
			{
				foreach (QuestData quest in ResourceManager.QuestDataManager.GetAllQuestData())
				{
					QuestManager.QuestState state = quests.GetQuestState(quest.ID);
					if (state == QuestManager.QuestState.NotStarted)
					{
						continue;
					}
					if (!showCompleted && state != QuestManager.QuestState.Active)
					{
						continue;
					}
					if (!string.IsNullOrEmpty(filterText) && !QuestTextContains(quest, filterText))
					{
						continue;
					}
					m_visibleQuests.Add(quest);
				}
				if (FilterManager != null && FilterManager.CurrentSort == UIJournalFilterManager.SortType.Difficulty)
				{
					List<QuestData> ordered = new List<QuestData>(m_visibleQuests);
					m_visibleQuests.Sort((a, b) =>
					{
						int activeA = quests.IsQuestActive(a.ID) ? 0 : 1;
						int activeB = quests.IsQuestActive(b.ID) ? 0 : 1;
						return (activeA != activeB) ? activeA.CompareTo(activeB) : ordered.IndexOf(a).CompareTo(ordered.IndexOf(b));
					});
				}
			}
			if (OnItemsRefreshed != null)
			{
				OnItemsRefreshed();
			}
		}
	}
}
