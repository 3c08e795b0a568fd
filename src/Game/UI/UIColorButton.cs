using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// One swatch of a colour list: it shows its colour and is toggled on while that colour is
	/// the selected one.
	/// </summary>
	public class UIColorButton : MonoBehaviour
	{
		[Tooltip("The widget tinted with the colour.")]
		public UIWidget Swatch;

		[Tooltip("Shown while the swatch is the selected colour.")]
		public GameObject SelectedMarker;

		public Color Color { get; private set; }

		public bool ToggleState { get; private set; }

		public void Set(Color color)
		{
			Color = color;
			UIWidget swatch = (Swatch != null) ? Swatch : GetComponent<UIWidget>();
			if (swatch != null)
			{
				swatch.color = color;
			}
		}

		public void SetToggleState(bool state)
		{
			ToggleState = state;
			if (SelectedMarker != null)
			{
				SelectedMarker.SetActive(state);
			}
			UIMultiSpriteImageButton button = GetComponent<UIMultiSpriteImageButton>();
			if (button != null)
			{
				button.SetToggleState(state);
			}
		}
	}
}
