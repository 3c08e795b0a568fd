/*
 * Routes status-effect trigger events to handler methods chosen by the effect's type. FireEvent
 * looks in two static tables filled once by the static constructor: a fixed table keyed by effect
 * type plus event type, and a dynamic table keyed by effect type alone, whose handler runs only
 * when the fired event equals the effect's own configured EventValue. Handlers apply further
 * status effects, launch attacks, or absorb, transfer, convert or reflect damage, several of them
 * by changing the passed DamageInfo while a hit is being resolved. Every handler skips stacked
 * child effects unless StackedChildrenApplyEffects is set.
 */
using UnityEngine;
using System;
using Game.GameData;
using System.Collections.Generic;
using Onyx;

namespace Game
{
	public static class StatusEffectEvents
	{
		public delegate void StatusEffectEvent(StatusEffectInstance statusEffect, DamageInfo damageInfo);

		/// <summary>
		/// Composite dictionary key pairing an effect type with an event type; implementing
		/// IEquatable lets the dictionary compare keys without boxing them.
		/// </summary>
		private struct StatusEffectEventKey : IEquatable<StatusEffectEventKey>
		{
			public StatusEffectType EffectType;

			public StatusEffectEventType EventType;

			public StatusEffectEventKey(StatusEffectType effectType, StatusEffectEventType triggerType)
			{
				EffectType = effectType;
				EventType = triggerType;
			}

			public override bool Equals(object obj)
			{
				if (obj is StatusEffectEventKey)
				{
					StatusEffectEventKey other = (StatusEffectEventKey)obj;
					return Equals(other);
				}
				return false;
			}

			public bool Equals(StatusEffectEventKey other)
			{
				return other.EffectType == EffectType && other.EventType == EventType;
			}

			public override int GetHashCode()
			{
				// Multiplying the event part by 13 makes the order of the pair matter, so swapped
				// type values usually hash differently.
				return EffectType.GetHashCode() + EventType.GetHashCode() * 13;
			}

			public static bool operator ==(StatusEffectEventKey a, StatusEffectEventKey b)
			{
				return a.Equals(b);
			}

			public static bool operator !=(StatusEffectEventKey a, StatusEffectEventKey b)
			{
				return !a.Equals(b);
			}
		}

		/// <summary>
		/// Handlers for effects whose trigger is fixed by type; one effect type can have handlers
		/// for several event types.
		/// </summary>
		private static Dictionary<StatusEffectEventKey, StatusEffectEvent> s_events = new Dictionary<StatusEffectEventKey, StatusEffectEvent>();

		/// <summary>
		/// Handlers for effects whose trigger event is data-driven: the type picks the handler, and
		/// FireEvent compares the effect's EventValue with the fired event.
		/// </summary>
		private static Dictionary<StatusEffectType, StatusEffectEvent> s_dynamicEvents = DictionaryHelper.CreateWithEnumKey<StatusEffectType, StatusEffectEvent>();

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so registering the same type, or the same type
		/// and event pair, twice makes the static constructor fail.
		/// </summary>
		static StatusEffectEvents()
		{
			RegisterDynamic(StatusEffectType.ApplyStatusEffectOnEvent, OnEventApplyStatusEffects);
			RegisterDynamic(StatusEffectType.ApplyStatusEffectToEnemyOnEvent, OnEventApplyStatusEffects);
			RegisterDynamic(StatusEffectType.ApplyStatusEffectOnEventWithChance, OnEventApplyStatusEffects);
			RegisterDynamic(StatusEffectType.ApplyStatusEffectToEnemyOnEventWithChance, OnEventApplyStatusEffects);
			RegisterDynamic(StatusEffectType.RetaliateOnEvent, OnEventRetaliate);
			RegisterDynamic(StatusEffectType.AttackEnemyOnEventWithChance, OnEventRetaliate);
			RegisterDynamic(StatusEffectType.AttackTargetOnEvent, OnEventAttackTarget);
			// The by-damage handler is shared by four types and picks the recipient from the type,
			// so a new type registered with it also needs a branch there.
			Register(StatusEffectType.ApplyStatusEffectToEnemyByDamageDealt, StatusEffectEventType.OnHit, OnDamageApplyStatusEffectsByDamage);
			Register(StatusEffectType.ApplyStatusEffectToSelfByDamageDealt, StatusEffectEventType.OnAttack, OnDamageApplyStatusEffectsByDamage);
			Register(StatusEffectType.ApplyStatusEffectToSelfByDamageRecieved, StatusEffectEventType.OnHit, OnDamageApplyStatusEffectsByDamage);
			Register(StatusEffectType.ApplyStatusEffectToEnemyByDamageRecieved, StatusEffectEventType.OnAttack, OnDamageApplyStatusEffectsByDamage);
			Register(StatusEffectType.ApplyStatusEffectToEnemyByDamageType, StatusEffectEventType.OnAttack, OnDamageApplyStatusEffectsByDamageType);
			Register(StatusEffectType.ApplyStatusEffectToEnemyWithDamageBurst, StatusEffectEventType.OnBeforeDamageCalculate, OnBeforeDamageCalculatedDamageShield);
			Register(StatusEffectType.TransferDamageToOwner, StatusEffectEventType.OnBeforeDamageCalculate, OnTransferDamageToOwner);
			Register(StatusEffectType.ConvertDamageToHealing, StatusEffectEventType.OnBeforeDamageCalculate, OnConvertDamageToHealing);
			Register(StatusEffectType.Reflect, StatusEffectEventType.OnPreDetermineHit, OnAttackReflect);
		}

