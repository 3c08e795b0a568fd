/*
 * Reads one tutorial trigger from JSON and then resolves its map. Parse stores the event kind, the
 * map GUID, the window kind and three item flags. UpdateReferences then turns the GUID into a
 * MapGameData. Both UpdateReferences and InitEmptyComponent fall back to MapGameData.Empty, so
 * neither leaves Map null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One event that shows a tutorial, with the map, window or kind of item it must concern.
	/// </summary>
	public class TutorialTrigger : GameDataStructure
	{
		public TutorialTrigger()
		{
		}

		public TutorialEventType EventType { get; private set; }
		public MapGameData Map { get; private set; }
		public Guid MapID { get; private set; }
		public WindowType WindowType { get; private set; }
		public bool IsGrimoire { get; private set; }
		public bool IsConsumable { get; private set; }
		public bool IsIngredient { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// MapID must already be parsed, since it is the only input to this lookup; a result
			// that is not a MapGameData becomes MapGameData.Empty below.
			Map = gameDataManager.GetGameDataObject(MapID) as MapGameData;
			if (Map == null)
			{
				Map = MapGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			Map = MapGameData.Empty;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("EventType"))
					{
						// Enum.Parse matches the name case-sensitively and throws
						// ArgumentException on a name not in TutorialEventType; WindowType below
						// is read the same way.
						EventType = (TutorialEventType)Enum.Parse(typeof(TutorialEventType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("MapID"))
					{
						// new Guid throws FormatException on a malformed string, and a JSON null
						// here makes it throw ArgumentNullException.
						MapID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("WindowType"))
					{
						WindowType = (WindowType)Enum.Parse(typeof(WindowType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("IsGrimoire"))
					{
						// ReadAsBoolean returns a nullable bool, so a JSON null makes .Value throw
						// InvalidOperationException; the two flags below behave the same.
						IsGrimoire = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("IsConsumable"))
					{
						IsConsumable = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("IsIngredient"))
					{
						IsIngredient = jsonReader.ReadAsBoolean().Value;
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
