/*
 * Shows one tutorial notification as a grid row. SetTutorial stores the notification and sets its
 * title and new-marker sprite. The view and dismiss buttons are wired once in OnyxAwake and hand
 * that stored notification to the manager singleton.
 */
using Onyx;
using UnityEngine;
using TMPro;

namespace Game.UI
{
	//  Notification grid item for novice user tutorial notifications
	//  also tied in with the confirm notification window to display
	//  last saved conversation choice.
	public class UITutorialNotificationGridItem : OnyxBehavior
	{
		public UIMultiSpriteImageButton ViewButton;
		public UIMultiSpriteImageButton DismissButton;
		public TextMeshPro TutorialTitle;
        public UISprite NewTutorialSprite;

		private UITutorialNotificationManager.TutorialNotification m_tutorial;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			ViewButton.onClick += OnViewClick;
			DismissButton.onClick += OnDismissClick;
		}

		/// <summary>
		/// Call this before either button is clicked, because both handlers act on the stored
		/// notification.
		/// </summary>
		public void SetTutorial( UITutorialNotificationManager.TutorialNotification tutorial )
		{
			m_tutorial = tutorial;
			TutorialTitle.text = m_tutorial.TutorialData.GetTitle();
            NewTutorialSprite.gameObject.SetActive(m_tutorial.IsNew);
		}

		/// <summary>
		/// Both click handlers ignore the clicked object and use whatever notification SetTutorial
		/// last stored.
		/// </summary>
		private void OnViewClick( GameObject go )
		{
			UITutorialNotificationManager.Instance.DisplayTutorialForNotification( m_tutorial );
		}

		private void OnDismissClick( GameObject go )
		{
			UITutorialNotificationManager.Instance.DismissTutorial( m_tutorial );
		}
	}
}