		private static void RegisterDynamic(StatusEffectType effectType, StatusEffectEvent eventCode)
		{
			s_dynamicEvents.Add(effectType, eventCode);
		}

		private static void Register(StatusEffectType effectType, StatusEffectEventType eventType, StatusEffectEvent eventCode)
		{
			s_events.Add(new StatusEffectEventKey(effectType, eventType), eventCode);
		}

		/// <summary>
		/// The two lookups run independently, so an effect type present in both tables would have
		/// two handlers called for one event, the fixed-table one first.
		/// </summary>
		public static void FireEvent(StatusEffectInstance statusEffect, StatusEffectEventType triggerEvent, DamageInfo damageInfo)
		{
			StatusEffectEvent value;
			if (s_events.TryGetValue(new StatusEffectEventKey(statusEffect.GameData.StatusEffectType, triggerEvent), out value))
			{
				value(statusEffect, damageInfo);
			}
			if (statusEffect.GameData.EventValue == triggerEvent && s_dynamicEvents.TryGetValue(statusEffect.GameData.StatusEffectType, out value))
			{
				value(statusEffect, damageInfo);
			}
		}

		/// <summary>
		/// For enemy-targeting events self is the attacker and enemy the hit target; otherwise the
		/// roles swap. Without damageInfo, enemy is null and self falls back to the object carrying
		/// the effect.
		/// </summary>
		private static void GetTargetsForEvent(DamageInfo damageInfo, StatusEffectInstance statusEffect, out GameObject self, out GameObject enemy)
		{
			if (StatusEffectUtility.IsEventEnemyTarget(statusEffect.GameData.EventValue))
			{
				enemy = ((damageInfo == null) ? null : damageInfo.Target);
				self = ((damageInfo == null) ? statusEffect.Target.GetStatusEffectTargetGameObject() : damageInfo.Attacker);
			}
			else
			{
				enemy = ((damageInfo == null) ? null : damageInfo.Attacker);
				self = ((damageInfo == null) ? statusEffect.Target.GetStatusEffectTargetGameObject() : damageInfo.Target);
			}
		}

		private static void OnEventApplyStatusEffects(StatusEffectInstance statusEffect, DamageInfo damageInfo)
		{
			if (statusEffect.StackedParent == null || statusEffect.GameData.StackedChildrenApplyEffects)
			{
				if (MatchesFilter(statusEffect, damageInfo))
				{
					// The chance is the effect's calculated value, and the effect proceeds only
					// when the roll is below it; e.g. a chance of 0.25 with a roll of 0.3 returns
					// without applying anything.
					if (statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectOnEventWithChance || statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyOnEventWithChance)
					{
						float roll = OEIRandom.FloatValue();
						float chance = (float)statusEffect.CalculateValue();
						if (roll >= chance)
						{
							return;
						}
					}
					GameObject self;
					GameObject enemy;
					GetTargetsForEvent(damageInfo, statusEffect, out self, out enemy);
					StatusEffectManager statusEffectManager;
					// Enemy variants add the child effects to the enemy's manager, the others to
					// self's; each child is added with this effect as its origin and its empowered
					// state carried over.
					if (statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyOnEvent || statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyOnEventWithChance)
					{
						statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(enemy);
					}
					else
					{
						statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(self);
					}
					if (statusEffectManager != null)
					{
						for (int i = 0; i < statusEffect.GameData.StatusEffectsValue.Count; i++)
						{
							statusEffectManager.AddNewEffect(statusEffect.GameData.StatusEffectsValue[i], statusEffect, statusEffect.Empowered, false);
						}
					}
				}
			}
		}

