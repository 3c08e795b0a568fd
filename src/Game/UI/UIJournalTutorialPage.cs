using Game.GameData;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// One page of a tutorial in the journal: its text, its picture (when it has one) and its
	/// number among the tutorial's pages.
	/// </summary>
	public class UIJournalTutorialPage : MonoBehaviour
	{
		public TextMeshPro TextLabel;

		public TextMeshPro PageLabel;

		public UIDynamicLoadTexture Image;

		public TutorialPage Page { get; private set; }

		/// <summary>
		/// Shows the page, the index-th of count (counted from 0).
		/// </summary>
		public void Load(TutorialPage page, int index, int count)
		{
			Page = page;
			gameObject.SetActive(true);
			if (TextLabel != null)
			{
				TextLabel.text = (page != null) ? page.GetText() : string.Empty;
			}
			if (PageLabel != null)
			{
				PageLabel.text = (count > 1) ? GuiStringTable.Format(451, index + 1, count) : string.Empty;
			}
			if (Image != null)
			{
				bool hasImage = page != null && !string.IsNullOrEmpty(page.Image);
				Image.gameObject.SetActive(hasImage);
				if (hasImage)
				{
					Image.SetPath(page.Image);
				}
			}
		}

		/// <summary>
		/// Empties the page; it stays in place for reuse.
		/// </summary>
		public void Clear()
		{
			Page = null;
			if (TextLabel != null)
			{
				TextLabel.text = string.Empty;
			}
			if (PageLabel != null)
			{
				PageLabel.text = string.Empty;
			}
			if (Image != null)
			{
				Image.gameObject.SetActive(false);
			}
		}
	}
}
