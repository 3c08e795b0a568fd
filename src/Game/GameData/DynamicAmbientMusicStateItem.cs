using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One entry of an area's dynamic ambient music states: a state name paired with the condition
	/// under which it applies.
	/// </summary>
	public class DynamicAmbientMusicStateItem : GameDataStructure
	{
		public DynamicAmbientMusicStateItem()
		{
		}

		public string StateID { get; private set; }
		public ConditionalExpression StateCondition { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("StateID"))
					{
						StateID = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("StateCondition"))
					{
						StateCondition = GameDataObject.ParseConditional(jsonReader);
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
