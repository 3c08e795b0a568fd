// The HUD part's scene objects for the party picker of scripted interactions: the window with one portrait a
// primary party member, each with its clickable frame and its emphasis tween, the portrait texture (drawn through a
// material that desaturates an unavailable member), the list of the member's abilities to pick from, its status
// icon and the preview of the stats that the response's checks test.
using System.IO;
using Game;
using Game.UI;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		static void BuildHudInteraction(TextWriter log)
		{
			UIScriptedInteractionManager picker = TryWire<UIScriptedInteractionManager>(log, "UIScriptedInteractionManager");
			if (picker == null)
			{
				return;
			}
			picker.PartyPortraits = new UIScriptedInteractionPartyPortrait[PartyManager.MaxPrimaryPartyMembers];
			for (int i = 0; i < picker.PartyPortraits.Length; i++)
			{
				UIScriptedInteractionPartyPortrait portrait = AddWired<UIScriptedInteractionPartyPortrait>(picker.Window, "Portrait" + i);
				portrait.Frame.gameObject.AddComponent<UIImageButtonRevised>();
				portrait.EmphasisTweener = portrait.Frame.gameObject.AddComponent<TweenScale>();
				portrait.Portrait.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				portrait.AbilitySelector.RootPopulatedObject = Template<UIIconDisplay>(portrait.AbilitySelector.gameObject, "AbilityIcon");
				picker.PartyPortraits[i] = portrait;
			}
			log.WriteLine("hud interaction: party picker with " + picker.PartyPortraits.Length + " portraits");
		}
	}
}
