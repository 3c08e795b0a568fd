/*
 * Drives the quest journal's filter bar: text search, grouping and sorting dropdowns, and a
 * show-completed checkbox. Grouping, sorting and show-completed are stored in GameState.Option,
 * and every change triggers a journal refresh. The search text and its on/off state live only in
 * this component, exposed through UseFilter and FilterText. RefreshScreen shows the controls only
 * on the quests screen.
 */
using UnityEngine;
using Game.GameData;


namespace Game.UI
{
    public class UIJournalFilterManager : MonoBehaviour
    {
        public TMPro.TMP_InputField InputField;
        public UIMultiSpriteImageButton ClearButton;
        public UIMultiSpriteImageButton ShowCompletedCheckbox;
        public TMPro.TextMeshPro ShowCompletedLabel;
        public UIDropdownMenu GroupingDropdown;
        public UIDropdownMenu SortingDropdown;
        public UIPanel FlapPanel;

        public enum SortType
        {
            None,
            Difficulty,
            Chronological,
            Count,
        }

        /// <summary>
        /// Derived from the saved option each time it is read; Difficulty and Chronological are the
        /// only values it returns.
        /// </summary>
        public SortType CurrentSort
        {
            get { return GameState.Option.UseDifficultyQuestSorting ? SortType.Difficulty : SortType.Chronological; }
        }

        public enum GroupType
        {
            None,
            Classic,
            Location,
            Count,
        }

        
        /// <summary>
        /// A dropdown entry described by string table IDs. Its ToString gives the localized name,
        /// which is what string.Format inserts for a selected entry.
        /// </summary>
        public struct UIJournalQuestFilterDropdownData
        {
            public int NameStringID;
            public StringTableType NameStringTable;
            public int DescStringID;
            public StringTableType DescStringTable;

            public UIJournalQuestFilterDropdownData(StringTableType nameTableType, int nameStringID, StringTableType descTableType, int descStringID)
            {
                this.NameStringID = nameStringID;
                this.NameStringTable = nameTableType;
                this.DescStringID = descStringID;
                this.DescStringTable = descTableType;
            }

            public override string ToString()
            {
                return StringTableManager.GetText(NameStringTable, NameStringID);
            }
        }

        public GroupType CurrentGroup
        {
            get { return GameState.Option.UseClassicQuestGrouping ? GroupType.Classic : GroupType.Location; }
        }


        /// <summary>
        /// Order matters. Start selects index 0 when difficulty sorting is on, and the handler
        /// recognises that entry by its name ID, 166.
        /// </summary>
        static object[] s_SortingsList = {
        new UIJournalQuestFilterDropdownData(StringTableType.Gui, 166, StringTableType.Gui, 4605),
         new UIJournalQuestFilterDropdownData(StringTableType.Gui, 4551, StringTableType.Gui, 4606), };

        /// <summary>
        /// Index 0, name ID 155, is the entry Start selects for classic grouping and the one the
        /// handler maps to GroupType.Classic.
        /// </summary>
        static object[] s_GroupingsList = { 
            new UIJournalQuestFilterDropdownData(StringTableType.Gui, 155, StringTableType.Gui, 4607),
            new UIJournalQuestFilterDropdownData(StringTableType.Gui, 4604, StringTableType.Gui, 4608),
        };

        private string m_searchText = string.Empty;
        /// <summary>
        /// Becomes true only when accepted text is non-empty and differs from the cleared-field
        /// string (GUI 4538).
        /// </summary>
        private bool m_useTextFilter;

        private object m_sortingSelection;
        private object m_groupingSelection;

        public bool UseFilter
        {
            get
            {
                return m_useTextFilter;
            }
        }

        /// <summary>
        /// It can still hold earlier text after the filter is switched off, so callers should check
        /// UseFilter first.
        /// </summary>
        public string FilterText
        {
            get { return m_searchText; }
        }
        // Use this for initialization
        void Start()
        {
            // Every subscription made here is undone in OnDestroy.
            ClearButton.onClick += OnClearSearchButtonClicked;

            InputField.onSubmit.AddListener(OnSearchTextAccepted);
            InputField.onSelect.AddListener(OnSearchTextSelected);

            GroupingDropdown.OnDropdownOptionChanged += OnGroupingDropdownChanged;
            GroupingDropdown.Options = s_GroupingsList;
            if (GameState.Option.UseClassicQuestGrouping)
            {
                GroupingDropdown.SelectedItem = s_GroupingsList[0];
            }
            else
            {
                GroupingDropdown.SelectedItem = s_GroupingsList[1];
            }
            // Formats the selected entry's localized name into GUI string 4550 for the closed
            // dropdown's label.
            GroupingDropdown.SelectedText.text = string.Format(GuiStringTable.GetText(4550), GroupingDropdown.SelectedItem);

            SortingDropdown.OnDropdownOptionChanged += OnSortingDropdownChanged;
            SortingDropdown.Options = s_SortingsList;
            if (GameState.Option.UseDifficultyQuestSorting)
            {
                SortingDropdown.SelectedItem = s_SortingsList[0];
            }
            else
            {
                SortingDropdown.SelectedItem = s_SortingsList[1];
            }
            SortingDropdown.SelectedText.text = string.Format(GuiStringTable.GetText(4553), SortingDropdown.SelectedItem);

            ShowCompletedCheckbox.OnToggleStateChanged.Subscribe(OnShowCompletedCheckBoxToggleStateChanged);
            ShowCompletedCheckbox.SetToggleState(GameState.Option.ShowCompletedQuests);
        }


