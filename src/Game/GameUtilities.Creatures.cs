using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game
{
	public partial class GameUtilities
	{
		/// <summary>
		/// Adds the creatures that answer the query to the list.
		/// </summary>
		public static void GetCreaturesInRange(List<Faction> creatures, CreaturesInRangeParams query)
		{
			Faction[] factions = Object.FindObjectsOfType<Faction>();
			for (int i = 0; i < factions.Length; ++i)
			{
				if (query.Matches(factions[i]))
				{
					creatures.Add(factions[i]);
				}
			}
		}

		public static int CountCreaturesInRange(CreaturesInRangeParams query)
		{
			int count = 0;
			Faction[] factions = Object.FindObjectsOfType<Faction>();
			for (int i = 0; i < factions.Length; ++i)
			{
				if (query.Matches(factions[i]))
				{
					++count;
				}
			}
			return count;
		}

		public static bool HasCreatureInRange(CreaturesInRangeParams query)
		{
			Faction[] factions = Object.FindObjectsOfType<Faction>();
			for (int i = 0; i < factions.Length; ++i)
			{
				if (query.Matches(factions[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The closest living hostile of the character within the range, or null.
		/// </summary>
		public static GameObject NearestEnemy(GameObject character, AIController aiController, float range)
		{
			List<Faction> hostiles = new List<Faction>();
			GetCreaturesInRange(hostiles, CreaturesInRangeParams.HostilesInRange(character, range));
			GameObject nearest = null;
			float nearestDistance = float.MaxValue;
			for (int i = 0; i < hostiles.Count; ++i)
			{
				float distance = Onyx.Math.Distance2DSquared(character.transform.position, hostiles[i].transform.position);
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					nearest = hostiles[i].gameObject;
				}
			}
			return nearest;
		}

		/// <summary>
		/// True when the two attackers stand on opposite sides of the target: the angle between
		/// the directions from the target to each of them is more than 90 degrees.
		/// </summary>
		public static bool AreAttackersOnOppositeSidesOfTarget(GameObject attackerA, GameObject attackerB, GameObject target)
		{
			Vector2 toA = Onyx.Math.Subtract2D(attackerA.transform.position, target.transform.position);
			Vector2 toB = Onyx.Math.Subtract2D(attackerB.transform.position, target.transform.position);
			return Vector2.Dot(toA, toB) < 0f;
		}

		/// <summary>
		/// The races of the kith, the peoples who can be player characters.
		/// </summary>
		public static bool IsKithRace(Race race)
		{
			switch (race)
			{
				case Race.Human:
				case Race.Elf:
				case Race.Dwarf:
				case Race.Godlike:
				case Race.Orlan:
				case Race.Aumaua:
					return true;
				default:
					return false;
			}
		}
	}
}
