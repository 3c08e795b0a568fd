using Newtonsoft.Json;

namespace Onyx
{
	/// <summary>
	/// A structure nested inside a game data component (an array element or an object-valued
	/// property). It parses itself from the JSON object it stands for and resolves its references
	/// like a component.
	/// </summary>
	public abstract class GameDataStructure : GameDataComponent
	{
		protected GameDataStructure()
		{
		}

		/// <summary>
		/// Parses the object value that follows the current property name into structure. A null
		/// value leaves the structure as it is.
		/// </summary>
		public static void Parse(JsonTextReader jsonReader, GameDataStructure structure)
		{
			if (jsonReader.Read() && jsonReader.TokenType == JsonToken.StartObject)
			{
				structure.Parse(jsonReader);
			}
		}
	}
}
