using System;
using System.Collections.Generic;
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
	/// chronological keeps the order the quests were loaded in). Its bestiary page follows the
	/// selected bestiary entry; the title label shows the page's title.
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
			if (screen == JournalScreen.Quests)
			{
				RefreshItems();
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
			RefreshItems();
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
					if (!string.IsNullOrEmpty(filterText) && (quest.Filename == null || quest.Filename.IndexOf(filterText, StringComparison.CurrentCultureIgnoreCase) < 0))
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
