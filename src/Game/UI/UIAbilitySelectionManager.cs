/*
 * Runs a HUD window where a character picks abilities from a class ability tree. It opens in one
 * of two modes: a preview for a given class, or a level-up pass through a list of selection
 * states. ShowWindow resets the window and rebuilds m_selectedAbilities from the states' existing
 * picks. It then points AbilityTree at a class, shows the window, and enables Next only when the
 * current state has nothing outstanding. SelectAbility and DeselectAbility keep
 * m_selectedAbilities and the current state's SelectedAbilities in step and raise events. The
 * previous and next buttons move through the states; stepping past either end raises
 * OnAbilitySelectionsComplete instead of closing. Hide clears the states, character and class, so
 * the next open starts fresh.
 */
using System;
using Game.GameData;
using Onyx;
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	[RequireComponent(typeof(UIAbilitySelectionCharacterStats))]
	public class UIAbilitySelectionManager : UISingletonHudWindow<UIAbilitySelectionManager>, ISelectAnObject<CharacterCreationCharacter>
	{
		/// <summary>
		/// Only PreviousNextExit turns on the previous and next buttons in Show and makes exit ask
		/// for confirmation; the other values take the same paths in the shown code.
		/// </summary>
		public enum ButtonLayout
		{
			Close = 0,
			PreviousNextExit,
			AcceptCancel,
		}

		public List<UICharacterCreationManager.AbilitySelectionState> AbilitySelectionStates { get; private set; }

		/// <summary>
		/// Null stands for "no level-up step": either the window was opened without states
		/// (preview) or the index is outside the list.
		/// </summary>
		public UICharacterCreationManager.AbilitySelectionState CurrentSelectionState
		{
			get
			{
				if (AbilitySelectionStates == null || !AbilitySelectionStates.IsInBounds(m_currentSelectionState))
				{
					return null;
				}
				return AbilitySelectionStates[m_currentSelectionState];
			}
		}

		[SerializeField]
		private UIMultiSpriteImageButton m_previousButton;
		[SerializeField]
		private UIMultiSpriteImageButton m_nextButton;
        [SerializeField]
        private UIIsButton m_exitButton;
        [SerializeField]
        private GameObject m_pointsAvaliable;
		[SerializeField]
		private TMPro.TextMeshPro m_pointsAvaliableLabel;
		[SerializeField]
		private TMPro.TextMeshPro m_avaliableTextLabel;

		public UICharacterCreationAbilityTree AbilityTree;

		private CharacterCreationCharacter m_selectedObject;
		/// <summary>
		/// None means RefreshClassSelection takes the first class the character has, instead of one
		/// specific class.
		/// </summary>
		private CharacterClass m_selectedClassOnOpen = CharacterClass.None;

		/// <summary>
		/// Index into AbilitySelectionStates; ShowWindow resets it to 0, and the navigation
		/// handlers clamp it back into range after overshooting.
		/// </summary>
		private int m_currentSelectionState = 0;
		private ButtonLayout m_buttonLayout;

		/// <summary>
		/// Flat list of every pick across all states; this is the list handed to
		/// OnAbilitySelectionsComplete listeners.
		/// </summary>
		private List<UnlockableAbility> m_selectedAbilities = new List<UnlockableAbility>();

		public bool HasAbilitySelectionStates
		{
			get
			{
				// Reads the character's own AbilitySelectionStates, not the list this window was
				// opened with.
				return (SelectedObject != null && SelectedObject.AbilitySelectionStates.Count > 0);
			}
		}

		public GameObject Character { get; private set; }

		public readonly OnyxEvent<UnlockableAbility> OnAbilitySelected = new OnyxEvent<UnlockableAbility>();
		public readonly OnyxEvent<UnlockableAbility> OnAbilityDeselected = new OnyxEvent<UnlockableAbility>();
		public OnyxEvent<List<UnlockableAbility>, AbilitySelectionResult> OnAbilitySelectionsComplete = new OnyxEvent<List<UnlockableAbility>, AbilitySelectionResult>();

		public CharacterCreationCharacter SelectedObject
		{
			get { return m_selectedObject; }
			set
			{
				// Refresh and event fire only on a real change, so ShowWindow calls
				// RefreshClassSelection again itself for the case where the same character is
				// reopened.
				if (m_selectedObject != value)
				{
					m_selectedObject = value;
					RefreshClassSelection();

					OnSelectedObjectChanged.Trigger();
				}
			}
		}

		OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();
		public OnyxEvent OnSelectedObjectChanged { get { return m_onSelectedObjectChanged; } }

		override protected void OnyxAwake()
		{
			base.OnyxAwake();

			// Handlers are attached once here and detached in OnyxDestroy, so the same buttons
			// serve every opening of the window.
			m_nextButton.onClick += OnNextClicked;
			m_previousButton.onClick += OnPreviousClicked;
			UIEventListener.Get(m_exitButton).onClick += OnExitClicked;
		}

		override protected void OnyxDestroy()
		{
			m_nextButton.onClick -= OnNextClicked;
			m_previousButton.onClick -= OnPreviousClicked;
			UIEventListener.Get(m_exitButton).onClick -= OnExitClicked;
			base.OnyxDestroy();
		}

		#region Event Hooks
        private void OnExitClicked(UnityEngine.GameObject gameObj)
        {
			// In the level-up layout, exit first asks a Yes/No/Cancel question naming the
			// character and the ending level; other layouts close at once with Canceled.
			if (m_buttonLayout == ButtonLayout.PreviousNextExit)
			{
				string endingLevelText = GuiStringTable.GetText(1559);
				string endingLevel = GuiStringTable.Format((Gender)UICharacterCreationManager.Instance.ActiveCharacter.Gender, 1560, UICharacterCreationManager.Instance.ActiveCharacter.Name, UICharacterCreationManager.Instance.EndingLevel);

				UIMessageBox confirmExit = UIWindowManager.ShowMessageBox(UIMessageBox.ButtonStyle.Yes_NoCancel, endingLevelText, endingLevel);
				confirmExit.OnDialogEnd += OnExitConfirm;
			}
			else
			{
				OnAbilitySelectionsComplete.Trigger(m_selectedAbilities, AbilitySelectionResult.Canceled);
				HideWindow();
			}
		}

		private void OnExitConfirm(UIMessageBox.Result result, UIMessageBox owner)
		{
			// Unsubscribes before acting so a later use of the same message box does not call back
			// here. Only Affirmative ends with Exit; any other answer leaves the window open.
			owner.OnDialogEnd -= OnExitConfirm;
			if (result == UIMessageBox.Result.Affirmative)
			{
				OnAbilitySelectionsComplete.Trigger(m_selectedAbilities, AbilitySelectionResult.Exit);
				HideWindow();
			}
		}

		private void OnCancelClicked(GameObject gameObj)
		{
			OnAbilitySelectionsComplete.Trigger(m_selectedAbilities, AbilitySelectionResult.Canceled);
			HideWindow();
		}

		private void OnSubmitClicked(GameObject gameObj)
		{
			OnAbilitySelectionsComplete.Trigger(m_selectedAbilities, AbilitySelectionResult.Submitted);
			HideWindow();
		}

		private void OnNextClicked(GameObject gameObj)
		{
			// Moves at least one step and keeps going past Proficiency states. Example: states
			// [Class, Proficiency, Class] at index 0 go 1 then 2 and stop there. At index 2 the
			// index becomes 3, is clamped back to 2, and Next is raised; the window stays open.
			do
			{
				m_currentSelectionState++;

			} while (m_currentSelectionState < AbilitySelectionStates.Count && CurrentSelectionState.Category == ProgressionCategoryFlag.Proficiency);

			if (m_currentSelectionState < AbilitySelectionStates.Count)
			{
				RefreshClassSelection();
				RefreshNextPrevious();
			}
			else
			{
				m_currentSelectionState = AbilitySelectionStates.Count - 1;
				OnAbilitySelectionsComplete.Trigger(m_selectedAbilities, AbilitySelectionResult.Next);
			}
		}

		private void OnPreviousClicked(GameObject gameObj)
		{
			// Unlike Next, this steps back one state without skipping Proficiency states; going
			// below 0 clamps to 0 and raises Previous.
			m_currentSelectionState--;
			if (m_currentSelectionState >= 0)
			{
				RefreshClassSelection();
				RefreshNextPrevious();
			}
			else
			{
				m_currentSelectionState = 0;
				OnAbilitySelectionsComplete.Trigger(m_selectedAbilities, AbilitySelectionResult.Previous);
			}
		}
		#endregion

		#region Update Window
		public enum AbilitySelectionResult
		{
			Submitted,
			Canceled,
			Next,
			Previous,
			Exit,
		}

		/// <summary>
		/// No states are passed, so CurrentSelectionState is null; SelectAbility then returns false
		/// and the Next button stays disabled.
		/// </summary>
		public void ShowPreviewAbilityTreeWindow(CharacterCreationCharacter character, ButtonLayout buttonLayout, CharacterClass selectedClass)
		{
			m_selectedClassOnOpen = selectedClass;
			ShowWindow(character, buttonLayout, null);
		}

		public void ShowLevelUpSelectionWindow(CharacterCreationCharacter character, List<UICharacterCreationManager.AbilitySelectionState> selectionStates)
		{
			m_selectedClassOnOpen = CharacterClass.None;
			ShowWindow(character, ButtonLayout.PreviousNextExit, selectionStates);
		}

		private void ShowWindow(CharacterCreationCharacter character, ButtonLayout buttonLayout, List<UICharacterCreationManager.AbilitySelectionState> selectionStates)
		{
			// States and index are set before SelectedObject so the setter's RefreshClassSelection
			// already sees the new current state.
			AbilitySelectionStates = selectionStates;
			m_currentSelectionState = 0;

			// Cleared first, then refilled from every state, so picks made on an earlier visit
			// appear as selected again.
			m_selectedAbilities.Clear();

			Character = null;
			SelectedObject = character;
			m_buttonLayout = buttonLayout;
			if (selectionStates != null)
			{
				foreach (UICharacterCreationManager.AbilitySelectionState selectionState in selectionStates)
				{
					for (int i = 0; i < selectionState.SelectedAbilities.Count; i++)
					{
						m_selectedAbilities.Add(selectionState.SelectedAbilities[i]);
					}
				}
			}

			RefreshClassSelection();

			ShowWindow();

			RefreshNextPrevious();

			return;
		}

		override protected void Show()
		{
			base.Show();

            // Exit is shown in every layout; previous and next only in PreviousNextExit.
            m_exitButton.gameObject.SetActive(true);

			m_previousButton.gameObject.SetActive(m_buttonLayout == ButtonLayout.PreviousNextExit);
			m_nextButton.gameObject.SetActive(m_buttonLayout == ButtonLayout.PreviousNextExit);
		}

		override protected bool Hide(bool forced)
		{
			// Setting SelectedObject to null also fires OnSelectedObjectChanged for listeners.
			AbilitySelectionStates = null;
			Character = null;
			SelectedObject = null;
			m_selectedClassOnOpen = CharacterClass.None;

			return base.Hide(forced);
		}

		void RefreshClassSelection()
		{
			// A state naming a class wins. Otherwise classes are scanned in enum order from None+1
			// up to Num, and the first one the character has that matches m_selectedClassOnOpen
			// (or any, when it is None) is used. If nothing matches, the tree keeps its previous
			// object.
			if (CurrentSelectionState != null && CurrentSelectionState.CharacterClass != CharacterClass.None)
			{
				AbilityTree.SelectedObject = CustomGameDataLookup.GetCharacterClassGameDataObject(CurrentSelectionState.CharacterClass);
			}
			else if(SelectedObject != null)
			{
				for (CharacterClass currClass = CharacterClass.None + 1; currClass < CharacterClass.Num; ++currClass)
				{
					if(SelectedObject.HasClass(currClass) && currClass != CharacterClass.None)
					{
						if(m_selectedClassOnOpen == currClass || m_selectedClassOnOpen == CharacterClass.None)
						{
							AbilityTree.SelectedObject = CustomGameDataLookup.GetCharacterClassGameDataObject(currClass);
							break;
						}
					}
				}
			}

			RefreshLabels();
		}

		private void RefreshNextPrevious()
		{
			// Next is clickable only once the current state has no outstanding picks; with no
			// state it is disabled.
			m_nextButton.enabled = IsSelectionComplete();

			RefreshLabels();
		}

		bool IsSelectionComplete()
		{
			return CurrentSelectionState != null && !CurrentSelectionState.IsOutstanding;
		}

		int PointsAvaliableForCurrentSelection()
		{
			if (CurrentSelectionState != null)
				return CurrentSelectionState.Points - CurrentSelectionState.SelectedAbilities.Count;
			return 0;
		}

		void RefreshLabels()
		{
			// The points and text labels are used only when leveling up; in other creation types
			// both are hidden.
			if (UICharacterCreationManager.Instance.CreationType != UICharacterCreationManager.CharacterCreationType.LevelUp)
			{
				m_avaliableTextLabel.gameObject.SetActive(false);
				m_pointsAvaliable.SetActive(false);
				return;
			}
			m_pointsAvaliable.SetActive(true);

			bool bPowerLevel = false;
			bool bMulticlass = false;

			IHasCharacterClasses classPossessor = SelectedObject;
			// With no character, the counter was already activated above, but its text and the
			// class buttons are left as they were.
			if (classPossessor == null) return;

			// First, check to see if this person is multiclassed
			bMulticlass = classPossessor.IsMulticlassed();

			// Then check to see if the power level increases at the current level.
			bPowerLevel = classPossessor.DoesPowerLevelIncreasesAtCurrentLevel();

			bool bDoneSelecting = IsSelectionComplete();

			// Set the label text
			m_pointsAvaliableLabel.text = bDoneSelecting ? "0" : PointsAvaliableForCurrentSelection().ToString();

			// Always active the available label.
			m_avaliableTextLabel.gameObject.SetActive(true);

			// Class buttons, including inactive ones, are disabled only when the character is
			// multiclassed and the power level rises at this level.
			UIClassButton[] buttons = GetComponentsInChildren<UIClassButton>(true);
			foreach (UIClassButton button in buttons) 
			{
                button.SetEnable(!(bMulticlass && bPowerLevel));
			}

			// The hint text is chosen from four string-table entries by the multiclass and
			// power-level flags.
			if (!bMulticlass)
			{
				if (bPowerLevel)
				{
					m_avaliableTextLabel.text = GuiStringTable.GetText(4515);
				}
				else
				{
					m_avaliableTextLabel.text = GuiStringTable.GetText(4085);
				}
			}
			else
			{
				if (bPowerLevel)
				{
					m_avaliableTextLabel.text = GuiStringTable.GetText(4090);
				}
				else
				{
					m_avaliableTextLabel.text = GuiStringTable.GetText(4086);
				}
			}
		}

		/// <summary>
		/// With states present, only the states' own lists are searched and m_selectedAbilities is
		/// ignored; in preview mode the flat list is used.
		/// </summary>
		public bool IsAbilitySelected(UnlockableAbility ability)
		{
			if (AbilitySelectionStates != null)
			{
				foreach (UICharacterCreationManager.AbilitySelectionState selectionState in AbilitySelectionStates)
				{
					if (selectionState.SelectedAbilities.Contains(ability))
					{
						return true;
					}
				}

				return false;
			}

			return m_selectedAbilities.Contains(ability);
		}

		/// <summary>
		/// Matches by the granted ability's ID, so any unlockable granting that ability counts;
		/// this overload returns false when there are no states.
		/// </summary>
		public bool IsAbilitySelected(GenericAbilityGameData ability)
		{
			if (AbilitySelectionStates != null)
			{
				foreach (UICharacterCreationManager.AbilitySelectionState selectionState in AbilitySelectionStates)
				{
					foreach (UnlockableAbility unlockable in selectionState.SelectedAbilities)
					{
						if (unlockable.AddAbility.ID == ability.ID)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Compares by AddAbilityID against every state except the current one, which is excluded
		/// by reference.
		/// </summary>
		public bool IsAbilitySelectedInOtherTree(UnlockableAbility ability)
		{
			if (AbilitySelectionStates != null)
			{
				foreach (UICharacterCreationManager.AbilitySelectionState selectionState in AbilitySelectionStates)
				{
					if (CurrentSelectionState != selectionState)
					{
						foreach (UnlockableAbility unlockable in selectionState.SelectedAbilities)
						{
							if (unlockable.AddAbilityID == ability.AddAbilityID)
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		public bool IsAbilityValid(UnlockableAbility ability)
		{
			UICharacterCreationManager.AbilitySelectionState selectionState = CurrentSelectionState;
			return selectionState != null && selectionState.IsAbilityValid(ability, SelectedObject);
		}

		public bool DoesAbilityPassLevelRequirements(UnlockableAbility ability)
		{
			return SelectedObject != null && ability.LevelRequirementsMet(SelectedObject.CoreData);
		}

		/// <summary>
		/// Duplicates are rejected across all states. With Points 1, any existing pick is replaced,
		/// so a click swaps the choice. Otherwise an ability is added only while IsOutstanding;
		/// when it is false, nothing is added but true is still returned.
		/// </summary>
		public bool SelectAbility(UnlockableAbility ability)
		{
			UICharacterCreationManager.AbilitySelectionState selectionState = CurrentSelectionState;
			if (selectionState != null)
			{
				if (m_selectedAbilities.Contains(ability))
				{
					return false;
				}
				else if (selectionState.Points == 1)
				{
					// Walks backwards because DeselectAbility removes from this same list.
					for (int i = selectionState.SelectedAbilities.Count - 1; i >= 0; i--)
					{
						DeselectAbility(selectionState.SelectedAbilities[i]);
					}

					m_selectedAbilities.Add(ability);
					selectionState.SelectedAbilities.Add(ability);
					OnAbilitySelected.Trigger(ability);
				}
				else if (selectionState.IsOutstanding)
				{
					m_selectedAbilities.Add(ability);
					selectionState.SelectedAbilities.Add(ability);
					OnAbilitySelected.Trigger(ability);
				}

				RefreshNextPrevious();
				return true;
			}
			else
			{
				return false;
			}
		}

		public bool DeselectAbility(UnlockableAbility ability)
		{
			UICharacterCreationManager.AbilitySelectionState selectionState = CurrentSelectionState;
			if (selectionState != null)
			{
				// The first pick is kept when the second pick's prerequisite is that ability, so
				// the dependent pick is not left without its requirement; only indexes 0 and 1 are
				// checked.
				if (selectionState.Points > 1 &&
					selectionState.SelectedAbilities.Count > 1 &&
					selectionState.SelectedAbilities[0] == ability &&
					selectionState.SelectedAbilities[1].Prerequisites.RequiresAbility.ID == ability.AddAbilityID)
				{
					return false;
				}

				// The current state's list is updated here; with no current state, only the flat
				// list is changed below.
				selectionState.SelectedAbilities.Remove(ability);
			}

			// The event fires only when the ability was actually in the flat list.
			bool result = m_selectedAbilities.Remove(ability);
			if (result)
			{
				OnAbilityDeselected.Trigger(ability);
			}

			RefreshNextPrevious();
			return result;
		}
		#endregion Update Window
	}
}
