/*
 * Makes a button stand for one UnlockableAbility. Assigning SelectedObject reloads the sibling
 * tooltip content element and then raises the change event. Each click first copies the ability
 * into the optional description pane, then toggles its selection in the UIAbilitySelectionManager
 * singleton. Selecting needs a UICharacterCreationAbilityTreeNode on the same object that is
 * enabled, while deselecting has no such check. The click handler is attached in OnyxAwake and
 * detached in OnyxDestroy.
 */
using Game;
using Game.GameData;
using UnityEngine;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// Handles querying and setting the UnlockableAbility that should back a tooltip trigger on a UI element.
	/// </summary>
	[RequireComponent(typeof(UIMultiSpriteImageButton))]
	public class UIAbilitySelectionAbilitySetter : OnyxBehavior, ISelectAnObjectMutable<UnlockableAbility>
	{
		/// <summary>
		/// Looked up on first reload and cached; while the object has no such component, each
		/// reload retries the lookup and skips loading.
		/// </summary>
		private UITooltipContentElement				m_contentElement;

		[SerializeField]
		private UIAbilityDescriptionPane			m_descriptionPane;

		private UnlockableAbility					m_selectedObject;

		#region Interface Fields

		private OnyxEvent							m_onSelectedObjectChanged = new OnyxEvent();

		OnyxEvent ISelectAnObject<UnlockableAbility>.OnSelectedObjectChanged { get { return m_onSelectedObjectChanged; } }

		#endregion

		public UnlockableAbility SelectedObject {
			get { return m_selectedObject; }
			// There is no equality check, so assigning the same ability again still reloads and
			// raises the event. The reload runs first, so listeners see the tooltip content
			// already updated.
			set {
				m_selectedObject = value;
				ReloadAbility();
				m_onSelectedObjectChanged.Trigger();
			}
		}

		#region OnyxBehavior

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			// Ability Trigger

			UIMultiSpriteImageButton button = GetComponent<UIMultiSpriteImageButton>();
			button.onClick += OnButtonClicked;
		}

		protected override void OnyxDestroy()
		{
			UIMultiSpriteImageButton button = GetComponent<UIMultiSpriteImageButton>();
			// The null check lets teardown continue when the button component is already gone.
			if(button != null) {
				button.onClick -= OnButtonClicked;
			}

			base.OnyxDestroy();
		}

		private void OnButtonClicked(GameObject sender)
		{
			// Set Description Pane

			if(m_descriptionPane) {
				m_descriptionPane.SelectedObject = SelectedObject;
			}

			// Toggle Selection

			if(IsSelected()) {
				DeselectAbility();
			} else {
				UICharacterCreationAbilityTreeNode node = GetComponent<UICharacterCreationAbilityTreeNode>();
				// A missing or disabled tree node blocks selecting only; an already selected
				// ability can still be deselected.
				if(node && node.enabled)
					SelectAbility();
			}
		}

		#endregion

		#region Helpers

		private bool IsSelected()
		{
			return UISingletonHudWindow<UIAbilitySelectionManager>.Instance.IsAbilitySelected(SelectedObject);
		}

		private void SelectAbility()
		{
			UISingletonHudWindow<UIAbilitySelectionManager>.Instance.SelectAbility(SelectedObject);
		}

		private void DeselectAbility()
		{
			UISingletonHudWindow<UIAbilitySelectionManager>.Instance.DeselectAbility(SelectedObject);
		}

		#endregion

		#region UI

		private void ReloadAbility()
		{
			if(m_contentElement == null)
				m_contentElement = GetComponent<UITooltipContentElement>();

			if(m_contentElement) {
				m_contentElement.Load(SelectedObject);
			}
		}


		#endregion

	}

}
