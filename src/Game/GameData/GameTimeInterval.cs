using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	public class GameTimeInterval : GameDataStructure
	{
		public GameTimeInterval() { }

		/// <summary>
		/// No properties are read. Each value is skipped whole, so the reader ends on this object's
		/// closing brace.
		/// </summary>
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					JsonUtilities.DiscardNextBlock(jsonReader);
				}

				else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
				{
					break;
				}
			}
		}
	}
}
