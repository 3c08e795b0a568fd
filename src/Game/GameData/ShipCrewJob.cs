/*
 * Describes one crew job: its job type, the ship location it belongs to, the string ID of its name
 * and an icon path, all read from one JSON object. GetJobName looks the ID up in the Gui table on
 * each call, optionally for a gender. Empty is a shared instance built on first access.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Type, ship location, name and icon of a crew job.
	/// </summary>
	public class ShipCrewJob : GameDataComponent
	{
		private static ShipCrewJob s_empty;

		public static ShipCrewJob Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipCrewJob();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public ShipCrewJobType Type { get; private set; }
		public ShipLocation Location { get; private set; }
		public int JobName { get; private set; }
		public StringTableType JobNameStringTable { get { return StringTableType.Gui; } }
		public string GetJobName() { return StringTableManager.GetText(JobNameStringTable, JobName); }
		public string GetJobName(Gender gender) { return StringTableManager.GetText(JobNameStringTable, JobName, gender); }
		public string Icon { get; private set; }

		protected override void InitEmptyComponent()
		{
			// Only the name ID is set, to -1. Type and Location keep their enums' default values
			// and Icon stays null.
			JobName = -1;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Type"))
					{
						// Both enum fields are parsed by name, case-sensitively; a name the enum
						// does not define throws and ends the parse.
						Type = (ShipCrewJobType)Enum.Parse(typeof(ShipCrewJobType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Location"))
					{
						Location = (ShipLocation)Enum.Parse(typeof(ShipLocation), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("JobName"))
					{
						JobName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Icon"))
					{
						Icon = jsonReader.ReadAsString();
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
