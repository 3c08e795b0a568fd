using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A topic a companion cares about: which way (Axis) it moves the companion's opinion, an
	/// optional weight that multiplies the change, and a condition that must hold for the
	/// companion to react.
	/// </summary>
	public class CompanionTopic : GameDataStructure
	{
		/// <summary>
		/// A multiplier that may be left unset; unset (0) means the change is not weighted.
		/// </summary>
		public class TopicWeight
		{
			public int Value;

			public bool IsEmpty()
			{
				return Value == 0;
			}
		}

		public CompanionTopic()
		{
		}

		public TopicGameData Topic { get; private set; }
		public Guid TopicID { get; private set; }
		public Axis Axis { get; private set; }
		public TopicWeight Weight { get; private set; } = new TopicWeight();
		public ConditionalExpression Conditional { get; private set; }

		/// <summary>
		/// True when the condition holds with the companion's object as the owner; no condition
		/// always holds.
		/// </summary>
		public bool EvaluateConditional(CompanionGameData companion)
		{
			GameObject owner = InstanceID.GetObjectByID(CompanionInstanceID.GetSpecialGuid(companion));
			return ScriptManager.EvaluateExpression(Conditional, owner);
		}

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			Topic = gameDataManager.GetGameDataObject(TopicID) as TopicGameData;
			if (Topic == null)
			{
				Topic = TopicGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			Topic = TopicGameData.Empty;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("TopicID"))
					{
						TopicID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Axis"))
					{
						Axis = (Axis)Enum.Parse(typeof(Axis), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Weight"))
					{
						Weight = new TopicWeight();
						Weight.Value = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Conditional"))
					{
						Conditional = GameDataObject.ParseConditional(jsonReader);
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
