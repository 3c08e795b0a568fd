using System;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// A character's current health: takes damage and healing, and makes it unconscious or dead
	/// at zero. The maximum comes from its CharacterStats.
	/// </summary>
	public class Health : OnyxBehavior
	{
		public enum HealBehavior
		{
			DoNotRevive,
			Revive,
		}

		public enum ReportingBehavior
		{
			None,
			PopoffOnly,
			PopoffAndCombatLog,
		}

		[Tooltip( "Maximum health when there are no CharacterStats." )]
		public float BaseMaxHealth = 1f;

		[Tooltip( "Party members drop unconscious at zero health instead of dying." )]
		public bool CanBeUnconscious = true;

		public bool NeverGib;

		private float m_currentHealth = -1f;
		private bool m_isDead;
		private bool m_isUnconscious;
		private bool m_isGibbed;
		private bool m_isTargetable = true;
		private CharacterStats m_stats;

		public event CombatEventHandler OnAttacked;
		public event CombatEventHandler OnDamaged;
		public event CombatEventHandler OnUnconscious;
		public event Action<GameObject, CombatEventArgs> OnDeath;
		public event Action<GameObject, CombatEventArgs> OnHealed;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			m_stats = GetComponent<CharacterStats>();
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			if ( m_currentHealth < 0f )
			{
				m_currentHealth = MaxHealth;
			}
		}

		private CharacterStats Stats
		{
			get
			{
				if ( m_stats == null )
				{
					m_stats = GetComponent<CharacterStats>();
				}
				return m_stats;
			}
		}

		#region State

		public float MaxHealth
		{
			get { return GetMaxHealth(); }
		}

		public float GetMaxHealth()
		{
			return Stats != null ? Stats.GetMaxHealth() : BaseMaxHealth;
		}

		public float CurrentHealth
		{
			get
			{
				if ( m_currentHealth < 0f )
				{
					m_currentHealth = MaxHealth;
				}
				return m_currentHealth;
			}
		}

		public float CurrentHealthRatio
		{
			get
			{
				float max = MaxHealth;
				return max > 0f ? CurrentHealth / max : 0f;
			}
		}

		public bool IsDead
		{
			get { return m_isDead; }
		}

		/// <summary>
		/// The dead are unconscious too.
		/// </summary>
		public bool IsUnconscious
		{
			get { return m_isUnconscious; }
		}

		public bool IsUnconsciousButNotDead
		{
			get { return m_isUnconscious && !m_isDead; }
		}

		public bool IsDeadOrUnconscious
		{
			get { return m_isDead || m_isUnconscious; }
		}

		public void SetIsTargetable( bool targetable )
		{
			m_isTargetable = targetable;
		}

		/// <summary>
		/// Whether an attack meant for targets in the given state may pick this character.
		/// </summary>
		public bool IsTargetable( DeathState deathState )
		{
			if ( !m_isTargetable )
			{
				return false;
			}
			switch ( deathState )
			{
				case DeathState.Alive:
					return !IsDeadOrUnconscious;
				case DeathState.Dead:
					return IsDead;
				case DeathState.Unconscious:
					return IsUnconsciousButNotDead;
			}
			return true;
		}

		public void ResetCachedStats()
		{
			if ( Stats != null )
			{
				Stats.ResetCachedStats();
			}
		}

		#endregion

		#region Damage

		/// <summary>
		/// Takes the hit: the character's stats turn it into the damage taken (armor, effects,
		/// combat events), which comes off current health. Returns the damage taken.
		/// </summary>
		public float DoDamage( DamageInfo damage, IStatusEffectOrigin origin = null )
		{
			if ( OnAttacked != null )
			{
				OnAttacked( gameObject, new CombatEventArgs( damage, damage.Attacker, gameObject ) );
			}
			if ( m_isDead )
			{
				return 0f;
			}
			damage.TargetOriginalHealth = CurrentHealth;
			float taken = Stats != null ? Stats.CalculateDamageTaken( damage ) : (float)damage.DamageAmount;
			damage.FinalAdjustedDamage = taken;
			if ( taken <= 0f )
			{
				return 0f;
			}

			m_currentHealth = Mathf.Max( 0f, CurrentHealth - taken );
			if ( OnDamaged != null )
			{
				OnDamaged( gameObject, new CombatEventArgs( damage, damage.Attacker, gameObject ) );
			}
			if ( m_currentHealth <= 0f && !m_isUnconscious )
			{
				if ( CanBeUnconscious && PartyManager.Instance != null && PartyManager.Instance.IsActivePartyMember( gameObject ) )
				{
					BecomeUnconscious( damage );
				}
				else
				{
					Kill( damage.Attacker, damage, false );
				}
			}
			return taken;
		}

		public float DoDamage( AdjustedValue amount, DamageType damageType, IStatusEffectOrigin origin )
		{
			DamageInfo damage = new DamageInfo( gameObject, (float)amount, null );
			damage.DamageType = damageType;
			damage.Attacker = origin == null ? null : origin.GetStatusEffectOriginGameObjectOwner();
			return DoDamage( damage, origin );
		}

		private void BecomeUnconscious( DamageInfo damage )
		{
			m_isUnconscious = true;
			if ( OnUnconscious != null )
			{
				OnUnconscious( gameObject, new CombatEventArgs( damage, damage == null ? null : damage.Attacker, gameObject ) );
			}
		}

		/// <summary>
		/// Drops health to zero and kills. The killer's stats are told of the kill.
		/// </summary>
		public void Kill( GameObject killer, DamageInfo damage, bool gib )
		{
			if ( m_isDead )
			{
				return;
			}
			m_currentHealth = 0f;
			m_isUnconscious = true;
			m_isDead = true;
			m_isGibbed = gib && !NeverGib;
			if ( OnDeath != null )
			{
				OnDeath( gameObject, new CombatEventArgs( damage, killer, gameObject ) );
			}
			CharacterStats killerStats = killer == null ? null : killer.GetComponent<CharacterStats>();
			if ( killerStats != null )
			{
				killerStats.NotifyKill( gameObject, damage );
			}
		}

		public void Revive( GameObject reviver )
		{
			if ( !m_isDead && !m_isUnconscious )
			{
				return;
			}
			m_isDead = false;
			m_isUnconscious = false;
			m_isGibbed = false;
			m_currentHealth = Mathf.Max( 1f, m_currentHealth );
		}

		#endregion

		#region Healing

		/// <summary>
		/// Heals by the amount, raised by the healer's healing bonuses, up to the maximum. Only
		/// Revive heals the unconscious, and they get up. Returns the health gained.
		/// </summary>
		public float AddHealth( AdjustedValue amount, GameObject healer, AttackBase attack, IStatusEffectOrigin origin, HealBehavior healBehavior, ReportingBehavior reportingBehavior )
		{
			if ( m_isDead )
			{
				return 0f;
			}
			if ( m_isUnconscious )
			{
				if ( healBehavior != HealBehavior.Revive )
				{
					return 0f;
				}
				Revive( healer );
			}
			CharacterStats healerStats = healer == null ? null : healer.GetComponent<CharacterStats>();
			if ( healerStats != null )
			{
				amount = healerStats.AdjustHealing( null, amount );
			}
			float before = CurrentHealth;
			m_currentHealth = Mathf.Min( MaxHealth, before + (float)amount );
			float gained = m_currentHealth - before;
			if ( OnHealed != null )
			{
				DamageInfo healing = new DamageInfo( gameObject, gained, attack );
				healing.Attacker = healer;
				healing.AttackIsHostile = false;
				OnHealed( gameObject, new CombatEventArgs( healing, healer, gameObject ) );
			}
			if ( reportingBehavior == ReportingBehavior.PopoffAndCombatLog )
			{
				Debug.Log( name + " healed " + gained.ToString( "0.#" ) + "." );
			}
			return gained;
		}

		public void SetCurrentHealth( float value, GameObject source, IStatusEffectOrigin origin )
		{
			m_currentHealth = Mathf.Clamp( value, 0f, MaxHealth );
		}

		/// <summary>
		/// A rest brings a living character back to full health.
		/// </summary>
		public void HandleGameOnResting()
		{
			if ( m_isDead )
			{
				return;
			}
			m_isUnconscious = false;
			ResetCachedStats();
			m_currentHealth = MaxHealth;
		}

		/// <summary>
		/// Gives the character the affliction as a lasting injury, which lowers its maximum
		/// health through its stats.
		/// </summary>
		public void AddInjury( GameObject origin, AfflictionGameData affliction, bool report )
		{
			StatusEffectManager manager = GetComponent<StatusEffectManager>();
			if ( manager == null || DataObject.IsNullOrEmpty( affliction ) )
			{
				return;
			}
			manager.AddNewEffect( affliction, null );
			ResetCachedStats();
			if ( m_currentHealth > MaxHealth )
			{
				m_currentHealth = MaxHealth;
			}
			if ( report )
			{
				Debug.Log( name + " is injured." );
			}
		}

		#endregion
	}
}
