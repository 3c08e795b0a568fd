using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The character creation and level-up window. It holds the character being made
	/// (ActiveCharacter), walks its pages (UICharacterCreationController, linked by SucceededBy)
	/// with Next and Previous, skipping the pages that do not apply, tells every element of the
	/// window when a value changed, keeps the ability picks the character has to make, and on the
	/// last page writes the result onto the target character.
	/// </summary>
	public class UICharacterCreationManager : UISingletonHudWindow<UICharacterCreationManager>, ISelectAnObject<CharacterCreationCharacter>
	{
		public enum CharacterCreationType
		{
			NewPlayer,
			NewAdventurer,
			LevelUp,
		}

		/// <summary>
		/// Abilities of one category that the character picks for one class at one character
		/// level: Points picks, held in SelectedAbilities.
		/// </summary>
		public class AbilitySelectionState
		{
			public CharacterClass CharacterClass;
			public ProgressionCategoryFlag Category;
			public int CharacterLevel;
			public int Points;
			public List<UnlockableAbility> SelectedAbilities = new List<UnlockableAbility>();

			/// <summary>
			/// Picks are still to be made.
			/// </summary>
			public bool IsOutstanding
			{
				get { return SelectedAbilities.Count < Points; }
			}

			/// <summary>
			/// The ability may be picked here: it is an unlockable of this state's category and
			/// class, the character meets its requirements at this state's level, and the character
			/// does not know it yet.
			/// </summary>
			public bool IsAbilityValid(UnlockableAbility ability, CharacterCreationCharacter character)
			{
				if (ability == null || character == null)
				{
					return false;
				}
				if (ability.UnlockStyle != AbilityUnlockStyle.Unlockable)
				{
					return false;
				}
				if ((ability.Category & Category) == 0)
				{
					return false;
				}
				if (!ability.IsClassAbility(CharacterClass))
				{
					return false;
				}
				if (character.CoreData.KnownUnlockables.Contains(ability.AddAbility))
				{
					return false;
				}
				CharacterStats.CoreData levelData = character.CoreData.Copy();
				levelData.CharacterLevel = CharacterLevel;
				return ability.RequirementsMet(levelData);
			}
		}

		[Tooltip("The first page of the flow. If not set, the page that no other page leads to.")]
		public UICharacterCreationController FirstController;

		public TextMeshPro TitleLabel;
		public TextMeshPro SecondaryTitleLabel;
		public TextMeshPro SubtitleLabel;
		public GUIDatabaseString DefaultTitle = new GUIDatabaseString();

		public UIMultiSpriteImageButton NextButton;
		public UIMultiSpriteImageButton PreviousButton;
		public UIMultiSpriteImageButton CancelButton;

		[Tooltip("The model the paperdoll shows on pages that ask for the alternate model.")]
		public CharacterModelVisualData AlternatePaperDollModel;

		[Tooltip("The character the paperdoll shows while a new character is made: each choice is applied to it.")]
		public PaperdollCharacter PreviewCharacter;

		private readonly List<UICharacterCreationController> m_pages = new List<UICharacterCreationController>();
		private int m_currentPage = -1;
		private int m_currentStage = -1;
		private readonly Dictionary<Race, Subrace> m_lastPickedSubrace = new Dictionary<Race, Subrace>();
		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public CharacterCreationType CreationType { get; private set; }

		/// <summary>
		/// The character being created or levelled up.
		/// </summary>
		public CharacterCreationCharacter ActiveCharacter { get; private set; }

		public CharacterCreationCharacter SelectedObject
		{
			get { return ActiveCharacter; }
		}

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

		/// <summary>
		/// The character object that the result is written onto.
		/// </summary>
		public GameObject TargetCharacter { get; private set; }

		/// <summary>
		/// The level the character has when the window closes.
		/// </summary>
		public int EndingLevel { get; private set; }

		/// <summary>
		/// The stage of the current page (see UICharacterCreationController.GetStageIndex).
		/// </summary>
		public int CurrentStage
		{
			get { return m_currentStage; }
		}

		public event Action<int> OnStageChanged;

		/// <summary>
		/// Fired when the result has been written onto the target character.
		/// </summary>
		public readonly OnyxEvent<GameObject> OnCharacterCreationComplete = new OnyxEvent<GameObject>();

		protected override void OnyxStart()
		{
			base.OnyxStart();

			if (NextButton)
			{
				NextButton.onClick += OnNextClicked;
			}
			if (PreviousButton)
			{
				PreviousButton.onClick += OnPreviousClicked;
			}
			if (CancelButton)
			{
				CancelButton.onClick += OnCancelClicked;
			}
		}

		protected override void OnyxDestroy()
		{
			if (NextButton)
			{
				NextButton.onClick -= OnNextClicked;
			}
			if (PreviousButton)
			{
				PreviousButton.onClick -= OnPreviousClicked;
			}
			if (CancelButton)
			{
				CancelButton.onClick -= OnCancelClicked;
			}
			base.OnyxDestroy();
		}

		#region Opening and closing

		/// <summary>
		/// Opens the window for the character. For a level-up the character goes from its level
		/// (or startingLevel, when above 0) to endingLevel; with retrain its classes and picks are
		/// cleared first so they are made again from level 1. The experience is the character's
		/// own and is left as it is.
		/// </summary>
		public void OpenCharacterCreation(CharacterCreationType creationType, GameObject character, int startingLevel, int endingLevel, int experience, bool retrain)
		{
			CreationType = creationType;
			TargetCharacter = character;

			CharacterCreationCharacter creationCharacter = new CharacterCreationCharacter();
			creationCharacter.GetFrom(character);
			if (startingLevel > 0)
			{
				creationCharacter.StartingLevel = startingLevel;
			}
			if (retrain)
			{
				creationCharacter.ClearCharacterClassProgress();
				creationCharacter.ClassSelections = new CharacterClassGameData[creationCharacter.ClassSelections.Length];
				creationCharacter.StartingLevel = 0;
			}
			EndingLevel = Mathf.Max(endingLevel, 1);

			// Levelling up raises every class the character has to the ending level; new
			// characters get their class levels from the class pages.
			if (creationType == CharacterCreationType.LevelUp)
			{
				foreach (CharacterClassLevelData classLevel in creationCharacter.AllClassLevelData.Values)
				{
					if (classLevel.HasClass() && classLevel.ClassLevel < EndingLevel)
					{
						classLevel.ClassLevel = EndingLevel;
					}
				}
				creationCharacter.CoreData.CharacterLevel = EndingLevel;
			}

			ActiveCharacter = creationCharacter;
			m_onSelectedObjectChanged.Trigger();
			if (creationType != CharacterCreationType.LevelUp)
			{
				Paperdoll.SetPaperdollCharacter(PreviewCharacter);
			}

			RebuildAbilitySelectionStates();

			if (!ShowWindow())
			{
				return;
			}

			BuildPages();
			m_currentPage = -1;
			for (int i = 0; i < m_pages.Count; i++)
			{
				m_pages[i].Deactivate();
			}
			MoveToPage(NextPageFrom(-1));
			SignalValueChanged(UICharacterCreationElement.ValueType.All);
		}

		/// <summary>
		/// Writes the character onto the target character and closes the window.
		/// </summary>
		public void FinishCharacterCreation()
		{
			if (ActiveCharacter == null || TargetCharacter == null)
			{
				return;
			}
			// A level-up keeps the character's body and gear; a new character gets them built.
			bool rebuild = CreationType != CharacterCreationType.LevelUp;
			ActiveCharacter.ApplyTo(CreationType, TargetCharacter, rebuild, rebuild, true, UICharacterCreationElement.ValueType.All);
			OnCharacterCreationComplete.Trigger(TargetCharacter);
			HideWindow(true);
		}

		protected override bool Hide(bool forced)
		{
			if (m_currentPage >= 0 && m_currentPage < m_pages.Count)
			{
				m_pages[m_currentPage].Deactivate();
			}
			m_currentPage = -1;
			Paperdoll.AppearanceOverride = null;
			return base.Hide(forced);
		}

		private void OnNextClicked(GameObject sender)
		{
			Next();
		}

		private void OnPreviousClicked(GameObject sender)
		{
			Previous();
		}

		private void OnCancelClicked(GameObject sender)
		{
			HideWindow(false);
		}

		#endregion

		#region Pages

		/// <summary>
		/// Collects the pages in flow order: from the first page along SucceededBy.
		/// </summary>
		private void BuildPages()
		{
			m_pages.Clear();
			UICharacterCreationController[] controllers = GetComponentsInChildren<UICharacterCreationController>(true);

			UICharacterCreationController first = FirstController;
			if (first == null)
			{
				for (int i = 0; i < controllers.Length && first == null; i++)
				{
					bool isSuccessor = false;
					for (int j = 0; j < controllers.Length; j++)
					{
						if (controllers[j].SucceededBy == controllers[i])
						{
							isSuccessor = true;
							break;
						}
					}
					if (!isSuccessor && controllers[i].SucceededBy != null)
					{
						first = controllers[i];
					}
				}
			}

			for (UICharacterCreationController page = first; page != null && !m_pages.Contains(page); page = page.SucceededBy)
			{
				m_pages.Add(page);
			}

			// Without links, the pages come in the order they sit in the window.
			if (m_pages.Count == 0)
			{
				m_pages.AddRange(controllers);
			}
		}

		/// <summary>
		/// The index of the first page after index that is not skipped, or -1. Skipped pages get
		/// their HandleSkip.
		/// </summary>
		private int NextPageFrom(int index)
		{
			for (int i = index + 1; i < m_pages.Count; i++)
			{
				if (m_pages[i].ShouldSkip())
				{
					m_pages[i].HandleSkip();
					continue;
				}
				return i;
			}
			return -1;
		}

		private int PreviousPageFrom(int index)
		{
			for (int i = index - 1; i >= 0; i--)
			{
				if (!m_pages[i].ShouldSkip())
				{
					return i;
				}
			}
			return -1;
		}

		private void MoveToPage(int index)
		{
			if (index < 0 || index >= m_pages.Count || index == m_currentPage)
			{
				return;
			}
			if (m_currentPage >= 0 && m_currentPage < m_pages.Count)
			{
				m_pages[m_currentPage].Deactivate();
			}
			m_currentPage = index;
			UICharacterCreationController page = m_pages[index];
			page.Activate();
			page.Show();
			// The level-up ability picks are made in the ability tree window, whose Next and Previous go on through these pages.
			if (page.Type == UICharacterCreationController.ControllerType.LUp_Abilities)
			{
				UIAbilitySelectionManager.Instance.OnAbilitySelectionsComplete -= OnAbilitySelectionsComplete;
				UIAbilitySelectionManager.Instance.OnAbilitySelectionsComplete += OnAbilitySelectionsComplete;
				UIAbilitySelectionManager.Instance.ShowLevelUpSelectionWindow(ActiveCharacter, ActiveCharacter.AbilitySelectionStates);
			}

			int stage = page.GetStageIndex();
			if (stage != m_currentStage)
			{
				m_currentStage = stage;
			}
			RefreshButtons();
			if (OnStageChanged != null)
			{
				OnStageChanged(m_currentStage);
			}
		}

		private void OnAbilitySelectionsComplete(List<UnlockableAbility> selectedAbilities, UIAbilitySelectionManager.AbilitySelectionResult result)
		{
			UIAbilitySelectionManager.Instance.OnAbilitySelectionsComplete -= OnAbilitySelectionsComplete;
			UIAbilitySelectionManager.Instance.HideWindow();
			if (result == UIAbilitySelectionManager.AbilitySelectionResult.Next)
			{
				Next();
			}
			else if (result == UIAbilitySelectionManager.AbilitySelectionResult.Previous)
			{
				Previous();
			}
		}

		public UICharacterCreationController GetCurrentController()
		{
			if (m_currentPage >= 0 && m_currentPage < m_pages.Count)
			{
				return m_pages[m_currentPage];
			}
			return null;
		}

		public UICharacterCreationController.ControllerType GetCurrentControllerType()
		{
			UICharacterCreationController controller = GetCurrentController();
			return controller != null ? controller.Type : UICharacterCreationController.ControllerType.None;
		}

		/// <summary>
		/// Commits the current page and goes to the next page that applies; past the last page the
		/// character is finished. Does nothing while the current page is incomplete.
		/// </summary>
		public void Next()
		{
			UICharacterCreationController current = GetCurrentController();
			if (current == null || !current.IsComplete())
			{
				return;
			}
			current.OnNextButtonPressed();

			int next = NextPageFrom(m_currentPage);
			if (next < 0)
			{
				FinishCharacterCreation();
			}
			else
			{
				MoveToPage(next);
			}
		}

		public void Previous()
		{
			MoveToPage(PreviousPageFrom(m_currentPage));
		}

		/// <summary>
		/// Jumps to the page if every page before it is complete.
		/// </summary>
		public void MoveToController(UICharacterCreationController controller)
		{
			if (IsControllerReachableByShortcut(controller))
			{
				MoveToPage(m_pages.IndexOf(controller));
			}
		}

		/// <summary>
		/// The page is in the flow, applies to this character, and every page before it that
		/// applies is complete.
		/// </summary>
		public bool IsControllerReachableByShortcut(UICharacterCreationController controller)
		{
			int index = m_pages.IndexOf(controller);
			if (index < 0 || controller.ShouldSkip())
			{
				return false;
			}
			for (int i = 0; i < index; i++)
			{
				if (!m_pages[i].IsComplete())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Every page of the stage is complete.
		/// </summary>
		public bool IsStageComplete(int stage)
		{
			for (int i = 0; i < m_pages.Count; i++)
			{
				if (m_pages[i].GetStageIndex() == stage && !m_pages[i].IsComplete())
				{
					return false;
				}
			}
			return true;
		}

		private void RefreshButtons()
		{
			UICharacterCreationController current = GetCurrentController();
			if (NextButton)
			{
				NextButton.enabled = current != null && current.IsComplete();
			}
			if (PreviousButton)
			{
				PreviousButton.enabled = PreviousPageFrom(m_currentPage) >= 0;
			}
		}

		#endregion

		#region Values

		/// <summary>
		/// A value of the character changed: the ability picks follow class changes, the preview
		/// character is updated, and every element of the window is told.
		/// </summary>
		public void SignalValueChanged(UICharacterCreationElement.ValueType valueType)
		{
			if (ActiveCharacter == null)
			{
				return;
			}

			if (valueType == UICharacterCreationElement.ValueType.Class ||
				valueType == UICharacterCreationElement.ValueType.Subclass ||
				valueType == UICharacterCreationElement.ValueType.All)
			{
				RebuildAbilitySelectionStates();
			}
			if (valueType == UICharacterCreationElement.ValueType.Subrace && ActiveCharacter.Race != null)
			{
				m_lastPickedSubrace[ActiveCharacter.Race.Type] = ActiveCharacter.Subrace;
			}

			PaperdollCharacter preview = Paperdoll.ActivePaperdollCharacter;
			if (preview != null && CreationType != CharacterCreationType.LevelUp)
			{
				ActiveCharacter.ApplyTo(CreationType, preview.gameObject, false, false, false, valueType);
			}

			UICharacterCreationElement[] elements = GetComponentsInChildren<UICharacterCreationElement>(true);
			for (int i = 0; i < elements.Length; i++)
			{
				elements[i].SignalValueChanged(valueType);
			}

			RefreshButtons();
			if (OnStageChanged != null)
			{
				OnStageChanged(m_currentStage);
			}
		}

		public void SignalCustomizationCategoryChanged(UICharacterCreationCustomizationCategory.CustomizationCategory category)
		{
			UICharacterCreationElement[] elements = GetComponentsInChildren<UICharacterCreationElement>(true);
			for (int i = 0; i < elements.Length; i++)
			{
				elements[i].SignalCustomizationCategoryChanged(category);
			}
		}

		/// <summary>
		/// Rebuilds the picks the character has to make: for each class it has, one state per
		/// category and level unlocked by the class's progression table between the first new
		/// level and EndingLevel. Picks already made in a matching state are kept. The
		/// auto-granted abilities reached by EndingLevel are listed as well.
		/// </summary>
		private void RebuildAbilitySelectionStates()
		{
			CharacterCreationCharacter character = ActiveCharacter;
			List<AbilitySelectionState> previous = new List<AbilitySelectionState>(character.AbilitySelectionStates);
			List<AbilitySelectionState> states = new List<AbilitySelectionState>();
			character.AutoGrantedAbilities.Clear();

			int firstLevel = CreationType == CharacterCreationType.LevelUp ? character.StartingLevel + 1 : 1;
			CharacterStats.CoreData endData = character.CoreData.Copy();
			endData.CharacterLevel = EndingLevel;

			for (int c = 0; c < character.ClassSelections.Length; c++)
			{
				CharacterClassGameData classData = character.ClassSelections[c];
				if (DataObject.IsNullOrEmpty(classData))
				{
					continue;
				}
				ClassProgressionTableGameData table = ProgressionTableManager.GetClassProgressionTable(classData.Type);
				if (DataObject.IsNullOrEmpty(table))
				{
					continue;
				}

				for (int level = firstLevel; level <= EndingLevel; level++)
				{
					foreach (ProgressionPointUnlock unlock in table.GetLevelAbilityPoints(level))
					{
						AbilitySelectionState state = FindState(states, classData.Type, unlock.Categories, level);
						if (state == null)
						{
							state = new AbilitySelectionState();
							state.CharacterClass = classData.Type;
							state.Category = unlock.Categories;
							state.CharacterLevel = level;
							states.Add(state);
						}
						state.Points++;
					}
				}

				foreach (UnlockableAbility ability in table.AbilityUnlocks)
				{
					if (ability.UnlockStyle == AbilityUnlockStyle.AutoGranted &&
						ability.IsClassAbility(classData.Type) &&
						!character.CoreData.KnownUnlockables.Contains(ability.AddAbility) &&
						!character.AutoGrantedAbilities.Contains(ability) &&
						ability.RequirementsMet(endData))
					{
						character.AutoGrantedAbilities.Add(ability);
					}
				}
			}

			for (int i = 0; i < states.Count; i++)
			{
				AbilitySelectionState old = FindState(previous, states[i].CharacterClass, states[i].Category, states[i].CharacterLevel);
				if (old != null)
				{
					for (int j = 0; j < old.SelectedAbilities.Count && j < states[i].Points; j++)
					{
						states[i].SelectedAbilities.Add(old.SelectedAbilities[j]);
					}
				}
			}

			character.AbilitySelectionStates.Clear();
			character.AbilitySelectionStates.AddRange(states);
		}

		private static AbilitySelectionState FindState(List<AbilitySelectionState> states, CharacterClass characterClass, ProgressionCategoryFlag category, int level)
		{
			for (int i = 0; i < states.Count; i++)
			{
				if (states[i].CharacterClass == characterClass && states[i].Category == category && states[i].CharacterLevel == level)
				{
					return states[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The subrace last picked for the race in this window, or the race's first subrace.
		/// </summary>
		public Subrace GetLastPickedSubraceForRace(Race race)
		{
			Subrace subrace;
			if (m_lastPickedSubrace.TryGetValue(race, out subrace))
			{
				return subrace;
			}
			List<SubraceGameData> subraces = new List<SubraceGameData>();
			ResourceManager.GetGameDataObjects(subraces);
			for (int i = 0; i < subraces.Count; i++)
			{
				if (subraces[i].Race != null && subraces[i].Race.Type == race)
				{
					return subraces[i].Type;
				}
			}
			return Subrace.Unknown;
		}

		/// <summary>
		/// Gives the character the first player voice of its gender whose conditions pass.
		/// </summary>
		public void InitializeVoice()
		{
			List<PlayerVoiceSetGameData> voiceSets = new List<PlayerVoiceSetGameData>();
			ResourceManager.GetGameDataObjects(voiceSets);
			if (voiceSets.Count == 0)
			{
				return;
			}
			foreach (PlayerVoiceSetStructure voiceSet in voiceSets[0].PlayerSpeakers)
			{
				if (!voiceSet.SpeakerReference.IsNullOrEmpty() &&
					voiceSet.SpeakerReference.Gender == ActiveCharacter.Gender.GenderComponent.Type &&
					ScriptManager.EvaluateExpression(voiceSet.Conditionals))
				{
					ActiveCharacter.Speaker = voiceSet.SpeakerReference;
					SignalValueChanged(UICharacterCreationElement.ValueType.Voice);
					return;
				}
			}
		}

		/// <summary>
		/// Shows the alternate model on the paperdoll.
		/// </summary>
		public void SetAlternatePaperDollModel()
		{
			Paperdoll.AppearanceOverride = AlternatePaperDollModel;
		}

		/// <summary>
		/// The model paths available for the piece, for the character's gender and body type.
		/// An empty list when none are found.
		/// </summary>
		public static List<string> GetModelVariations(CharacterCreationCharacter character, UICharacterCreationAppearanceSetter.AppearanceType appearanceType)
		{
			List<string> variations = new List<string>();
			string folder = character.GetModelPath(appearanceType);
			string[] assetNames = ResourceManager.GetAllAssetNames(AssetBundleHint.Items);
			if (assetNames == null)
			{
				return variations;
			}
			for (int i = 0; i < assetNames.Length; i++)
			{
				if (assetNames[i].StartsWith(folder, StringComparison.OrdinalIgnoreCase))
				{
					variations.Add(assetNames[i]);
				}
			}
			variations.Sort(StringComparer.OrdinalIgnoreCase);
			return variations;
		}

		#endregion

		#region Titles

		public void OverrideWindowTitle(int stringId, string secondaryTitle)
		{
			OverrideWindowTitle(StringTableType.Gui, stringId, secondaryTitle);
		}

		/// <summary>
		/// Shows the string as the window title (and the second text beside it) until
		/// ResetWindowTitle.
		/// </summary>
		public void OverrideWindowTitle(StringTableType stringTable, int stringId, string secondaryTitle)
		{
			if (TitleLabel)
			{
				TitleLabel.text = StringTableManager.GetText(stringTable, stringId);
			}
			if (SecondaryTitleLabel)
			{
				SecondaryTitleLabel.text = secondaryTitle;
			}
		}

		/// <summary>
		/// The title of the current page, or the window's own title.
		/// </summary>
		public void ResetWindowTitle()
		{
			UICharacterCreationController current = GetCurrentController();
			if (TitleLabel)
			{
				TitleLabel.text = current != null && current.ControllerTitle != null && current.ControllerTitle.IsValidString ? current.ControllerTitle.GetText() : DefaultTitle.GetText();
			}
			if (SecondaryTitleLabel)
			{
				SecondaryTitleLabel.text = string.Empty;
			}
		}

		public void OverrideSubtitles(StringTableType stringTable, int stringId)
		{
			if (SubtitleLabel)
			{
				SubtitleLabel.text = StringTableManager.GetText(stringTable, stringId);
			}
		}

		public void ResetSubtitles()
		{
			UICharacterCreationController current = GetCurrentController();
			if (SubtitleLabel)
			{
				SubtitleLabel.text = current != null && current.ControllerSubtitle != null && current.ControllerSubtitle.IsValidString ? current.GetSubTitle() : string.Empty;
			}
		}

		#endregion
	}
}
