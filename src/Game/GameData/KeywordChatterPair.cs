/*
 * Parse reads the keyword's GUID and the chatter type from JSON; UpdateReferences later turns
 * KeywordID into the KeywordGameData object, so Keyword matches the data only after that second
 * pass.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The chatter a character speaks when an effect with the keyword lands on it.
	/// </summary>
	public class KeywordChatterPair : GameDataStructure
	{
		public KeywordChatterPair()
		{
		}

		public KeywordGameData Keyword { get; private set; }
		public Guid KeywordID { get; private set; }
		public ChatterEventType Chatter { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// A failed lookup and an object of another type both end in KeywordGameData.Empty, so
			// Keyword is not null after this call.
			Keyword = gameDataManager.GetGameDataObject(KeywordID) as KeywordGameData;
			if (Keyword == null)
			{
				Keyword = KeywordGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			Keyword = KeywordGameData.Empty;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("KeywordID"))
					{
						// new Guid throws a FormatException on text that is not in a GUID format.
						KeywordID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Chatter"))
					{
						Chatter = (ChatterEventType)Enum.Parse(typeof(ChatterEventType), jsonReader.ReadAsString());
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
