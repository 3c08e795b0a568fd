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
		/// Learns the ability for the companion and gives it to the companion if it is here.
		/// </summary>
		public void AddAbility(GenericAbilityGameData ability)
		{
			if (DataObject.IsNullOrEmpty(ability) || Abilities.Contains(ability))
			{
				return;
			}
			Abilities.Add(ability);
			CharacterStats companion = GetCompanionStats();
			if (companion != null && !companion.HasAbility(ability))
			{
				companion.AddAbility(ability, AbilitySource.Progression);
			}
		}

		/// <summary>
		/// Gives the companion the abilities it does not have yet (e.g. after it is summoned).
		/// </summary>
		public void ApplyAbilitiesToCompanion()
		{
			CharacterStats companion = GetCompanionStats();
			if (companion == null)
			{
				return;
			}
			for (int i = 0; i < Abilities.Count; i++)
			{
				if (!companion.HasAbility(Abilities[i]))
				{
					companion.AddAbility(Abilities[i], AbilitySource.Progression);
				}
			}
		}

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
