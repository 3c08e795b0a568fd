using System;
using System.Collections.Generic;
using System.IO;
using Game.GameData;
using Newtonsoft.Json;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Looks up localized strings by table and ID. A table is read the first time it is asked for,
	/// from StreamingAssets/text/&lt;language&gt;/&lt;table&gt;.stringtable.json:
	/// { "Entries": [ { "ID": 12, "Name": "optional row name", "DefaultText": "...", "FemaleText": "..." } ] }
	/// A female form, when given, is used for female speakers. A string that is missing reads
	/// "*table ID*" so it shows up on screen.
	/// </summary>
	public static partial class StringTableManager
	{
		public class StringTableEntry
		{
			public int ID;
			public string Name;
			public string DefaultText;
			public string FemaleText;
		}

		public class StringTableFile
		{
			public List<StringTableEntry> Entries = new List<StringTableEntry>();
		}

		private static string s_languageFolder = "en";
		private static Dictionary<string, Dictionary<int, StringTableEntry>> s_tables = new Dictionary<string, Dictionary<int, StringTableEntry>>();
		private static Dictionary<StringTableType, Dictionary<int, StringTableEntry>> s_typedTables = new Dictionary<StringTableType, Dictionary<int, StringTableEntry>>();

		/// <summary>
		/// The folder of the current language under StreamingAssets/text. Setting it drops the
		/// tables read so far.
		/// </summary>
		public static string LanguageFolder
		{
			get { return s_languageFolder; }
			set
			{
				s_languageFolder = value;
				s_tables.Clear();
				s_typedTables.Clear();
			}
		}

		public static string GetTablePath(StringTableType table)
		{
			return Path.Combine(Path.Combine(Path.Combine(Application.streamingAssetsPath, "text"), s_languageFolder), table.ToString().ToLowerInvariant() + ".stringtable.json");
		}

		public static Dictionary<int, StringTableEntry> GetTable(StringTableType table)
		{
			Dictionary<int, StringTableEntry> entries;
			if (!s_typedTables.TryGetValue(table, out entries))
			{
				entries = GetTable(GetTablePath(table));
				s_typedTables[table] = entries;
			}
			return entries;
		}

		/// <summary>
		/// The entries of the string table file at the path by ID, read once and kept until the
		/// language changes; empty when there is no such file.
		/// </summary>
		public static Dictionary<int, StringTableEntry> GetTable(string path)
		{
			Dictionary<int, StringTableEntry> entries;
			if (s_tables.TryGetValue(path, out entries))
			{
				return entries;
			}

			entries = new Dictionary<int, StringTableEntry>();
			if (File.Exists(path))
			{
				try
				{
					StringTableFile file = JsonConvert.DeserializeObject<StringTableFile>(File.ReadAllText(path));
					if (file != null && file.Entries != null)
					{
						for (int i = 0; i < file.Entries.Count; ++i)
						{
							entries[file.Entries[i].ID] = file.Entries[i];
						}
					}
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
			s_tables[path] = entries;
			return entries;
		}

		public static string GetText(StringTableType table, int id)
		{
			return GetText(table, id, Gender.Neuter);
		}

		public static string GetText(StringTableType table, int id, Gender gender)
		{
			StringTableEntry entry;
			if (GetTable(table).TryGetValue(id, out entry))
			{
				if (gender == Gender.Female && !string.IsNullOrEmpty(entry.FemaleText))
				{
					return entry.FemaleText;
				}
				return entry.DefaultText ?? string.Empty;
			}
			return "*" + table + " " + id + "*";
		}

		/// <summary>
		/// The ID of the row with the name in the table, or -1.
		/// </summary>
		public static int GetRowIndex(StringTableType table, string name)
		{
			foreach (StringTableEntry entry in GetTable(table).Values)
			{
				if (entry.Name == name)
				{
					return entry.ID;
				}
			}
			return -1;
		}
	}
}
