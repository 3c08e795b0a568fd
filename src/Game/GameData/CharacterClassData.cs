/*
 * Holds a character's class, subclass and class level read from JSON. Parse stores only the two
 * GUIDs. UpdateReferences later looks them up in an IGameDataProvider and fills the object
 * properties, so it must run after Parse; before that, both IDs are still Guid.Empty.
 */
using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	public class CharacterClassData : GameDataStructure
	{
		public CharacterClassData() { }

		public CharacterClassGameData CharacterClass { get; private set; }
		public Guid CharacterClassID { get; private set; }

		public CharacterSubClassGameData CharacterSubClass { get; private set; }
		public Guid CharacterSubClassID { get; private set; }

		public int ClassLevel { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// The as cast turns a result of the wrong type into null, which the fallback below
			// treats like a missing entry. After this call, CharacterClass is never null.
			CharacterClass = gameDataManager.GetGameDataObject(CharacterClassID) as CharacterClassGameData;
			if (CharacterClass == null)
			{
				CharacterClass = CharacterClassGameData.Empty;
			}

			CharacterSubClass = gameDataManager.GetGameDataObject(CharacterSubClassID) as CharacterSubClassGameData;
			if (CharacterSubClass == null)
			{
				CharacterSubClass = CharacterSubClassGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			CharacterClass = CharacterClassGameData.Empty;
			CharacterSubClass = CharacterSubClassGameData.Empty;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					var propertyName = jsonReader.Value as string;
					if (propertyName.Equals("CharacterClassID"))
					{
						// new Guid throws FormatException on a malformed string and
						// ArgumentNullException on a JSON null.
						CharacterClassID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("CharacterSubClassID"))
					{
						CharacterSubClassID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("ClassLevel"))
					{
						// .Value throws InvalidOperationException when the token is JSON null.
						ClassLevel = jsonReader.ReadAsInt32().Value;
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}

				else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
				{
					break;
				}
			}
		}
	}
}
