/*
 * Holds one tutorial read from JSON: a Tutorial string table title ID, a category, arrays of pages
 * and triggers, a conditional expression and three flags. UpdateReferences then replaces absent
 * arrays with empty ones and passes the provider on to each page and trigger, so their own
 * references are resolved after parsing. Empty is a shared instance with title -1 and empty
 * arrays.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;
using OEIFormats.FlowCharts;

namespace Game.GameData
{
	/// <summary>
	/// Title, pages, triggers, category and display rules of one tutorial.
	/// </summary>
	public class TutorialComponent : GameDataComponent
	{
		private static TutorialComponent s_empty;

		public static TutorialComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TutorialComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int Title { get; private set; }
		/// <summary>
		/// Unlike the Gui tables used elsewhere, the title is looked up in the Tutorial string
		/// table.
		/// </summary>
		public StringTableType TitleStringTable { get { return StringTableType.Tutorial; } }
		public string GetTitle() { return StringTableManager.GetText(TitleStringTable, Title); }
		public TutorialCategoryEnum Category { get; private set; }
		public TutorialPage[] Display { get; private set; }
		public TutorialTrigger[] Triggers { get; private set; }
		public ConditionalExpression Conditionals { get; private set; }
		public bool Soft { get; private set; }
		public bool ShowEvenIfDisabled { get; private set; }
		public bool IgnoreAntiSpamTimer { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// An array the JSON did not supply can still be null here. Swapping in an empty array
			// lets the loop below and later readers treat it as zero pages.
			if (Display == null)
			{
				Display = new TutorialPage[0];
			}
			for (int i = 0; i < Display.Length; i++)
			{
				Display[i].UpdateReferences(gameDataManager);
			}

			if (Triggers == null)
			{
				Triggers = new TutorialTrigger[0];
			}
			for (int i = 0; i < Triggers.Length; i++)
			{
				Triggers[i].UpdateReferences(gameDataManager);
			}
		}

		protected override void InitEmptyComponent()
		{
			Title = -1;
			Display = new TutorialPage[0];
			Triggers = new TutorialTrigger[0];
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Title"))
					{
						Title = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Category"))
					{
						Category = (TutorialCategoryEnum)Enum.Parse(typeof(TutorialCategoryEnum), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Display"))
					{
						// ParseArray builds the array of page structures; their references are
						// resolved later in UpdateReferences, not here.
						Display = GameDataObject.ParseArray<TutorialPage>(jsonReader);
					}
					else if (propertyName.Equals("Triggers"))
					{
						Triggers = GameDataObject.ParseArray<TutorialTrigger>(jsonReader);
					}
					else if (propertyName.Equals("Conditionals"))
					{
						Conditionals = GameDataObject.ParseConditional(jsonReader);
					}
					else if (propertyName.Equals("Soft"))
					{
						// ReadAsBoolean returns bool?, so a JSON null makes .Value throw
						// InvalidOperationException.
						Soft = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("ShowEvenIfDisabled"))
					{
						ShowEvenIfDisabled = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("IgnoreAntiSpamTimer"))
					{
						IgnoreAntiSpamTimer = jsonReader.ReadAsBoolean().Value;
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
