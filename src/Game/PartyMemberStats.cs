using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The records of one party member: what it defeated and dealt (credited by the RecordKeeper)
	/// and what it took, was healed and how often it fell (from its own Health).
	/// </summary>
	public class PartyMemberStats : OnyxBehavior
	{
		public int EnemiesDefeated;
		public int MostPowerfulEnemyLevel;
		public string MostPowerfulEnemyName = string.Empty;
		public float TotalDamageDealt;
		public float HighestDamageDealt;
		public int Hits;
		public int CriticalHits;
		public int Misses;
		public float TotalDamageTaken;
		public int TimesKnockedOut;

		private Health m_health;

		protected override void OnyxStart()
		{
			base.OnyxStart();
			m_health = GetComponent<Health>();
			if (m_health != null)
			{
				m_health.OnDamaged += HandleDamaged;
				m_health.OnUnconscious += HandleUnconscious;
			}
		}

		protected override void OnyxDestroy()
		{
			if (m_health != null)
			{
				m_health.OnDamaged -= HandleDamaged;
				m_health.OnUnconscious -= HandleUnconscious;
			}
			base.OnyxDestroy();
		}

		private void HandleDamaged(GameObject source, CombatEventArgs args)
		{
			if (args != null && args.Damage != null)
			{
				TotalDamageTaken += args.Damage.FinalAdjustedDamage;
			}
		}

		private void HandleUnconscious(GameObject source, CombatEventArgs args)
		{
			TimesKnockedOut++;
		}

		/// <summary>
		/// Counts an attack this member made.
		/// </summary>
		public void RecordAttack(DamageInfo damage)
		{
			if (damage == null)
			{
				return;
			}
			if (damage.IsMiss)
			{
				Misses++;
				return;
			}
			Hits++;
			if (damage.IsCriticalHit)
			{
				CriticalHits++;
			}
			TotalDamageDealt += damage.FinalAdjustedDamage;
			HighestDamageDealt = Mathf.Max(HighestDamageDealt, damage.FinalAdjustedDamage);
		}

		/// <summary>
		/// Counts an enemy this member defeated, keeping the most powerful one.
		/// </summary>
		public void RecordKill(GameObject enemy)
		{
			EnemiesDefeated++;
			CharacterStats enemyStats = enemy != null ? enemy.GetComponent<CharacterStats>() : null;
			if (enemyStats != null && enemyStats.Level > MostPowerfulEnemyLevel)
			{
				MostPowerfulEnemyLevel = enemyStats.Level;
				MostPowerfulEnemyName = CharacterStatsUtility.Name(enemy);
			}
		}
	}
}
