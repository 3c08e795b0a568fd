using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// The game's glossary: the terms of the glossary entries, and links from text to them.
	/// </summary>
	public static class Glossary
	{
		private static List<GlossaryEntryGameData> s_entries;

		public static List<GlossaryEntryGameData> Entries
		{
			get
			{
				if (s_entries == null)
				{
					s_entries = new List<GlossaryEntryGameData>();
					ResourceManager.GetGameDataObjects(s_entries);
				}
				return s_entries;
			}
		}

		/// <summary>
		/// Turns the first whole-word mention of each glossary term in the text into a link to its
		/// entry, for entries marked to be linked, matching case where the entry asks; text already
		/// inside a link is left alone.
		/// </summary>
		public static string AddUrlTags(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			List<GlossaryEntryGameData> entries = Entries;
			for (int i = 0; i < entries.Count; i++)
			{
				string term = entries[i].GetTermGui();
				StringComparison comparison = entries[i].CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
				if (!entries[i].AutomaticallyAddLinks || string.IsNullOrEmpty(term) || text.IndexOf(term, comparison) < 0)
				{
					continue;
				}
				Regex pattern = new Regex(@"(?<!<link[^>]*>[^<]*)\b" + Regex.Escape(term) + @"\b", entries[i].CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
				string id = entries[i].ID.ToString();
				text = pattern.Replace(text, match => TextTagging.CreateLinkText(TextTagging.LinkProtocol.GameData, id, match.Value), 1);
			}
			return text;
		}
	}
}
