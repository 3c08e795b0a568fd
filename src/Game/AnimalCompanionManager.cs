using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// On a character with an animal companion: the progression abilities the character picked for
	/// its companion. They are kept here (so they survive the companion being summoned again) and
	/// given to the companion whenever it is found.
	/// </summary>
	public class AnimalCompanionManager : OnyxBehavior
	{
		public readonly List<GenericAbilityGameData> Abilities = new List<GenericAbilityGameData>();

		/// <summary>
		/// Forgets the learned abilities and takes them from the companion (a respec).
		/// </summary>
		public void ClearAllProgressionAbilities()
		{
			CharacterStats companion = GetCompanionStats();
			if (companion != null)
			{
				for (int i = 0; i < Abilities.Count; i++)
				{
					companion.AbilityList.RemoveAbility(Abilities[i], AbilitySource.Progression);
				}
			}
			Abilities.Clear();
		}

		private CharacterStats GetCompanionStats()
		{
			GameObject companion = GameUtilities.FindAnimalCompanion(gameObject);
			return companion != null ? companion.GetComponent<CharacterStats>() : null;
		}
	}
}
