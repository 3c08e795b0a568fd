/*
 * Loads a ship's prefab name, starting crew size, crew slots per job and attribute values from one
 * JSON object. Parse only stores what it reads. UpdateReferences then hands the data provider to
 * each slot and attribute entry so it can resolve its own links. Before that, it swaps any array
 * Parse never set for an empty one, so the loops and later readers never meet null. Empty is one
 * shared instance, built on first access, whose arrays are both empty.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Prefab, attributes, crew slots and starting crew of a ship.
	/// </summary>
	public class ShipComponent : GameDataComponent
	{
		/// <summary>
		/// Built by the Empty getter on first access and then handed to every caller, so its
		/// contents are shared.
		/// </summary>
		private static ShipComponent s_empty;

		public static ShipComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public string ShipPrefab { get; private set; }
		public int StartingCrewCount { get; private set; }
		public ShipCrewSlotCount[] CrewSlots { get; private set; }
		public ShipAttributeValue[] Attributes { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// A JSON object with no "CrewSlots" property leaves this null after Parse; the empty
			// array keeps the loop below and every later reader off null.
			if (CrewSlots == null)
			{
				CrewSlots = new ShipCrewSlotCount[0];
			}
			for (int i = 0; i < CrewSlots.Length; i++)
			{
				CrewSlots[i].UpdateReferences(gameDataManager);
			}

			if (Attributes == null)
			{
				Attributes = new ShipAttributeValue[0];
			}
			for (int i = 0; i < Attributes.Length; i++)
			{
				Attributes[i].UpdateReferences(gameDataManager);
			}
		}

		protected override void InitEmptyComponent()
		{
			CrewSlots = new ShipCrewSlotCount[0];
			Attributes = new ShipAttributeValue[0];
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			// Reads tokens until the first EndObject, which ends this component. A property not
			// named below has its whole value skipped, so the reader stays in step with the JSON.
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("ShipPrefab"))
					{
						ShipPrefab = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("StartingCrewCount"))
					{
						// ReadAsInt32 gives null for a JSON null and .Value then throws, so a
						// listed count must be a number; an absent one stays 0.
						StartingCrewCount = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("CrewSlots"))
					{
						CrewSlots = GameDataObject.ParseArray<ShipCrewSlotCount>(jsonReader);
					}
					else if (propertyName.Equals("Attributes"))
					{
						Attributes = GameDataObject.ParseArray<ShipAttributeValue>(jsonReader);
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
