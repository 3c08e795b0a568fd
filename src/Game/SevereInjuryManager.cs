using System.Collections.Generic;
using Onyx;

namespace Game
{
	/// <summary>
	/// The crew members hurt badly enough (in a ship duel) to stay injured after it, and how many
	/// days each still needs to recover. Each day passed takes one day off every injury.
	/// </summary>
	public class SevereInjuryManager : SingletonBehavior<SevereInjuryManager>
	{
		private Dictionary<ShipCrewMember, int> m_injuries = new Dictionary<ShipCrewMember, int>();

		public void AddInjury(ShipCrewMember crewMember, int days)
		{
			int current;
			m_injuries.TryGetValue(crewMember, out current);
			m_injuries[crewMember] = System.Math.Max(current, days);
		}

		public bool CharacterHasInjury(ShipCrewMember crewMember)
		{
			return crewMember != null && m_injuries.ContainsKey(crewMember);
		}

		public int GetDaysRemaining(ShipCrewMember crewMember)
		{
			int days;
			m_injuries.TryGetValue(crewMember, out days);
			return days;
		}

		/// <summary>
		/// Passes the days: injuries with no days left are healed.
		/// </summary>
		public void PassDays(int days)
		{
			List<ShipCrewMember> healed = new List<ShipCrewMember>();
			List<ShipCrewMember> crew = new List<ShipCrewMember>(m_injuries.Keys);
			foreach (ShipCrewMember crewMember in crew)
			{
				int remaining = m_injuries[crewMember] - days;
				if (remaining <= 0)
				{
					healed.Add(crewMember);
				}
				else
				{
					m_injuries[crewMember] = remaining;
				}
			}
			foreach (ShipCrewMember crewMember in healed)
			{
				m_injuries.Remove(crewMember);
			}
		}
	}
}
