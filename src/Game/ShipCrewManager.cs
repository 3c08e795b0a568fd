using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The player's crew away from the duel: where the ship lies (at sea, at a landing or in a
	/// city, and which), the crew's morale, the crew members' character objects in the world, and
	/// the crew who stand as defenders in random encounters.
	/// </summary>
	public class ShipCrewManager : SingletonBehavior<ShipCrewManager>
	{
		public ShipDockedState DockedState = ShipDockedState.AtSea;

		/// <summary>
		/// The map or city the ship lies at, while docked.
		/// </summary>
		public GameDataObject DockedLocation;

		public int Morale = 50;

		private Dictionary<Guid, ShipCrewMember> m_crewObjects = new Dictionary<Guid, ShipCrewMember>();
		private List<ShipDefender> m_defenders = new List<ShipDefender>();

		public void SetDocked(ShipDockedState state, GameDataObject location)
		{
			DockedState = state;
			DockedLocation = state == ShipDockedState.AtSea ? null : location;
		}

		/// <summary>
		/// The crew's mood by morale: each fifth of the 0 to 100 scale is one state, from mutinous
		/// to lively.
		/// </summary>
		public MoraleStateType GetCurrentMoraleState()
		{
			int state = Mathf.Clamp(Morale / 20, 0, (int)MoraleStateType.Lively);
			return (MoraleStateType)state;
		}

		public void AdjustMorale(int amount)
		{
			Morale = Mathf.Clamp(Morale + amount, 0, 100);
		}

		/// <summary>
		/// Ties a crew member to their character object in the world.
		/// </summary>
		public void RegisterCrewObject(GameObject obj, ShipCrewMember crewMember)
		{
			m_crewObjects[InstanceID.GetObjectID(obj)] = crewMember;
		}

		public ShipCrewMember GetShipCrewMemberByInstanceId(Guid id)
		{
			ShipCrewMember crewMember;
			m_crewObjects.TryGetValue(id, out crewMember);
			return crewMember;
		}

		public ShipCrewMember GetShipCrewMemberForObject(GameObject obj)
		{
			return obj != null ? GetShipCrewMemberByInstanceId(InstanceID.GetObjectID(obj)) : null;
		}

		public bool CrewMemberHasPersonality(GameObject crewObject, ShipCrewPersonalityGameData personality)
		{
			ShipCrewMember crewMember = GetShipCrewMemberForObject(crewObject);
			if (crewMember == null || crewMember.CrewMemberData == null)
			{
				return false;
			}
			List<ShipCrewPersonalityGameData> personalities = crewMember.CrewMemberData.ShipCrewMemberDataComponent.Personality;
			return personalities != null && personalities.Contains(personality);
		}

		public void AddDefender(ShipCrewMember crewMember)
		{
			m_defenders.Add(new ShipDefender(crewMember));
		}

		/// <summary>
		/// A defender not yet placed in the current encounter; null when all are.
		/// </summary>
		public ShipDefender GetUnspawnedShipDefemder()
		{
			for (int i = 0; i < m_defenders.Count; i++)
			{
				if (!m_defenders[i].HasSpawned)
				{
					return m_defenders[i];
				}
			}
			return null;
		}
	}
}
