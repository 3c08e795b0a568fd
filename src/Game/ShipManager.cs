/*
 * Keeps the player's fleet as a list of ship states, with an index marking the active ship, and
 * keeps supply counts in a dictionary keyed by supply type. A new ship gets a configuration built
 * from its ship data and the player captain in the global ship settings. The binary pair (Save,
 * Load) and the JSON pair (SaveJson, LoadJson) each store every ship's data ID, hull health and
 * sail health, then the active index and the ammunition and repair counts. Each loader rebuilds
 * the ships from their data before it sets their health.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Game.GameData;
using Newtonsoft.Json;
using Onyx;

namespace Game
{
	/// <summary>
	/// The player's fleet and ship supplies: the ships the player owns (one of them active, the one
	/// that sails and fights), the ammunition and repair supplies aboard, and the scene of the
	/// player's ship. The fleet's ships and the supply counts are saved with the game.
	/// </summary>
	public class ShipManager : SingletonBehavior<ShipManager>, IPersistentData, IPersistentDataJson
	{
		/// <summary>
		/// GetTypeID returns this to identify the data this manager saves.
		/// </summary>
		public static readonly Guid TypeID = new Guid("d0a3e5f1-7c42-4e8b-9a61-2f5b8c3d7e10");
		public const int SaveVersion = 1;

		/// <summary>
		/// The ship the player starts with, and the scene of the player's ship.
		/// </summary>
		public ShipGameDataReference StartingShip = new ShipGameDataReference();
		public MapGameDataReference PlayerShipScene = new MapGameDataReference();

		private List<ShipState> m_playerShips = new List<ShipState>();
		/// <summary>
		/// -1 means no active ship. GetActivePlayerShip returns null for any index outside the
		/// list.
		/// </summary>
		private int m_activeShipIndex = -1;
		/// <summary>
		/// A type with no entry counts as zero, because TryGetValue leaves the default.
		/// </summary>
		private Dictionary<ShipSupplyType, int> m_supplies = new Dictionary<ShipSupplyType, int>();

		/// <summary>
		/// Raised when a supply count changes, with the type.
		/// </summary>
		public OnyxEvent<ShipSupplyType> OnSupplyCountChanged = new OnyxEvent<ShipSupplyType>();

		/// <summary>
		/// Hands out the list itself, not a copy.
		/// </summary>
		public IList<ShipState> PlayerShips
		{
			get { return m_playerShips; }
		}

		public ShipGameData ActiveShipType
		{
			get
			{
				ShipState ship = GetActivePlayerShip();
				return ship != null ? ship.ShipData : null;
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			// A fleet that already holds ships, such as one filled by loading, gets no starting
			// ship.
			if (m_playerShips.Count == 0 && !DataReference.IsNullOrEmpty(StartingShip))
			{
				AddPlayerShip(StartingShip.Data, true);
			}
		}

		/// <summary>
		/// The ship the player sails; null while the player owns none.
		/// </summary>
		public ShipState GetActivePlayerShip()
		{
			if (m_activeShipIndex < 0 || m_activeShipIndex >= m_playerShips.Count)
			{
				return null;
			}
			return m_playerShips[m_activeShipIndex];
		}

		/// <summary>
		/// Adds a ship of the given data to the fleet, with its captain the player's captain.
		/// </summary>
		public ShipState AddPlayerShip(ShipGameData shipData, bool makeActive)
		{
			ShipState ship = new ShipState(null);
			GlobalShipSettingsGameData settings = GlobalShipSettingsGameData.Instance;
			// With no global settings the captain is null.
			ship.CopyConfiguration(new ShipConfiguration(shipData, settings != null ? settings.PlayerCaptain : null));
			m_playerShips.Add(ship);
			// The first ship added always becomes active, because the index is still -1; for
			// example, adding to an empty fleet with makeActive false sets the index to 0.
			if (makeActive || m_activeShipIndex < 0)
			{
				m_activeShipIndex = m_playerShips.Count - 1;
			}
			return ship;
		}

		public void SetActivePlayerShip(ShipState ship)
		{
			// A ship that is not in the fleet gives -1 and leaves the active ship as it was.
			int index = m_playerShips.IndexOf(ship);
			if (index >= 0)
			{
				m_activeShipIndex = index;
			}
		}

		public int GetCurrentSupplyCount(ShipSupplyType supplyType)
		{
			int count;
			m_supplies.TryGetValue(supplyType, out count);
			return count;
		}

		/// <summary>
		/// Adds (or with a negative amount, removes) supplies; the count never goes below zero.
		/// </summary>
		public void AdjustSupplyCount(ShipSupplyType supplyType, int amount)
		{
			// Clamped at zero: with 3 ammunition an adjustment of -5 leaves 0. The event fires
			// even when the count does not change.
			m_supplies[supplyType] = System.Math.Max(0, GetCurrentSupplyCount(supplyType) + amount);
			OnSupplyCountChanged.Trigger(supplyType);
		}

		#region IPersistentData
		public Guid GetTypeID()
		{
			return TypeID;
		}

		public int GetSaveVersion()
		{
			return SaveVersion;
		}

		public void PreSave()
		{
		}

		public void PostLoad()
		{
		}

		public bool ShouldSave()
		{
			return true;
		}

		public void Save(BinaryWriter writer)
		{
			// Layout: the ship count, then a GUID, hull and sail for each ship, then the active
			// index, ammunition and repair. Load reads these in exactly this order.
			PersistentUtils.WriteInt(writer, m_playerShips.Count);
			for (int i = 0; i < m_playerShips.Count; i++)
			{
				ShipState ship = m_playerShips[i];
				PersistentUtils.WriteGuid(writer, ship.ShipData != null ? ship.ShipData.ID : Guid.Empty);
				PersistentUtils.WriteInt(writer, ship.CurrentHullHealth);
				PersistentUtils.WriteInt(writer, ship.CurrentSailHealth);
			}
			PersistentUtils.WriteInt(writer, m_activeShipIndex);
			// Only these two supply types are written; any other entries in the dictionary are not
			// saved.
			PersistentUtils.WriteInt(writer, GetCurrentSupplyCount(ShipSupplyType.Ammunition));
			PersistentUtils.WriteInt(writer, GetCurrentSupplyCount(ShipSupplyType.Repair));
		}

		public void Load(BinaryReader reader, int version)
		{
			// The fleet is replaced, while the supply dictionary only has its two saved keys
			// overwritten.
			m_playerShips.Clear();
			int count = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < count; i++)
			{
				ShipGameData shipData = ResourceManager.GetGameDataObject<ShipGameData>(PersistentUtils.ReadGuid(reader));
				ShipState ship = new ShipState(null);
				GlobalShipSettingsGameData settings = GlobalShipSettingsGameData.Instance;
				ship.CopyConfiguration(new ShipConfiguration(shipData, settings != null ? settings.PlayerCaptain : null));
				// Health is set after CopyConfiguration, so the saved values are the ones the ship
				// keeps.
				ship.CurrentHullHealth = PersistentUtils.ReadInt(reader);
				ship.CurrentSailHealth = PersistentUtils.ReadInt(reader);
				m_playerShips.Add(ship);
			}
			m_activeShipIndex = PersistentUtils.ReadInt(reader);
			m_supplies[ShipSupplyType.Ammunition] = PersistentUtils.ReadInt(reader);
			m_supplies[ShipSupplyType.Repair] = PersistentUtils.ReadInt(reader);
		}

		public void SaveJson(StringBuilder writer)
		{
			// Commas are written by hand between the array items and between properties. The
			// property names must match the ones LoadJson checks for.
			PersistentUtils.WriteJsonArrayBegin(writer, "Ships");
			for (int i = 0; i < m_playerShips.Count; i++)
			{
				if (i != 0)
				{
					PersistentUtils.WriteJsonComma(writer);
				}
				ShipState ship = m_playerShips[i];
				PersistentUtils.WriteJsonObjectBegin(writer);
				PersistentUtils.WriteJsonGuid(writer, "ShipData", ship.ShipData != null ? ship.ShipData.ID : Guid.Empty);
				PersistentUtils.WriteJsonComma(writer);
				PersistentUtils.WriteJsonInt(writer, "HullHealth", ship.CurrentHullHealth);
				PersistentUtils.WriteJsonComma(writer);
				PersistentUtils.WriteJsonInt(writer, "SailHealth", ship.CurrentSailHealth);
				PersistentUtils.WriteJsonObjectEnd(writer);
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "ActiveShipIndex", m_activeShipIndex);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "Ammunition", GetCurrentSupplyCount(ShipSupplyType.Ammunition));
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "Repair", GetCurrentSupplyCount(ShipSupplyType.Repair));
		}

		public void LoadJson(JsonTextReader jsonReader)
		{
			m_playerShips.Clear();
			// Reading stops at the first EndObject no deeper than the starting depth. The ship
			// objects inside the Ships array close deeper, so they do not end the loop.
			int depth = jsonReader.Depth;
			// HullHealth and SailHealth apply to the ship from the most recent ShipData property.
			// Any that come before a ShipData property are skipped.
			ShipState ship = null;
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName == "ShipData")
					{
						// ReadAsString moves the reader onto the property's value, so the next
						// Read goes on from after it.
						ShipGameData shipData = ResourceManager.GetGameDataObject<ShipGameData>(new Guid(jsonReader.ReadAsString()));
						ship = new ShipState(null);
						GlobalShipSettingsGameData settings = GlobalShipSettingsGameData.Instance;
						ship.CopyConfiguration(new ShipConfiguration(shipData, settings != null ? settings.PlayerCaptain : null));
						m_playerShips.Add(ship);
					}
					else if (propertyName == "HullHealth" && ship != null)
					{
						ship.CurrentHullHealth = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName == "SailHealth" && ship != null)
					{
						ship.CurrentSailHealth = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName == "ActiveShipIndex")
					{
						m_activeShipIndex = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName == "Ammunition")
					{
						m_supplies[ShipSupplyType.Ammunition] = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName == "Repair")
					{
						m_supplies[ShipSupplyType.Repair] = jsonReader.ReadAsInt32().Value;
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject && jsonReader.Depth <= depth)
				{
					break;
				}
			}
		}
		#endregion
	}
}
