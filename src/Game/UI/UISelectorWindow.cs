using System.Collections.Generic;
using System.Linq;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/*
	 * Shows a selector window, giving the user a set of options to choose from via buttons.
	 * 
	 * It's basically a UIMessageBox but with a different button controller. One advantage
	 * is designers can set it up to display however they want.
	 * 
	 * One disadvantage is if several UISelectorWindows are active at the same time, all of them
	 * will detect that a button was pressed. 
	 * 
	 * To use, you subscribe a function to be notified when an option is selected.
	 */
	public class UISelectorWindow : UISingletonHudWindow<UISelectorWindow>
	{
		[SerializeField]
		private TMPro.TextMeshPro m_titleLabel = null;

		[SerializeField]
		private TMPro.TextMeshPro m_textLabel = null;

		[SerializeField]
		private UIPopulator m_buttonPopulator = null;

		public readonly OnyxEvent<IDisplayName> Callback = new OnyxEvent<IDisplayName>();

		private IDisplayName m_selectedOption = null;

		/// <summary>
		/// Populates the window with buttons, and sets some text.
		/// </summary>
		public void Set( IEnumerable<IDisplayName> options, string windowTitle, string windowText )
		{
			// Reset so that hiding without a Select reports null to subscribers.
			m_selectedOption = null;
			// Populate(0) removes the previous buttons before the new options are cloned in.
			m_buttonPopulator.Populate( 0 );

			foreach ( var option in options )
			{
				UISelectorWindowButton option_impl = m_buttonPopulator.ActivateClone<UISelectorWindowButton>();
				option_impl.Set( option );
			}

			m_titleLabel.text = windowTitle;
			m_textLabel.text = windowText;
		}

		/// <summary>
		/// Selects a message box button, then hides this widget.
		/// </summary>
		public void Select( IDisplayName option )
		{
			m_selectedOption = option;
			HideWindow( false );
		}

		/// <summary>
		/// Every hide, forced or not, triggers the callback with the selection, or null if none was
		/// made. It then clears all subscribers, so each subscription fires at most once.
		/// </summary>
		protected override bool Hide( bool forced )
		{
			Callback.Trigger( m_selectedOption );
			Callback.Clear();

			m_selectedOption = null;

			return base.Hide( forced );
		}
	}
}
