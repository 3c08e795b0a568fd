using System.Collections.Generic;
using UnityEngine;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The spell book part of a grimoire item. The character's grimoire is the one equipped in its
	/// GrimoireOrTrinket slot; while a spell is cast from it, it is shown in hand.
	/// </summary>
	public class Grimoire
	{
		public Grimoire(Equippable attachedItem)
		{
			AttachedItem = attachedItem;
		}

		/// <summary>
		/// The grimoire item this belongs to.
		/// </summary>
		public Equippable AttachedItem { get; private set; }

		/// <summary>
		/// True while a spell is being cast from the grimoire.
		/// </summary>
		public bool IsCasting { get; set; }

		/// <summary>
		/// The spells written in the grimoire.
		/// </summary>
		public readonly List<GenericAbilityGameData> Spells = new List<GenericAbilityGameData>();

		/// <summary>
		/// The grimoire data of the item (its empty component when it has none).
		/// </summary>
		public GrimoireComponent GrimoireData
		{
			get
			{
				GrimoireComponent data = AttachedItem != null ? AttachedItem.ItemData.GetComponent<GrimoireComponent>() : null;
				return data ?? GrimoireComponent.Empty;
			}
		}

		/// <summary>
		/// Writes the spell in the grimoire, once. The grimoire data sets no number of spells per
		/// level, so ignoreLimit (used when an NPC's grimoire is filled) changes nothing.
		/// </summary>
		public void AddSpell(GenericAbilityGameData spell, bool ignoreLimit)
		{
			if (spell != null && !Spells.Contains(spell))
			{
				Spells.Add(spell);
			}
		}

		/// <summary>
		/// Adds to newSpells the grimoire's wizard, druid and priest spells up to maxSpellLevel
		/// that the caster does not know and that are not listed yet.
		/// </summary>
		public void FindNewSpells(List<GenericAbilityGameData> newSpells, AbilityList casterAbilities, int maxSpellLevel)
		{
			if (casterAbilities == null)
			{
				return;
			}
			for (int i = 0; i < Spells.Count; i++)
			{
				GenericAbilityGameData spell = Spells[i];
				if (spell == null || !spell.IsSpell || spell.AbilityLevel > maxSpellLevel)
				{
					continue;
				}
				if (spell.AbilityClass != CharacterClass.Wizard && spell.AbilityClass != CharacterClass.Druid && spell.AbilityClass != CharacterClass.Priest)
				{
					continue;
				}
				if (!newSpells.Contains(spell) && !casterAbilities.HasAbility(spell))
				{
					newSpells.Add(spell);
				}
			}
		}

		/// <summary>
		/// The grimoire the character has equipped, or null.
		/// </summary>
		public static Grimoire Find(GameObject character)
		{
			if (character == null)
			{
				return null;
			}
			Equipment equipment = character.GetComponent<Equipment>();
			if (equipment == null)
			{
				return null;
			}
			Equippable item = equipment.CurrentItems.GrimoireOrTrinket;
			return (item != null && item.IsGrimoire) ? item.Grimoire : null;
		}
	}
}