		private static void OnEventRetaliate(StatusEffectInstance statusEffect, DamageInfo damageInfo)
		{
			if (statusEffect.StackedParent == null || statusEffect.GameData.StackedChildrenApplyEffects)
			{
				// Retaliation needs a real hostile attacker, so events without damageInfo or
				// without an attacker never retaliate.
				if (MatchesFilter(statusEffect, damageInfo) && damageInfo != null && !(damageInfo.Attacker == null) && damageInfo.AttackIsHostile)
				{
					if (statusEffect.GameData.StatusEffectType == StatusEffectType.AttackEnemyOnEventWithChance)
					{
						float roll = OEIRandom.FloatValue();
						float chance = (float)statusEffect.CalculateValue();
						if (roll >= chance)
						{
							return;
						}
					}
					GameObject self;
					GameObject enemy;
					GetTargetsForEvent(damageInfo, statusEffect, out self, out enemy);
					// The attack goes at the enemy from GetTargetsForEvent, which for events that
					// are not enemy-targeting is the attacker who struck the effect's bearer.
					statusEffect.PerformAttack(enemy);
				}
			}
		}

		private static void OnEventAttackTarget(StatusEffectInstance statusEffect, DamageInfo damageInfo)
		{
			if (statusEffect.StackedParent == null || statusEffect.GameData.StackedChildrenApplyEffects)
			{
				if (MatchesFilter(statusEffect, damageInfo))
				{
					// Unlike retaliation, the attack is aimed at the object carrying the effect
					// itself, and no damageInfo is required.
					statusEffect.PerformAttack(statusEffect.Target.GetStatusEffectTargetGameObject());
				}
			}
		}

		private static void OnDamageApplyStatusEffectsByDamage(StatusEffectInstance statusEffect, DamageInfo damageInfo)
		{
			if (statusEffect.StackedParent != null && !statusEffect.GameData.StackedChildrenApplyEffects)
			{
				return;
			}
			// Expects a non-null damageInfo; only hits with a nonzero HitType and nonzero final
			// damage that pass the attack filter count.
			if (damageInfo.HitType != 0 && !(damageInfo.FinalAdjustedDamage == 0f) && StatusEffectUtility.DoesStatusEffectAttackFilterMatch(statusEffect, damageInfo.Attack, damageInfo.AttackData))
			{
				// Sums the damage whose type the effect accepts: e.g. 10 armor-adjusted damage of
				// a matching type plus a matching proc of 4 gives 14, while procs of other types
				// are ignored.
				float matchingDamage = 0f;
				if (StatusEffectUtility.IsStatusEffectDamageType(statusEffect, damageInfo.DamageType))
				{
					matchingDamage = damageInfo.ArmorAdjustedDamage;
				}
				// ProcDamage is indexed by DamageType, so casting the index back gives each proc's
				// type.
				for (int i = 0; i < damageInfo.ProcDamage.Length; i++)
				{
					if (damageInfo.ProcDamage[i] != 0f && StatusEffectUtility.IsStatusEffectDamageType(statusEffect, (DamageType)i))
					{
						matchingDamage += damageInfo.ProcDamage[i];
					}
				}
				if (matchingDamage != 0f)
				{
					StatusEffectManager statusEffectManager = null;
					// The recipient follows the type: enemy-dealt and self-received types add to
					// damageInfo.Target, self-dealt and enemy-received types to
					// damageInfo.Attacker; any other type leaves the manager null and applies
					// nothing.
					if (statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyByDamageDealt || statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToSelfByDamageRecieved)
					{
						statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(damageInfo.Target);
					}
					else if (statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToSelfByDamageDealt || statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyByDamageRecieved)
					{
						statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(damageInfo.Attacker);
					}
					if (statusEffectManager != null)
					{
						for (int j = 0; j < statusEffect.GameData.StatusEffectsValue.Count; j++)
						{
							// Each child's value is overridden with the effect's value times the
							// matched damage, e.g. 0.5 × 14 = 7.
							statusEffectManager.AddNewEffectWithValueOverride(statusEffect.GameData.StatusEffectsValue[j], statusEffect, (float)statusEffect.CalculateValue() * matchingDamage, statusEffect.Empowered, false);
						}
					}
				}
			}
		}

