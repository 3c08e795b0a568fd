namespace Game.UI
{
	/// <summary>
	/// The window that shows an interstitial (a story screen between scenes). Party barks and
	/// sounds wait while it is open.
	/// </summary>
	public class UIInterstitialManager : UISingletonHudWindow<UIInterstitialManager>
	{
	}
}
