using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A scrolling text and the timing and audio of its paragraphs.
	/// </summary>
	public class TextRollSettingsGameData : GameDataObject
	{
		private static TextRollSettingsGameData s_empty;

		public static TextRollSettingsGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TextRollSettingsGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public TextRollSettingsComponent TextRollSettingsComponent { get; private set; }

		public List<float> ParagraphTimings { get { return TextRollSettingsComponent.ParagraphTimings; } }
		public List<string> ParagraphAudioNames { get { return TextRollSettingsComponent.ParagraphAudioNames; } }
		public string StartAudioEvent { get { return TextRollSettingsComponent.StartAudioEvent; } }
		public int TextRollString { get { return TextRollSettingsComponent.TextRollString; } }
		public string GetTextRollString() { return TextRollSettingsComponent.GetTextRollString(); }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			TextRollSettingsComponent = GetComponent(typeof(TextRollSettingsComponent)) as TextRollSettingsComponent;
			if (TextRollSettingsComponent == null)
			{
				TextRollSettingsComponent = Game.GameData.TextRollSettingsComponent.Empty;
			}
		}
	}
}
