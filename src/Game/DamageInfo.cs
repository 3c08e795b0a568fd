using System;
using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// One attack's hit on one target: who hit whom with what, the hit type rolled, and the damage
	/// as it is adjusted on its way from the attacker's roll to the target's health.
	/// </summary>
	public class DamageInfo
	{
		public GameObject Attacker;
		public GameObject Target;
		public AttackBase Attack;
		public AttackBaseGameData AttackData;
		public DamageData Damage;

		/// <summary>
		/// The damage before armor. A field, so that Multiply/Add on it change this hit.
		/// </summary>
		public AdjustedValue DamageAmount;
		public DamageType DamageType;
		public float MinDamage;
		public float MaxDamage;
		public float ArmorAdjustedDamage;
		public float FinalAdjustedDamage;
		public float PostDtDamageMult = 1f;
		public float TargetOriginalHealth;

		/// <summary>
		/// Damage from procs, indexed by DamageType.
		/// </summary>
		public float[] ProcDamage = new float[Enum.GetValues( typeof( DamageType ) ).Length];
		public List<DamageProc> AdditionalProcs = new List<DamageProc>();
		public StatBreakdown DamageBreakdown;

		public HitType HitType;
		public HitType OriginalHitType;
		public DefenseType DefendedBy;
		public StatusEffectType AttackerStatModHitChange;
		public StatusEffectType DefenderStatModHitChange;

		public bool AttackIsHostile;
		public bool AttackAbsorbed;
		public bool NegateEffects;
		public bool IsReflected;
		public bool IsResisted;
		public bool IsIneffective;

		public int AccuracyRating;
		public float PenetrationRating;
		public StatBreakdown AccuracyBreakdown;
		public float ArmorRating;
		public StatBreakdown ArmorBreakdown;
		public StatBreakdown PenetrationBreakdown;

		public DamageInfo()
		{
		}

		public DamageInfo( GameObject target, float damage, AttackBase attack )
		{
			Target = target;
			DamageAmount = new AdjustedValue( damage );
			Attack = attack;
			HitType = HitType.Hit;
			OriginalHitType = HitType.Hit;
			if ( attack != null )
			{
				Attacker = attack.Owner;
				AttackData = attack.AttackData;
				AttackIsHostile = attack.IsHostile( target );
				if ( AttackData != null )
				{
					Damage = AttackData.DamageData;
					DamageType = Damage.DamageType;
					MinDamage = Damage.Minimum;
					MaxDamage = Damage.Maximum;
				}
			}
			if ( MaxDamage < damage )
			{
				MaxDamage = damage;
			}
		}

		public bool IsMiss
		{
			get { return HitType == HitType.Miss; }
			set
			{
				if ( value )
				{
					HitType = HitType.Miss;
				}
			}
		}

		public bool IsGraze
		{
			get { return HitType == HitType.Graze; }
			set
			{
				if ( value )
				{
					HitType = HitType.Graze;
				}
			}
		}

		public bool IsPlainHit
		{
			get { return HitType == HitType.Hit; }
			set
			{
				if ( value )
				{
					HitType = HitType.Hit;
				}
			}
		}

		/// <summary>
		/// Clearing it lowers a critical hit to a plain hit.
		/// </summary>
		public bool IsCriticalHit
		{
			get { return HitType == HitType.Crit; }
			set
			{
				if ( value )
				{
					HitType = HitType.Crit;
				}
				else if ( HitType == HitType.Crit )
				{
					HitType = HitType.Hit;
				}
			}
		}

		/// <summary>
		/// The base damage procs of the attack's damage data followed by the ones added to this hit.
		/// </summary>
		public IEnumerable<DamageProc> GetDamageProcs()
		{
			if ( Damage != null && Damage.DamageProcs != null )
			{
				for ( int i = 0; i < Damage.DamageProcs.Length; ++i )
				{
					yield return Damage.DamageProcs[i];
				}
			}
			for ( int i = 0; i < AdditionalProcs.Count; ++i )
			{
				yield return AdditionalProcs[i];
			}
		}

		/// <summary>
		/// Applies the adjustments gathered in DamageAmount to another base value.
		/// </summary>
		public float AdjustDamage( float baseDamage )
		{
			return DamageAmount.AdjustValue( baseDamage );
		}

		/// <summary>
		/// Scales the damage for the hit type: nothing for a miss, the graze or crit multiplier
		/// for those.
		/// </summary>
		public void ApplyHitTypeDamageMultiplier( StatBreakdown breakdown )
		{
			if ( IsMiss )
			{
				DamageAmount.Multiply( 0f );
			}
			else if ( IsGraze )
			{
				DamageAmount.Multiply( StatBreakdown.AddMultiplicativeBonus( breakdown, CharacterStats.GrazeMultiplier, "Graze" ) );
			}
			else if ( IsCriticalHit )
			{
				DamageAmount.Multiply( StatBreakdown.AddMultiplicativeBonus( breakdown, CharacterStats.CritMultiplier, "Critical" ) );
			}
		}

		/// <summary>
		/// Keeps the accuracy as the 0-100 rating that the UI shows.
		/// </summary>
		public void RememberAccuracy( int accuracy, StatBreakdown breakdown )
		{
			AccuracyRating = Mathf.Clamp( accuracy, 0, 100 );
			AccuracyBreakdown = breakdown;
		}

		public void RememberArmorRating( float rating, StatBreakdown breakdown )
		{
			ArmorRating = rating;
			ArmorBreakdown = breakdown;
		}

		public void RememberPenetrationRating( float rating, StatBreakdown breakdown )
		{
			PenetrationRating = rating;
			PenetrationBreakdown = breakdown;
		}

		/// <summary>
		/// The name of what dealt this damage, for combat messages.
		/// </summary>
		public string GetName()
		{
			if ( Attack != null )
			{
				if ( Attack.AbilityOrigin != null )
				{
					return Attack.AbilityOrigin.GetName( Gender.Neuter );
				}
				if ( Attack.EquippableOrigin != null )
				{
					return Attack.EquippableOrigin.GetName( Gender.Neuter );
				}
			}
			return string.Empty;
		}
	}
}
