using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A ship as it is fitted out: its ship data, its captain, the health of its hull and sails and
	/// the crew seated in its crew slots. The player's ships and the ships met at sea are
	/// configurations; a duel works on ShipState copies of them.
	/// </summary>
	public class ShipConfiguration : IGameDataInstance, IDisplayName
	{
		public const int DefaultMaxHullHealth = 100;
		public const int DefaultMaxSailHealth = 100;

		public ShipConfiguration()
		{
			m_maxHullHealth = DefaultMaxHullHealth;
			m_maxSailHealth = DefaultMaxSailHealth;
			CurrentHullHealth = m_maxHullHealth;
			CurrentSailHealth = m_maxSailHealth;
		}

		public ShipConfiguration(ShipGameData shipData) : this(shipData, null)
		{
		}

		public ShipConfiguration(ShipGameData shipData, ShipCaptainGameData captain) : this()
		{
			ShipData = shipData;
			Captain = captain;
		}

		public ShipGameData ShipData { get; set; }

		public ShipType ShipType { get; set; }

		/// <summary>
		/// The name the ship sails under (given by its owner); empty for a ship known by its kind only.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The captain's character object in the world, while one is spawned.
		/// </summary>
		public GameObject CaptainObject { get; set; }

		public ShipCaptainGameData Captain { get; set; }

		/// <summary>
		/// The captain's settings (AI weights, personalities, faction), empty when the ship has no captain.
		/// </summary>
		public ShipCaptainComponent CaptainData
		{
			get { return Captain != null ? Captain.ShipCaptainComponent : ShipCaptainComponent.Empty; }
		}

		public int MaxHullHealth
		{
			get { return m_maxHullHealth; }
			set { m_maxHullHealth = value; }
		}
		protected int m_maxHullHealth;

		public int MaxSailHealth
		{
			get { return m_maxSailHealth; }
			set { m_maxSailHealth = value; }
		}
		protected int m_maxSailHealth;

		public int CurrentHullHealth { get; set; }

		public int CurrentSailHealth { get; set; }

		public float CurrentHullHealthRatio
		{
			get { return MaxHullHealth > 0 ? CurrentHullHealth / (float)MaxHullHealth : 0f; }
		}

		public float CurrentSailHealthRatio
		{
			get { return MaxSailHealth > 0 ? CurrentSailHealth / (float)MaxSailHealth : 0f; }
		}

		/// <summary>
		/// The crew member seated in each filled crew slot.
		/// </summary>
		protected Dictionary<ShipCrewSlotKey, ShipCrewMember> m_crew = new Dictionary<ShipCrewSlotKey, ShipCrewMember>();

		/// <summary>
		/// Seatings saved by PushCrewLayout, newest last.
		/// </summary>
		private List<Dictionary<ShipCrewSlotKey, ShipCrewMember>> m_crewLayoutStack = new List<Dictionary<ShipCrewSlotKey, ShipCrewMember>>();

		/// <summary>
		/// The upgrade in each filled upgrade slot.
		/// </summary>
		protected Dictionary<ShipUpgradeSlotKey, ShipUpgradeItem> m_upgrades = new Dictionary<ShipUpgradeSlotKey, ShipUpgradeItem>();

		public string GetName(Gender gender)
		{
			if (!string.IsNullOrEmpty(Name))
			{
				return Name;
			}
			return ShipData != null ? ShipData.DebugName : string.Empty;
		}

		public GameDataObject GetGameData()
		{
			return ShipData;
		}

		public ShipUpgradeItem GetUpgradeInSlot(ShipUpgradeSlotKey slot)
		{
			ShipUpgradeItem upgrade;
			m_upgrades.TryGetValue(slot, out upgrade);
			return upgrade;
		}

		public ShipUpgradeItem GetUpgradeInSlot(ShipUpgradeSlotType slotType, int slotIndex)
		{
			return GetUpgradeInSlot(new ShipUpgradeSlotKey(slotType, slotIndex));
		}

		/// <summary>
		/// Puts the upgrade in the slot (null empties it) and returns the one it replaces.
		/// </summary>
		public ShipUpgradeItem SetUpgradeInSlot(ShipUpgradeSlotKey slot, ShipUpgradeItem upgrade)
		{
			ShipUpgradeItem previous = GetUpgradeInSlot(slot);
			if (upgrade != null)
			{
				m_upgrades[slot] = upgrade;
			}
			else
			{
				m_upgrades.Remove(slot);
			}
			return previous;
		}

		public List<ShipUpgradeItem> GetUpgradesOfType(ShipUpgradeType upgradeType)
		{
			List<ShipUpgradeItem> upgrades = new List<ShipUpgradeItem>();
			foreach (KeyValuePair<ShipUpgradeSlotKey, ShipUpgradeItem> pair in m_upgrades)
			{
				if (ShipUpgradeSlotTypeExtender.GetUpgradeType(pair.Key.SlotType) == upgradeType)
				{
					upgrades.Add(pair.Value);
				}
			}
			return upgrades;
		}

		/// <summary>
		/// The slot the upgrade is in; for an upgrade not on the ship, the first slot of its type.
		/// </summary>
		public ShipUpgradeSlotKey GetSlotForUpgrade(ShipUpgradeItem upgrade)
		{
			foreach (KeyValuePair<ShipUpgradeSlotKey, ShipUpgradeItem> pair in m_upgrades)
			{
				if (pair.Value == upgrade)
				{
					return pair.Key;
				}
			}
			return new ShipUpgradeSlotKey(upgrade != null && upgrade.ShipUpgradeData != null ? upgrade.ShipUpgradeData.SlotType : ShipUpgradeSlotType.Hull);
		}

		public bool HasActiveUpgrade(ShipUpgradeGameData upgradeData)
		{
			foreach (ShipUpgradeItem upgrade in m_upgrades.Values)
			{
				if (upgrade.ShipUpgradeData == upgradeData)
				{
					return true;
				}
			}
			return false;
		}

		public ShipCrewLayout CrewLayout
		{
			get { return new ShipCrewLayout(this); }
		}

		/// <summary>
		/// How many slots the ship has for the job.
		/// </summary>
		public int GetSlotCount(ShipCrewJobType jobType)
		{
			if (ShipData == null || ShipData.CrewSlots == null)
			{
				return 0;
			}
			int count = 0;
			foreach (ShipCrewSlotCount slotCount in ShipData.CrewSlots)
			{
				if (slotCount.JobType == jobType)
				{
					count += slotCount.Count;
				}
			}
			return count;
		}

		public bool HasSlot(ShipCrewSlotKey slot)
		{
			return slot.Index >= 0 && slot.Index < GetSlotCount(slot.JobType);
		}

		public ShipCrewMember GetActiveCrewInSlot(ShipCrewSlotKey slot)
		{
			ShipCrewMember crewMember;
			m_crew.TryGetValue(slot, out crewMember);
			return crewMember;
		}

		/// <summary>
		/// Seats the crew member in the slot (null empties it), taking them from any other slot
		/// first. Returns false when the ship has no such slot.
		/// </summary>
		public bool AssignCrew(ShipCrewSlotKey slot, ShipCrewMember crewMember)
		{
			if (!HasSlot(slot))
			{
				return false;
			}
			if (crewMember != null)
			{
				UnassignCrew(crewMember);
				ShipCrewMember previous = GetActiveCrewInSlot(slot);
				if (previous != null)
				{
					previous.AssignedJob = ShipCrewJobType.Reserve;
				}
				m_crew[slot] = crewMember;
				crewMember.AssignedJob = slot.JobType;
			}
			else
			{
				ShipCrewMember previous = GetActiveCrewInSlot(slot);
				if (previous != null)
				{
					previous.AssignedJob = ShipCrewJobType.Reserve;
				}
				m_crew.Remove(slot);
			}
			return true;
		}

		public void UnassignCrew(ShipCrewMember crewMember)
		{
			foreach (KeyValuePair<ShipCrewSlotKey, ShipCrewMember> pair in m_crew)
			{
				if (pair.Value == crewMember)
				{
					m_crew.Remove(pair.Key);
					crewMember.AssignedJob = ShipCrewJobType.Reserve;
					return;
				}
			}
		}

		/// <summary>
		/// Seats the crew member in the first empty slot of the job. Returns false when all are full.
		/// </summary>
		public bool TryAssignCrewInEmpty(ShipCrewJobType jobType, ShipCrewMember crewMember)
		{
			int count = GetSlotCount(jobType);
			for (int i = 0; i < count; i++)
			{
				ShipCrewSlotKey slot = new ShipCrewSlotKey(jobType, i);
				if (GetActiveCrewInSlot(slot) == null)
				{
					return AssignCrew(slot, crewMember);
				}
			}
			return false;
		}

		public ShipCrewJobType GetCrewJob(ShipCrewMember crewMember)
		{
			foreach (KeyValuePair<ShipCrewSlotKey, ShipCrewMember> pair in m_crew)
			{
				if (pair.Value == crewMember)
				{
					return pair.Key.JobType;
				}
			}
			return ShipCrewJobType.None;
		}

		public bool HasActiveCrewmember(ShipCrewMemberData crewMemberData)
		{
			foreach (ShipCrewMember crewMember in m_crew.Values)
			{
				if (crewMember.ItemData == crewMemberData)
				{
					return true;
				}
			}
			return false;
		}

		public int GetActiveCrewCount()
		{
			return m_crew.Count;
		}

		public int GetActiveCrewCount(ShipCrewJobType jobType)
		{
			int count = 0;
			foreach (ShipCrewSlotKey slot in m_crew.Keys)
			{
				if (slot.JobType == jobType)
				{
					count++;
				}
			}
			return count;
		}

		public List<ShipCrewMember> GetCrewMembers()
		{
			return new List<ShipCrewMember>(m_crew.Values);
		}

		public List<ShipCrewMember> GetCrewMembers(ShipCrewJobType jobType)
		{
			List<ShipCrewMember> crewMembers = new List<ShipCrewMember>();
			foreach (KeyValuePair<ShipCrewSlotKey, ShipCrewMember> pair in m_crew)
			{
				if (pair.Key.JobType == jobType)
				{
					crewMembers.Add(pair.Value);
				}
			}
			return crewMembers;
		}

		/// <summary>
		/// The sum of the ranks in the job of the crew seated in it.
		/// </summary>
		public int GetTotalJobRanks(ShipCrewJobType jobType)
		{
			int ranks = 0;
			foreach (KeyValuePair<ShipCrewSlotKey, ShipCrewMember> pair in m_crew)
			{
				if (pair.Key.JobType == jobType)
				{
					ranks += pair.Value.GetJobLevel(jobType).Rank;
				}
			}
			return ranks;
		}

		/// <summary>
		/// Saves the current seating, so that a screen can try changes and then keep or undo them.
		/// </summary>
		public void PushCrewLayout()
		{
			m_crewLayoutStack.Add(new Dictionary<ShipCrewSlotKey, ShipCrewMember>(m_crew));
		}

		/// <summary>
		/// Drops the seating saved last; with restore, the ship goes back to it.
		/// </summary>
		public void PopCrewLayout(bool restore)
		{
			if (m_crewLayoutStack.Count == 0)
			{
				return;
			}
			int last = m_crewLayoutStack.Count - 1;
			if (restore)
			{
				m_crew = m_crewLayoutStack[last];
			}
			m_crewLayoutStack.RemoveAt(last);
		}

		/// <summary>
		/// The ship's value of the attribute from its ship data, with each source added to the breakdown.
		/// </summary>
		public int GetAttribute(ShipAttributeType attribute, StatBreakdown breakdown = null)
		{
			int value = 0;
			if (ShipData != null && ShipData.Attributes != null)
			{
				foreach (ShipAttributeValue attributeValue in ShipData.Attributes)
				{
					if (attributeValue.Attribute == attribute)
					{
						value += attributeValue.Value;
					}
				}
			}
			StatBreakdown.SetBaseValue(breakdown, value);
			return value;
		}

		/// <summary>
		/// Copies the ship data, captain, health and seating of another configuration.
		/// </summary>
		public void CopyConfiguration(ShipConfiguration other)
		{
			ShipData = other.ShipData;
			ShipType = other.ShipType;
			Name = other.Name;
			Captain = other.Captain;
			m_maxHullHealth = other.m_maxHullHealth;
			m_maxSailHealth = other.m_maxSailHealth;
			CurrentHullHealth = other.CurrentHullHealth;
			CurrentSailHealth = other.CurrentSailHealth;
			m_crew = new Dictionary<ShipCrewSlotKey, ShipCrewMember>(other.m_crew);
			m_upgrades = new Dictionary<ShipUpgradeSlotKey, ShipUpgradeItem>(other.m_upgrades);
			CaptainObject = other.CaptainObject;
		}

		public override string ToString()
		{
			return ShipData != null ? ShipData.DebugName : "(no ship)";
		}
	}
}
