using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	public class GameTimeInterval : GameDataStructure
	{
		public GameTimeInterval() { }

		/// <summary>
		/// No properties are read. Tokens are skipped up to the first EndObject, so the reader ends
		/// on this object's closing brace.
		/// </summary>
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
				}

				else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
				{
					break;
				}
			}
		}
	}
}
