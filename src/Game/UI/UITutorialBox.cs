using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The box that shows a tutorial on screen: its title and one page at a time, with a next
	/// button while pages remain. The tutorial is marked as seen by the tutorial manager when it
	/// is triggered, not here.
	/// </summary>
	public class UITutorialBox : UISingletonHudWindow<UITutorialBox>
	{
		public TextMeshPro TitleLabel;

		public UIJournalTutorialPage Page;

		[Tooltip("Shown while the tutorial has more pages.")]
		public GameObject NextButton;

		private int m_pageIndex;

		public TutorialGameData Tutorial { get; private set; }

		public void ShowTutorial(TutorialGameData tutorial)
		{
			if (DataObject.IsNullOrEmpty(tutorial))
			{
				return;
			}
			Tutorial = tutorial;
			m_pageIndex = 0;
			if (TitleLabel != null)
			{
				TitleLabel.text = tutorial.GetTitle();
			}
			ShowPage();
			ShowWindow();
		}

		private void ShowPage()
		{
			int count = (Tutorial.Display != null) ? Tutorial.Display.Length : 0;
			if (Page != null)
			{
				if (count > 0)
				{
					Page.Load(Tutorial.Display[m_pageIndex], m_pageIndex, count);
				}
				else
				{
					Page.Clear();
				}
			}
			if (NextButton != null)
			{
				NextButton.SetActive(m_pageIndex + 1 < count);
			}
		}

		protected override bool Hide(bool forced)
		{
			Tutorial = null;
			return base.Hide(forced);
		}
	}
}
