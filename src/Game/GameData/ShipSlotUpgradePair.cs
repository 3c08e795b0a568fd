/*
 * Pairs an upgrade slot type with an upgrade record given by ID. Parse stores only the ID.
 * UpdateReferences must run after it to turn that ID into the record.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The placeholder upgrade shown in an empty ship slot.
	/// </summary>
	public class ShipSlotUpgradePair : GameDataStructure
	{
		public ShipSlotUpgradePair()
		{
		}

		public ShipUpgradeSlotType Slot { get; private set; }
		public ShipUpgradeGameData Upgrade { get; private set; }
		public Guid UpgradeID { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// An ID that names no record, or a record of another type, leaves the shared
			// ShipUpgradeGameData.Empty instead of null.
			Upgrade = gameDataManager.GetGameDataObject(UpgradeID) as ShipUpgradeGameData;
			if (Upgrade == null)
			{
				Upgrade = ShipUpgradeGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			Upgrade = ShipUpgradeGameData.Empty;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Slot"))
					{
						Slot = (ShipUpgradeSlotType)Enum.Parse(typeof(ShipUpgradeSlotType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("UpgradeID"))
					{
						// new Guid throws on a string that is not a GUID.
						UpgradeID = new Guid(jsonReader.ReadAsString());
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
