using Newtonsoft.Json;

namespace Onyx
{
	public static class JsonUtilities
	{
		/// <summary>
		/// Called on a property name: reads and drops its value, the whole object or array
		/// included, leaving the reader on the value's last token.
		/// </summary>
		public static void DiscardNextBlock(JsonTextReader jsonReader)
		{
			if (jsonReader.Read())
			{
				jsonReader.Skip();
			}
		}
	}
}