		private static void OnDamageApplyStatusEffectsByDamageType(StatusEffectInstance statusEffect, DamageInfo damageInfo)
		{
			if (statusEffect.StackedParent != null && !statusEffect.GameData.StackedChildrenApplyEffects)
			{
				return;
			}
			if (damageInfo.HitType != 0 && !(damageInfo.FinalAdjustedDamage == 0f) && StatusEffectUtility.DoesStatusEffectAttackFilterMatch(statusEffect, damageInfo.Attack, damageInfo.AttackData))
			{
				StatusEffectManager statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(damageInfo.Target);
				if (statusEffectManager != null)
				{
					for (int i = 0; i < statusEffect.GameData.StatusEffectsValue.Count; i++)
					{
						// Children are added to the hit target carrying the hit's DamageType in
						// place of their own.
						statusEffectManager.AddNewEffectWithDamageTypeOverride(statusEffect.GameData.StatusEffectsValue[i], statusEffect, damageInfo.DamageType, statusEffect.Empowered, false);
					}
				}
			}
		}

		private static void OnBeforeDamageCalculatedDamageShield(StatusEffectInstance statusEffect, DamageInfo damageInfo)
		{
			if (statusEffect.StackedParent != null && !statusEffect.GameData.StackedChildrenApplyEffects)
			{
				return;
			}
			// The positive-damage check uses the raw DamageAmount, while absorption below works on
			// FinalAdjustedDamage.
			if (damageInfo.HitType != 0 && !((float)damageInfo.DamageAmount <= 0f) && StatusEffectUtility.IsStatusEffectDamageType(statusEffect, damageInfo.DamageType) && StatusEffectUtility.DoesStatusEffectAttackFilterMatch(statusEffect, damageInfo.Attack, damageInfo.AttackData))
			{
				// Remaining shield is the effect's total capacity minus what GeneralTracker has
				// already absorbed; e.g. capacity 50 after 30 absorbed leaves 20.
				float capacityLeft = (float)(statusEffect.CalculateValue() - statusEffect.GeneralTracker);
				float finalAdjustedDamage = damageInfo.FinalAdjustedDamage;
				// With 20 left, a 15-point hit is absorbed entirely and the attack flagged as
				// absorbed; a 25-point hit lets 5 through and removes the shield.
				if (finalAdjustedDamage < capacityLeft)
				{
					Console.AddBatchedMessage(Console.Format(GuiStringTable.GetTextWithLinks(1330), IDisplayNameUtilities.GetName(statusEffect), finalAdjustedDamage.ToString("#0")), statusEffect.Target.GetStatusEffectTargetGameObject(), Color.white, new Console.BatchedAttackData(damageInfo));
					damageInfo.FinalAdjustedDamage = 0f;
					damageInfo.AttackAbsorbed = true;
				}
				else
				{
					Console.AddBatchedMessage(Console.Format(GuiStringTable.GetTextWithLinks(1331), IDisplayNameUtilities.GetName(statusEffect), capacityLeft.ToString("#0")), statusEffect.Target.GetStatusEffectTargetGameObject(), Color.white, new Console.BatchedAttackData(damageInfo));
					damageInfo.FinalAdjustedDamage -= capacityLeft;
					statusEffect.Remove();
				}
				// Runs in both branches, so the tracker grows by the full incoming damage even
				// past capacity, e.g. from 30 to 55.
				statusEffect.GeneralTracker += finalAdjustedDamage;
			}
		}

		private static void OnTransferDamageToOwner(StatusEffectInstance statusEffect, DamageInfo damageInfo)
		{
			if (statusEffect.StackedParent != null && !statusEffect.GameData.StackedChildrenApplyEffects)
			{
				return;
			}
			if (damageInfo.HitType != 0 && !(damageInfo.FinalAdjustedDamage <= 0f))
			{
				GameObject statusEffectOriginGameObjectOwner = statusEffect.GetStatusEffectOriginGameObjectOwner();
				if (statusEffectOriginGameObjectOwner != null)
				{
					Health ownerHealth = statusEffectOriginGameObjectOwner.GetComponent<Health>();
					// Transfer only happens while the owner exists and is neither unconscious nor
					// dead; otherwise the target takes the full hit.
					if (ownerHealth != null && !ownerHealth.IsUnconscious && !ownerHealth.IsDead)
					{
						// The calculated value is the share the target keeps: with 0.25 and 40
						// final damage, the target keeps 10 (armor-adjusted damage is scaled
						// alike) and the owner takes 30 of the effect's DamageTypeValue.
						float keptShare = (float)statusEffect.CalculateValue();
						float transferredDamage = damageInfo.FinalAdjustedDamage * (1f - keptShare);
						damageInfo.FinalAdjustedDamage *= keptShare;
						damageInfo.ArmorAdjustedDamage *= keptShare;
						ownerHealth.DoDamage(transferredDamage, statusEffect.GameData.DamageTypeValue, statusEffect);
					}
				}
			}
		}

