using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// The spells the party has found in grimoires; a grimoire's spells are recorded when the
	/// party gets the grimoire.
	/// </summary>
	public class GrimoireCollectionManager : SingletonBehavior<GrimoireCollectionManager>
	{
		private readonly HashSet<GenericAbilityGameData> m_foundSpells = new HashSet<GenericAbilityGameData>();

		public bool PartyHasFoundSpell(GenericAbilityGameData spell)
		{
			return !DataObject.IsNullOrEmpty(spell) && m_foundSpells.Contains(spell);
		}
	}
}
