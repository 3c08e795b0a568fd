// The HUD part's scene objects for the notices: the inspect window with its soulbind button, the message box and
// the selector window that the soulbinding messages open, the success notice of scripted interactions with its stat check icons, and a status effect line
// with its affliction labels.
using System.IO;
using Game.UI;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		static void BuildHudNotices(TextWriter log)
		{
			// The message box that UIWindowManager.ShowMessageBox reuses (title, text and its three buttons).
			TryWire<UIMessageBox>(log, "UIMessageBox");
			// The selector window: one button an option, cloned from its template.
			if (UISingletonHudWindow<UISelectorWindow>.Instance == null)
			{
				UISelectorWindow selector = TryWire<UISelectorWindow>(log, "UISelectorWindow");
				if (selector != null)
				{
					UIPopulator buttons = selector.GetComponentInChildren<UIPopulator>(true);
					buttons.RootPopulatedObject = Template<UISelectorWindowButton>(buttons.gameObject, "OptionButton");
				}
			}
			// The inspect window, whose soulbind button binds and unbinds the item it shows.
			TryWire<UIItemInspectManager>(log, "UIItemInspectManager");
			// The success notice of scripted interactions: one icon a group of stat checks, scrolled in and out by
			// its tween.
			UIScriptedInteractionSuccessNotification notice = TryWire<UIScriptedInteractionSuccessNotification>(log, "UIScriptedInteractionSuccessNotification");
			if (notice != null)
			{
				notice.ScrollTweener.gameObject.AddComponent<TweenPosition>();
				notice.StatChecks.RootPopulatedObject = Template<UIScriptedInteractionStatIcon>(notice.StatChecks.gameObject, "StatCheckIcon");
			}
			// A status effect line: the bundle's name and duration, and one label an affliction.
			UIStatusEffectBundleLine line = TryWire<UIStatusEffectBundleLine>(log, "StatusEffectLine");
			if (line != null)
			{
				UIPopulator afflictions = line.GetComponentInChildren<UIPopulator>(true);
				afflictions.RootPopulatedObject = Template<UIStatusEffectAfflictionLabel>(afflictions.gameObject, "AfflictionLabel");
			}
		}
	}
}
