/*
 * Rebuilds a grid of tutorial notification items from a list, showing at most MaxTutorialsVisible
 * of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	public class UITutorialNotificationItemGrid : UIPopulator
	{
		private const int MaxTutorialsVisible = 5;
		
		private List<UITutorialNotificationManager.TutorialNotification> m_queuedTutorials = new List<UITutorialNotificationManager.TutorialNotification>();

		public void SetTutorials( List<UITutorialNotificationManager.TutorialNotification> tutorials )
		{
			// This keeps a reference to the caller's list, not a copy.
			m_queuedTutorials = tutorials;
			Refresh();
		}

		private void Refresh()
		{
			Populate(0);
			int count = 0;

			// The loop runs backward, so later entries come first. With 8 tutorials, indices 7
			// down to 3 are shown and 0 to 2 are left out.
			for ( int i = m_queuedTutorials.Count - 1; i >= 0; i-- )
			{
				UITutorialNotificationGridItem item = ActivateClone< UITutorialNotificationGridItem >();
				item.SetTutorial( m_queuedTutorials[i] );

				count++;
				if ( count >= MaxTutorialsVisible )
				{
					break;
				}
			}
		}
	}
}
