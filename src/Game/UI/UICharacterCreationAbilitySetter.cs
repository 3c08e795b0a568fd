/*
 * Lets a character-creation toggle pick or drop one UnlockableAbility in the character's ability
 * selection states. Each state holds a list of selected abilities, a point budget and a category.
 * Set walks the states and skips those where the ability is invalid for the parent selector's
 * character. For multiclass characters it also skips states that don't match the current
 * controller screen. It then drops, replaces or adds the ability, signalling an Ability value
 * change after each edit so other elements refresh.
 */
using Game.GameData;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// A component that will automatically select and deselect an ability, simultaneously confirming any other selections within
	/// the same parent.
	/// 
	/// Must be attached to a selectable, a button, which we'll populate an ability into.
	/// </summary>
	public class UICharacterCreationAbilitySetter : UICharacterCreationToggleSetter, ISelectAnObjectMutable<UnlockableAbility>
	{
		private UnlockableAbility							m_selectedObject;
		private UITooltipContentElement						m_contentElement;
		/// <summary>
		/// Found by walking up the transform in OnyxAwake; Set hands its selection to
		/// IsAbilityValid, so it relies on awake having run.
		/// </summary>
		private ISelectAnObject<CharacterCreationCharacter> m_parentCharacterSelector;

		#region Properties

		public UnlockableAbility SelectedObject {
			get { return m_selectedObject; }
			// Assignment here only reloads the tooltip content; the change event is not raised.
			set {
				m_selectedObject = value;
				ReloadAbility();
			}
		}

		#endregion

		#region Interface Fields

		private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		OnyxEvent ISelectAnObject<UnlockableAbility>.OnSelectedObjectChanged { get { return m_onSelectedObjectChanged; } }

		#endregion

		#region OnyxBehavior
		protected override void OnyxAwake() {
			base.OnyxAwake();
			m_parentCharacterSelector = UIWindowManager.FindParentISelectAnObject<CharacterCreationCharacter>(this.transform);
		}
		#endregion

		protected override bool GetIsSelected()
		{
			// Counts as selected if any state holds the ability, whatever its class or category.
			return m_character.AbilitySelectionStates.Any(state => state.SelectedAbilities.Contains(SelectedObject));
		}

		public override void SetIfUndefined()
		{
			Owner.SignalValueChanged(UICharacterCreationElement.ValueType.Ability);
		}

		private void DeselectAbility()
		{
			foreach(UICharacterCreationManager.AbilitySelectionState state in m_character.AbilitySelectionStates) {
				// Removes the ability from each state that holds it. Every removal signals a
				// change and forces the button out of its down state.
				if(state.SelectedAbilities.Remove(SelectedObject)) {
					Owner.SignalValueChanged(UICharacterCreationElement.ValueType.Ability);

					var button = GetComponent<UIImageButtonRevised>();
					if(button)
						button.ForceDown(false);
				}
			}
		}

		public virtual void ReloadAbility()
		{
			if(m_contentElement == null)
				m_contentElement = GetComponent<UITooltipContentElement>();

			if(m_contentElement) {
				m_contentElement.Load(SelectedObject);
			}
		}

		private bool SelectionStateMatchesCreationType(UICharacterCreationManager.AbilitySelectionState selectionState)
		{
			// Class1 and Class2 screens match states for the first and second class selection. The
			// proficiency screen matches any state whose category includes Proficiency. Any other
			// controller type matches nothing, so a multiclass character makes no changes there.
			return 
				   (Owner.Type == UICharacterCreationController.ControllerType.Cre_AbilitiesClass1 && selectionState.CharacterClass == (CharacterClass)m_character.ClassSelections[0])
				|| (Owner.Type == UICharacterCreationController.ControllerType.Cre_AbilitiesClass2 && selectionState.CharacterClass == (CharacterClass)m_character.ClassSelections[1])
				|| (Owner.Type == UICharacterCreationController.ControllerType.WeaponProficiency && selectionState.Category.Has(ProgressionCategoryFlag.Proficiency));
		}

		public override void Set()
		{
			foreach(UICharacterCreationManager.AbilitySelectionState state in m_character.AbilitySelectionStates) {
				// Check Class Restriction
				if(state.IsAbilityValid(SelectedObject, m_parentCharacterSelector.SelectedObject)) {
					if(m_character.IsMulticlassCharacter && !SelectionStateMatchesCreationType(state))
						continue;

					// Selection

					if(state.SelectedAbilities.Contains(SelectedObject)) {
						DeselectAbility();
						// Breaking here stops a deselect from going on to add the ability to a
						// later state.
						break;
					} else if(state.Points == 1) { // If we only have a single point (like proficiencies), discard the existing selection.
						state.SelectedAbilities.Clear();
						state.SelectedAbilities.Add(SelectedObject);
						Owner.SignalValueChanged(UICharacterCreationElement.ValueType.Ability);
					} else if(state.SelectedAbilities.Count < state.Points) {
						state.SelectedAbilities.Add(SelectedObject);
						Owner.SignalValueChanged(UICharacterCreationElement.ValueType.Ability);
					} else if(state.Category == ProgressionCategoryFlag.Proficiency) {
						// A full proficiency state swaps out its most recently added ability. For
						// example, with A and B chosen and two points, picking C leaves A and C.
						UnlockableAbility previouslySelected = state.SelectedAbilities[state.SelectedAbilities.Count - 1];
						state.SelectedAbilities.Remove(previouslySelected);
						state.SelectedAbilities.Add(SelectedObject);
						Owner.SignalValueChanged(UICharacterCreationElement.ValueType.Ability);
					} else {
						// Any other full state plays the error sound, leaves its list unchanged
						// and lets the loop continue.
						UIAudioManager.Instance.Play(UIAudioEventType.Error);
					}
				}
			}

			// The description window is updated on every call, even when no state accepted the
			// ability.
			Owner.DescriptionWindow.Set( SelectedObject.AddAbility as IInspectable );
		}
	}
}