        void OnDestroy()
        {
            ClearButton.onClick -= OnClearSearchButtonClicked;

            InputField.onSubmit.RemoveListener(OnSearchTextAccepted);
            InputField.onSelect.RemoveListener(OnSearchTextSelected);

            GroupingDropdown.OnDropdownOptionChanged -= OnGroupingDropdownChanged;

            SortingDropdown.OnDropdownOptionChanged -= OnSortingDropdownChanged;
            
            ShowCompletedCheckbox.OnToggleStateChanged.Unsubscribe(OnShowCompletedCheckBoxToggleStateChanged);

            // Clears this component's object references after the handlers have been detached.
            ComponentUtils.NullOutObjectReferences(this);
        }

        void Update()
        {
            if (m_sortingSelection != null)
            {
                SortingDropdown.SelectedText.text = string.Format(GuiStringTable.GetText(4553), m_sortingSelection);
                m_sortingSelection = null;
            }
            if (m_groupingSelection != null)
            {
                GroupingDropdown.SelectedText.text = string.Format(GuiStringTable.GetText(4550), m_groupingSelection);
                m_groupingSelection = null;
            }
        }

        private void OnGroupingDropdownChanged(object selection)
        {
            GroupingDropdown.SelectedItem = selection;
            GroupType groupType = GroupType.Location;

            // Unboxing: selection must be a UIJournalQuestFilterDropdownData, otherwise the cast
            // throws.
            var data = (UIJournalQuestFilterDropdownData)selection;

            // Any entry other than name ID 155 falls back to Location grouping.
            if (data.NameStringID == 155)
            {
                groupType = GroupType.Classic;
            }

            GroupingDropdown.SelectedText.text = string.Format(GuiStringTable.GetText(4550), selection);
            GameState.Option.UseClassicQuestGrouping = (groupType == GroupType.Classic);

            UISingletonHudWindow<UIJournalManager>.Instance.RefreshItems();
        }

        private void OnSortingDropdownChanged(object selection)
        {
            SortType type = SortType.Chronological;

            var data = (UIJournalQuestFilterDropdownData)selection;

            // Any entry other than name ID 166 falls back to Chronological sorting.
            if (data.NameStringID == 166)
            {
                type = SortType.Difficulty;
            }

            SortingDropdown.SelectedText.text = string.Format(GuiStringTable.GetText(4553), selection);
            GameState.Option.UseDifficultyQuestSorting = (type == SortType.Difficulty);

            UISingletonHudWindow<UIJournalManager>.Instance.RefreshItems();
        }

        /// <summary>
        /// Puts the cleared-field string back into the input field, and refreshes the journal only
        /// when a text filter was actually active.
        /// </summary>
        private void OnClearSearchButtonClicked(GameObject go)
        {
            InputField.text = GuiStringTable.GetText(4538);

            if (m_useTextFilter)
            {
                m_useTextFilter = false;
                UISingletonHudWindow<UIJournalManager>.Instance.RefreshItems();
            }
        }

        private void OnShowCompletedCheckBoxToggleStateChanged(UIMultiSpriteImageButton sender, bool state)
        {
            GameState.Option.ShowCompletedQuests = state;
            UISingletonHudWindow<UIJournalManager>.Instance.RefreshItems();
        }

        /// <summary>
        /// Stores the text as given. Empty text, or text equal to the cleared-field string, turns
        /// the filter off and resets the field. Both branches refresh the journal.
        /// </summary>
        private void OnSearchTextAccepted(string str)
        {
            m_searchText = str;

            if (!string.IsNullOrEmpty(str) && !str.Equals(GuiStringTable.GetText(4538)))
            {
                m_useTextFilter = true;
                UISingletonHudWindow<UIJournalManager>.Instance.RefreshItems();
            }
            else
            {
                m_useTextFilter = false;
                InputField.text = GuiStringTable.GetText(4538);
                UISingletonHudWindow<UIJournalManager>.Instance.RefreshItems();
            }
        }

        /// <summary>
        /// Selecting a field that still shows the cleared-field string empties it so the player can
        /// type straight away.
        /// </summary>
        private void OnSearchTextSelected(string str)
        {
            var clearText = GuiStringTable.GetText(4538);

            if (InputField.text.Equals(clearText))
            {
                InputField.text = string.Empty;
            }
        }


        public void ChangeScreen(UIJournalManager.JournalScreen screenType)
        {
            RefreshScreen(screenType);
        }

        /// <summary>
        /// Every filter control is shown on the quests screen and hidden on any other.
        /// </summary>
        public void RefreshScreen(UIJournalManager.JournalScreen screenType)
        {
            SetShowSorting(screenType == UIJournalManager.JournalScreen.Quests);
            SetShowGrouping(screenType == UIJournalManager.JournalScreen.Quests);
            SetShowSearch(screenType == UIJournalManager.JournalScreen.Quests);
            SetShowCompleted(screenType == UIJournalManager.JournalScreen.Quests);
            SetShowFlap(screenType == UIJournalManager.JournalScreen.Quests);

        }

        void SetShowSorting(bool state)
        {
            SortingDropdown.gameObject.SetActive(state);
        }

        void SetShowGrouping(bool state)
        {
            GroupingDropdown.gameObject.SetActive(state);
        }

        void SetShowCompleted(bool state)
        {
            ShowCompletedCheckbox.gameObject.SetActive(state);
            ShowCompletedLabel.gameObject.SetActive(state);
        }

        void SetShowFlap(bool state)
        {
            FlapPanel.gameObject.SetActive(state);
        }

        void SetShowSearch(bool state)
        {
            InputField.gameObject.SetActive(state);

            // Showing the search field restores the accepted search text while the filter is
            // active, otherwise the placeholder.
            if(state)
            {
                InputField.text = m_useTextFilter ? m_searchText : GuiStringTable.GetText(4538);
            }
        }
    }
}
