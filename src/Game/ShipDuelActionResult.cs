/*
 * Records what one ship duel action did: the side that acted, its action key, and one damage entry
 * for each shot. The counts are all worked out from that one list: hits are counted, misses are
 * whatever is left, and damage is summed by type over hits only.
 */
using System.Collections.Generic;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// What a ship duel action did: the action and, for a volley, each shot fired.
	/// </summary>
	public class ShipDuelActionResult
	{
		public ShipDuelActionKey Action;
		public ShipDuelParticipant Participant;
		public readonly List<ShipDamageInfo> DamageInfo = new List<ShipDamageInfo>();

		public ShipDuelActionResult()
		{
		}

		public ShipDuelActionResult(ShipDuelParticipant participant, ShipDuelActionKey action)
		{
			Participant = participant;
			Action = action;
		}

		public int GetDamageInfoCount()
		{
			return DamageInfo.Count;
		}

		public int GetDamageInfoHitCount()
		{
			int count = 0;
			for (int i = 0; i < DamageInfo.Count; i++)
			{
				if (DamageInfo[i].Hit)
				{
					count++;
				}
			}
			return count;
		}

		public int GetDamageInfoMissCount()
		{
			return DamageInfo.Count - GetDamageInfoHitCount();
		}

		/// <summary>
		/// Only hits add damage, so a missed shot adds nothing even if it carries an amount; two
		/// hits of the asked type for 4 and 6 plus a miss for 5 give 10.
		/// </summary>
		public int GetDamageInfoDamageByType(ShipDuelDamageType type)
		{
			int total = 0;
			for (int i = 0; i < DamageInfo.Count; i++)
			{
				if (DamageInfo[i].Hit && DamageInfo[i].DamageType == type)
				{
					total += DamageInfo[i].Amount;
				}
			}
			return total;
		}
	}
}
