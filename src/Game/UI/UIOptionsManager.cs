using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The options window. Opened in game it shows its normal page (NormalSubWindow); opened from
	/// the main menu for a new game it shows the new-game page (NewGameSubWindow) instead.
	/// </summary>
	public class UIOptionsManager : UISingletonHudWindow<UIOptionsManager>
	{
		[Tooltip("The page shown when the options are opened in game.")]
		public GameObject NormalSubWindow;

		[Tooltip("The page shown when the options are opened to start a new game.")]
		public GameObject NewGameSubWindow;

		/// <summary>
		/// Opens the window on the page for the game in play or for a new game.
		/// </summary>
		public bool ShowOptions(bool newGame)
		{
			if (NormalSubWindow != null)
			{
				NormalSubWindow.SetActive(!newGame);
			}
			if (NewGameSubWindow != null)
			{
				NewGameSubWindow.SetActive(newGame);
			}
			return ShowWindow();
		}
	}
}
