/*
 * One crew slot entry, a job type and how many crew it takes, read from a JSON object.
 * ShipComponent keeps an array of these entries in CrewSlots.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// How many crew members a ship takes in one job.
	/// </summary>
	public class ShipCrewSlotCount : GameDataStructure
	{
		public ShipCrewSlotCount()
		{
		}

		public ShipCrewJobType JobType { get; private set; }
		public int Count { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("JobType"))
					{
						// An unknown job name throws. If the property is absent, JobType keeps the
						// enum's default value, and an absent Count stays 0.
						JobType = (ShipCrewJobType)Enum.Parse(typeof(ShipCrewJobType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Count"))
					{
						Count = jsonReader.ReadAsInt32().Value;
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
