using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A row of colour swatches that opens below a colour button and closes again when a swatch
	/// (or its close button) is clicked.
	/// </summary>
	public class UIColorSelectorLine : MonoBehaviour
	{
		[Tooltip("The object shown while the line is open; this object when unset.")]
		public GameObject Content;

		private GameObject ContentObject
		{
			get { return (Content != null) ? Content : gameObject; }
		}

		public void Show()
		{
			ContentObject.SetActive(true);
		}

		public void Hide()
		{
			ContentObject.SetActive(false);
		}

		public void Toggle()
		{
			ContentObject.SetActive(!ContentObject.activeSelf);
		}
	}
}
