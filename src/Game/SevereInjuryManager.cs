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

		public bool CharacterHasInjury(ShipCrewMember crewMember)
		{
			return crewMember != null && m_injuries.ContainsKey(crewMember);
		}
	}
}
