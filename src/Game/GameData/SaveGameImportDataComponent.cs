/*
 * Holds the list of legacy name pairs that the save import searches for. Parse reads the list from
 * JSON, and UpdateReferences then turns a missing list into an empty one before forwarding the
 * provider to each pair.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// What the import of a save from the earlier game looks for.
	/// </summary>
	public class SaveGameImportDataComponent : GameDataComponent
	{
		private static SaveGameImportDataComponent s_empty;

		/// <summary>
		/// Built on first read through InitEmptyComponent, so its list is empty rather than null.
		/// </summary>
		public static SaveGameImportDataComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SaveGameImportDataComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public LegacyVariableNamePair[] AbilitiesOrTalentsToSearchFor { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// Parse leaves the array null when the JSON lacks the key, so it is replaced here and
			// the loop below always has an array to walk.
			if (AbilitiesOrTalentsToSearchFor == null)
			{
				AbilitiesOrTalentsToSearchFor = new LegacyVariableNamePair[0];
			}
			for (int i = 0; i < AbilitiesOrTalentsToSearchFor.Length; i++)
			{
				AbilitiesOrTalentsToSearchFor[i].UpdateReferences(gameDataManager);
			}
		}

		protected override void InitEmptyComponent()
		{
			AbilitiesOrTalentsToSearchFor = new LegacyVariableNamePair[0];
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("AbilitiesOrTalentsToSearchFor"))
					{
						AbilitiesOrTalentsToSearchFor = GameDataObject.ParseArray<LegacyVariableNamePair>(jsonReader);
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
