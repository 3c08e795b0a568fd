// The HUD part's scene objects for the Roll windows: the text roll window (credits, epilogues), with the fade
// and scripted-music managers it hands back to, and the version overlay label.
using System.IO;
using Game;
using Game.UI;
using Onyx;
using TMPro;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		static void BuildHudRoll(TextWriter log)
		{
			// The screen fade and the scripted music that a text roll uses; the scene holds one of each.
			if (SingletonBehavior<FadeManager>.Instance == null)
			{
				CreateManager<FadeManager>("FadeManager");
			}
			if (SingletonBehavior<GameMusicManager>.Instance == null)
			{
				CreateManager<GameMusicManager>("GameMusicManager");
			}
			UITextRollWindow roll = TryWire<UITextRollWindow>(log, "UITextRollWindow");
			if (roll != null)
			{
				// The capitular label splits the text: its first letter to the capital labels (the letter and its
				// shadow), the rest to the window's text label.
				UICapitularLabel capitular = roll.CapitularParent;
				Object.DestroyImmediate(capitular.BodyLabel.gameObject);
				capitular.BodyLabel = roll.TextLabel;
				roll.CapitularLabels = new TextMeshPro[] { TextObject(capitular.gameObject, "Capital"), TextObject(capitular.gameObject, "CapitalShadow") };
				capitular.CapitalLabels = roll.CapitularLabels;
			}
			// The version overlay: a text label that shows the build's version.
			Label<UIVersionNumber>(HudRoot, "UIVersionNumber");
		}

		/// <summary>
		/// A child object holding a text component.
		/// </summary>
		static TextMeshPro TextObject(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go.AddComponent<TextMeshPro>();
		}
	}
}
