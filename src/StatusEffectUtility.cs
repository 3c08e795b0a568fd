/*
 * Works out a stat's final value from the status effects that target it, and answers yes/no
 * questions about single status effects. The instance-based CalculateValueForStat applies stacking
 * effects as it meets them. For non-stacking effects it keeps only the largest bonus and the
 * deepest penalty, measured against the operator's neutral value, and applies those two after the
 * loop; every effect it skips is still recorded in the optional breakdown. Attack-filter matching
 * reads the shared static FilterAttack and FilterAttackData fields, which the three-argument
 * DoesStatusEffectAttackFilterMatch sets before calling the one-argument check. The
 * Get...Predicate methods cache one delegate per key in static dictionaries, and the last few
 * methods map attribute and defense enums to and from stat types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Onyx;
using UnityEngine;
using Game.GameData;

public static partial class StatusEffectUtility
{
	/// <summary>
	/// Convenience overload that passes an empty default query, so no query-specific filtering is
	/// asked for.
	/// </summary>
	public static AdjustedValue CalculateValueForStat(AdjustedValue statValue, StatusEffectType stat, List<StatusEffectInstance> statusEffectList, StatBreakdown breakdown = null)
	{
		return StatusEffectUtility.CalculateValueForStat(statValue, stat, statusEffectList, default(StatusEffectQueryParams), breakdown);
	}

	/// <summary>
	/// Walks the list once, skipping effects of other types. Unapplied or query-failing effects
	/// never change the value. Stacking effects change it at once, in list order. Non-stacking
	/// effects compete. For example, for an Add stat (neutral 0) with non-stacking +2, +5, -3 and
	/// -1, the +5 and the -3 win; the +2 and -1 are recorded as SuppressedByStackingRules; +5 is
	/// then applied, then -3. Effects whose value equals the neutral value count as neither bonus
	/// nor penalty, so they are ignored and get no breakdown entry.
	/// </summary>
	public static AdjustedValue CalculateValueForStat(AdjustedValue statValue, StatusEffectType stat, List<StatusEffectInstance> statusEffectList, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
	{
		// The neutral value is 0 for Add stats and 1 for multiplicative ones. It is the line that
		// splits bonuses from penalties below.
		float statusEffectDefaultValue = StatusEffectUtility.GetStatusEffectDefaultValue(stat);
		// A null StatusEffect means no candidate has been chosen yet. The first qualifying effect
		// always takes the slot.
		StatusEffectUtility.StackingStatusEffectData bestBonus = default(StatusEffectUtility.StackingStatusEffectData);
		StatusEffectUtility.StackingStatusEffectData strongestPenalty = default(StatusEffectUtility.StackingStatusEffectData);
		using (List<StatusEffectInstance>.Enumerator enumerator = statusEffectList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				StatusEffectInstance statusEffectInstance = enumerator.Current;
				if (statusEffectInstance.GameData.StatusEffectType == stat)
				{
					float effectValue = (float)statusEffectInstance.CalculateValue(null);
					// Effects that are present but not applied appear in the breakdown as
					// suspended but never touch statValue.
					if (!statusEffectInstance.IsApplied)
					{
						StatusEffectUtility.AddInactiveEffectToBreakdown(statusEffectInstance, effectValue, breakdown, StatBreakdown.BonusState.SuspendedByEffect);
					}
					else
					{
						// A result of None means the effect matches the query. Any other flag set
						// means at least one condition failed, and the effect is left out of the
						// value.
						StatusEffectDataType statusEffectDataType = queryParams.Match(statusEffectInstance);
						if (statusEffectDataType != StatusEffectDataType.None)
						{
							// Only attack-filter failures are reported as ConditionalFailed. Other
							// failing flags drop the effect without any breakdown entry.
							if ((statusEffectDataType & StatusEffectDataType.UsesAttackFilter) != StatusEffectDataType.None)
							{
								if (statusEffectInstance.GameData.AttackFilter.Source == AttackOriginCategory.ParentEquippable)
								{
									// Effects whose filter is tied to their parent equippable are
									// skipped entirely, leaving no breakdown line.
									continue;
								}
								StatusEffectUtility.AddInactiveEffectToBreakdown(statusEffectInstance, effectValue, breakdown, StatBreakdown.BonusState.ConditionalFailed);
							}
						}
						else if (!statusEffectInstance.ShouldStack)
						{
							if (effectValue > statusEffectDefaultValue)
							{
								// The comparison is strict, so on a tie the earlier effect keeps
								// the slot and the later one is marked suppressed.
								if (bestBonus.StatusEffect == null || effectValue > bestBonus.Value)
								{
									if (bestBonus.StatusEffect != null)
									{
										// The displaced winner's value is computed again from the
										// instance, so its breakdown line shows what it would have
										// contributed.
										StatusEffectUtility.AddInactiveEffectToBreakdown(bestBonus.StatusEffect, (float)bestBonus.StatusEffect.CalculateValue(null), breakdown, StatBreakdown.BonusState.SuppressedByStackingRules);
									}
									bestBonus.StatusEffect = statusEffectInstance;
									bestBonus.Value = effectValue;
								}
								else
								{
									StatusEffectUtility.AddInactiveEffectToBreakdown(statusEffectInstance, effectValue, breakdown, StatBreakdown.BonusState.SuppressedByStackingRules);
								}
							}
							else if (effectValue < statusEffectDefaultValue)
							{
								// Mirrors the bonus branch. The lowest value wins, and on a tie
								// the earlier penalty stays.
								if (strongestPenalty.StatusEffect == null || effectValue < strongestPenalty.Value)
								{
									if (strongestPenalty.StatusEffect != null)
									{
										StatusEffectUtility.AddInactiveEffectToBreakdown(strongestPenalty.StatusEffect, (float)strongestPenalty.StatusEffect.CalculateValue(null), breakdown, StatBreakdown.BonusState.SuppressedByStackingRules);
									}
									strongestPenalty.StatusEffect = statusEffectInstance;
									strongestPenalty.Value = effectValue;
								}
								else
								{
									StatusEffectUtility.AddInactiveEffectToBreakdown(statusEffectInstance, effectValue, breakdown, StatBreakdown.BonusState.SuppressedByStackingRules);
								}
							}
						}
						else
						{
							// Stacking effects bypass the competition, so every applied matching
							// one contributes.
							statValue = StatusEffectUtility.CalculateValueForStatusEffect(statValue, statusEffectInstance, effectValue, breakdown);
						}
					}
				}
			}
		}
		// The winners are applied only after all stacking effects, with the bonus before the
		// penalty.
		if (bestBonus.StatusEffect != null)
		{
			statValue = StatusEffectUtility.CalculateValueForStatusEffect(statValue, bestBonus.StatusEffect, bestBonus.Value, breakdown);
		}
		if (strongestPenalty.StatusEffect != null)
		{
			statValue = StatusEffectUtility.CalculateValueForStatusEffect(statValue, strongestPenalty.StatusEffect, strongestPenalty.Value, breakdown);
		}
		return statValue;
	}

	/// <summary>
	/// Applies one effect using the operator configured for its type. Add adds the value. Multiply
	/// multiplies by it. MultiplySquareRoot multiplies by its square root, so 1.44 becomes a factor
	/// of 1.2. Any other operator leaves statValue unchanged and adds nothing to the breakdown.
	/// Each applied amount is recorded as Active through the StatBreakdown helper.
	/// </summary>
	public static AdjustedValue CalculateValueForStatusEffect(AdjustedValue statValue, StatusEffectInstance instance, float adjustedValue, StatBreakdown breakdown = null)
	{
		StatusEffectStatModOperatorType operatorType = StatusEffectManager.GetTypeData(instance.StatusEffectType).OperatorType;
		if (operatorType != StatusEffectStatModOperatorType.Add)
		{
			if (operatorType != StatusEffectStatModOperatorType.Multiply)
			{
				if (operatorType == StatusEffectStatModOperatorType.MultiplySquareRoot)
				{
					statValue.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, Mathf.Sqrt(adjustedValue), instance, StatBreakdown.BonusState.Active));
				}
			}
			else
			{
				statValue.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, adjustedValue, instance, StatBreakdown.BonusState.Active));
			}
		}
		else
		{
			statValue.Add(StatBreakdown.AddAdditiveBonus(breakdown, adjustedValue, instance, StatBreakdown.BonusState.Active));
		}
		return statValue;
	}

	/// <summary>
	/// Uses the same operator branching as CalculateValueForStatusEffect, but only writes a
	/// breakdown line with the given state, so skipped effects are shown in the same form they
	/// would take if applied. The square root is taken here too for MultiplySquareRoot.
	/// </summary>
	public static void AddInactiveEffectToBreakdown(StatusEffectInstance instance, float adjustedValue, StatBreakdown breakdown, StatBreakdown.BonusState bonusState)
	{
		StatusEffectStatModOperatorType operatorType = StatusEffectManager.GetTypeData(instance.StatusEffectType).OperatorType;
		if (operatorType != StatusEffectStatModOperatorType.Add)
		{
			if (operatorType != StatusEffectStatModOperatorType.Multiply)
			{
				if (operatorType == StatusEffectStatModOperatorType.MultiplySquareRoot)
				{
					StatBreakdown.AddMultiplicativeBonus(breakdown, Mathf.Sqrt(adjustedValue), instance, bonusState);
				}
			}
			else
			{
				StatBreakdown.AddMultiplicativeBonus(breakdown, adjustedValue, instance, bonusState);
			}
		}
		else
		{
			StatBreakdown.AddAdditiveBonus(breakdown, adjustedValue, instance, bonusState);
		}
	}

	/// <summary>
	/// Overload for raw game data rather than live instances, with an empty default query;
	/// effectOwner labels the breakdown entries.
	/// </summary>
	public static AdjustedValue CalculateValueForStat(AdjustedValue statValue, StatusEffectType stat, List<StatusEffectGameData> statusEffectList, IDisplayName effectOwner, StatBreakdown breakdown = null)
	{
		return StatusEffectUtility.CalculateValueForStat(statValue, stat, statusEffectList, default(StatusEffectQueryParams), effectOwner, breakdown);
	}

	/// <summary>
	/// Has no stacking rules and no applied check: every data entry of this type that passes the
	/// query is applied, in list order. The operator is looked up once from the stat, since every
	/// entry that gets through has that type.
	/// </summary>
	public static AdjustedValue CalculateValueForStat(AdjustedValue statValue, StatusEffectType stat, List<StatusEffectGameData> statusEffectList, StatusEffectQueryParams queryParams, IDisplayName effectOwner, StatBreakdown breakdown = null)
	{
		StatusEffectStatModOperatorType operatorType = StatusEffectManager.GetTypeData(stat).OperatorType;
		using (List<StatusEffectGameData>.Enumerator enumerator = statusEffectList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				StatusEffectGameData statusEffectGameData = enumerator.Current;
				if (statusEffectGameData.StatusEffectType == stat)
				{
					// Unlike the instance version, Match here gives a plain pass or fail, and
					// failures leave no breakdown entry.
					if (!queryParams.Match(statusEffectGameData))
					{
						continue;
					}
					// The value is computed without any context arguments, so it reflects the data
					// alone.
					float num = (float)statusEffectGameData.CalculateValue(null, null, false, null);
					if (operatorType != StatusEffectStatModOperatorType.Add)
					{
						if (operatorType != StatusEffectStatModOperatorType.Multiply)
						{
							if (operatorType == StatusEffectStatModOperatorType.MultiplySquareRoot)
							{
								// The square root is taken before applying, so a stored 4
								// multiplies the stat by 2.
								statValue.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, Mathf.Sqrt(num), effectOwner));
							}
						}
						else
						{
							statValue.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, num, effectOwner));
						}
					}
					else
					{
						statValue.Add(StatBreakdown.AddAdditiveBonus(breakdown, num, effectOwner));
					}
				}
			}
		}
		return statValue;
	}
	
	public static bool HasStatusEffect(StatusEffectType stat, List<StatusEffectInstance> statusEffectList)
	{
		// Checks with an empty default query.
		return StatusEffectUtility.HasStatusEffect(stat, statusEffectList, default(StatusEffectQueryParams));
	}

	/// <summary>
	/// True only if some instance is applied, has this type, and matches the query fully (Match
	/// returns None). An empty list gives false.
	/// </summary>
	public static bool HasStatusEffect(StatusEffectType stat, List<StatusEffectInstance> statusEffectList, StatusEffectQueryParams queryParams)
	{
		return statusEffectList.Any((StatusEffectInstance instance) => instance.IsApplied && instance.GameData.StatusEffectType == stat && queryParams.Match(instance) == StatusEffectDataType.None);
	}

	/// <summary>
	/// Game-data version: there is no applied state, so only the type and the query decide.
	/// </summary>
	public static bool HasStatusEffect(StatusEffectType stat, List<StatusEffectGameData> statusEffectList, StatusEffectQueryParams queryParams)
	{
		return statusEffectList.Any((StatusEffectGameData data) => data.StatusEffectType == stat && queryParams.Match(data));
	}

	/// <summary>
	/// True only when the effect uses its status-effect value as a child, and one of the list
	/// entries' game data is among that effect's StatusEffectsValue. An empty list gives false.
	/// </summary>
	public static bool HasChildEffect( IStatusEffectDisplayCommon effect, List<IStatusEffectDisplayCommon> list )
	{
		if ( effect.GameData.UseStatusEffectValueAs != StatusEffectChildUsageType.Child )
		{
			return false;
		}

		foreach ( IStatusEffectDisplayCommon option in list )
		{
			if ( effect.GameData.StatusEffectsValue.Contains( option.GameData ) )
			{
				return true;
			}
		}

		return false;
	}

	public static float GetStatusEffectDefaultValue(StatusEffectType effectType)
	{
		StatusEffectStatModOperatorType operatorType = StatusEffectManager.GetTypeData(effectType).OperatorType;
		// Add stats start from 0, because adding 0 changes nothing. Every other operator starts
		// from 1, because multiplying by 1 changes nothing.
		return (float)(operatorType != StatusEffectStatModOperatorType.Add ? 1 : 0);
	}
	
	public static bool IsEventEnemyTarget(StatusEffectEventType eventType)
	{
		// Returns true for exactly the twelve attack, hit, crit, damage and kill events listed,
		// and false for every other event type.
		return eventType == StatusEffectEventType.OnLaunchesAttack || eventType == StatusEffectEventType.OnActivateAttack || eventType == StatusEffectEventType.OnBeforeAttackRollCalculated || eventType == StatusEffectEventType.OnScoringGrazeHitOrCriticalHit || eventType == StatusEffectEventType.OnScoringHitOrCriticalHit || eventType == StatusEffectEventType.OnScoringCriticalHit || eventType == StatusEffectEventType.OnDealsDamage || eventType == StatusEffectEventType.OnScoringKill || eventType == StatusEffectEventType.OnPrimaryAttackHit || eventType == StatusEffectEventType.OnSecondaryAttackHit || eventType == StatusEffectEventType.OnPrimaryAttackCrit || eventType == StatusEffectEventType.OnSecondaryAttackCrit;
	}

	public static bool IsStatusEffectHostile(StatusEffectInstance statusEffect)
	{
		return statusEffect.GameData.IsHostile;
	}

	public static bool IsStatusEffectBeneficial(StatusEffectInstance statusEffect)
	{
		return !statusEffect.GameData.IsHostile;
	}

	public static bool IsStatusEffectAffliction(StatusEffectInstance statusEffect)
	{
		// Affliction and inspiration read the same IsAffliction flag; hostility alone decides
		// which one applies.
		return statusEffect.GameData.IsHostile && statusEffect.GameData.IsAffliction;
	}

	public static bool IsStatusEffectInspiration(StatusEffectInstance statusEffect)
	{
		return !statusEffect.GameData.IsHostile && statusEffect.GameData.IsAffliction;
	}

	public static bool IsStatusEffectDOT(StatusEffectInstance statusEffect)
	{
		return statusEffect.GameData.IsDOT;
	}

	public static bool IsStatusEffectNotFromSpell(StatusEffectInstance statusEffect)
	{
		return !StatusEffectUtility.IsStatusEffectFromSpell(statusEffect);
	}

	public static bool IsStatusEffectSummonWeapon(StatusEffectInstance statusEffect)
	{
		// Only the primary-slot and secondary-slot summon types count.
		return statusEffect.GameData.StatusEffectType == StatusEffectType.SummonWeaponPrimarySlot || statusEffect.GameData.StatusEffectType == StatusEffectType.SummonWeaponSecondarySlot;
	}

	public static bool IsStatusEffectFromAura(StatusEffectInstance statusEffect)
	{
		// True when the effect's origin chain includes an AuraAbility.
		return IStatusEffectOriginUtility.HasOriginOfType<AuraAbility>(statusEffect);
	}

	/// <summary>
	/// Sets the shared static attack context, then runs the one-argument check, which reads it.
	/// Afterwards FilterAttack is reset to null inside finally, so it is cleared even if the check
	/// throws. Calls must not overlap, since both methods share the same static fields.
	/// </summary>
	public static bool DoesStatusEffectAttackFilterMatch(StatusEffectInstance statusEffect, AttackBase attack, AttackBaseGameData attackData)
	{
		StatusEffectUtility.FilterAttack = attack;
		StatusEffectUtility.FilterAttackData = attackData;
		bool result;
		try
		{
			result = StatusEffectUtility.DoesStatusEffectAttackFilterMatch(statusEffect);
		}
		finally
		{
			StatusEffectUtility.FilterAttack = null;
		}
		return result;
	}

	/// <summary>
	/// Returns true at once for effect types that do not use an attack filter. Otherwise it runs
	/// each configured condition in turn and returns false at the first one that fails. A missing
	/// FilterAttack fails most conditions that need it.
	/// </summary>
	public static bool DoesStatusEffectAttackFilterMatch(StatusEffectInstance statusEffect)
	{
		if ( StatusEffectManager.DoesStatusEffectTypeUseParameter( statusEffect.GameData.StatusEffectType, StatusEffectDataType.UsesAttackFilter ) )
		{
			StatusEffectAttackFilter attackFilter = statusEffect.GameData.AttackFilter;
			// The target's game object is used later for party membership, proficiency and
			// invisibility checks.
			GameObject gameObject = statusEffect.Target.GetStatusEffectTargetGameObject();

			// The chance is rolled before any other condition, so every call uses up a random
			// roll. Repeated checks of the same attack can give different answers.
			if (!OEIRandom.Chance(attackFilter.ChanceToApply))
			{
				return false;
			}

			// Keywords are looked for on the live attack first, then on the attack data. With Or,
			// at least one keyword must be found. With Not, finding any keyword rejects. With And,
			// a keyword missing before any match rejects at once.
			if (!ICollectionUtils.IsNullOrEmpty(attackFilter.Keywords))
			{
				bool keywordFound = false;
				if (StatusEffectUtility.FilterAttack != null)
				{
					for (int i = 0; i < attackFilter.Keywords.Count; i++)
					{
						if (StatusEffectUtility.FilterAttack.HasKeyword(attackFilter.Keywords[i]))
						{
							keywordFound = true;
							break;
						}
						if (attackFilter.KeywordLogic == LogicalOperator.And)
						{
							return false;
						}
					}
				}
				// This is searched even if the live attack already matched, so a Not filter can
				// still be failed by the data.
				if (StatusEffectUtility.FilterAttackData != null)
				{
					for (int j = 0; j < attackFilter.Keywords.Count; j++)
					{
						if (StatusEffectUtility.FilterAttackData.HasKeyword(attackFilter.Keywords[j]))
						{
							keywordFound = true;
							break;
						}
						if (attackFilter.KeywordLogic == LogicalOperator.And)
						{
							return false;
						}
					}
				}
				else
				{
					// Without attack data, any filter that lists keywords rejects, whatever the
					// logic operator.
					return false;
				}
				if (!keywordFound && attackFilter.KeywordLogic == LogicalOperator.Or)
				{
					return false;
				}
				if (keywordFound && attackFilter.KeywordLogic == LogicalOperator.Not)
				{
					return false;
				}
			}
			
			// A Melee filter needs melee attack data. Any other range that is not None needs
			// data that is not melee.
			if ( attackFilter.Range != AttackRangeCategory.None && ( attackFilter.Range == AttackRangeCategory.Melee ) != ( StatusEffectUtility.FilterAttackData is AttackMeleeGameData ) )
			{
				return false;
			}

			if ( attackFilter.Source == AttackOriginCategory.Weapon )
			{
				// Only normal attacks count as coming from a weapon.
				if ( StatusEffectUtility.FilterAttack == null || !StatusEffectUtility.FilterAttack.IsNormalAttack )
				{
					return false;
				}
			}
			else if ( attackFilter.Source == AttackOriginCategory.TwoHandedWeapon )
			{
				// Needs an attack whose originating equippable reports IsTwoHanded.
				if ( StatusEffectUtility.FilterAttack == null || StatusEffectUtility.FilterAttack.EquippableOrigin == null || !StatusEffectUtility.FilterAttack.EquippableOrigin.IsTwoHanded )
				{
					return false;
				}
			}
			else if ( attackFilter.Source == AttackOriginCategory.ProficientWeapon )
			{
				// Proficiency is checked only for active party members; attacks by anyone else
				// pass this condition.
				if ( PartyManager.Instance.IsActivePartyMember( gameObject ) )
				{
					StatusEffectManager statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>( gameObject );
					Weapon weapon = ( StatusEffectUtility.FilterAttack == null ) ? null : StatusEffectUtility.FilterAttack.WeaponOrigin;
					AttackMelee attackMelee = StatusEffectUtility.FilterAttack as AttackMelee;
					// Unarmed melee attacks check proficiency for the Unarmed weapon type, since
					// they have no weapon.
					if ( attackMelee != null && attackMelee.AttackMeleeData.IsUnarmed )
					{
						if ( !statusEffectManager.HasStatusEffect( StatusEffectType.WeaponProficiency, new StatusEffectQueryParams
						{
							WeaponType = WeaponType.Unarmed
						} ) )
						{
							return false;
						}
					}
					else if ( weapon == null || ( !weapon.IsUniversalType && !statusEffectManager.HasStatusEffect( StatusEffectType.WeaponProficiency, new StatusEffectQueryParams
					{
						WeaponType = weapon.EquipmentType
					} ) ) )
					{
						return false;
					}
				}
			}
			else if ( attackFilter.Source == AttackOriginCategory.NonproficientWeapon )
			{
				// The reverse of the proficient case. Here non-party attackers reject, and so do a
				// missing weapon or a universal-type weapon.
				if ( PartyManager.Instance.IsActivePartyMember( gameObject ) )
				{
					StatusEffectManager statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>( gameObject );
					Weapon weapon = ( StatusEffectUtility.FilterAttack == null ) ? null : StatusEffectUtility.FilterAttack.WeaponOrigin;
					AttackMelee attackMelee = StatusEffectUtility.FilterAttack as AttackMelee;
					if ( attackMelee != null && attackMelee.AttackMeleeData.IsUnarmed )
					{
						if ( statusEffectManager.HasStatusEffect( StatusEffectType.WeaponProficiency, new StatusEffectQueryParams
						{
							WeaponType = WeaponType.Unarmed
						} ) )
						{
							return false;
						}
					}
					else if ( weapon == null || weapon.IsUniversalType || statusEffectManager.HasStatusEffect( StatusEffectType.WeaponProficiency, new StatusEffectQueryParams
					{
						WeaponType = weapon.EquipmentType
					} ) )
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			else if ( attackFilter.Source == AttackOriginCategory.Spell )
			{
				// Needs an attack that comes from an ability flagged as a spell.
				if ( StatusEffectUtility.FilterAttack == null || StatusEffectUtility.FilterAttack.AbilityOrigin == null || !StatusEffectUtility.FilterAttack.AbilityOrigin.IsSpell )
				{
					return false;
				}
			}
			else if ( attackFilter.Source == AttackOriginCategory.ParentEquippable )
			{
				// The attack must come from the very equippable that is this effect's origin,
				// found through its origin chain.
				if ( StatusEffectUtility.FilterAttack == null || StatusEffectUtility.FilterAttack.EquippableOrigin == null || StatusEffectUtility.FilterAttack.EquippableOrigin != IStatusEffectOriginUtility.GetOriginOfType<Equippable>( statusEffect.Origin ) )
				{
					return false;
				}
			}

			// Universal disables the class check. Otherwise the attack must come from an ability
			// of the filter's class.
			if ( attackFilter.ClassType != CharacterClass.Universal )
			{
				if ( StatusEffectUtility.FilterAttack == null || StatusEffectUtility.FilterAttack.AbilityOrigin == null )
				{
					return false;
				}
				if ( StatusEffectUtility.FilterAttack.AbilityOrigin.AbilityClass != attackFilter.ClassType )
				{
					return false;
				}
			}
			if ( attackFilter.Empowered )
			{
				if ( StatusEffectUtility.FilterAttack == null || !StatusEffectUtility.FilterAttack.Empowered )
				{
					return false;
				}
			}
			if ( attackFilter.Disengagement )
			{
				if ( StatusEffectUtility.FilterAttack == null || !StatusEffectUtility.FilterAttack.IsDisengagementAttack )
				{
					return false;
				}
			}

			// Passes when the attacker is in stealth mode or when the effect target's
			// CharacterStats report invisibility; UseStealthLinger is passed to both checks.
			if ( attackFilter.Stealthed )
			{
				CharacterStats characterStats = ComponentUtils.GetComponent<CharacterStats>( gameObject );
				if ( StatusEffectUtility.FilterAttack == null || characterStats == null || ( !Stealth.IsInStealthMode( StatusEffectUtility.FilterAttack.Owner, attackFilter.UseStealthLinger ) && !characterStats.IsInvisible( attackFilter.UseStealthLinger ) ) )
				{
					return false;
				}
			}

			// A power level of 0 or below turns the check off. Otherwise the owner-related power
			// level is compared with it using the configured operator.
			if ( attackFilter.PowerLevel > 0 )
			{
				if ( StatusEffectUtility.FilterAttack == null || !Conditionals.CompareFloat( StatusEffectUtility.FilterAttack.GetOwnerRelatedPowerLevel(), attackFilter.PowerLevel, attackFilter.PowerLevelOperator ) )
				{
					return false;
				}
			}

			if ( attackFilter.DefendedBy != DefenseType.None )
			{
				if ( StatusEffectUtility.FilterAttack == null || StatusEffectUtility.FilterAttack.DefendedBy != attackFilter.DefendedBy )
				{
					return false;
				}
			}

			// Unlike most conditions, this one is skipped when there is no FilterAttack. Hostility
			// is judged by the attack toward its TargetObject.
			if ( attackFilter.AttackHostility != HostilityType.All && StatusEffectUtility.FilterAttack != null )
			{
				bool attackIsHostile = StatusEffectUtility.FilterAttack.IsHostile( StatusEffectUtility.FilterAttack.TargetObject );
				if ( ( attackIsHostile && attackFilter.AttackHostility == HostilityType.NonHostile ) || ( !attackIsHostile && attackFilter.AttackHostility == HostilityType.Hostile ) )
				{
					return false;
				}
			}

			// Target conditions need a live attack. Without one they are all skipped, and the
			// effect passes them.
			if ( StatusEffectUtility.FilterAttack != null )
			{
				StatusEffectAttackTargetFilter attackTargetFilter = statusEffect.GameData.AttackTargetFilter;
				// Conditions on the target read the CharacterStats of the attack's CurrentTarget,
				// which may be null.
				CharacterStats targetStats = ComponentUtils.GetComponent<CharacterStats>( StatusEffectUtility.FilterAttack.CurrentTarget );
				if ( !ICollectionUtils.IsNullOrEmpty( attackTargetFilter.Keywords ) )
				{
					bool targetKeywordFound = false;
					if ( targetStats != null )
					{
						for ( int j = 0; j < attackTargetFilter.Keywords.Count; j++ )
						{
							// A target keyword counts if the target has it directly or carries any
							// status effect with it. With null stats nothing is found, so Or
							// rejects and Not passes.
							if ( targetStats.HasKeyword( attackTargetFilter.Keywords[ j ] ) || targetStats.StatusEffectManager.HasStatusEffectWithKeyword( attackTargetFilter.Keywords[ j ] ) )
							{
								targetKeywordFound = true;
								break;
							}
							if ( attackTargetFilter.KeywordLogic == LogicalOperator.And )
							{
								return false;
							}
						}
					}

					if ( !targetKeywordFound && attackTargetFilter.KeywordLogic == LogicalOperator.Or )
					{
						return false;
					}
					if ( targetKeywordFound && attackTargetFilter.KeywordLogic == LogicalOperator.Not )
					{
						return false;
					}
				}
				
				if ( attackTargetFilter.Race != Race.Universal )
				{
					if ( targetStats == null || attackTargetFilter.Race != targetStats.CharacterRace )
					{
						return false;
					}
				}

				// A value of 0 or below disables the check. Otherwise the target's
				// CurrentHealthRatio is compared with it; a target without Health rejects.
				if ( attackTargetFilter.HealthPercentage > 0f )
				{
					Health targetHealth = ComponentUtils.GetComponent<Health>( targetStats );
					if ( targetHealth == null || !Conditionals.CompareFloat( targetHealth.CurrentHealthRatio, attackTargetFilter.HealthPercentage, attackTargetFilter.HealthOperator ) )
					{
						return false;
					}
				}

				// The distance limit is measured between the edges of the two bodies. For example,
				// with Distance 2 and both Mover radii 0.5, the effective distance is 3. The
				// squared planar distance, such as 6.25 for 2.5 units, is then compared with 9
				// using DistanceOperator. Comparing squares avoids a square root.
				if ( attackTargetFilter.Distance > 0f )
				{
					if ( targetStats == null )
					{
						return false;
					}
					float radiusSum = 0f;
					Mover ownerMover = StatusEffectUtility.FilterAttack.Owner.GetComponent<Mover>();
					// A missing Mover adds no radius.
					if ( ownerMover )
					{
						radiusSum += ownerMover.Radius;
					}
					Mover targetMover = StatusEffectUtility.FilterAttack.CurrentTarget.GetComponent<Mover>();
					if ( targetMover )
					{
						radiusSum += targetMover.Radius;
					}
					float effectiveDistance = attackTargetFilter.Distance + radiusSum;
					float sqr = Onyx.Math.Distance2DSquared( StatusEffectUtility.FilterAttack.Owner.transform.position, StatusEffectUtility.FilterAttack.CurrentTarget.transform.position );
					if ( !Conditionals.CompareFloat( sqr, effectiveDistance * effectiveDistance, attackTargetFilter.DistanceOperator ) )
					{
						return false;
					}
				}

				// Requires the target to carry at least one damage-over-time effect; the DOT check
				// method is passed in as the predicate.
				if ( attackTargetFilter.HasDOT && ( targetStats == null || !targetStats.StatusEffectManager.HasStatusEffect( IsStatusEffectDOT ) ) )
				{
					return false;
				}

				if ( attackTargetFilter.IsMarked )
				{
					bool isMarkedByAttacker = false;
					if ( targetStats != null )
					{
						// The target counts as marked only if one of its MarkedPrey effects comes
						// from the attacker, or from the attacker's master as found by FindMaster.
						using ( IEnumerator<StatusEffectInstance> enumerator = targetStats.StatusEffectManager.FindStatusEffectsByType( StatusEffectType.MarkedPrey ).GetEnumerator() )
						{
							while ( enumerator.MoveNext() )
							{
								StatusEffectInstance statusEffectInstance = enumerator.Current;
								if ( statusEffectInstance.Origin.GetStatusEffectOriginGameObjectOwner() == StatusEffectUtility.FilterAttack.Owner || statusEffectInstance.Origin.GetStatusEffectOriginGameObjectOwner() == GameUtilities.FindMaster( StatusEffectUtility.FilterAttack.Owner, false ) )
								{
									isMarkedByAttacker = true;
									break;
								}
							}
						}
					}
					if ( !isMarkedByAttacker )
					{
						return false;
					}
				}

				// Hostility here is the faction relationship from the attacker's side toward the
				// current target. A missing Faction component on either side rejects.
				if ( attackTargetFilter.TargetHostility != HostilityType.All )
				{
					Game.Faction ownerFaction = StatusEffectUtility.FilterAttack.Owner.GetComponent<Game.Faction>();
					Game.Faction targetFaction = StatusEffectUtility.FilterAttack.CurrentTarget.GetComponent<Game.Faction>();
					if ( ownerFaction == null || targetFaction == null )
					{
						return false;
					}
					bool targetIsHostile = ownerFaction.GetRelationship( targetFaction ) == Relationship.Hostile;
					if ( ( targetIsHostile && attackTargetFilter.TargetHostility == HostilityType.NonHostile ) || ( !targetIsHostile && attackTargetFilter.TargetHostility == HostilityType.Hostile ) )
					{
						return false;
					}
				}
			}
		}
		// Reached only when every enabled condition passed.
		return true;
	}
	
	public static bool IsStatusEffectFromSpell(StatusEffectInstance statusEffect)
	{
		// Only origins that are abilities flagged as spells count; an effect with no ability
		// origin is not from a spell.
		GenericAbility originOfType = IStatusEffectOriginUtility.GetOriginOfType<GenericAbility>(statusEffect.Origin);
		return originOfType != null && originOfType.IsSpell;
	}
	
	public static bool IsStatusEffectFromFood(StatusEffectInstance statusEffect)
	{
		Consumable originOfType = IStatusEffectOriginUtility.GetOriginOfType<Consumable>(statusEffect.Origin);
		// Needs a Consumable origin whose consumable type Consumable.IsFoodType accepts.
		return originOfType != null && Consumable.IsFoodType(originOfType.ConsumableType);
	}
	
	/// <summary>
	/// Builds the closure the first time a damage type is asked for, then returns the same delegate
	/// instance for every later call, so callers do not allocate a new predicate each time.
	/// </summary>
	public static Predicate<StatusEffectInstance> GetStatusEffectDamageTypePredicate(DamageType damageType)
	{
		Predicate<StatusEffectInstance> predicate;
		if (StatusEffectUtility.s_statusEffectDamageTypePredicates.TryGetValue(damageType, out predicate))
		{
			return predicate;
		}
		predicate = ((StatusEffectInstance instance) => StatusEffectUtility.IsStatusEffectDamageType(instance, damageType));
		StatusEffectUtility.s_statusEffectDamageTypePredicates[damageType] = predicate;
		return predicate;
	}
	
	public static bool IsStatusEffectDamageType(StatusEffectInstance statusEffect, DamageType damageType)
	{
		// An override on the instance takes priority over the game data. In both places All
		// matches every damage type and None matches none.
		if (statusEffect.UseOverrideDamageType)
		{
			if (statusEffect.DamageTypeOverride == DamageType.All)
			{
				return true;
			}
			if (statusEffect.DamageTypeOverride == DamageType.None)
			{
				return false;
			}
			return statusEffect.DamageTypeOverride == damageType;
		}
		else
		{
			return StatusEffectUtility.IsStatusEffectDamageType(statusEffect.GameData, damageType);
		}
	}
	
	public static bool IsStatusEffectDamageType(StatusEffectGameData effectData, DamageType damageType)
	{
		if (effectData.DamageTypeValue == DamageType.All)
		{
			return true;
		}
		if (effectData.DamageTypeValue == DamageType.None)
		{
			return false;
		}
		return effectData.DamageTypeValue == damageType;
	}

	public static bool IsStatusEffectKeywordValue( StatusEffectInstance statusEffect, KeywordGameData keywordData )
	{
		return StatusEffectUtility.IsStatusEffectKeywordValue( statusEffect.GameData, keywordData );
	}

	public static bool IsStatusEffectKeywordValue( StatusEffectGameData effectData, KeywordGameData keywordData )
	{
		// Two empty keyword references count as a match; otherwise the two references must be
		// equal.
		return ( DataObject.IsNullOrEmpty( effectData.KeywordValue ) && DataObject.IsNullOrEmpty( keywordData )) || effectData.KeywordValue == keywordData;
	}

	/// <summary>
	/// Caches one predicate per race, in the same way as the damage-type cache.
	/// </summary>
	public static Predicate<StatusEffectInstance> GetStatusEffectRaceTypePredicate(Race raceType)
	{
		Predicate<StatusEffectInstance> predicate;
		if (StatusEffectUtility.s_statusEffectRaceTypePredicates.TryGetValue(raceType, out predicate))
		{
			return predicate;
		}
		predicate = ((StatusEffectInstance instance) => StatusEffectUtility.IsStatusEffectRace(instance, raceType));
		StatusEffectUtility.s_statusEffectRaceTypePredicates[raceType] = predicate;
		return predicate;
	}
	
	public static bool IsStatusEffectRace(StatusEffectInstance statusEffect, Race raceType)
	{
		return StatusEffectUtility.IsStatusEffectRace(statusEffect.GameData, raceType);
	}
	
	public static bool IsStatusEffectRace(StatusEffectGameData effectData, Race raceType)
	{
		// Universal never matches here, not even a Universal query.
		return effectData.RaceValue != Race.Universal && effectData.RaceValue == raceType;
	}
	
	/// <summary>
	/// Caches one predicate per class, in the same way as the damage-type cache.
	/// </summary>
	public static Predicate<StatusEffectInstance> GetStatusEffectCharacterClassPredicate(CharacterClass classType)
	{
		Predicate<StatusEffectInstance> predicate;
		if (StatusEffectUtility.s_statusEffectCharacterClassPredicates.TryGetValue(classType, out predicate))
		{
			return predicate;
		}
		predicate = ((StatusEffectInstance instance) => StatusEffectUtility.IsStatusEffectCharacterClass(instance, classType));
		StatusEffectUtility.s_statusEffectCharacterClassPredicates[classType] = predicate;
		return predicate;
	}
	
	public static bool IsStatusEffectCharacterClass(StatusEffectInstance statusEffect, CharacterClass classType)
	{
		return StatusEffectUtility.IsStatusEffectCharacterClass(statusEffect.GameData, classType);
	}
	
	public static bool IsStatusEffectCharacterClass(StatusEffectGameData effectData, CharacterClass classType)
	{
		// The reverse of the race rule: a Universal class value matches every class.
		return effectData.ClassValue == CharacterClass.Universal || effectData.ClassValue == classType;
	}
	
	public static bool IsStatusEffectWeaponType(StatusEffectInstance statusEffect, WeaponType weaponType)
	{
		return StatusEffectUtility.IsStatusEffectWeaponType(statusEffect.GameData, weaponType);
	}
	
	public static bool IsStatusEffectWeaponType(StatusEffectGameData effectData, WeaponType weaponType)
	{
		// As with race, a Universal weapon value never matches.
		return effectData.WeaponTypeValue != WeaponType.Universal && effectData.WeaponTypeValue == weaponType;
	}
	
	public static bool IsStatusEffectStatusEffectTypeValue(StatusEffectInstance statusEffect, StatusEffectType typeValue)
	{
		return StatusEffectUtility.IsStatusEffectStatusEffectTypeValue(statusEffect.GameData, typeValue);
	}
	
	public static bool IsStatusEffectStatusEffectTypeValue(StatusEffectGameData effectData, StatusEffectType typeValue)
	{
		return effectData.StatusEffectTypeValue == typeValue;
	}
	
	public static bool IsStatusEffectEquippableReferenceValue(StatusEffectInstance statusEffect, EquippableGameData equippableType)
	{
		return StatusEffectUtility.IsStatusEffectEquippableReferenceValue(statusEffect.GameData, equippableType);
	}
	
	public static bool IsStatusEffectEquippableReferenceValue(StatusEffectGameData effectData, EquippableGameData equippableType)
	{
		// Compared by ID, so different data objects with the same ID match.
		return equippableType.ID == effectData.ItemValueID;
	}
	
	public static bool IsStatusEffectSkill(StatusEffectGameData statusEffect, SkillGameData skill)
	{
		return statusEffect.SkillValue.ID == skill.ID;
	}
	
	public static bool IsStatusEffectSkill(StatusEffectInstance statusEffect, SkillGameData skill)
	{
		return StatusEffectUtility.IsStatusEffectSkill(statusEffect.GameData, skill);
	}
	
	public static bool IsStatusEffectAttackHitType(StatusEffectGameData statusEffect, HitType hitType)
	{
		// HitType.None on the effect acts as a wildcard that accepts any hit type.
		return statusEffect.AttackHitType == HitType.None || statusEffect.AttackHitType == hitType;
	}
	
	public static bool IsStatusEffectAttackHitType(StatusEffectInstance statusEffect, HitType hitType)
	{
		return StatusEffectUtility.IsStatusEffectAttackHitType(statusEffect.GameData, hitType);
	}
	
	public static Predicate<StatusEffectInstance> GetStatusEffectAfflictionTypePredicate(AfflictionTypeGameData afflictionType)
	{
		Predicate<StatusEffectInstance> predicate;
		// Keyed by the affliction type's ID rather than by the object, so data objects with the
		// same ID share one cached predicate.
		if (StatusEffectUtility.s_statusEffectAfflictionTypePredicates.TryGetValue(afflictionType.ID, out predicate))
		{
			return predicate;
		}
		predicate = ((StatusEffectInstance instance) => StatusEffectUtility.IsStatusEffectAfflictionTypeReferenceValue(instance, afflictionType));
		StatusEffectUtility.s_statusEffectAfflictionTypePredicates[afflictionType.ID] = predicate;
		return predicate;
	}
	
	public static bool IsStatusEffectAfflictionTypeReferenceValue(StatusEffectInstance statusEffect, AfflictionTypeGameData afflictionType)
	{
		return StatusEffectUtility.IsStatusEffectAfflictionTypeReferenceValue(statusEffect.GameData, afflictionType);
	}
	
	public static bool IsStatusEffectAfflictionTypeReferenceValue(StatusEffectGameData effectData, AfflictionTypeGameData afflictionType)
	{
		return afflictionType.ID == effectData.AfflictionTypeValueID;
	}

	public static bool StatusEffectHasStatusEffectValue( StatusEffectInstance effectData, StatusEffectGameData targetEffect )
	{
		return StatusEffectUtility.StatusEffectHasStatusEffectValue( effectData.GameData, targetEffect );
	}

	public static bool StatusEffectHasStatusEffectValue( StatusEffectGameData statusEffect, StatusEffectGameData targetEffect )
	{
		// Linear search through the effect's StatusEffectsValue list for targetEffect, using ==.
		// An empty list gives false.
		for ( int i = 0; i < statusEffect.StatusEffectsValue.Count; ++i )
		{
			if ( statusEffect.StatusEffectsValue[ i ] == targetEffect )
			{
				return true;
			}
		}

		return false;
	}
	
	public static bool IsStatusEffectDamageDealing(StatusEffectGameData statusEffect)
	{
		return statusEffect.IsDamageDealing;
	}
	
	public static bool IsStatusEffectHealing(StatusEffectGameData statusEffect)
	{
		return statusEffect.IsHealing;
	}
	
	/// <summary>
	/// Appends each distinct non-null bundle. The buffer is not cleared first, so bundles already
	/// in it are kept and never added twice.
	/// </summary>
	public static void GetBundles(IList<StatusEffectInstance> statusEffects, IList<StatusEffectBundle> bundleBuffer)
	{
		for (int i = 0; i < statusEffects.Count; i=i+1)
		{
			if (statusEffects[i].Bundle != null && !bundleBuffer.Contains(statusEffects[i].Bundle))
			{
				bundleBuffer.Add(statusEffects[i].Bundle);
			}
		}
	}
	
	public static void SetupStatusEffectWithDamageInfo(StatusEffectInstance instance, DamageInfo hitInfo)
	{
		// The scale starts at 1. A critical hit raises it to 1.5 and a graze lowers it to 0.5;
		// graze is checked last, so it wins if both flags are set.
		instance.DurationScale = 1f;
		if (hitInfo != null)
		{
			if (hitInfo.IsCriticalHit)
			{
				instance.DurationScale = 1.5f;
			}
			if (hitInfo.IsGraze)
			{
				instance.DurationScale = 0.5f;
			}
		}
	}
	
	/// <summary>
	/// Attributes not listed fall back to Dexterity rather than failing.
	/// </summary>
	public static StatusEffectType AttributeTypeToStatMod(AttributeType type)
	{
		switch ( type )
		{
		case AttributeType.Constitution:
			return StatusEffectType.Constitution;
		case AttributeType.Dexterity:
			return StatusEffectType.Dexterity;
		case AttributeType.Intellect:
			return StatusEffectType.Intellect;
		case AttributeType.Might:
			return StatusEffectType.Might;
		case AttributeType.Perception:
			return StatusEffectType.Perception;
		case AttributeType.Resolve:
			return StatusEffectType.Resolve;
		}
		return StatusEffectType.Dexterity;
	}
	
	/// <summary>
	/// Stats that are not attributes map to AttributeType.Count, which lies outside the six
	/// attribute values.
	/// </summary>
	public static AttributeType StatModToAttributeScoreType(StatusEffectType stat)
	{
		switch (stat)
		{
		case StatusEffectType.Constitution:
			return AttributeType.Constitution;
		case StatusEffectType.Dexterity:
			return AttributeType.Dexterity;
		case StatusEffectType.Intellect:
			return AttributeType.Intellect;
		case StatusEffectType.Might:
			return AttributeType.Might;
		case StatusEffectType.Perception:
			return AttributeType.Perception;
		case StatusEffectType.Resolve:
			return AttributeType.Resolve;
		default:
			return AttributeType.Count;
		}
	}
	
	/// <summary>
	/// Stats that are not defenses map to DefenseType.None.
	/// </summary>
	public static DefenseType StatModToDefenseType(StatusEffectType stat)
	{
		switch (stat)
		{
		case StatusEffectType.Deflection:
			return DefenseType.Deflect;
		case StatusEffectType.Reflex:
			return DefenseType.Reflex;
		case StatusEffectType.Fortitude:
			return DefenseType.Fortitude;
		case StatusEffectType.Will:
			return DefenseType.Will;
		default:
			return DefenseType.None;
		}
	}
	
	/// <summary>
	/// Defenses not listed, including None, fall back to Deflection.
	/// </summary>
	public static StatusEffectType DefenseTypeToStatMod(DefenseType defense)
	{
		switch (defense)
		{
		case DefenseType.Deflect:
			return StatusEffectType.Deflection;
		case DefenseType.Reflex:
			return StatusEffectType.Reflex;
		case DefenseType.Fortitude:
			return StatusEffectType.Fortitude;
		case DefenseType.Will:
			return StatusEffectType.Will;
		default:
			return StatusEffectType.Deflection;
		}
	}

	/// <summary>
	/// The caller's extraValue is the left operand and the effect's configured ExtraValue is the
	/// right one. With GreaterThan, for example, this asks whether extraValue is greater than the
	/// configured value.
	/// </summary>
	public static bool CompareExtraValue( StatusEffectInstance statusEffect, float extraValue, Operator op )
	{
		return Conditionals.CompareFloat( extraValue, statusEffect.GameData.ExtraValue, op );
	}

	/// <summary>
	/// Shared attack context read by the one-argument attack-filter check. It is static, so one
	/// check must finish before another sets it.
	/// </summary>
	public static AttackBase FilterAttack = null;
	public static AttackBaseGameData FilterAttackData = null;
	/// <summary>
	/// Delegate caches for the Get...Predicate methods. Entries are added on first use and never
	/// removed.
	/// </summary>
	private static Dictionary<DamageType, Predicate<StatusEffectInstance>> s_statusEffectDamageTypePredicates = DictionaryHelper.CreateWithEnumKey<DamageType, Predicate<StatusEffectInstance>>();
	private static Dictionary<Race, Predicate<StatusEffectInstance>> s_statusEffectRaceTypePredicates = DictionaryHelper.CreateWithEnumKey<Race, Predicate<StatusEffectInstance>>();
	private static Dictionary<CharacterClass, Predicate<StatusEffectInstance>> s_statusEffectCharacterClassPredicates = DictionaryHelper.CreateWithEnumKey<CharacterClass, Predicate<StatusEffectInstance>>(12);
	private static Dictionary<Guid, Predicate<StatusEffectInstance>> s_statusEffectAfflictionTypePredicates = new Dictionary<Guid, Predicate<StatusEffectInstance>>();
}
