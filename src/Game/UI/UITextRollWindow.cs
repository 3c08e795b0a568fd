/*
 * Plays a scripted text roll. It sets the text, pushes optional music, then fades each paragraph
 * in by rewriting TextMeshPro alpha tags while that paragraph's audio plays. It then waits on the
 * per-paragraph timings, fades the panel out and hides the window. A non-null m_routine marks a
 * roll in progress. OnyxUpdate gathers skip presses, and on close it stops the roll and runs the
 * same cleanup as the coroutine's end.
 */
using Onyx;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	public class UITextRollWindow : UISingletonHudWindow<UITextRollWindow>
	{
		public UICapitularLabel CapitularParent;
		public TextMeshPro[] CapitularLabels;

		public TextMeshPro TextLabel;
		public UIPanel TextPanel;
		public UIAnchor TextAnchor;
		private string[] m_paragraphs;
		private string m_fullText;
		private string m_capitularText;
		public float FadeOnTime = 4f;
		private bool m_skipParagraphPressed;
		private bool m_musicPushed;
		private IEnumerator m_routine;
		private Game.GameData.TextRollSettingsGameData m_settings;

		public void StartTextRoll(Game.GameData.TextRollSettingsGameData settings)
		{
			if (m_routine != null)
			{
				// We're busy playing another text roll.
				return;
			}

			m_routine = RunTextRollRoutine(settings);
			StartCoroutine(m_routine);
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			if (m_routine != null)
			{
				if (GameInput.GetControlDown(MappedControl.CLOSE_WINDOW))
				{
					GameInput.HandleAllKeys();
					StopCoroutine(m_routine);
					m_routine = null;
					// Every paragraph's audio event is stopped, since the roll can be cut off at
					// any paragraph.
					for (int i = 0; i < m_settings.ParagraphAudioNames.Count; ++i)
					{
						Onyx.SingletonBehavior<Onyx.GlobalAudioManager>.Instance.StopEvent(m_settings.ParagraphAudioNames[i]);
					}
					if (m_musicPushed && !string.IsNullOrEmpty(m_settings.StartAudioEvent))
					{
						GameMusicManager.Instance.PopScriptedMusic();
						m_musicPushed = false;
					}
					m_settings = null;
					FadeManager.Instance.FadeToBlack(FadeManager.FadeType.Script, 0, AudioFadeMode.None);
					HideWindow(false);
					ScriptEvent.BroadcastEvent(ScriptEvent.ScriptEvents.OnTextRollComplete);
				}

				// The press is combined with OR, so it is kept until one of the coroutine's loops
				// reads it.
				m_skipParagraphPressed |= GameInput.GetControlDown(MappedControl.CONV_CONTINUE);
			}
		}

		private void ResetTextRoll()
		{
			SetLabelAlpha(1.0f);
			TextPanel.alpha = 0f;
		}

		private IEnumerator RunTextRollRoutine(Game.GameData.TextRollSettingsGameData settings)
		{
			m_musicPushed = false;
			m_settings = settings;
			ShowWindow();
			ResetTextRoll();
			
			// Set the text for real
			CapitularParent.enabled = false;
			CapitularParent.text = settings.GetTextRollString();
			// The label texts are read right after the text is set, and are saved so the alpha
			// tags added later can be undone.
			m_fullText = TextLabel.text;
			m_capitularText = CapitularLabels[0].text;
			// Paragraphs are the non-empty lines. Each one is later used as the search key for
			// inserting and updating its alpha tag.
			m_paragraphs = m_fullText.Split(new string[] { "\n", "\r", "\n\r" }, System.StringSplitOptions.RemoveEmptyEntries);
			
			yield return null;
			yield return null;
			yield return null;
			yield return null;

			// Pre-processing done.
			if (!string.IsNullOrEmpty(m_settings.StartAudioEvent))
			{
				GameMusicManager.Instance.PushScriptedMusic(m_settings.StartAudioEvent, 0f);
				m_musicPushed = true;
			}
			// Wait a few seconds, even if we've already canned the music.
			yield return new WaitForSecondsRealtime(2.0f);

			// Show the panel with every paragraph fully transparent
			TextPanel.alpha = 1;
			TextAnchor.gameObject.SetActive(false);
			TextAnchor.gameObject.SetActive(true);
			TextAnchor.Reposition();
			for (int i = 0; i < m_paragraphs.Length; ++i)
			{
				// The <alpha=#00> prefix makes the paragraph fully transparent while it keeps its
				// place in the layout.
				TextLabel.text = TextLabel.text.Replace(m_paragraphs[i], "<alpha=#00>" + m_paragraphs[i]);
				TextLabel.Reposition();

			}
			foreach (TextMeshPro label in CapitularLabels)
			{
				label.text = "<alpha=#00>" + label.text;
				label.Reposition();
			}
			TextPanel.alpha = 1;

			// Now start fading in each paragraph
			for (int i = 0; i < m_paragraphs.Length; ++i)
			{
				if (i > 0)
				{
					float delay = 0;
					// Waits for the previous paragraph's timing minus the fade time already spent
					// on it. For example, a timing of 10 with a FadeOnTime of 4 waits 6 seconds of
					// unscaled time.
					while (delay < settings.ParagraphTimings[i - 1] - FadeOnTime)
					{
						yield return null;
						delay += Time.unscaledDeltaTime;
						if (m_skipParagraphPressed)
						{
							m_skipParagraphPressed = false;
							break;
						}
					}
					Onyx.SingletonBehavior<Onyx.GlobalAudioManager>.Instance.StopEvent(settings.ParagraphAudioNames[i - 1]);
				}

				int fadeTimer = 0;
				float fadeTimerFloat = 0f;
				string hexValue = "00";

				Onyx.SingletonBehavior<Onyx.GlobalAudioManager>.Instance.PlayEvent(settings.ParagraphAudioNames[i]);

				while (fadeTimerFloat < FadeOnTime)
				{
					fadeTimerFloat += Time.unscaledDeltaTime;
                    if (m_skipParagraphPressed)
                    {
						fadeTimerFloat = FadeOnTime;
                    }
					// Maps elapsed fade time onto 1 to 256. With a FadeOnTime of 4, two seconds
					// gives (int)128.5 = 128, which is written as hex 80. A skip jumps straight to
					// the end.
					fadeTimer = (int) Mathf.Lerp(1.0f, 256f, fadeTimerFloat / FadeOnTime);
					string newHexValue = fadeTimer.ToString("X2");
					// 256 formats as "100", which is not a two-digit alpha value, so full opacity
					// FF is used instead.
					if (newHexValue == "100")
					{
						// We don't need to know it's 0, we know it's done.
						newHexValue = "FF";
					}
					// The search key is the old tag plus the paragraph text, so hexValue must
					// track the value last written.
					TextLabel.text = TextLabel.text.Replace("<alpha=#" + hexValue + ">" + m_paragraphs[i], "<alpha=#" + newHexValue + ">" + m_paragraphs[i]);
					// The capitular letters fade in with the first paragraph only.
					if (i == 0)
					{
						foreach (TextMeshPro label in CapitularLabels)
						{
							label.text = label.text.Replace("<alpha=#" + hexValue + ">", "<alpha=#" + newHexValue + ">");
						}
					}
					hexValue = newHexValue;

					yield return null;

				}

			}

			float finalDelay = 0;
			// After the last fade, the last timing is waited in full.
			while(finalDelay < settings.ParagraphTimings[settings.ParagraphTimings.Count - 1])
			{
				yield return null;
				finalDelay += Time.unscaledDeltaTime;
				if (m_skipParagraphPressed)
				{
					Onyx.SingletonBehavior<Onyx.GlobalAudioManager>.Instance.StopEvent(settings.ParagraphAudioNames[settings.ParagraphTimings.Count - 1]);
					break;
				}
			}
			// Now finish out this bad boy
			TextLabel.text = m_fullText;
			foreach (TextMeshPro label in CapitularLabels)
			{
				label.text = m_capitularText;
			}

			while (TextPanel.alpha > 0)
			{
				// Panel alpha drops by one fifth per second, so from 1 it takes five seconds
				// unless skipped.
				TextPanel.alpha = Mathf.Max(0, TextPanel.alpha - Time.unscaledDeltaTime / 5);
				if (m_skipParagraphPressed)
				{
					TextPanel.alpha = 0f;
					break;
				}
				yield return null;
			}

			
			// Wait a few seconds before handing back to game control
			yield return new WaitForSecondsRealtime(3.0f);


			// Music is popped only if this roll pushed it, which matches the close path in
			// OnyxUpdate.
			if (m_musicPushed && !string.IsNullOrEmpty(m_settings.StartAudioEvent))
			{
				GameMusicManager.Instance.PopScriptedMusic();
				m_musicPushed = false;
			}
			// Clearing m_routine lets StartTextRoll accept the next roll.
			m_routine = null;
			m_settings = null;
			FadeManager.Instance.FadeToBlack(FadeManager.FadeType.Script, 0, AudioFadeMode.None);
			HideWindow(false);
			ScriptEvent.BroadcastEvent(ScriptEvent.ScriptEvents.OnTextRollComplete);
		}

		private void SetLabelAlpha(float alpha)
		{
			TextLabel.alpha = alpha;
			foreach (TextMeshPro label in CapitularLabels)
			{
				label.alpha = alpha;
			}
		}

		private float GetLabelAlpha()
		{
			return TextLabel.alpha;
		}
	}
}
