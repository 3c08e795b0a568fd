/*
 * Shows the character sheet for whichever party member the shared selector holds, and lets the
 * keyboard and a level-up button act on that member. It keeps no selection of its own: reads and
 * writes go to UIGlobalSelectAPartyMember, and the selector's change event is re-raised as this
 * window's own event only while the window is enabled. Show and Unsuspended raise the same event
 * so the sheet catches up on changes made while it was away. Keyboard choices go through
 * TryToSelectCharacter, which skips non-player sidekicks while the reputation tab is enabled, and
 * then through SelectCharacter's own permission check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.GameData;

namespace Game.UI
{
	public class UICharacterSheetManager : UISingletonHudWindow<UICharacterSheetManager>, ISelectAnObjectMutable<CharacterStats>
	{
		public UIMultiSpriteImageButton LevelUp;

		public CharacterStats SelectedObject {
			get {
				return UIGlobalSelectAPartyMember.Instance.SelectedObject;
			}
			set {
				UIGlobalSelectAPartyMember.Instance.SelectedObject = value;
			}
		}

		public override int CyclePosition {
			get {
				return (int)Game.GameData.HudWindowDisplayCycleZOrder.WindowDisplayCharacterSheet;
			}
		}

		protected override void OnyxAwake() {
			base.OnyxAwake();
			if (LevelUp) {
				LevelUp.onClick += OnLevelUp;
			}

			// Every trigger of the window's own event refreshes the level-up button, whether it
			// comes from a global change, Show or Unsuspended.
			m_onSelectedObjectChanged.Subscribe(NotifySelectionChanged);
		}

		protected override void OnyxEnable() {
			base.OnyxEnable();
			// Paired with the unsubscribe in OnyxDisable, so global selection changes reach this
			// window only while it is enabled.
			UIGlobalSelectAPartyMember.Instance.OnSelectedObjectChanged.Subscribe(OnGlobalSelectionChanged);
		}

		void OnLevelUp(GameObject sender) {
			CharacterStats currentPc = SelectedObject;
			// Opens creation in level-up mode at one level above the current one with the
			// character's current experience; a level 4 character opens at level 5.
			UISingletonHudWindow<UICharacterCreationManager>.Instance.OpenCharacterCreation(UICharacterCreationManager.CharacterCreationType.LevelUp, currentPc.gameObject, 0, currentPc.Level + 1, currentPc.Experience, false);
		}

		protected override void OnyxDisable() {
			// The singleton is tested first because it may no longer exist when this window is
			// disabled.
			if (UIGlobalSelectAPartyMember.Instance) {
				UIGlobalSelectAPartyMember.Instance.OnSelectedObjectChanged.UnsubscribeSafe(OnGlobalSelectionChanged);
			}

			base.OnyxDisable();
		}

		private Onyx.OnyxEvent m_onSelectedObjectChanged = new Onyx.OnyxEvent();

		Onyx.OnyxEvent ISelectAnObject<CharacterStats>.OnSelectedObjectChanged {
			get {
				return m_onSelectedObjectChanged;
			}
		}

		void NotifySelectionChanged() {
			if (LevelUp != null) {
				// The Unity bool test treats a null or destroyed selection as false, which turns
				// the button off.
				LevelUp.enabled = SelectedObject && SelectedObject.LevelUpAvailable();
			}
		}
		
		public void SelectCharacter(GameObject character, bool playAudio)
		{
			if (CanSelect(character)) {
				SelectedObject = ComponentUtils.GetComponent<CharacterStats>(character);
				
				if (playAudio)
				{
					UIAudioManager.Instance.Play(UIAudioEventType.CharacterSelectCharacterSheet);
				}
			}
		}

		private bool CanSelect(GameObject character)
		{
			// When the reputation tab is enabled, only the player character can be chosen, unless
			// companion relationship info is set to be shown.
			return (!UICharacterSheetReputationTab.IsEnabled
				|| GameState.Option.DisplayCompanionRelationshipInfo
				|| GameState.PlayerCharacter.gameObject == character);
		}

		private void OnGlobalSelectionChanged() {
			m_onSelectedObjectChanged.Trigger();
		}

		public override void HandleInput()
		{
			base.HandleInput();
			if (GameInput.NumberPressed >= 0)
			{
				// Key 1 maps to index 0. A reported value of 0 gives index -1, which with both
				// direction flags false selects nothing. HandleNumberPressed then consumes the
				// key.
				TryToSelectCharacter(GameInput.NumberPressed-1, false, false);
				
				GameInput.HandleNumberPressed();
			}

			// Shift with the next-tab control steps backward; the control alone steps forward.
			if (GameInput.GetControlDownWithRepeat(MappedControl.NEXT_TAB))
			{
				if (GameInput.GetShiftkey())
				{
					TryToSelectCharacter(-1, true, false);
				}
				else
				{
					TryToSelectCharacter(-1, false, true);
				}
			}

			// Arrow keys act on release, not on press.
			if (GameInput.GetKeyUp(KeyCode.LeftArrow) || GameInput.GetKeyUp(KeyCode.UpArrow))
			{
				TryToSelectCharacter(-1, true, false);
			}

			if (GameInput.GetKeyUp(KeyCode.RightArrow) || GameInput.GetKeyUp(KeyCode.DownArrow))
			{
				TryToSelectCharacter(-1, false, true);
			}
		}

		public override bool CanShow() {
			return GameUtilities.InstanceExists && base.CanShow();
		}

		protected override void Show() {
			base.Show();

			// Companion records are refreshed before the event fires, so the sheet redraws for the
			// current member even if the selection did not change while hidden.
			RecordKeeper.Instance.FindCompanions();

			m_onSelectedObjectChanged.Trigger();
		}

		protected override void Unsuspended(UIHudWindow source) {
			m_onSelectedObjectChanged.Trigger();
		}

		/// <summary>
		/// A non-negative index picks by position among active primary members and ignores the
		/// flags. A negative index walks one step from the current selection in the flagged
		/// direction. Both paths apply the same sidekick filter.
		/// </summary>
		public void TryToSelectCharacter(int index, bool previous, bool next)
		{
			if (index >= 0)
			{
				List<PartyMember> activePartyMembers = PartyManager.Instance.GetActivePrimaryPartyMembers();
				if (index >= 0 && index < activePartyMembers.Count)
				{
					PartyMember partyMember = activePartyMembers[index];
					
					if (!UICharacterSheetReputationTab.IsEnabled ||
						!partyMember.PartyMemberData.IsSidekick ||
						partyMember.PartyMemberData.IsPlayer)
					{
						SelectCharacter(activePartyMembers[index].gameObject, true);
					}				
				}
			}
			else if (previous || next)
			{
				// The walk starts from the current selection's PartyMember, so a selection must
				// exist here.
				PartyMember characterSheetPartyMember = SelectedObject.GetComponent<PartyMember>();
				PartyMember partyMember = previous ? PartyManager.Instance.GetPreviousPrimaryPartyMember(characterSheetPartyMember) : PartyManager.Instance.GetNextPrimaryPartyMember(characterSheetPartyMember);
				if(partyMember != null)
				{
					// Keeps stepping in the same direction past filtered sidekicks until one
					// passes or the party manager returns null, in which case nothing is selected.
					while(partyMember != null)
					{
						if (!UICharacterSheetReputationTab.IsEnabled ||
							!partyMember.PartyMemberData.IsSidekick ||
							partyMember.PartyMemberData.IsPlayer)
						{
							SelectCharacter(partyMember.gameObject, true);
							break;
						}
						else
						{
							characterSheetPartyMember = partyMember;
							partyMember = previous ? PartyManager.Instance.GetPreviousPrimaryPartyMember(characterSheetPartyMember) : (next ? PartyManager.Instance.GetNextPrimaryPartyMember(characterSheetPartyMember) : null);
						}
					}
				}
			}
		}
	}
}
