using System;
using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A query for the creatures around a character: its hostiles or its friends within a range,
	/// optionally narrowed by a predicate. Dead and unconscious creatures never count; untargetable
	/// ones and ones hidden by the fog of war count unless excluded.
	/// </summary>
	public class CreaturesInRangeParams
	{
		public Faction OriginFaction;
		public Vector3 Position;
		public float Range;
		public bool Hostile;
		public bool IncludeUntargetable = true;
		public bool IncludeFowHidden = true;
		public Predicate<Faction> Predicate;

		public static CreaturesInRangeParams HostilesInRange(Faction faction, float range)
		{
			return Create(faction, range, true);
		}

		public static CreaturesInRangeParams HostilesInRange(GameObject character, float range)
		{
			return Create(ComponentUtils.GetComponent<Faction>(character), range, true);
		}

		public static CreaturesInRangeParams FriendliesInRange(Faction faction, float range)
		{
			return Create(faction, range, false);
		}

		public static CreaturesInRangeParams FriendliesInRange(GameObject character, float range)
		{
			return Create(ComponentUtils.GetComponent<Faction>(character), range, false);
		}

		private static CreaturesInRangeParams Create(Faction faction, float range, bool hostile)
		{
			CreaturesInRangeParams result = new CreaturesInRangeParams();
			result.OriginFaction = faction;
			result.Position = (faction != null) ? faction.transform.position : Vector3.zero;
			result.Range = range;
			result.Hostile = hostile;
			return result;
		}

		/// <summary>
		/// True when the creature answers the query.
		/// </summary>
		public bool Matches(Faction creature)
		{
			if (OriginFaction == null || creature == null || creature == OriginFaction)
			{
				return false;
			}
			Health health = creature.Health;
			if (health != null && (health.IsDeadOrUnconscious || (!IncludeUntargetable && !health.IsTargetable(DeathState.Alive))))
			{
				return false;
			}
			if (Onyx.Math.Distance2DSquared(Position, creature.transform.position) > Range * Range)
			{
				return false;
			}
			if (Hostile ? !OriginFaction.IsHostile(creature) : OriginFaction.GetRelationship(creature) != Relationship.Friendly)
			{
				return false;
			}
			if (!IncludeFowHidden && !Faction.IsFowVisible(creature.gameObject))
			{
				return false;
			}
			return Predicate == null || Predicate(creature);
		}
	}
}