		private static void OnConvertDamageToHealing(StatusEffectInstance statusEffect, DamageInfo damageInfo)
		{
			if (statusEffect.StackedParent != null && !statusEffect.GameData.StackedChildrenApplyEffects)
			{
				return;
			}
			if (damageInfo.HitType != 0 && !(damageInfo.FinalAdjustedDamage <= 0f) && StatusEffectUtility.IsStatusEffectDamageType(statusEffect, damageInfo.DamageType) && StatusEffectUtility.DoesStatusEffectAttackFilterMatch(statusEffect, damageInfo.Attack, damageInfo.AttackData))
			{
				float healingRatio = (float)statusEffect.CalculateValue();
				// Final damage is negated and scaled by the ratio in one assignment: 20 damage at
				// 0.5 becomes -10, and the console message shows the positive 10.
				float convertedDamage = (damageInfo.FinalAdjustedDamage = (0f - damageInfo.FinalAdjustedDamage) * healingRatio);
				Console.AddBatchedMessage(Console.Format(GuiStringTable.GetTextWithLinks(3362), IDisplayNameUtilities.GetName(statusEffect), (0f - convertedDamage).ToString("#0")), statusEffect.Target.GetStatusEffectTargetGameObject(), Color.white, new Console.BatchedAttackData(damageInfo));
			}
		}

		private static void OnAttackReflect(StatusEffectInstance statusEffect, DamageInfo damageInfo)
		{
			if (statusEffect.StackedParent != null && !statusEffect.GameData.StackedChildrenApplyEffects)
			{
				return;
			}
			// Only attacks that need a hit object can be reflected; attacks already flagged as
			// reflected and self-targeted attacks are skipped, so a clone made here is not
			// reflected again by this handler.
			if (damageInfo.Attack == null || !damageInfo.Attack.AttackData.RequiresHitObject)
			{
				return;
			}
			if (damageInfo.Attack.ReflectedAttack || damageInfo.Attacker == damageInfo.Target)
			{
				return;
			}
			if (MatchesFilter(statusEffect, damageInfo))
			{
				float roll = OEIRandom.FloatValue();
				float chance = (float)statusEffect.CalculateValue();
				if (!(roll >= chance))
				{
					// The extra value caps the total power level reflected, with 0 meaning no cap;
					// e.g. a cap of 6 against attacks of level 3 allows two reflections before the
					// effect is removed.
					float powerLevelCap = statusEffect.CalculateExtraValue();
					if (powerLevelCap == 0f || statusEffect.GeneralTracker < powerLevelCap)
					{
						// The original hit becomes a miss with its effects negated, then a clone
						// flagged as reflected and owned by the effect's bearer resolves at once
						// against the original attacker.
						damageInfo.IsMiss = true;
						damageInfo.NegateEffects = true;
						damageInfo.IsReflected = true;
						damageInfo.ApplyHitTypeDamageMultiplier(null);
						AttackBase attackBase = damageInfo.Attack.Clone();
						attackBase.ReflectedAttack = true;
						attackBase.ReflectedOwner = statusEffect.Target.GetStatusEffectTargetGameObject();
						attackBase.ResolveImmediately(damageInfo.Attacker);
						int ownerRelatedPowerLevel = damageInfo.Attack.GetOwnerRelatedPowerLevel();
						statusEffect.GeneralTracker += ownerRelatedPowerLevel;
						if (powerLevelCap != 0f && statusEffect.GeneralTracker >= powerLevelCap)
						{
							statusEffect.Remove();
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true when there is no attack to filter on; otherwise builds a query from the
		/// attack, its data and the hit type, and passes only when Match returns
		/// StatusEffectDataType.None.
		/// </summary>
		public static bool MatchesFilter(StatusEffectInstance statusEffect, DamageInfo damageInfo)
		{
			if (damageInfo == null || damageInfo.Attack == null)
			{
				return true;
			}
			StatusEffectQueryParams statusEffectQueryParams = new StatusEffectQueryParams();
			statusEffectQueryParams.FilterAttack = damageInfo.Attack;
			statusEffectQueryParams.FilterAttackData = damageInfo.AttackData;
			statusEffectQueryParams.HitType = damageInfo.HitType;
			return statusEffectQueryParams.Match(statusEffect) == StatusEffectDataType.None;
		}
	}
}
