/*
 * Pairs a job type with the crew trait held in that job. Parse keeps the trait only as a Guid, and
 * UpdateReferences looks that Guid up through the data provider to fill CrewTrait. An ID that is
 * unknown, or that resolves to another type, leaves CrewTrait as ShipCrewTraitGameData.Empty, so
 * CrewTrait is not null once that call has run.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The trait rank a crew member has in one ship job.
	/// </summary>
	public class ShipCrewJobTraitStructure : GameDataStructure
	{
		public ShipCrewJobTraitStructure()
		{
		}

		public ShipCrewJobType JobType { get; private set; }
		public ShipCrewTraitGameData CrewTrait { get; private set; }
		public Guid CrewTraitID { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// The as-cast turns an object of another type into null, so it falls back to Empty in
			// the same way as a missing one.
			CrewTrait = gameDataManager.GetGameDataObject(CrewTraitID) as ShipCrewTraitGameData;
			if (CrewTrait == null)
			{
				CrewTrait = ShipCrewTraitGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			CrewTrait = ShipCrewTraitGameData.Empty;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("JobType"))
					{
						JobType = (ShipCrewJobType)Enum.Parse(typeof(ShipCrewJobType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("CrewTraitID"))
					{
						// The Guid constructor throws on a null value or on a string that is not
						// in a Guid format.
						CrewTraitID = new Guid(jsonReader.ReadAsString());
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
