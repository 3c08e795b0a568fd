using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Gives characters outside the party what their progression table unlocks at their level,
	/// and gives party members the default custom AI of their classes.
	/// </summary>
	public static class CharacterProgression
	{
		/// <summary>
		/// Grants the character every ability and talent of the progression table that it does not
		/// have yet and whose requirements (level, class level, required ability, subclass) it
		/// meets. Unlocks that require another unlock are granted once that one is, so the table
		/// is walked until nothing more is granted.
		/// </summary>
		public static void HandleCharacterProgressionNPC(CharacterStats stats, BaseProgressionTableGameData progressionTable)
		{
			if (stats == null || DataObject.IsNullOrEmpty(progressionTable) || progressionTable.AbilityUnlocks == null)
			{
				return;
			}

			CharacterStats.CoreData coreData = stats.GetCopyOfCoreData();
			bool granted = true;
			while (granted)
			{
				granted = false;
				for (int i = 0; i < progressionTable.AbilityUnlocks.Length; i++)
				{
					UnlockableAbility unlock = progressionTable.AbilityUnlocks[i];
					if (unlock == null || DataObject.IsNullOrEmpty(unlock.AddAbility) || coreData.KnownUnlockables.Contains(unlock.AddAbility))
					{
						continue;
					}
					if (!unlock.RequirementsMet(coreData))
					{
						continue;
					}

					GenericAbilityGameData ability = unlock.AddAbility as GenericAbilityGameData;
					GenericTalentGameData talent = unlock.AddAbility as GenericTalentGameData;
					if (ability != null)
					{
						if (!stats.HasAbility(ability))
						{
							stats.AddAbility(ability, AbilitySource.Progression);
						}
					}
					else if (talent != null)
					{
						stats.AddTalent(talent);
					}
					else
					{
						continue;
					}
					coreData.KnownUnlockables.Add(unlock.AddAbility);
					granted = true;
				}
			}
		}

		/// <summary>
		/// As HandleCharacterProgressionNPC, for a character spawned by an encounter: the
		/// encounter's level, when it sets one, becomes the character's level first.
		/// </summary>
		public static void HandleEncounterCharacterProgressionNPC(Encounter encounter, CharacterStats stats, BaseProgressionTableGameData progressionTable)
		{
			if (stats == null)
			{
				return;
			}
			if (encounter != null && encounter.Level > 0)
			{
				stats.Level = encounter.Level;
			}
			HandleCharacterProgressionNPC(stats, progressionTable);
		}

		/// <summary>
		/// Sets the party member's auto attack AI to the default custom AI of its classes (the
		/// highest level class first), once; with force, again even when it was set before.
		/// </summary>
		public static void ApplyDefaultCustomAI(CharacterStats stats, bool force = false)
		{
			if (stats == null)
			{
				return;
			}
			PartyMember partyMember = stats.GetComponent<PartyMember>();
			AutoAttackSettings settings = partyMember != null ? partyMember.AutoAttackSettings : null;
			if (settings == null || (!force && settings.AreBehaviorsInitialized()))
			{
				return;
			}

			List<AIDecisionTreeData> trees = new List<AIDecisionTreeData>();
			foreach (CharacterClass characterClass in stats.GetClassesByLevelDescending())
			{
				ClassProgressionTableGameData table = ProgressionTableManager.GetClassProgressionTable(characterClass);
				if (DataObject.IsNullOrEmpty(table))
				{
					continue;
				}
				AddDefaultTree(trees, table.DefaultCustomAI);
				AddDefaultTree(trees, table.DefaultCustomAI2);
			}

			settings.DecisionTrees = trees.ToArray();
			settings.SetBehaviorsInitialized();
		}

		private static void AddDefaultTree(List<AIDecisionTreeData> trees, CustomAIDefinitionGameData definition)
		{
			if (DataObject.IsNullOrEmpty(definition))
			{
				return;
			}
			CustomAIBehavior behavior = CustomAIBehaviorManager.GetBehavior(definition.ID);
			if (behavior != null && behavior.GeneratedDecisionTree != null && !trees.Contains(behavior.GeneratedDecisionTree))
			{
				trees.Add(behavior.GeneratedDecisionTree);
			}
		}
	}
}
