/*
 * Holds the settings of a scrolling text read from JSON: a Gui string table ID for the text, a
 * list of float paragraph timings, a list of paragraph audio names and a start audio event name.
 * GetTextRollString resolves the ID through StringTableManager. Empty has ID -1 and empty lists.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Text, paragraph timings and audio of a scrolling text.
	/// </summary>
	public class TextRollSettingsComponent : GameDataComponent
	{
		private static TextRollSettingsComponent s_empty;

		public static TextRollSettingsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TextRollSettingsComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int TextRollString { get; private set; }
		public StringTableType TextRollStringStringTable { get { return StringTableType.Gui; } }
		public string GetTextRollString() { return StringTableManager.GetText(TextRollStringStringTable, TextRollString); }
		public List<float> ParagraphTimings { get; private set; }
		public List<string> ParagraphAudioNames { get; private set; }
		public string StartAudioEvent { get; private set; }

		protected override void InitEmptyComponent()
		{
			TextRollString = -1;
			// Lists start empty rather than null, and a parsed array later replaces them.
			ParagraphTimings = new List<float>();
			ParagraphAudioNames = new List<string>();
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("TextRollString"))
					{
						// A JSON null makes .Value throw InvalidOperationException, since
						// ReadAsInt32 returns int?.
						TextRollString = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("ParagraphTimings"))
					{
						ParagraphTimings = GameDataObject.ParseFloatArray(jsonReader);
					}
					else if (propertyName.Equals("ParagraphAudioNames"))
					{
						ParagraphAudioNames = GameDataObject.ParseStringArray(jsonReader);
					}
					else if (propertyName.Equals("StartAudioEvent"))
					{
						// Stays null when the JSON omits it, because InitEmptyComponent does not
						// set it.
						StartAudioEvent = jsonReader.ReadAsString();
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
	}
}
