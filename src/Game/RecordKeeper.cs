using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Keeps the party's records: every active party member gets a PartyMemberStats, and the
	/// attacks made and the enemies defeated by party members are credited to them. The
	/// characters in the scenes are watched from the frame they are found.
	/// </summary>
	public class RecordKeeper : SingletonBehavior<RecordKeeper>
	{
		private readonly HashSet<Health> m_watched = new HashSet<Health>();

		/// <summary>
		/// Gives every active party member its records.
		/// </summary>
		public void FindCompanions()
		{
			if (PartyManager.Instance == null)
			{
				return;
			}
			List<PartyMember> members = PartyManager.Instance.GetActivePartyMembers();
			for (int i = 0; i < members.Count; i++)
			{
				if (members[i] != null)
				{
					ResourceManager.GetOrAddComponent<PartyMemberStats>(members[i].gameObject);
				}
			}
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			Health[] healths = Object.FindObjectsOfType<Health>();
			for (int i = 0; i < healths.Length; i++)
			{
				if (m_watched.Add(healths[i]))
				{
					healths[i].OnDamaged += HandleDamaged;
					healths[i].OnDeath += HandleDeath;
				}
			}
			m_watched.RemoveWhere(health => health == null);
		}

		private static PartyMemberStats GetAttackerStats(CombatEventArgs args)
		{
			if (args == null || args.Attacker == null || args.Attacker.GetComponent<PartyMember>() == null)
			{
				return null;
			}
			return ResourceManager.GetOrAddComponent<PartyMemberStats>(args.Attacker);
		}

		private void HandleDamaged(GameObject victim, CombatEventArgs args)
		{
			PartyMemberStats stats = GetAttackerStats(args);
			if (stats != null)
			{
				stats.RecordAttack(args.Damage);
			}
		}

		private void HandleDeath(GameObject victim, CombatEventArgs args)
		{
			PartyMemberStats stats = GetAttackerStats(args);
			if (stats != null && victim != null && victim.GetComponent<PartyMember>() == null)
			{
				stats.RecordKill(victim);
				CharacterStats victimStats = victim.GetComponent<CharacterStats>();
				if (victimStats != null && !DataReference.IsNullOrEmpty(victimStats.CharacterStatsData) && BestiaryManager.Instance != null)
				{
					BestiaryManager.Instance.RecordKill(victimStats.CharacterStatsData.BestiaryEntry);
				}
			}
		}
	}
}
