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
