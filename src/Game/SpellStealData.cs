using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The spells a spell-steal effect took, kept on the effect so that clearing it removes them.
	/// </summary>
	public class SpellStealData
	{
		public List<GenericAbility> Abilities = new List<GenericAbility>();
	}
}
