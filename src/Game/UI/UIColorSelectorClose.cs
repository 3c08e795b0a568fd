using UnityEngine;

namespace Game.UI
{
	// Hide a color selector when its UIMuliSpriteImageButton is clicked
	public class UIColorSelectorClose : MonoBehaviour
	{
		private UIMultiSpriteImageButton m_Button;

		public UIColorSelectorLine SelectorLine;
		
		void Start()
		{
			m_Button = GetComponent<UIMultiSpriteImageButton>();
			// Uses GetComponent, so the button must be on this same object.
			m_Button.onClick += OnButtonClick;
		}

		void OnButtonClick(GameObject sender)
		{
			SelectorLine.Hide();
		}

	}
}
