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
	}
}
