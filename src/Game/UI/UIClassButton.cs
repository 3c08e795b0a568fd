/*
 * Represents one class choice in a class picker. Clicking pushes this button's class into the
 * parent selector, but only when that selector is mutable. Each parent selection change sets the
 * toggle state to whether it matches this button's class. Hovering shows the class name in a
 * tooltip, and disabling hides any global tooltip.
 */
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.UI
{
	public class UIClassButton : UIParentSelectorListener<CharacterClassGameData>, ISelectAnObjectMutable<CharacterClassGameData>
	{
		#region Fields

		private CharacterClassGameData					m_selectedObject;

		private UIMultiSpriteImageButton				m_button;

		#endregion

		#region Interface Fields

		private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public CharacterClassGameData SelectedObject {
			get { return m_selectedObject; }
			set {
				if(m_selectedObject != value) {
					m_selectedObject = value;
					OnSelectedObjectChanged.Trigger();
				}
			}
		}

		public OnyxEvent OnSelectedObjectChanged { get { return m_onSelectedObjectChanged; } }

		#endregion

		protected override void OnyxDisable () {
			base.OnyxDisable();

			UIBaseTooltip.GlobalHide();
		}

		private void OnClick()
		{
			if(ParentSelector is ISelectAnObjectMutable<CharacterClassGameData> mutableParent) {
				mutableParent.SelectedObject = SelectedObject;
			}
		}

		private void OnTooltip(bool state)
		{
			if(state)
				UIActionBarTooltip.GlobalShow(GetComponentInChildren<UIWidget>(), SelectedObject.GetDisplayName());
			else
				UIBaseTooltip.GlobalHide();
		}

		protected override void NotifySelectionChanged(CharacterClassGameData selection)
		{
			base.NotifySelectionChanged(selection);

			// The button component is cached on first use, both here and in SetEnable.
			if(m_button == null)
				m_button = GetComponent<UIMultiSpriteImageButton>();

			// object.Equals tolerates a null selection; a null selection toggles on only a button
			// whose own class is also null.
			m_button.SetToggleState(object.Equals(selection, SelectedObject));
		}

		public void SetEnable(bool enable)
		{
			if(m_button == null)
				m_button = GetComponent<UIMultiSpriteImageButton>();

			m_button.enabled = enable;
		}

	}

}
