/*
 * Holds the time slices of a schedule. Parse fills the array from the "TimeSlices" key and skips
 * any other key, and UpdateReferences then passes the provider to each slice so the slice can
 * resolve its own references.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The time slices of a schedule.
	/// </summary>
	public class ScheduleComponent : GameDataComponent
	{
		private static ScheduleComponent s_empty;

		public static ScheduleComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ScheduleComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public TimeSliceStructure[] TimeSlices { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// A record with no "TimeSlices" key reaches here with a null array; swapping in an
			// empty one keeps TimeSlices non-null for readers.
			if (TimeSlices == null)
			{
				TimeSlices = new TimeSliceStructure[0];
			}
			for (int i = 0; i < TimeSlices.Length; i++)
			{
				TimeSlices[i].UpdateReferences(gameDataManager);
			}
		}

		protected override void InitEmptyComponent()
		{
			TimeSlices = new TimeSliceStructure[0];
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("TimeSlices"))
					{
						// A second "TimeSlices" key replaces the array read by the first.
						TimeSlices = GameDataObject.ParseArray<TimeSliceStructure>(jsonReader);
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
