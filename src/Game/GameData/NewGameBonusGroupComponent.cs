/*
 * Holds a bonus group's name and description as Gui string-table ids, plus an array of bonus
 * structures, all read from JSON by Parse. UpdateReferences afterwards replaces a null array with
 * an empty one and resolves each bonus through the provider.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Name, description and bonuses of a group of new game bonuses.
	/// </summary>
	public class NewGameBonusGroupComponent : GameDataComponent
	{
		private static NewGameBonusGroupComponent s_empty;

		public static NewGameBonusGroupComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new NewGameBonusGroupComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayString { get; private set; }
		public StringTableType DisplayStringStringTable { get { return StringTableType.Gui; } }
		/// <summary>
		/// Looks the integer id up in the Gui table; no text is stored on the component itself.
		/// </summary>
		public string GetDisplayString() { return StringTableManager.GetText(DisplayStringStringTable, DisplayString); }
		public int DescriptionString { get; private set; }
		public StringTableType DescriptionStringStringTable { get { return StringTableType.Gui; } }
		public string GetDescriptionString() { return StringTableManager.GetText(DescriptionStringStringTable, DescriptionString); }
		public NewGameBonusStructure[] Bonuses { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			if (Bonuses == null)
			{
				// Example: a record whose Bonuses was never set reaches this point with a null
				// array, gets an empty one, and the loop below runs zero times.
				Bonuses = new NewGameBonusStructure[0];
			}
			for (int i = 0; i < Bonuses.Length; i++)
			{
				Bonuses[i].UpdateReferences(gameDataManager);
			}
		}

		protected override void InitEmptyComponent()
		{
			// Both ids start at -1 for Empty rather than 0, so the two lookups ask the Gui table
			// for id -1.
			DisplayString = -1;
			DescriptionString = -1;
			Bonuses = new NewGameBonusStructure[0];
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("DisplayString"))
					{
						DisplayString = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("DescriptionString"))
					{
						DescriptionString = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Bonuses"))
					{
						// ParseArray replaces the whole array, and each element still has to be
						// resolved later in UpdateReferences.
						Bonuses = GameDataObject.ParseArray<NewGameBonusStructure>(jsonReader);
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
