using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Keeps the tutorials that were triggered while another one was on screen as notifications,
	/// newest last, and shows them in its grid. Viewing one opens it in the tutorial box and
	/// marks it seen; dismissing one drops it.
	/// </summary>
	public class UITutorialNotificationManager : OnyxBehavior
	{
		/// <summary>
		/// A queued tutorial; it stays new until it is viewed.
		/// </summary>
		public class TutorialNotification
		{
			public TutorialGameData TutorialData;

			public bool IsNew = true;

			public TutorialNotification(TutorialGameData tutorialData)
			{
				TutorialData = tutorialData;
			}
		}

		public static UITutorialNotificationManager Instance { get; private set; }

		[Tooltip("The grid that lists the notifications.")]
		public UITutorialNotificationItemGrid NotificationGrid;

		private readonly List<TutorialNotification> m_notifications = new List<TutorialNotification>();

		public IList<TutorialNotification> Notifications
		{
			get { return m_notifications; }
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			Instance = this;
		}

		protected override void OnyxDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			base.OnyxDestroy();
		}

		/// <summary>
		/// Queues the tutorial as a new notification; one already queued moves to the end and is
		/// new again.
		/// </summary>
		public void AddTutorialNotification(TutorialGameData tutorial)
		{
			if (DataObject.IsNullOrEmpty(tutorial))
			{
				return;
			}
			m_notifications.RemoveAll(n => n.TutorialData == tutorial);
			m_notifications.Add(new TutorialNotification(tutorial));
			Refresh();
		}

		public void DisplayTutorialForNotification(TutorialNotification notification)
		{
			if (notification == null)
			{
				return;
			}
			notification.IsNew = false;
			TutorialManager.ShowTutorialOnScreen(notification.TutorialData);
			Refresh();
		}

		public void DismissTutorial(TutorialNotification notification)
		{
			m_notifications.Remove(notification);
			Refresh();
		}

		private void Refresh()
		{
			if (NotificationGrid != null)
			{
				NotificationGrid.SetTutorials(m_notifications);
			}
		}
	}
}
