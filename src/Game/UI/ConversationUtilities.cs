using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	public static class ConversationUtilities
	{
		/// <summary>
		/// NPCAppearance wins over ColorAppearance; a null speaker or neither component gives the
		/// no-appearance colour.
		/// </summary>
		public static Color GetColor(GameObject speaker, float lightenRatio)
		{
			var color = UIGlobalColor.Instance.NoAppearanceColor;
			if (speaker != null)
			{
				var npcAppearance = speaker.GetComponent<NPCAppearance>();
				if (npcAppearance)
				{
					color = npcAppearance.primaryColor;
				}
				else
				{
					var colorAppearance = speaker.GetComponent<ColorAppearance>();
					if (colorAppearance)
						color = colorAppearance.PrimaryColor;
				}
			}
			
			//  Ensure the color isn't too dark to use.
			float oldHue, oldSat, oldVal;
			Color.RGBToHSV(color, out oldHue, out oldSat, out oldVal);
			// Raises brightness to at least 0.7, keeping hue and saturation.
			if (oldVal < 0.7f)
			{
				color = Color.HSVToRGB(oldHue, oldSat, 0.7f);
			}

			if (lightenRatio > 0.0f)
			{
				// Moves each channel toward white: at 0.5, a channel of 0.4 becomes 1 - 0.5 * 0.6
				// = 0.7. A ratio of 1 gives white; zero or below leaves the colour.
				var ratio = 1.0f - lightenRatio;
				color.r = 1.0f - ratio * (1.0f - color.r);
				color.b = 1.0f - ratio * (1.0f - color.b);
				color.g = 1.0f - ratio * (1.0f - color.g);
			}

			return color;
		}

		public static Color GetColorOverrideAlpha(GameObject speaker, float lightenRatio, float alphaRatio)
		{
			var color = GetColor(speaker, lightenRatio);
			// Only alpha is scaled; lightening applies to RGB.
			color.a = color.a * alphaRatio;

			return color;
		}

		public static Color GetConversationSpeakerColor(GameObject speaker)
		{
			return GetColor(speaker, 0.0f);
		}
		
		public static string ProcessGenericText(string text, Color quotedTextColor)
		{
			// Turns <ispeech> markup into italic text in the quoted colour.
			text = text.Replace("<ispeech>", "<i>" + TextTagging.CreateColorTag(quotedTextColor));
			text = text.Replace("</ispeech>", "</color></i>");
			
			return text;
		}
		
		/// <summary>
		/// Wraps the text in the descriptive colour, switches to the quoted colour between matching
		/// quote marks, and prefixes the coloured speaker name when asked.
		/// </summary>
		public static string ProcessSpeakerText(string text, GameObject speaker, Color quotedTextColor,
			Color descriptiveTextColor, bool includeName)
		{
			//  Prepend the speaker.
			//  Very important to keep the NPC and player names separate so that the player's name is not translated.
			string preface = 
				speaker != null && includeName
				? CharacterStatsUtility.Name(speaker)
				: string.Empty;
			var sb = new System.Text.StringBuilder(text.Length);
			var prefaceText = string.Empty;
			if (!string.IsNullOrEmpty(preface))
			{
				// Text-table entry placed after the name, both in the speaker colour.
				var speakerTextDelimiter = GuiStringTable.GetText(1883);
				var speakerColor = GetConversationSpeakerColor(speaker);
				prefaceText =
					TextTagging.ColorizeText(preface + speakerTextDelimiter, speakerColor);
			}
			
			var quotedTextTag = TextTagging.CreateColorTag(quotedTextColor);
			var descriptiveTextTag = TextTagging.CreateColorTag(descriptiveTextColor);

			// Runs before the scan, so the tags it inserts are skipped by the tag tracking below.
			text = ProcessGenericText(text, quotedTextColor);

			sb.Append(descriptiveTextTag);
			var quotedTextStack = new Stack<char>();
			var insideTag = false;
			for (var i = 0; i < text.Length; ++i)
			{

				//  Ignore characters inside rich text tags.
				//  Otherwise, characters within the tags could be mistaken for quotes.
				if (insideTag)
				{
					if (text[i] == '>')
					{
						insideTag = false;
					}
				}
				else if (text[i] == '<')
				{
					insideTag = true;
				}

				var isOpenQuote = false;
				var isClosedQuote = false;

				if (!insideTag)
				{
				    // A closer counts only when it matches the opener on top of the stack; for
				    // straight quotes, where both marks are the same, a second '"' closes the
				    // first.
				    for (var j = 0; j < m_QuotePairs.Length; j += 2)
				    {
				        if (text[i] == m_QuotePairs[j])
				        {
				            isOpenQuote = true;
				        }

				        if (text[i] == m_QuotePairs[j + 1] && quotedTextStack.Count > 0 &&
				            quotedTextStack.Peek() == m_QuotePairs[j])
				        {
				            isOpenQuote = true;
				            isClosedQuote = true;
				        }
				    }
				}

				if (isOpenQuote)
				{
					if (isClosedQuote)
					{
						quotedTextStack.Pop();
						sb.Append(text[i]);
						if (quotedTextStack.Count == 0)
						{
							// Only closing the outermost quote returns to the descriptive colour.
							sb.Append(descriptiveTextTag);
						}
					}
					else
					{
						quotedTextStack.Push(text[i]);
						// The count is always positive after the push, so every opener, nested
						// ones included, emits the quoted tag.
						if (quotedTextStack.Count > 0)
						{
							sb.Append(quotedTextTag);
						}
						sb.Append(text[i]);
					}
				}
				else if (text[i] == '\n')
				{
					if (quotedTextStack.Count > 0)
					{
						//  Some internationalized text uses special punctuation to open and close quotes.
						//  For example, the opening uses 「 and the closing uses 」.
						//  However, the text may contain an opening quote that is never closed.
						//  This could leave the quote group open for the rest of the dialog.  Instead,
						//  always collapse the quote stack to have a single item on the stack.
						while (quotedTextStack.Count > 1)
						{
							quotedTextStack.Pop();
						}
						
						//  If the newline is the last character in the text, end the quote group.
						if (i == text.Length - 1)
						{
							quotedTextStack.Clear();
							sb.Append(quotedTextTag);
						}
						else
						{
						    for (var j = 0; j < m_QuotePairs.Length; j += 2)
						    {
						        //  If the next character exists and it starts a new quote,
								//  end the current quote group.
						        if (text[i + 1] == m_QuotePairs[j])
						        {
						            quotedTextStack.Clear();
						            sb.Append(quotedTextTag);
						            break;
						        }
						    }
						}
					}
					sb.Append(text[i]);
				}
				else
				{
					sb.Append(text[i]);
				}
			}
			// Closes the descriptive colour tag opened before the scan.
			sb.Append("</color>");
			
			var output = prefaceText + sb;
			return output;
		}

		/// <summary>
		/// Opener and closer pairs, so the length must stay even; one mark can open several pairs
		/// or be both opener and closer.
		/// </summary>
		private static readonly char[] m_QuotePairs = new char[]
		{
			'"', '"',  //  Straight.
			'“', '”',  //  Curly.
			'„', '“',
			'„', '”',
			'«', '»',  //  Guillemets.
			'»', '«',  //  Reversed guillemets.
			'\uC2BB', '\uC2AB',
			'「', '」',
			'『', '』',
			'‹', '›',  //  Single guillemets.
			'‚', '‘',
			'‘', '’',  //  Single curly.
		};
	}
}
