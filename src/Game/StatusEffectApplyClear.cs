/*
 * Maps each status effect type to an apply handler and, for reversible types, a clear handler that
 * undoes it. The static constructor fills both lookup tables once, and FireApply and FireClear
 * find the handler by the instance's type and call it; types with no entry are ignored. Two lists
 * mark which types ShouldReApplyOnTriggers and ShouldReApplyOnLoad report as needing to run again.
 * Each handler resolves the target GameObject, fetches the components it needs and changes health,
 * equipment, AI, appearance or other active effects. Change form and spell steal keep their undo
 * data in the instance's CustomData, which the matching clear handler reads back.
 */
using UnityEngine;
using Onyx;
using System;
using System.Collections.Generic;
using Game;
using Game.AI;
using Game.GameData;
using Game.UI;
using OEIFormats;



namespace Game
{
    /// <summary>
    /// All state lives in static fields, so every status effect instance in the game shares the
    /// same handler tables.
    /// </summary>
    public static class StatusEffectApplyClear
    {
        /// <summary>
        /// The value argument is whatever number the caller passes to FireApply; each handler reads
        /// it its own way, for example as an amount, a count, a multiplier or an enum index.
        /// </summary>
        public delegate void StatusEffectApply(StatusEffectInstance instance, float value);
        /// <summary>
        /// Has the same signature as StatusEffectApply, which is why OnResetMaxFocus can be
        /// registered as both the apply and the clear handler for one type.
        /// </summary>
        public delegate void StatusEffectClear(StatusEffectInstance instance, float value);

        /// <summary>
        /// One apply handler per type. Dictionary.Add throws on a duplicate key, so registering a
        /// type twice makes the static constructor throw and the class fails to initialize.
        /// </summary>
        static Dictionary<StatusEffectType, StatusEffectApply> s_apply = DictionaryHelper.CreateWithEnumKey<StatusEffectType, StatusEffectApply>();
        /// <summary>
        /// Filled only by the Register overload that takes a clear handler. Types registered with
        /// an apply handler alone have no entry here, so their effects are never undone by
        /// FireClear.
        /// </summary>
        static Dictionary<StatusEffectType, StatusEffectClear> s_clear = DictionaryHelper.CreateWithEnumKey<StatusEffectType, StatusEffectClear>();
        /// <summary>
        /// Types that ShouldReApplyOnTriggers reports as true. A type is added only after its
        /// dictionary entry succeeds, so a type cannot appear twice.
        /// </summary>
        static List<StatusEffectType> s_reApplyOnTriggers = new List<StatusEffectType>();
        /// <summary>
        /// Types that ShouldReApplyOnLoad reports as true, such as Invisible, CannotMove and
        /// ForceWalk, which change component state directly instead of through stats.
        /// </summary>
        static List<StatusEffectType> s_reApplyOnLoad = new List<StatusEffectType>();

        /// <summary>
        /// Runs once before any member of the class is first used, so FireApply and FireClear
        /// always see fully built tables.
        /// </summary>
        static StatusEffectApplyClear()
        {
            // MaxHealth heals by the bonus amount when applied, and when cleared it clamps current
            // health down to the lower max.
            Register(StatusEffectType.MaxHealth, OnApplyHealthMax, OnClearHealthMax, true);
            // Plain Health has no clear handler, so healing done by it stays after the effect
            // ends.
            Register(StatusEffectType.Health, OnApplyHealth, true);

            // Both multiplier types share one pair of handlers, which rescale current health in
            // proportion to the new max.
            Register(StatusEffectType.MaxHealthMultiplier, OnApplyHealthMultiplier, OnClearHealthMultiplier, true);
            Register(StatusEffectType.HealthMultiplier, OnApplyHealthMultiplier, OnClearHealthMultiplier, true);

            Register(StatusEffectType.Constitution, OnApplyConstitution, OnClearConstitution, true);
            // Apply only: a revive cannot be undone by clearing the effect.
            Register(StatusEffectType.ReviveAndAddHealth, OnApplyReviveAndAddHealth);
            Register(StatusEffectType.Destroy, OnApplyDestroy);
            // Invisible is marked to re-apply on load and not on triggers.
            Register(StatusEffectType.Invisible, OnApplyInvisible, OnClearInvisible, false, true);
            // BreakEngagement and BreakAllEngagement call the same handler, so both break every
            // threat on the target.
            Register(StatusEffectType.BreakEngagement, OnApplyBreakAllEngagement);
            Register(StatusEffectType.BreakAllEngagement, OnApplyBreakAllEngagement);
            // Both summon-weapon types share handlers; the handlers pick the slot from the effect
            // type.
            Register(StatusEffectType.SummonWeaponPrimarySlot, OnApplySummonWeapon, OnClearSummonWeapon);
            Register(StatusEffectType.SummonWeaponSecondarySlot, OnApplySummonWeapon, OnClearSummonWeapon);
            Register(StatusEffectType.SummonConsumable, OnApplySummonConsumable, OnClearSummonConsumable);
            Register(StatusEffectType.BonusQuickSlots, OnApplyBonusQuickSlots, OnClearBonusQuickSlots);
            Register(StatusEffectType.Damage, OnApplyDamage, true);
            // Apply only: the extra effects this adds are separate instances and are not removed
            // when this one clears.
            Register(StatusEffectType.DamageAndApplyStatus, OnApplyDamagePlusStatusEffect, true);
            // All duration-adjustment types are one-shot changes with no clear handler, so the
            // added time is not taken back when the adjusting effect ends.
            Register(StatusEffectType.AdjustDurationOfBeneficialEffects, OnApplyAdjustDurationOfEffects);
            Register(StatusEffectType.AdjustDurationOfHostileEffects, OnApplyAdjustDurationOfEffects);
            // Suspend types are the only duration-related ones with a clear handler, which
            // unsuspends what was suspended.
            Register(StatusEffectType.SuspendHostileEffects, OnApplySuspendEffects, OnClearSuspendEffects);
            Register(StatusEffectType.SuspendBeneficialEffects, OnApplySuspendEffects, OnClearSuspendEffects);

            Register(StatusEffectType.Push, OnApplyPush, true);
            Register(StatusEffectType.CantUseFoodDrinkDrugs, OnApplyCantUseFoodDrinkDrugs);

            // Apply adds a frozen marker to the Mover and clear removes one, so each apply must be
            // matched by exactly one clear.
            Register(StatusEffectType.CannotMove, OnApplyCannotMove, OnClearCannotMove, false, true);

            Register(StatusEffectType.TakeControl, OnApplyTakeControl, OnClearTakeControl);

            Register(StatusEffectType.AddWounds, OnApplyAddWounds, true);
            Register(StatusEffectType.AddFocus, OnApplyAddFocus, true);
            Register(StatusEffectType.AddPhrases, OnApplyAddPhrases, true);
            Register(StatusEffectType.AddResource, OnApplyAddResource, true);
            Register(StatusEffectType.AddEmpowerPoints, OnApplyAddEmpowerPoints, true);
            // The same method is used for apply and clear because it only revalidates focus
            // against the current maximum.
            Register(StatusEffectType.ResetMaxFocus, OnResetMaxFocus, OnResetMaxFocus, true);
            Register(StatusEffectType.ForceWalk, OnApplyForceWalk, OnClearForceWalk, false, true);

            Register(StatusEffectType.StatusEffectDurationAdjustment, OnApplyAdjustDurationOfEffects);
            // The three multiplier types, like AfflictionTypeDurationMult below, all route to one
            // handler that chooses its targets by the effect type.
            Register(StatusEffectType.StatusEffectDurationMultiplier, OnApplyMultiplyDurationOfEffects);
            Register(StatusEffectType.HostileEffectDurationMultiplier, OnApplyMultiplyDurationOfEffects);
            Register(StatusEffectType.BeneficialEffectDurationMultiplier, OnApplyMultiplyDurationOfEffects);

            Register(StatusEffectType.AfflictionTypeDurationAdjustment, OnApplyAdjustDurationOfEffects);
            Register(StatusEffectType.AfflictionTypeDurationMult, OnApplyMultiplyDurationOfEffects);

            Register(StatusEffectType.SetAnimationStatus, OnApplySetAnimationStatus, OnClearSetAnimationStatus);

            Register(StatusEffectType.WeaponProficiency, OnApplyWeaponProficiency, OnClearWeaponProficiency);

            Register(StatusEffectType.Concentration, OnApplyConcentration, OnClearConcentration);

            Register(StatusEffectType.CannotEquipShields, OnApplyCannotEquipShields);
            Register(StatusEffectType.CannotEquipOffhand, OnApplyCannotEquipOffhand);

            Register(StatusEffectType.AfflictionImmunity, OnApplyAfflictionImmunity);
            Register(StatusEffectType.Immunity, OnApplyImmunity);
            Register(StatusEffectType.InverseKeywordImmunity, OnApplyInverseKeywordImmunity);
            Register(StatusEffectType.AfflictionResistance, OnApplyAfflictionResistance);

            // Apply only: it cancels a spell being cast at that moment; no state is kept to undo.
            Register(StatusEffectType.DisableSpellcasting, OnDisableSpellcasting);
            // ChangeForm stores everything it changes in the instance's CustomData so its clear
            // handler can undo it.
            Register(StatusEffectType.ChangeForm, OnApplyChangeForm, OnClearChangeForm);
            Register(StatusEffectType.SpellSteal, OnApplySpellSteal, OnClearSpellSteal);

            Register(StatusEffectType.ScriptEvent, OnApplyScriptEvent);
            Register(StatusEffectType.TransitionOVS, OnApplyTransitionOVS);

            Register(StatusEffectType.ScaleMultiplier, OnApplyScaleMultiplier, OnClearScaleMultiplier);

            Register(StatusEffectType.Injury, OnApplyInjury);

            Register(StatusEffectType.AdjustSoulbindProgress, OnAdjustSoulbindProgress);

            // Apply and clear both run the same validation, which only moves items when the
            // allowed number of weapon sets has dropped.
            Register(StatusEffectType.BonusWeaponSets, OnApplyBonusWeaponSets, OnClearBonusWeaponSets);
        }

        /// <summary>
        /// Registers a type whose effect is not reversed. The dictionary entry is added first, so a
        /// duplicate throws before the type reaches either list.
        /// </summary>
        private static void Register(StatusEffectType type, StatusEffectApply apply, bool reApplyOnTriggers = false, bool reApplyOnLoad = false)
        {
            s_apply.Add(type, apply);
            if (reApplyOnTriggers)
                s_reApplyOnTriggers.Add(type);
            if (reApplyOnLoad)
                s_reApplyOnLoad.Add(type);
        }

        /// <summary>
        /// Registers a reversible type. Both table entries are added before the flags are checked,
        /// in the same order as the other overload.
        /// </summary>
        private static void Register(StatusEffectType type, StatusEffectApply apply, StatusEffectClear clear, bool reApplyOnTriggers = false, bool reApplyOnLoad = false)
        {
            s_apply.Add(type, apply);
            s_clear.Add(type, clear);
            if (reApplyOnTriggers)
                s_reApplyOnTriggers.Add(type);
            if (reApplyOnLoad)
                s_reApplyOnLoad.Add(type);
        }

        /// <summary>
        /// Looks the handler up by the type in the instance's game data and calls it with the given
        /// value. An unregistered type does nothing and reports nothing.
        /// </summary>
        public static void FireApply(StatusEffectInstance statusEffect, float value)
        {
            StatusEffectApply apply;
            if (s_apply.TryGetValue(statusEffect.GameData.StatusEffectType, out apply))
            {
                apply(statusEffect, value);
            }
        }

        /// <summary>
        /// Same lookup as FireApply but in the clear table. Apply-only types are skipped, so
        /// calling this for them is harmless.
        /// </summary>
        public static void FireClear(StatusEffectInstance statusEffect, float value)
        {
            StatusEffectClear clear;
            if (s_clear.TryGetValue(statusEffect.GameData.StatusEffectType, out clear))
            {
                clear(statusEffect, value);
            }
        }

        /// <summary>
        /// A linear search over the list; the lists hold a few dozen entries at most.
        /// </summary>
        public static bool ShouldReApplyOnTriggers(StatusEffectType type)
        {
            return s_reApplyOnTriggers.Contains(type);
        }

        public static bool ShouldReApplyOnLoad(StatusEffectType type)
        {
            return s_reApplyOnLoad.Contains(type);
        }

        // Non-Reversable

        static void OnApplyHealth(StatusEffectInstance instance, float value)
        {
            // Heals by value on a target that is conscious. Unconscious targets are skipped
            // instead of revived, because the heal uses DoNotRevive.
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            if (health != null && !health.IsUnconscious)
            {
                // The heal is credited to the owner of the origin, or to null when the effect has
                // no origin. It is shown as a popup and also written to the combat log.
                health.AddHealth((AdjustedValue)value, instance.Origin == null ? null : instance.Origin.GetStatusEffectOriginGameObjectOwner(), null, instance, Health.HealBehavior.DoNotRevive, Health.ReportingBehavior.PopoffAndCombatLog);
            }
        }

        // Reversable

        static void OnApplyHealthMax(StatusEffectInstance instance, float value)
        {
            // Heals by the bonus amount so that a max-health increase also raises current health
            // by the same amount. The heal is shown as a popup only, without a combat log line.
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            if (health != null && !health.IsUnconscious)
            {
                health.AddHealth((AdjustedValue)value, instance.Origin == null ? null : instance.Origin.GetStatusEffectOriginGameObjectOwner(), null, instance, Health.HealBehavior.DoNotRevive, Health.ReportingBehavior.PopoffOnly);
            }
        }

        /// <summary>
        /// Runs after the bonus is gone. Dead or unconscious targets are skipped, so their current
        /// health is not clamped here.
        /// </summary>
        static void OnClearHealthMax(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            if (health != null && !health.IsDeadOrUnconscious)
            {
                // Cached stats are reset first so that GetMaxHealth below gives the max without
                // the removed bonus, not a value cached while the bonus was active.
                health.ResetCachedStats();
                float currentHealth = health.CurrentHealth;
                float maxHealth = health.GetMaxHealth();
                // Current health is only lowered, never raised. Example: max drops from 120 to
                // 100; current 110 becomes 100, while current 90 stays 90.
                if (currentHealth > maxHealth)
                {
                    health.SetCurrentHealth(maxHealth, null, null);
                }
            }
        }

        // multiplier

        static void OnApplyHealthMultiplier(StatusEffectInstance instance, float value)
        {
            // Rescales current health so it stays the same fraction of the max. Stats are reset
            // first so GetMaxHealth includes the new multiplier.
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            CharacterStats stats = target.GetComponent<CharacterStats>();
            if (health != null && !health.IsUnconscious)
            {

                stats.ResetCachedStats();

                // Despite its name, oldMax holds the current health before scaling, and newMax
                // below holds it after.
                float oldMax = health.CurrentHealth;

                // The part of the max that comes from this multiplier. Example: BaseMaxHealth 100
                // and value 1.5 give baseBuff 50.
                float baseBuff = stats.BaseMaxHealth * (value - 1);

                float max = stats.GetMaxHealth();

                float maxNoBuff = max - baseBuff;

                // Continuing the example: max 150, maxNoBuff 100, ratio 1.5, so current health 80
                // becomes 120.
                float ratio = max / maxNoBuff;
                health.SetCurrentHealth((health.CurrentHealth * ratio), null, null);

                float newMax = health.CurrentHealth;

                // Old current health minus new current health, −40 in the example; it is negative
                // whenever health went up.
                float value2 = oldMax - newMax;

                UIPopcornTextManager.ShowNumber(value2, target);
            }
        }

        /// <summary>
        /// Inverse of OnApplyHealthMultiplier. It runs with the multiplier already gone, so max
        /// here is the value without the buff.
        /// </summary>
        static void OnClearHealthMultiplier(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            CharacterStats stats = target.GetComponent<CharacterStats>();
            if (health != null && !health.IsDeadOrUnconscious)
            {
                stats.ResetCachedStats();
                float baseBuff = stats.BaseMaxHealth * (value - 1);
                float max = stats.GetMaxHealth();

                // Since max no longer includes the buff, max plus baseBuff is the max the
                // character had while buffed. Example: BaseMaxHealth 100 and value 1.5 give 100 +
                // 50 = 150.
                float maxNoBuff = max + baseBuff;
                // Continuing: ratio 100/150, so current health 120 goes back to 80, which undoes
                // the apply example.
                float ratio = max / maxNoBuff;
                health.SetCurrentHealth((health.CurrentHealth * ratio), null, null);
            }
        }

        /// <summary>
        /// Keeps the health fraction steady when Constitution rises. It compares the max at the
        /// current score with the max at the score minus this bonus.
        /// </summary>
        static void OnApplyConstitution(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            CharacterStats stats = target.GetComponent<CharacterStats>();
            if (stats != null && health != null && !health.IsDeadOrUnconscious)
            {
                stats.ResetCachedStats();
                float max = stats.GetMaxHealth();
                // The score is cast to int, so a fractional bonus is truncated. Example:
                // Constitution 12 and value 2 give a max at 10 of, say, 100 against 120 at 12;
                // ratio 1.2 turns current health 50 into 60.
                float maxNoBuff = stats.GetMaxHealth((int)(stats.Constitution - value));
                float ratio = (max / maxNoBuff);
                health.SetCurrentHealth(health.CurrentHealth * ratio, null, null);
            }
        }

        /// <summary>
        /// Mirror of OnApplyConstitution. The bonus is already gone, so the score plus value is the
        /// score the character had while buffed.
        /// </summary>
        static void OnClearConstitution(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            CharacterStats stats = target.GetComponent<CharacterStats>();
            if (stats != null && health != null && !health.IsDeadOrUnconscious)
            {
                stats.ResetCachedStats();
                float max = stats.GetMaxHealth();
                // Example: Constitution back at 10 and value 2 give a max of 100 against 120 at
                // 12; ratio 100/120 turns current health 60 back into 50.
                float maxNoBuff = stats.GetMaxHealth((int)(stats.Constitution + value));
                float ratio = (max / maxNoBuff);
                health.SetCurrentHealth(health.CurrentHealth * ratio, null, null);
            }
        }

        // Non-Reversable Helpers

        static void OnApplyReviveAndAddHealth(StatusEffectInstance instance, float value)
        {
            // Revives only someone who is unconscious but not dead, then heals. Dead targets are
            // not revived, though the heal call is still made.
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            if (health != null && !health.IsDead && health.IsUnconscious)
            {
                health.Revive(instance.Origin == null ? null : instance.Origin.GetStatusEffectOriginGameObjectOwner());
            }
            // Must come after the revive, because OnApplyHealth skips targets that are still
            // unconscious.
            OnApplyHealth(instance, value);
        }


        static void OnApplyDestroy(StatusEffectInstance instance, float value)
        {
            // Kills any target with a Health component, conscious or not, credited to the owner of
            // the effect's origin.
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            if (health != null)
            {
                // The third argument is true exactly when value is above zero.
                health.Kill(instance.GetStatusEffectOriginGameObjectOwner(), null, value > 0);
            }
        }


        // Reversable

        static void OnApplyInvisible(StatusEffectInstance instance, float value)
        {
            // Sets the invisible flag. The AI reset below runs only on a change from visible to
            // invisible.
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            CharacterStats stats = target.GetComponent<CharacterStats>();

            if (stats != null)
            {
                // Read before SetInvisible, so a target that was already invisible from another
                // source does not get its AI reset again.
                bool wasInvisible = stats.IsInvisible();
                stats.SetInvisible(true);

                // IsInvisible is checked again after the set, so if the flag does not end up set,
                // nothing else happens.
                if (!wasInvisible && stats.IsInvisible())
                {
                    PartyMember partyMember = target.GetComponent<PartyMember>();
                    if (partyMember)
                    {
                        // For party members, all AI behaviors are popped and threats cancelled
                        // when they vanish.
                        partyMember.AIController.SafePopAllBehaviors();
                        partyMember.AIController.CancelAllThreats();
                    }
                }
            }
        }

        static void OnClearInvisible(StatusEffectInstance instance, float value)
        {
            // Sets the flag back to false directly, with no count of other invisibility sources.
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            CharacterStats stats = target.GetComponent<CharacterStats>();

            if (stats != null)
            {
                stats.SetInvisible(false);
            }
        }

        static void OnApplyBreakAllEngagement(StatusEffectInstance instance, float value)
        {
            // Apply only: engagement that is broken is not restored when the effect ends.
            AIController.BreakAllThreats(instance.Target.GetStatusEffectTargetGameObject(), true);
        }

        /// <summary>
        /// Shared scratch list, used by OnApplySummonWeapon and OnApplyChangeForm. Effects are
        /// gathered here first and removed afterwards, so the manager's effect collection is not
        /// changed while FindStatusEffects results are being enumerated. Each user clears the list
        /// before filling it.
        /// </summary>
        private static List<StatusEffectInstance> s_removeList = new List<StatusEffectInstance>();
        static void OnApplySummonWeapon(StatusEffectInstance instance, float value)
        {
            // The summoned item comes from the effect's ItemValue. Without a valid
            // EquippableGameData nothing is summoned.
            EquippableGameData wgd = instance.GameData.ItemValue as EquippableGameData;
            if (DataObject.IsNullOrEmpty(wgd))
            {
                return;
            }

            s_removeList.Clear();

            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Equipment equipment = target.GetComponent<Equipment>();
            if (equipment != null)
            {
                // A primary-slot effect uses PrimaryWeaponSummoned; every other type registered
                // here, which is only the secondary one, uses SecondaryWeaponSummoned.
                EquipmentSlot equipmentPreferredSlot = instance.GameData.StatusEffectType == StatusEffectType.SummonWeaponPrimarySlot ? EquipmentSlot.PrimaryWeaponSummoned : EquipmentSlot.SecondaryWeaponSummoned;

                // remove (other) summoned weapons if needed
                s_removeList.Clear();
                StatusEffectManager manager = ComponentUtils.GetComponent<StatusEffectManager>(instance.Target.GetStatusEffectTargetGameObject());
                foreach (StatusEffectInstance effect in manager.FindStatusEffects(StatusEffectUtility.IsStatusEffectSummonWeapon))
                {
                    if (effect != instance)
                    {
                        // Another summon effect is removed if it fills the same slot, or if the
                        // new weapon's permitted slot is BothPrimaryAndSecondary, in which case
                        // every other summon is removed.
                        if (effect.GameData.StatusEffectType == instance.GameData.StatusEffectType || wgd.EquipmentSlot == PermittedEquipmentSlot.BothPrimaryAndSecondary)
                        {
                            s_removeList.Add(effect);
                        }
                    }
                }

                // Removals run from the end of the list. They happen before the push below, so any
                // summoned weapon popped while an older summon is cleared is popped before the new
                // one is placed.
                for (int i = s_removeList.Count - 1; i >= 0; i--)
                {
                    s_removeList[i].Remove();
                }

                // The instance is passed along with the item, linking the summoned weapon to this
                // effect.
                equipment.PushSummonedWeapon(wgd, equipmentPreferredSlot, instance);

                PartyMember partyMember = instance.Target.GetStatusEffectTargetGameObject().GetComponent<PartyMember>();
                if (partyMember != null)
                {
                    // Party members refresh their state after the weapon set changes; the first
                    // argument is true here and false in OnClearSummonWeapon.
                    partyMember.UpdateStateAfterWeaponSetChange(true, false);
                }
            }
        }

        static void OnClearSummonWeapon(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Equipment equipment = target.GetComponent<Equipment>();
            if (equipment != null)
            {
                // Uses the same type-to-slot rule as apply, so the pop hits the slot that apply
                // pushed into.
                EquipmentSlot equipmentPreferredSlot = instance.GameData.StatusEffectType == StatusEffectType.SummonWeaponPrimarySlot ? EquipmentSlot.PrimaryWeaponSummoned : EquipmentSlot.SecondaryWeaponSummoned;

                equipment.PopSummonedWeapon(equipmentPreferredSlot);

                PartyMember partyMember = instance.Target.GetStatusEffectTargetGameObject().GetComponent<PartyMember>();
                if (partyMember != null)
                {
                    partyMember.UpdateStateAfterWeaponSetChange(false, false);
                }
            }
        }

        static void OnApplySummonConsumable(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            CharacterStats stats = target.GetComponent<CharacterStats>();
            QuickbarInventory quickbar = target.GetComponent<QuickbarInventory>();
            if (quickbar != null && !DataObject.IsNullOrEmpty(instance.GameData.ItemValue))
            {
                // Value is truncated to a count, so 2.7 gives 2. Zero means as many as the
                // target's MaxQuickSlots; CharacterStats is only read in that case.
                int count = (int)value;
                if (count == 0)
                {
                    count = stats.MaxQuickSlots;
                }
                // The item must be valid, and the target must have a QuickbarInventory, or nothing
                // is added.
                quickbar.AddItems(instance.GameData.ItemValue, count);
            }
        }

        static void OnClearSummonConsumable(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            CharacterStats stats = target.GetComponent<CharacterStats>();
            QuickbarInventory quickbar = target.GetComponent<QuickbarInventory>();
            if (quickbar != null && !DataObject.IsNullOrEmpty(instance.GameData.ItemValue))
            {
                // Uses the same count rule as apply, so the default is MaxQuickSlots, read at
                // clear time.
                int count = (int)value;
                if (count == 0)
                {
                    count = stats.MaxQuickSlots;
                }
                // Repeats DestroyItems, each time asking for the number the previous call
                // returned, until a call returns exactly the number asked for or the number drops
                // to zero. Example: asking for 3 returns 1, then asking for 1 returns 1, and the
                // loop stops.
                while (count > 0)
                {
                    int destroyCount = (int)quickbar.DestroyItems(instance.GameData.ItemValue, count);
                    if (destroyCount == count)
                    {
                        break;
                    }
                    count = destroyCount;
                }
            }
        }

        static void OnApplyBonusQuickSlots(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            // The target's quick slot limit has changed, so items now beyond it must be moved out.
            ValidateQuickSlots(target);
        }

        static void OnClearBonusQuickSlots(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            ValidateQuickSlots(target);
        }

        /// <summary>
        /// Run when max slots changes
        /// </summary>
        /// <param name="target"></param>
        private static void ValidateQuickSlots(GameObject target)
        {
            // Items whose UiSlot index is at or above GetMaxItems are moved to the party
            // inventory. Example: with a max of 4, items in slots 4 and 5 are moved, and slots 0
            // to 3 stay.
            QuickbarInventory quickbar = target.GetComponent<QuickbarInventory>();
            if (quickbar != null)
            {
                var maxItems = quickbar.GetMaxItems();

                // Items are gathered first and removed in a second loop, because removing while
                // indexing ItemList would shift the later entries.
                List<Item> itemMoveList = new List<Item>();
                for (int i = 0; i < quickbar.ItemList.Count; i++)
                {
                    Item item = quickbar.ItemList[i];
                    if (item != null && item.UiSlot >= maxItems)
                    {
                        itemMoveList.Add(item);
                    }
                }

                for (int i = 0; i < itemMoveList.Count; i++)
                {
                    Item item = quickbar.RemoveItem(itemMoveList[i]);
                    // The item RemoveItem returns goes to the party, with the character as the
                    // reference for where it belongs.
                    PartyManager.Instance.PartyAddItem(item, target);
                }
            }
        }

        // weapon set
        private static void OnApplyBonusWeaponSets(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            // Raising the limit leaves nothing to move; only a lowered limit makes the loop in
            // ValidateWeaponSets run.
            ValidateWeaponSets(target);
        }

        static void OnClearBonusWeaponSets(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            ValidateWeaponSets(target);
        }

        /// <summary>
        /// Run when max slots changes
        /// </summary>
        /// <param name="target"></param>
        private static void ValidateWeaponSets(GameObject target)
        {
            // Empties every weapon set whose index is MaxWeaponSets or higher. Example:
            // MaxWeaponSets 2 and four sets in the array empty sets 2 and 3; when the limit is at
            // or above the array length, the loop does not run.
            CharacterStats stats = target.GetComponent<CharacterStats>();
            Equipment equipment = target.GetComponent<Equipment>();
            if (stats != null && equipment != null)
            {
                var maxWeaponSets = stats.MaxWeaponSets;
                for (int i = maxWeaponSets; i < equipment.CurrentItems.WeaponSets.Length; i++)
                {
                    // Each set's primary and secondary weapons are unequipped by set index and
                    // handed to the party inventory one after the other.
                    Equippable primaryWeapon = equipment.UnEquip(EquipmentSlot.PrimaryWeapon, i);
                    PartyManager.Instance.PartyAddItem(primaryWeapon, target);
                    Equippable secondaryWeapon = equipment.UnEquip(EquipmentSlot.SecondaryWeapon, i);
                    PartyManager.Instance.PartyAddItem(secondaryWeapon, target);
                }
            }
        }

        // Ongoing

        static void OnApplyDamage(StatusEffectInstance instance, float value)
        {
            // Registered to re-apply on triggers, so each trigger deals the damage again.
            ApplyDamageHelper(instance, value);
        }

        static void OnApplyDamagePlusStatusEffect(StatusEffectInstance instance, float value)
        {
            // The number DoDamage returns, cast to float, or 0 if the target has no Health. This
            // number, not the original value, is used as the value of the extra effects below.
            float damageResisted = ApplyDamageHelper(instance, value);

            // The manager comes from the owner of the origin, not from the target, so Origin must
            // be set for this effect type.
            StatusEffectManager manager = ComponentUtils.GetComponent<StatusEffectManager>(instance.Origin.GetStatusEffectOriginGameObjectOwner());

            for (int i = 0; i < instance.GameData.StatusEffectsValue.Count; ++i)
            {
                // Every effect in StatusEffectsValue is added with this instance as its source and
                // keeps this instance's Empowered setting.
                manager.AddNewEffectWithValueOverride(instance.GameData.StatusEffectsValue[i], instance, damageResisted, instance.Empowered);
            }
        }

        static float ApplyDamageHelper(StatusEffectInstance instance, float value)
        {
            // Builds one damage event from value, with the attacker, damage type and penetration
            // of the effect. It returns DoDamage's result so callers can pass it on.
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            if (health != null)
            {
                DamageInfo info = new DamageInfo(health.gameObject, value, null);
                info.Attacker = instance.GetStatusEffectOriginGameObjectOwner();
                info.DamageType = instance.GameData.DamageTypeValue;
                // The OR keeps an attack that DamageInfo already marks as hostile hostile; the
                // effect data can only make it hostile, never clear the flag.
                info.AttackIsHostile = info.AttackIsHostile || instance.GameData.IsHostile;

                // Penetration is computed into a pooled breakdown, and both its total and its
                // details are stored on the damage info.
                var breakdown = StatBreakdownUtility.AllocatePenetrationBreakdown();
                breakdown.Total = instance.CalculatePenetration(breakdown);
                info.RememberPenetrationRating(breakdown.Total, breakdown);

                return (float)health.DoDamage(info, instance);
            }
            return 0;
        }

        /// <summary>
        /// Adds value to the duration of chosen effects on the target, once at apply time; it has
        /// no clear handler.
        /// </summary>
        static void OnApplyAdjustDurationOfEffects(StatusEffectInstance instance, float value)
        {
            // Loop through backwards to facilitate removal from list.
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; i--)
            {
                // Candidates are the target's own effects, which this effect type may be among.
                StatusEffectInstance targetStatusEffect = instance.Target.StatusEffectManager.StatusEffects[i];

                // Skip ones that don't have a fixed duration.
                if (targetStatusEffect.DurationType != StatusEffectDurationType.UseDurationTime)
                {
                    continue;
                }

                // Check filter
                StatusEffectQueryParams queryParams = new StatusEffectQueryParams()
                {
                    KeywordSource = targetStatusEffect,
                    AfflictionType = targetStatusEffect.AfflictionType,
                };
                // An effect is considered only when matching this instance against that effect's
                // keywords and affliction type returns None; any other result skips it.
                if (queryParams.Match(instance) != StatusEffectDataType.None)
                {
                    continue;
                }

                // Determine whether this one should be adjusted.
                bool shouldAdjustDurationOfEffect = false;

                // Exactly one branch can match, chosen by this effect's own type. Hostile and
                // beneficial pick by the target effect's IsHostile flag, the general adjustment by
                // whether this effect lists the other's data, and the affliction type by
                // AfflictionTypeValue.
                if (instance.GameData.StatusEffectType == StatusEffectType.AdjustDurationOfHostileEffects && targetStatusEffect.GameData.IsHostile)
                {
                    shouldAdjustDurationOfEffect = true;
                }
                else if (instance.GameData.StatusEffectType == StatusEffectType.AdjustDurationOfBeneficialEffects && !targetStatusEffect.GameData.IsHostile)
                {
                    shouldAdjustDurationOfEffect = true;
                }
                else if (instance.GameData.StatusEffectType == StatusEffectType.StatusEffectDurationAdjustment && StatusEffectUtility.StatusEffectHasStatusEffectValue(instance, targetStatusEffect.GameData))
                {
                    shouldAdjustDurationOfEffect = true;
                }
                else if (instance.GameData.StatusEffectType == StatusEffectType.AfflictionTypeDurationAdjustment && targetStatusEffect.IsAfflictionOfType(instance.GameData.AfflictionTypeValue))
                {
                    shouldAdjustDurationOfEffect = true;
                }

                if (shouldAdjustDurationOfEffect)
                {
                    targetStatusEffect.AddBonusDuration(value);
                }
            }
        }

        /// <summary>
        /// Like OnApplyAdjustDurationOfEffects but multiplies the total duration. There is no
        /// UseDurationTime check here, so any matching effect is passed to MultiplyTotalDuration.
        /// </summary>
        static void OnApplyMultiplyDurationOfEffects(StatusEffectInstance instance, float value)
        {
            // Loop through backwards to facilitate removal from list.
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; i--)
            {
                StatusEffectInstance targetStatusEffect = instance.Target.StatusEffectManager.StatusEffects[i];

                // Check filter
                StatusEffectQueryParams queryParams = new StatusEffectQueryParams()
                {
                    KeywordSource = targetStatusEffect,
                    AfflictionType = targetStatusEffect.AfflictionType,
                };
                if (queryParams.Match(instance) != StatusEffectDataType.None)
                {
                    continue;
                }

                // Determine whether this one should be adjusted.
                bool shouldAdjustDurationOfEffect = false;

                // Picks effects the same way as the adjustment handler, but uses the four
                // multiplier types.
                if (instance.GameData.StatusEffectType == StatusEffectType.HostileEffectDurationMultiplier && targetStatusEffect.GameData.IsHostile)
                {
                    shouldAdjustDurationOfEffect = true;
                }
                else if (instance.GameData.StatusEffectType == StatusEffectType.BeneficialEffectDurationMultiplier && !targetStatusEffect.GameData.IsHostile)
                {
                    shouldAdjustDurationOfEffect = true;
                }
                else if (instance.GameData.StatusEffectType == StatusEffectType.StatusEffectDurationMultiplier && StatusEffectUtility.StatusEffectHasStatusEffectValue(instance, targetStatusEffect.GameData))
                {
                    shouldAdjustDurationOfEffect = true;
                }
                else if (instance.GameData.StatusEffectType == StatusEffectType.AfflictionTypeDurationMult && targetStatusEffect.IsAfflictionOfType(instance.GameData.AfflictionTypeValue))
                {
                    shouldAdjustDurationOfEffect = true;
                }

                if (shouldAdjustDurationOfEffect)
                {
                    targetStatusEffect.MultiplyTotalDuration(value);
                }
            }
        }

        /// <summary>
        /// Suspends every hostile or every beneficial effect on the target, depending on this
        /// effect's type, once when applied.
        /// </summary>
        static void OnApplySuspendEffects(StatusEffectInstance instance, float value)
        {
            // Loop through backwards to facilitate removal from list.
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; i--)
            {
                StatusEffectInstance targetStatusEffect = instance.Target.StatusEffectManager.StatusEffects[i];

                // Determine whether this one should be suspended.
                bool shouldSuspendEffect = false;

                if (instance.GameData.StatusEffectType == StatusEffectType.SuspendHostileEffects && targetStatusEffect.GameData.IsHostile)
                {
                    shouldSuspendEffect = true;
                }
                else if (instance.GameData.StatusEffectType == StatusEffectType.SuspendBeneficialEffects && !targetStatusEffect.GameData.IsHostile)
                {
                    shouldSuspendEffect = true;
                }

                if (shouldSuspendEffect)
                {
                    // Exclude if the other guy's a suspender too.
                    bool toBeSpared = targetStatusEffect.GameData.StatusEffectType == StatusEffectType.SuspendHostileEffects ||
                                        targetStatusEffect.GameData.StatusEffectType == StatusEffectType.SuspendBeneficialEffects;

                    if (!toBeSpared)
                    {
                        targetStatusEffect.Suspend();
                    }
                }
            }
        }

        /// <summary>
        /// Unsuspends effects by the same hostile or beneficial rule when the suspender ends.
        /// Effects applied after it are left alone.
        /// </summary>
        static void OnClearSuspendEffects(StatusEffectInstance instance, float value)
        {
            // Loop through backwards to facilitate removal from list.
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; i--)
            {
                StatusEffectInstance targetStatusEffect = instance.Target.StatusEffectManager.StatusEffects[i];

                // Determine whether this one should be unsuspended.
                bool shouldUnsuspendEffect = false;

                if (instance.GameData.StatusEffectType == StatusEffectType.SuspendHostileEffects && targetStatusEffect.GameData.IsHostile)
                {
                    shouldUnsuspendEffect = true;
                }
                else if (instance.GameData.StatusEffectType == StatusEffectType.SuspendBeneficialEffects && !targetStatusEffect.GameData.IsHostile)
                {
                    shouldUnsuspendEffect = true;
                }

                if (shouldUnsuspendEffect)
                {
                    // Unsuspend only the ones that were applied *before* the suspend effect.
                    if (targetStatusEffect.ApplicationTime <= instance.ApplicationTime)
                    {
                        targetStatusEffect.Unsuspend();
                    }
                }
            }
        }

        static void OnApplyPush(StatusEffectInstance instance, float value)
        {
            // The origin owner's position is passed as the push source, with value and the
            // effect's ExtraValue. Nothing happens if either object is missing, but Origin itself
            // must be set.
            GameObject origin = instance.Origin.GetStatusEffectOriginGameObjectOwner();
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();

            if (target != null && origin != null)
            {
                AttackBase.PushEnemyHelper(target, origin.transform.position, value, instance.GameData.ExtraValue);
            }
        }

        static void OnApplyCantUseFoodDrinkDrugs(StatusEffectInstance instance, float value)
        {
            // Clears every food-sourced effect on the target at apply time. With no clear handler,
            // nothing is restored afterwards.
            var statusEffect = instance.Target.StatusEffectManager;
            statusEffect.ClearStatusEffects(StatusEffectUtility.IsStatusEffectFromFood);
        }

        static void OnApplyCannotMove(StatusEffectInstance instance, float value)
        {
            // Paired with RemoveFrozenEffect in OnClearCannotMove. The type is marked to re-apply
            // on load, so the frozen marker is added again after loading.
            Mover mover = ComponentUtils.GetComponent<Mover>(instance.Target.GetStatusEffectTargetGameObject());
            if (mover != null)
            {
                mover.AddFrozenEffect();
            }
        }

        static void OnClearCannotMove(StatusEffectInstance instance, float value)
        {
            Mover mover = ComponentUtils.GetComponent<Mover>(instance.Target.GetStatusEffectTargetGameObject());
            if (mover != null)
            {
                 mover.RemoveFrozenEffect();
            }
        }

        static void OnApplyTakeControl(StatusEffectInstance instance, float value)
        {
            // The target joins the caster's current team for as long as the effect lasts.
            // Deselection and behavior popping run first so no old orders carry over the team
            // switch.
            GameObject origin = instance.Origin.GetStatusEffectOriginGameObjectOwner();
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            PrepareToChangeTeams(target);

            Faction caster = ComponentUtils.GetComponent<Faction>(origin);
            Faction hostile = ComponentUtils.GetComponent<Faction>(target);

            if (caster != null && hostile != null)
            {
                // A temporary team is pushed here and popped again in OnClearTakeControl, so the
                // target's original team comes back.
                hostile.TemporarilyChangeTeam(caster.CurrentTeam);
            }

            bool casterIsPartyMember = PartyManager.Instance.IsActivePartyMember(origin);
            bool targetIsPartyMember = PartyManager.Instance.IsActivePartyMember(target);

            // Four cases. A party caster controlling a non-party target gives the target a fresh
            // idle default and a preparing-to-act behavior with a help request from the caster. A
            // non-party caster controlling a party member makes that member uncontrollable and
            // aggressive. When both or neither are party members, only the team change happens.
            if (casterIsPartyMember && !targetIsPartyMember)
            {
                // Target is now party member.
                var aiController = ComponentUtils.GetComponent<AIController>(target);
                if (aiController)
                {
                    // The default behavior is cleared as well, so the target's old default cannot
                    // come back once the pushed behavior finishes.
                    aiController.BehaviorStack.ClearAllBehaviorsIncludingDefaultBehavior();
                    aiController.BehaviorStack.SetDefaultBehavior(AIBehaviorManager.AllocateIdleBehavior());
                    var behavior = AIBehaviorManager.AllocatePreparingToActBehaviorWithHelpRequest(origin, false);
                    aiController.BehaviorStack.PushBehavior(behavior, true);
                }
            }
            else if (!casterIsPartyMember)
            {
                if (targetIsPartyMember)
                {
                    // Party Member is now attacking another party member.

                    PartyManager.Instance.SetPartyMemberStatus(target, PartyMemberStatus.ActiveNotControllable);

                    // Set initial AI State
                    hostile.AIController.GetAutoAttackSettings().OverrideSettings(AutoAttackType.Aggressive);
                    hostile.AIController.SetClassDecisionTrees();

                    var behavior = AIBehaviorManager.AllocatePreparingToActBehaviorWithHelpRequest(origin, true);
                    hostile.AIController.BehaviorStack.PushBehavior(behavior, true);
                }
            }
        }

        static void OnClearTakeControl(StatusEffectInstance instance, float value)
        {
            // Resolves the same origin and target as apply and clears their behaviors again before
            // the team goes back.
            GameObject origin = instance.Origin.GetStatusEffectOriginGameObjectOwner();
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            PrepareToChangeTeams(target);

            Faction caster = ComponentUtils.GetComponent<Faction>(origin);
            Faction hostile = ComponentUtils.GetComponent<Faction>(target);

            if (hostile != null)
            {
                hostile.PopTemporaryTeam();
            }

            bool targetIsPartyMember = PartyManager.Instance.IsActivePartyMember(target);

            // A party member regains control only if it is still marked ActiveNotControllable;
            // then its auto-attack override is removed too.
            if (targetIsPartyMember)
            {
                if (PartyManager.Instance.GetPartyMemberStatus(target) == PartyMemberStatus.ActiveNotControllable)
                {
                    // Turn control back over
                    PartyManager.Instance.SetPartyMemberStatus(target, PartyMemberStatus.Active);
                    hostile.AIController.GetAutoAttackSettings().ClearOverrideSettings();
                }
            }
            else
            {
                // A non-party target gets a preparing-to-act behavior that prefers the former
                // controller, given as its Faction, as its target.
                var behavior = AIBehaviorManager.AllocatePreparingToActBehaviorWithPreferredTarget(caster, true);
                hostile.AIController.BehaviorStack.PushBehavior(behavior, true);
            }
        }

        static void PrepareToChangeTeams(GameObject target)
        {
            // Shared by both TakeControl handlers: deselects the character, then pops all its AI
            // behaviors if it has an AIController.
            PartyManager.Instance.DeselectPartyMember(target);
            AIController aiController = ComponentUtils.GetComponent<AIController>(target);
            if (aiController != null)
            {
                aiController.SafePopAllBehaviors();
            }
        }

        /// Debilitations
        static void OnApplyAddWounds(StatusEffectInstance instance, float value)
        {
            // Negative values remove wounds and positive values add them, in both cases only for
            // targets with a WoundsTrait.
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(instance.Target.GetStatusEffectTargetGameObject());
            Health health = ComponentUtils.GetComponent<Health>(instance.Target.GetStatusEffectTargetGameObject());
            if (stats != null)
            {
                WoundsTrait wounds = stats.AbilityList.FindAbilityByType<WoundsTrait>();
                if (wounds != null)
                {
                    if (value < 0)
                    {
                        // The count is negated and truncated, so a value of −2.5 expends 2 wounds.
                        wounds.ExpendResource((int)-value);
                    }
                    else
                    {
                        // Runs (int)value times, so 2.9 adds at most 2 wounds.
                        for (int i = 0; i < (int)value; i++)
                        {
                            // With a positive ExtraValue, each wound is dealt as Raw damage of
                            // exactly the amount needed for one wound, instead of being added
                            // directly.
                            if (instance.GameData.ExtraValue > 0 && health != null)
                            {
                                float damageToWound = wounds.DamageNeededToWound();
                                health.DoDamage((AdjustedValue)damageToWound, DamageType.Raw, instance);
                                // A wound is added by hand only when WoundDamageConversionPercent
                                // is 0; otherwise only the damage is dealt here.
                                if (wounds.WoundsTraitData.WoundDamageConversionPercent == 0)
                                {
                                    wounds.AddNewWound();
                                }
                            }
                            else
                            {
                                wounds.AddNewWound();
                            }
                        }
                    }   
                }
            }
        }

        static void OnApplyAddFocus(StatusEffectInstance instance, float value)
        {
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(instance.Target.GetStatusEffectTargetGameObject());
            if (stats != null)
            {
                FocusTrait focus = stats.AbilityList.FindAbilityByType<FocusTrait>();
                if (focus != null)
                {
                    // The float value is passed through unchanged; only targets with a FocusTrait
                    // are affected.
                    focus.AddFocus(value);
                }
            }
        }

        static void OnApplyAddPhrases(StatusEffectInstance instance, float value)
        {
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(instance.Target.GetStatusEffectTargetGameObject());
            if (stats != null)
            {
                ChanterTrait chanterTrait = stats.AbilityList.FindAbilityByType<ChanterTrait>();
                if (chanterTrait != null)
                {
                    // The value is truncated to an int before the chanter resource is restored.
                    chanterTrait.RestoreResource((int)value);
                }
            }
        }

        static void OnApplyAddResource(StatusEffectInstance instance, float value)
        {
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(instance.Target.GetStatusEffectTargetGameObject());
            if (stats != null)
            {
                // A specific class restores only that class's resources. None spreads the restore
                // across the class indices 0 through 11.
                CharacterClass clazz = instance.GameData.ClassValue;

                if (clazz == CharacterClass.None)
                {
                    for (int i = 0; i < 12; i++)
                    {
                        CharacterClass currentClazz = (CharacterClass)i;
                        // The count is value times the class's conversion ratio, truncated.
                        // Example: value 2 and ratio 0.5 give 1; a ratio of 0.25 gives 0.
                        int count = (int)(value * AbilityManager.GetClassResourceConversionRatio(currentClazz));
                        // The same count is used for all three kinds of class resource.
                        stats.RestoreRandomSpellCast(currentClazz, count);
                        stats.RestoreAccruedResource(currentClazz, count);
                        stats.AddClassAbilityPoolPoints(currentClazz, count);
                    }
                }
                else
                {
                    int count = (int)(value * AbilityManager.GetClassResourceConversionRatio(clazz));
                    stats.RestoreRandomSpellCast(clazz, count);
                    stats.RestoreAccruedResource(clazz, count);
                    stats.AddClassAbilityPoolPoints(clazz, count);
                }
            }
        }

        static void OnApplyAddEmpowerPoints(StatusEffectInstance instance, float value)
        {
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(instance.Target.GetStatusEffectTargetGameObject());
            if (stats != null)
            {
                // Allow reductions in Empower.
                stats.EmpowerPoints += (int)value;
            }
        }

        static void OnResetMaxFocus(StatusEffectInstance instance, float value)
        {
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(instance.Target.GetStatusEffectTargetGameObject());
            if (stats != null)
            {
                // Registered for both apply and clear, so focus is checked against the maximum
                // both when it changes and when it changes back.
                FocusTrait focus = stats.AbilityList.FindAbilityByType<FocusTrait>();
                if (focus != null)
                {
                    focus.ValidateFocus();
                }
            }
        }

        // Animation
        static void OnApplyForceWalk(StatusEffectInstance instance, float value)
        {
            Mover mover = ComponentUtils.GetComponent<Mover>(instance.Target.GetStatusEffectTargetGameObject());
            if (mover)
            {
                // Set directly to true; the type re-applies on load, so the flag is set again
                // after loading.
                mover.ForceWalk = true;
            }
        }

        static void OnClearForceWalk(StatusEffectInstance instance, float value)
        {
            Mover mover = ComponentUtils.GetComponent<Mover>(instance.Target.GetStatusEffectTargetGameObject());
            if (mover)
            {
                // Cleared directly to false, with no count of other force-walk sources.
                mover.ForceWalk = false;
            }
        }

        static void OnApplySetAnimationStatus(StatusEffectInstance instance, float value)
        {
            AnimationController animationController = ComponentUtils.GetComponent<AnimationController>(instance.Target.GetStatusEffectTargetGameObject());
            if (animationController)
            {
                // The value is truncated to an int and used as a StatusEffectAnimType. Example:
                // 2.0 picks the enum member with value 2.
                animationController.SetStatusEffect((StatusEffectAnimType)(int)value);
            }
        }

        static void OnClearSetAnimationStatus(StatusEffectInstance instance, float value)
        {
            AnimationController animationController = ComponentUtils.GetComponent<AnimationController>(instance.Target.GetStatusEffectTargetGameObject());
            if (animationController)
            {
                // Clear always resets to None, whatever status the apply set.
                animationController.SetStatusEffect(StatusEffectAnimType.None);
            }
        }

        static void OnApplyWeaponProficiency(StatusEffectInstance instance, float value)
        {
            // Revalidates proficiency for both held weapons and for unarmed attacks; it returns
            // early if the instance or target is null.
            if (instance != null && instance.Target != null)
            {
                GameObject target = instance.Target.GetStatusEffectTargetGameObject();

                Equipment equipment = ComponentUtils.GetComponent<Equipment>(target);
                if (equipment)
                {
                    Equippable weapon = equipment.CurrentItems.PrimaryWeapon;
                    if (weapon != null)
                    {
                        // Each weapon is checked against the equipment's own GameObject.
                        weapon.ValidateProficiencyAbility(equipment.gameObject);
                    }

                    Equippable secondaryWeapon = equipment.CurrentItems.SecondaryWeapon;
                    if (secondaryWeapon != null)
                    {
                        secondaryWeapon.ValidateProficiencyAbility(equipment.gameObject);
                    }
                }

                CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(target);
                if (stats)
                {
                    stats.UpdateUnarmedProficiency();
                }
            }
        }

        static void OnClearWeaponProficiency(StatusEffectInstance instance, float value)
        {
            // Clear runs the same revalidation, so proficiency granted by the effect is checked
            // again once the effect is gone.
            OnApplyWeaponProficiency(instance, value);
        }

        #region Concentration

        static void OnApplyConcentration(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            // Shows a begin popup from a fixed string table entry, only on targets that are alive
            // and conscious.
            if (health != null && !health.IsDeadOrUnconscious)
            {
                UIPopcornTextManager.ShowEffectBeginText(GuiStringTable.GetText(1217), instance.Target.GetStatusEffectTargetGameObject());
            }
        }

        static void OnClearConcentration(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            // Shows the matching end popup from the same string entry, with the same
            // alive-and-conscious check.
            if (health != null && !health.IsDeadOrUnconscious)
            {
                UIPopcornTextManager.ShowEffectEndText(GuiStringTable.GetText(1217), false, instance.Target.GetStatusEffectTargetGameObject());
            }
        }

        #endregion


        // Equipment Effects

        static void OnApplyCannotEquipShields(StatusEffectInstance instance, float value)
        {
            // Checks both weapon slots of both sets and removes only items that have a shield
            // component. There is no clear handler, so removed shields are not re-equipped.
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Equipment equipment = ComponentUtils.GetComponent<Equipment>(target);
            if (equipment != null)
            {
                ClearShield(equipment, EquipmentSlot.PrimaryWeapon);
                ClearShield(equipment, EquipmentSlot.SecondaryWeapon);
                ClearShield(equipment, EquipmentSlot.PrimaryWeapon2);
                ClearShield(equipment, EquipmentSlot.SecondaryWeapon2);
            }
        }

        /// <summary>
        /// Returns without changes when the slot is empty or holds a non-shield.
        /// </summary>
        public static void ClearShield(Equipment equipment, EquipmentSlot slot)
        {
            Equippable item = equipment.CurrentItems.GetItemInSlot(slot);
            if (item != null)
            {
                if (item.GetShieldComponent() != null)
                {
                    ClearItemSlot(equipment, slot);
                }
            }
        }

        /// <summary>
        /// Unequips whatever is in the slot and hands it to the party inventory.
        /// </summary>
        public static void ClearItemSlot(Equipment equipment, EquipmentSlot slot)
        {
            Equippable item = equipment.UnEquip(slot);
            if (item != null)
            {
                Item lostItem = PartyManager.Instance.PartyAddItem(item, equipment.gameObject);
                // A non-null return is treated as an item the party could not take: it is logged
                // as an error and destroyed.
                if (lostItem != null)
                {
                    Debug.LogError("Lost item (" + lostItem.GetDebugName() + "): from status effect.");
                    lostItem.Destroy();
                }
            }
        }

        /// <summary>
        /// Empties both off-hand slots whatever they hold. There is no clear handler, so nothing is
        /// re-equipped.
        /// </summary>
        public static void OnApplyCannotEquipOffhand(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Equipment equipment = ComponentUtils.GetComponent<Equipment>(target);
            if (equipment != null)
            {
                ClearItemSlot(equipment, EquipmentSlot.SecondaryWeapon);
                ClearItemSlot(equipment, EquipmentSlot.SecondaryWeapon2);
            }
        }

        static void OnApplyAfflictionImmunity(StatusEffectInstance instance, float value)
        {
            // Walks from the end because RemoveWithAllStacks takes entries out of this list. Every
            // existing affliction of the named type is removed with all its stacks.
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; i--)
            {
                StatusEffectInstance currentInstance = instance.Target.StatusEffectManager.StatusEffects[i];
                if (currentInstance.IsAffliction && currentInstance.AfflictionType == instance.GameData.AfflictionTypeValue)
                {
                    currentInstance.RemoveWithAllStacks();
                }
            }
        }

        static void OnApplyImmunity(StatusEffectInstance instance, float value)
        {
            // Removes every effect that has any of the keywords in this effect's attack filter.
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; i--)
            {
                StatusEffectInstance currentInstance = instance.Target.StatusEffectManager.StatusEffects[i];
                if (IKeywordSourceUtility.HasKeyword(currentInstance, instance.GameData.AttackFilter.Keywords))
                {
                    currentInstance.RemoveWithAllStacks();
                }
            }
        }
        static void OnApplyInverseKeywordImmunity(StatusEffectInstance instance, float value)
        {
            // The inverse rule: every effect that lacks this effect's KeywordValue is removed.
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; i--)
            {
                StatusEffectInstance currentInstance = instance.Target.StatusEffectManager.StatusEffects[i];
                if (!currentInstance.HasKeyword(instance.GameData.KeywordValue))
                {
                    currentInstance.RemoveWithAllStacks();
                }
            }
        }


        static void OnApplyAfflictionResistance(StatusEffectInstance instance, float value)
        {
            // Loop through backwards to facilitate removal from list.
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; i--)
            {
                // Weakens matching afflictions instead of removing them, once at apply time.
                StatusEffectInstance targetStatusEffect = instance.Target.StatusEffectManager.StatusEffects[i];

                if (targetStatusEffect.IsAffliction && targetStatusEffect.AfflictionType == instance.GameData.AfflictionTypeValue)
                {
                    // Mathf.RoundToInt rounds halves to even, so a value of 2.5 lowers strength by
                    // 2 and 3.5 by 4.
                    targetStatusEffect.AdjustAfflictionStrength(-Mathf.RoundToInt(value));
                }
            }
        }

        static void OnApplyChangeForm(StatusEffectInstance instance, float value)
        {
            // Needs the game data to be a ChangeFormEffectGameData; otherwise it logs an error and
            // changes nothing.
            ChangeFormEffectGameData gameData = instance.GameData as ChangeFormEffectGameData;
            if (DataObject.IsNullOrEmpty(gameData))
            {
                Debug.LogError("Status effect " + instance.GetDebugName() + " needs to be of type Change Form Effect Game Data");
                return;
            }

            GameObject target = instance.Target.GetStatusEffectTargetGameObject();

            s_removeList.Clear();

            // Destroy the other effecti
            StatusEffectManager manager = ComponentUtils.GetComponent<StatusEffectManager>(target);
            // Only one form can be active, so every other ChangeForm effect on the target is
            // gathered for removal.
            foreach (StatusEffectInstance statusEffect in manager.FindStatusEffectsByType(StatusEffectType.ChangeForm))
            {
                if (statusEffect != instance)
                {
                    s_removeList.Add(statusEffect);
                }
            }

            for (int i = s_removeList.Count - 1; i >= 0; i--)
            {
                StatusEffectInstance destroyInstance = s_removeList[i];
                // If a removed form came from a modal ability that is still active, the ability is
                // deactivated before its effect is removed.
                GenericAbility genericAbility = destroyInstance.Origin.GetOriginOfType<GenericAbility>();
                if (genericAbility != null)
                {
                    if (genericAbility.GenericAbilityData.IsModal)
                    {
                        if (genericAbility.IsActive)
                        {
                            genericAbility.Deactivate(true);
                        }
                    }
                }
                destroyInstance.Remove();
            }

            s_removeList.Clear();

            {
                // A new ChangeFormData collects everything the switch changes, so
                // OnClearChangeForm can undo exactly that.
                ChangeFormData data = new ChangeFormData();

                // A model swap happens only when a new appearance is named; the loaded visual data
                // may be null if the asset is not CharacterModelVisualData.
                if (!string.IsNullOrEmpty(gameData.NewFormAppearance))
                {
                    data.ModelVisualData = (ResourceManager.LoadAsset(gameData.NewFormAppearance, AssetBundleHint.Characters, false) as CharacterModelVisualData);
                    SwitchForm(target, gameData, data);
                }

                // Abilities and equipment are swapped whether or not the model changes.
                AddTempFormAbilities(target, gameData, data);

                AddTempFormEquipmeent(target, gameData, data);

                // With no new appearance, the NPC appearance is rebuilt instead, picking up the
                // swapped equipment.
                if (string.IsNullOrEmpty(gameData.NewFormAppearance))
                {
                    BaseAppearance appearance = target.GetComponent<NPCAppearance>();
                    if (appearance)
                    {
                        appearance.Regenerate();
                    }
                }

                // A custom animation audio set replaces the player's data, and its bank is loaded.
                if (!gameData.AnimationAudio.IsEmpty())
                {
                    AnimationAudioPlayer player = ComponentUtils.GetComponent<AnimationAudioPlayer>(target);
                    if (player != null)
                    {
                        player.SetAnimationAudioData(gameData.AnimationAudio);
                        player.LoadBank();
                    }
                }

                // This has to be done after the model has been changed or the new ability will target the old one
                ReissueAttack(target);

                {
                    AlphaControl alpha = target.GetComponent<AlphaControl>();
                    if (alpha)
                    {
                        alpha.Refresh();
                    }

                    // Stored only after all swaps are done; OnClearChangeForm reads it back from
                    // here.
                    instance.CustomData = data;

                    {
                        var stats = target.GetComponent<CharacterStats>();
                        if (stats)
                        {
                            // Flags the character as being in a changed form until the clear
                            // handler resets it.
                            stats.HasChangeFormEffect = true;
                        }
                    }
                }
            }
        }

        static void OnClearChangeForm(StatusEffectInstance instance, float value)
        {
            // Undoes OnApplyChangeForm in the same order: model, then abilities, then equipment.
            // Without the right game data type, nothing is undone.
            ChangeFormEffectGameData gameData = instance.GameData as ChangeFormEffectGameData;
            if (DataObject.IsNullOrEmpty(gameData))
            {
                return;
            }

            ChangeFormData data = instance.CustomData as ChangeFormData;
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            RestoreForm(target, data);
            RemoveTempFormAbilities(target, data);
            RemoveTempFormEquipment(target, data);

            // Uses the same appearance test as apply, so a form that only regenerated the
            // appearance regenerates it again now that the original gear is back.
            if (string.IsNullOrEmpty(gameData.NewFormAppearance))
            {
                BaseAppearance appearance = target.GetComponent<NPCAppearance>();
                if (appearance)
                {
                    appearance.Regenerate();
                }
            }

            if (!gameData.AnimationAudio.IsEmpty())
            {
                AnimationAudioPlayer player = ComponentUtils.GetComponent<AnimationAudioPlayer>(target);
                if (player != null)
                {
                    // The bank is unloaded before the default audio data is restored.
                    player.UnloadBank();
                    player.SetAnimationAudioData(player.GetDefaultAnimationAudioData());
                }
            }

            // This has to be done after the model has been changed or the new ability will target the old one
            ReissueAttack(target);

            AlphaControl alpha = target.GetComponent<AlphaControl>();
            if (alpha)
            {
                alpha.Refresh();
            }

            {
                var stats = target.GetComponent<CharacterStats>();
                if (stats)
                {
                    stats.HasChangeFormEffect = false;
                }
            }
        }

        /// <summary>
        /// Switch the target to appear as a new form.
        /// </summary>
        private static void SwitchForm(GameObject target, ChangeFormEffectGameData gameData, ChangeFormData data)
        {
            // Model is cleared first. If the switch stops early, RestoreForm sees no model and
            // does nothing.
            data.Model = null;

            // Needs an NPCAppearance, a skeleton and an animator; if any is missing it returns
            // before hiding anything.
            data.OldAppearance = target.GetComponent<NPCAppearance>();
            if (data.OldAppearance == null)
            {
                return;
            }

            data.OldRenderers.Clear();
            // The old renderers are saved so RestoreForm can turn the same objects back on.
            data.OldAppearance.GetSkinnedMeshRenderers(data.OldRenderers);

            data.OldSkeleton = GameUtilities.FindSkeleton(target);
            data.OldAnimator = target.GetAnimator();

            if (data.OldSkeleton == null)
            {
                return;
            }

            if (data.OldAnimator == null)
            {
                return;
            }

            // The old look is hidden by disabling the appearance, each saved renderer's GameObject
            // and the skeleton.
            data.OldAppearance.enabled = false;
            foreach (SkinnedMeshRenderer renderer in data.OldRenderers)
            {
                if (renderer != null)
                {
                    renderer.gameObject.SetActive(false);
                }
            }
            data.OldSkeleton.SetActive(false);

            if (data.ModelVisualData != null)
            {
                GameObject modelParent = null;
                // Any existing ModelVisuals child is destroyed and the reference dropped, so a
                // fresh container is always created below.
                Transform modelVisual = target.transform.Find("ModelVisuals");
                if (modelVisual != null)
                {
                    ResourceManager.DestroyGameObject(modelVisual.gameObject);
                    modelVisual = null;
                }

                if (modelVisual == null)
                {
                    // create fake AppearanceData just for the pieces we need
                    modelParent = ResourceManager.CreateEmptyGameObject("ModelVisuals");
                    // DontSave keeps this temporary container out of saved scenes. Its local
                    // transform is reset so the model sits exactly on the character.
                    modelParent.hideFlags = HideFlags.DontSave;
                    modelVisual = modelParent.transform;
                    modelParent.transform.parent = target.transform;
                    modelParent.transform.localPosition = Vector3.zero;
                    modelParent.transform.localRotation = Quaternion.identity;
                    modelParent.transform.localScale = Vector3.one;
                }

                modelParent = modelVisual.gameObject;

                modelParent.layer = LayerUtility.FindLayerValue("Dynamics");

                // Paperdoll status changes how meshes are hidden and which materials and layers
                // are used.
                bool isPaperDoll = Paperdoll.IsObjectPaperdoll(target);

                string modelModel = data.ModelVisualData.GetGenderNeutralModel();
                // The gender-neutral model is loaded into the local scene container; a failed load
                // leaves Model null and logs a warning below.
                data.Model = ResourceManager.LoadAsset(modelModel, AssetBundleHint.Characters, true, RootObjectContainer.ContainerType.LocalScene) as GameObject;

                if (data.Model)
                {
                    data.Model.hideFlags = HideFlags.DontSave;
                    data.Model.transform.parent = modelParent.transform;
                    data.Model.transform.localPosition = Vector3.zero;
                    data.Model.transform.localRotation = Quaternion.identity;
                    data.Model.transform.localScale = Vector3.one;

                    // A nonzero OverrideScale multiplies the character's scale, and RestoreForm
                    // divides by it. Example: 1.5 turns a scale of 1 into 1.5 and back.
                    if (data.ModelVisualData.OverrideScale != 0)
                    {
                        target.transform.localScale *= data.ModelVisualData.OverrideScale;
                    }

                    // Hide meshes

                    data.ModelVisualData.HideMeshes(target, modelParent, Gender.Neuter, isPaperDoll);
                    data.ModelVisualData.SetOverrideMaterialsForMesh(data.Model, isPaperDoll);

                    // Apply transparent material to copy of sharedMaterial for all hair found
                    foreach (SkinnedMeshRenderer renderer in data.Model.GetComponentsInChildren<SkinnedMeshRenderer>())
                    {
                        Material sharedMaterial = renderer.sharedMaterial;
                        // Each renderer using the "Game/Hair" shader gets a child copy whose name
                        // ends in " XP", using a new material copy with the transparent hair
                        // shader; the shared material itself is not changed.
                        if (sharedMaterial.shader.name == "Game/Hair")
                        {
                            SkinnedMeshRenderer xrayRenderer = UnityEngine.Object.Instantiate<SkinnedMeshRenderer>(renderer, renderer.gameObject.transform);
                            xrayRenderer.gameObject.name += " XP";
                            Material material = new Material(sharedMaterial);
                            material.shader = ResourceManager.LoadShader("Game/Internal/HairTransparent");
                            xrayRenderer.material = material;
                        }
                    }

                    // Apply transparent material to copy of sharedMaterial for all hair found
                    foreach (MeshRenderer renderer in data.Model.GetComponentsInChildren<MeshRenderer>())
                    {
                        Material sharedMaterial = renderer.sharedMaterial;
                        if (sharedMaterial.shader.name == "Game/Hair")
                        {
                            MeshRenderer xrayRenderer = UnityEngine.Object.Instantiate<MeshRenderer>(renderer, renderer.gameObject.transform);
                            xrayRenderer.gameObject.name += " XP";
                            Material material = new Material(sharedMaterial);
                            material.shader = ResourceManager.LoadShader("Game/Internal/HairTransparent");
                            xrayRenderer.material = material;
                        }
                    }

                    // Dynamics is set only on objects still on the default layer; the visual data
                    // may then override layers.
                    LayerUtility.SetLayerRecursiveIfDefault(data.Model, LayerMask.NameToLayer("Dynamics"));
                    data.ModelVisualData.SetOverrideLayers(data.Model, Gender.Neuter, isPaperDoll);

                    {
                        // We need to add the bone mapping so that the model's transforms are correctly driving, this will get reversed once the form is removed and the model destroyed
                        AnimationBoneMapper boneMapper = target.GetComponent<AnimationBoneMapper>();
                        if (boneMapper)
                        {
                            // Lets the new model's transforms be driven by the character's
                            // animation; RestoreForm removes this mapping for the same model.
                            boneMapper.AddOverrideMapping(data.Model);
                        }
                    }
                }
                else
                {
                    UIDebug.LogOnceOnlyWarning("Failed to load spiritshift model: " + modelModel + " on GameObject: " + target.name, UIDebug.Department.Art, 10);
                }
            }

            {
                // With no model loaded, a null animator is passed, and ChangeFormSetUpAnimator
                // then does nothing.
                Animator animator = data.Model ? data.Model.GetComponent<Animator>() : null;
                ChangeFormSetUpAnimator(target, animator, data.OldAnimator, gameData, data);

                if (BigHeads.Enabled)
                {
                    BigHeads.Apply(target);
                }
            }
        }

        /// <summary>
        /// Switch the target's animator over to the new form.
        /// </summary>
        public static void ChangeFormSetUpAnimator(GameObject target, Animator newAnimator, Animator oldAnimator, ChangeFormEffectGameData gameData, ChangeFormData data)
        {
            // Makes the character's existing animator use the new model's avatar; the form's own
            // animator only supplies the avatar and gets its culling toggled.
            if (newAnimator)
            {
                // The form variation defaults to 0 when the game data names none.
                int formVariation = 0;
                if (!DataObject.IsNullOrEmpty(gameData.FormVariation))
                {
                    formVariation = gameData.FormVariation.Value;
                }

                AnimationController animController = target.GetComponent<AnimationController>();
                if (animController != null)
                {
                    oldAnimator.avatar = newAnimator.avatar;
                    animController.Avatar = oldAnimator;

                    if (!string.IsNullOrEmpty(gameData.AnimationController))
                    {
                        // A controller named in the data replaces the runtime controller. The flag
                        // set below tells ChangeFormRestoreAnimator to put the original controller
                        // back.
                        animController.Avatar.runtimeAnimatorController = ResourceManager.LoadAsset(gameData.AnimationController, AssetBundleHint.Animation, false) as RuntimeAnimatorController;

                        animController.ResetBinding();

                        if (data != null)
                        {
                            data.ResetAnimationBinding = true;
                        }
                    }

                    animController.SetFormVariation(formVariation);
                }

                // Toggling the culling mode makes the avatar change take effect.
                AnimatorCullingMode originalCullingMode = newAnimator.cullingMode;
                newAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                newAnimator.cullingMode = originalCullingMode;
            }
        }

        /// <summary>
        /// Restore the target back to the original form.
        /// (reference code: based off SwitchForm)
        /// </summary>
        private static void RestoreForm(GameObject target, ChangeFormData data)
        {
            // Does nothing unless SwitchForm loaded a model, which keeps restore paired with a
            // completed switch.
            if (data.Model == null)
            {
                return;
            }

            data.OldAppearance.enabled = true;

            if (data.ModelVisualData.OverrideScale != 0)
            {
                // Divides by the same OverrideScale that SwitchForm multiplied by, so the original
                // scale returns.
                target.transform.localScale /= data.ModelVisualData.OverrideScale;
            }

            foreach (SkinnedMeshRenderer renderer in data.OldRenderers)
            {
                if (renderer != null)
                {
                    renderer.gameObject.SetActive(true);
                }
            }
            data.OldSkeleton.SetActive(true);

            {
                AnimationController animController = target.GetComponent<AnimationController>();
                // The animator is switched back before the model is destroyed.
                ChangeFormRestoreAnimator(animController, data.OldAnimator, data.OldAppearance, data.ResetAnimationBinding);

                data.OldRenderers.Clear();

                {
                    // Reverse the bone mapping changes made when this model was added to the character
                    AnimationBoneMapper boneMapper = target.GetComponent<AnimationBoneMapper>();
                    if (boneMapper)
                    {
                        boneMapper.ClearOverrideMapping(data.Model);
                    }

                    // If the model sits in the ModelVisuals container, the whole container is
                    // destroyed; otherwise only the model is.
                    if (data.Model.transform.parent.name == "ModelVisuals")
                    {
                        ResourceManager.DestroyGameObject(data.Model.transform.parent.gameObject);
                    }
                    else
                    {
                        ResourceManager.DestroyGameObject(data.Model);
                    }

                    // Cleared so a second restore on the same data does nothing.
                    data.Model = null;
                }
            }
        }

        /// <summary>
        /// Resets the animator back to original state
        /// </summary>
        /// <param name="animController"></param>
        /// <param name="oldAnimator"></param>
        /// <param name="oldAppearance"></param>
        public static void ChangeFormRestoreAnimator(AnimationController animController, Animator oldAnimator, NPCAppearance oldAppearance, bool rebindAnimation)
        {
            // Put the animController back to its previous state.
            if (animController != null)
            {
                // The avatar always goes back to the appearance's avatar. The controller is
                // restored only when the form had replaced it.
                oldAnimator.avatar = oldAppearance.avatar;
                animController.Avatar = oldAnimator;
                if (rebindAnimation)
                {
                    oldAnimator.runtimeAnimatorController = oldAppearance.controller;
                    animController.ResetBinding();
                }
                // Binding is reset in every case, and the form variation goes back to 0.
                animController.ResetBinding();
                animController.SetFormVariation(0);
            }
        }

        private static void AddTempFormAbilities(GameObject target, ChangeFormEffectGameData gameData, ChangeFormData data)
        {
            // Adds each temporary ability and records the ones that were created, so removal takes
            // off exactly those.
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(target);
            if (stats == null)
            {
                return;
            }

            foreach (GenericAbilityGameData genericAbilityData in gameData.TempAbilities)
            {
                GenericAbility ability = stats.AddAbility(genericAbilityData, AbilitySource.Ability);
                if (ability != null)
                {
                    data.Abilities.Add(ability);
                }
            }
        }

        private static void RemoveTempFormAbilities(GameObject target, ChangeFormData data)
        {
            // Removes only the recorded abilities, then empties the record so a second call
            // removes nothing.
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(target);
            if (stats == null)
            {
                return;
            }

            foreach (GenericAbility ability in data.Abilities)
            {
                stats.AbilityList.Remove(ability);
            }
            data.Abilities.Clear();
        }

        private static void AddTempFormEquipmeent(GameObject target, ChangeFormEffectGameData gameData, ChangeFormData data)
        {
            // Swaps all gear for the form's temporary gear. Everything runs with IsChangeFormEquip
            // set, and it is turned off at the end.
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(target);
            Equipment equipment = ComponentUtils.GetComponent<Equipment>(target);
            if (equipment == null)
            {
                return;
            }

            // Clear out any summon weapon effects that were unequipped
            equipment.ClearSummonEffectInSlot(EquipmentSlot.PrimaryWeapon);
            equipment.ClearSummonEffectInSlot(EquipmentSlot.SecondaryWeapon);

            equipment.IsChangeFormEquip = true;

            // Unequip current equipment
            for (EquipmentSlot slot = EquipmentSlot.Head; slot <= EquipmentSlot.SecondaryWeaponSummoned; ++slot)
            {
                Equippable item = equipment.CurrentItems.GetItemInSlot(slot);
                if (item != null)
                {
                    Equippable result = equipment.UnEquip(item);

                    if (result != null)
                    {
                        // Only items that UnEquip actually returned are saved for re-equipping.
                        data.Items.Add(result);
                    }
                }
            }

            // Equip temp equipment
            foreach (EquippableGameData item in gameData.TempEquipment)
            {
                // Each temporary item is a new allocation, and RemoveTempFormEquipment destroys it
                // again.
                Equippable equippable = (Equippable)ItemManager.Allocate(item, false);
                equipment.Equip(equippable);
            }

            if (stats != null)
            {
                // Equipment is locked only after the temporary items are on.
                stats.LockEquipment();
            }

            equipment.IsChangeFormEquip = false;
        }

        private static void RemoveTempFormEquipment(GameObject target, ChangeFormData data)
        {
            // Reverse of AddTempFormEquipmeent: unlock, destroy whatever is worn in the slot
            // range, then re-equip the saved items.
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(target);
            Equipment equipment = ComponentUtils.GetComponent<Equipment>(target);
            if (equipment == null)
            {
                return;
            }

            equipment.IsChangeFormEquip = true;

            // Unlocks before unequipping, the reverse of the add, which locks last.
            if (stats != null)
            {
                stats.UnlockEquipment();
            }

            // Destroy temp equipment
            for (EquipmentSlot slot = EquipmentSlot.Head; slot <= EquipmentSlot.SecondaryWeaponSummoned; ++slot)
            {
                Equippable item = equipment.CurrentItems.GetItemInSlot(slot);
                if (item != null)
                {
                    Equippable result = equipment.UnEquip(item);
                    if (result != null)
                    {
                        // Everything in the slot range is destroyed at this point, not only the
                        // temporary items.
                        result.Destroy();
                    }
                }
            }

            // The flag is cleared before the saved items go back on, so re-equipping runs as a
            // normal equip.
            equipment.IsChangeFormEquip = false;

            // Re-equip previous equipment.
            foreach (Equippable item in data.Items)
            {
                // The saved items go back through EquipDiscard, then weapons are sheathed and the
                // record cleared.
                equipment.EquipDiscard(item);
            }

            equipment.SheatheWeapons(false);
            data.Items.Clear();
        }

        private static void ReissueAttack(GameObject target)
        {
            // Restarts an attack in progress so it targets from the current model.
            var aiController = ComponentUtils.GetComponent<AIController>(target);
            if (aiController != null)
            {
                // Only these three behavior types are handled; any other current behavior leaves
                // the AI unchanged.
                switch(aiController.GetCurrentBehaviorType())
                {
                    case AIBehaviorType.PreparingToAct:
                    case AIBehaviorType.Attack:
                    case AIBehaviorType.Cast:
                        {
                            var behavior = aiController.GetBehavior(AIBehaviorType.PreparingToAct);
                            if (behavior == null)
                            {
                                return;
                            }
                            var parms = behavior.AIParams as PreparingToActParams;
                            // The current action is preferred, with the forced action as fallback;
                            // only attack actions are reissued.
                            Game.AI.Action action = parms.CurrentAction != null ? parms.CurrentAction : parms.ForcedAction;
                            if (action is AttackAction)
                            {
                                // The forced hostile target is preferred, with the AI's current
                                // target as fallback.
                                var hostileAI = parms.ForcedHostileTarget ? parms.ForcedHostileTarget.gameObject : aiController.CurrentTarget;
                                // The current behavior is popped even when no target is found, in
                                // which case nothing replaces it.
                                aiController.BehaviorStack.PopCurrentBehavior();

                                if (hostileAI != null)
                                {
                                    var attackAction = AIBehaviorManager.AllocateAttackAction(target, hostileAI);
                                    // The new behavior keeps whether the target was forced and
                                    // whether the party is being attacked.
                                    var preparingBehavior = AIBehaviorManager.AllocatePreparingToActBehaviorWithForcedAction(aiController, attackAction, parms.ForcedHostileTarget != null, parms.IsAttackingParty);
                                    aiController.BehaviorStack.PushBehavior(preparingBehavior, true);
                                }
                            }
                        }
                        break;
                }
            }
        }

        static void OnDisableSpellcasting(StatusEffectInstance instance, float value)
        {
            var target = instance.Target.GetStatusEffectTargetGameObject();
            var aiController = ComponentUtils.GetComponent<AIController>(target);
            if (aiController != null)
            {
                // Only acts when the current behavior's params are ActionParams whose current
                // action is a cast of a spell; other abilities continue.
                var parms = aiController.BehaviorStack.CurrentBehavior.AIParams as ActionParams;
                if (parms != null)
                {
                    var castAction = parms.CurrentAction as CastAction;
                    if (castAction != null && castAction.Ability.IsSpell)
                    {
                        aiController.CancelAndLoseCurrentAction();
                    }
                }
            }
        }

        static void OnApplySpellSteal(StatusEffectInstance instance, float value)
        {
            // Copies spells from the target, its grimoire and its ability list, to the origin
            // owner's ability list for the duration of the effect.
            var target = instance.Target.GetStatusEffectTargetGameObject();
            var from = ComponentUtils.GetComponent<AbilityList>(target);
            var equipment = ComponentUtils.GetComponent<Equipment>(target);
            var origin = instance.Origin.GetStatusEffectOriginGameObjectOwner();
            var to = ComponentUtils.GetComponent<AbilityList>(origin);

            if (from != null && to != null)
            {
                var spells = new List<GenericAbilityGameData>();
                // The grimoire is searched only if the grimoire-or-trinket slot holds something.
                if (equipment != null && equipment.CurrentItems != null && equipment.CurrentItems.GrimoireOrTrinket != null)
                {
                    var grimoire = Grimoire.Find(equipment.gameObject);
                    if (grimoire != null)
                    {
                        // The same list collects candidates from both sources, with the integer
                        // part of ExtraValue passed along each time.
                        grimoire.FindNewSpells(spells, to, (int)instance.ExtraValue);
                    }
                }
                from.FindNewSpells(spells, to, (int)instance.ExtraValue);

                var spellStealData = new SpellStealData();

                // Up to (int)value spells are taken at random. Each pick is removed from the pool,
                // so no entry is picked twice. Example: 3 with five candidates takes three; with
                // two candidates, only two.
                var count = (int)value;
                while (spells.Count > 0 && spellStealData.Abilities.Count < count)
                {
                    int index = OEIRandom.Index(spells);
                    var spell = spells[index];
                    spells.RemoveAt(index);

                    // Empty entries are dropped without counting toward the limit.
                    if (!DataObject.IsNullOrEmpty(spell))
                    {
                        GenericAbility newAbility = to.AddAbility(spell, AbilitySource.Ability);
                        // Stolen spells cost nothing, ignore grimoire cooldown and point back to
                        // this instance.
                        newAbility.IsFree = true;
                        newAbility.RespectGrimoireCooldown = false;
                        newAbility.StatusEffectGrantingAbility = instance;

                        spellStealData.Abilities.Add(newAbility);
                    }
                }
                // Stored even when no spell was taken, so the clear handler always finds the data.
                instance.CustomData = spellStealData;
            }
        }

        static void OnClearSpellSteal(StatusEffectInstance instance, float value)
        {
            // The origin owner is resolved again at clear time, and the recorded abilities are
            // removed from its list.
            var origin = instance.Origin.GetStatusEffectOriginGameObjectOwner();
            var abilityList = ComponentUtils.GetComponent<AbilityList>(origin);
            if (abilityList != null)
            {
                var spellStealData = instance.CustomData as SpellStealData;
                if (spellStealData != null)
                {
                    for (int i = 0; i < spellStealData.Abilities.Count; ++i)
                    {
                        abilityList.Remove(spellStealData.Abilities[i]);
                    }
                    // Emptied so a repeated clear removes nothing.
                    spellStealData.Abilities.Clear();
                }
            }
        }

        static void OnApplyScriptEvent(StatusEffectInstance instance, float value)
        {
            var target = instance.Target.GetStatusEffectTargetGameObject();
            var script = ComponentUtils.GetComponent<ScriptEvent>(target);
            if (script != null)
            {
                // Runs the target's status-effect-applied script event; there is no clear
                // counterpart.
                script.ExecuteScript(ScriptEvent.ScriptEvents.OnScriptStatusEffectApplied);
            }
        }

        static void OnApplyTransitionOVS(StatusEffectInstance instance, float value)
        {
            // Needs a TransitionOVSEffectGameData; otherwise it logs an error and does nothing.
            TransitionOVSEffectGameData gameData = instance.GameData as TransitionOVSEffectGameData;
            if (DataObject.IsNullOrEmpty(gameData))
            {
                Debug.LogError("Status effect " + instance.GetDebugName() + " needs to be of type Transition OVS Effect Game Data");
                return;
            }

            var target = instance.Target.GetStatusEffectTargetGameObject();
            var ovs = ComponentUtils.GetComponent<OVS>(target);
            if (ovs != null)
            {
                // The state name comes from the game data; targets without an OVS component are
                // ignored.
                ovs.OnScriptedTransition(gameData.StateName);
            }
        }

        static void OnApplyScaleMultiplier(StatusEffectInstance instance, float value)
        {
            // Non-positive values are ignored on both apply and clear, so the two stay paired and
            // clear never divides by zero.
            if (value <= 0) return; // Scale Multiplier value must be > 0
            var target = instance.Target.GetStatusEffectTargetGameObject();
            var appearance = ComponentUtils.GetComponent<BaseAppearance>(target);
            if (appearance != null)
            {
                // Applies the factor, and clear applies its reciprocal. Example: 2 doubles the
                // scale, then 0.5 brings it back.
                appearance.AddExtraScaleMultiplier(value);
            }
        }

        static void OnClearScaleMultiplier(StatusEffectInstance instance, float value)
        {
            if (value <= 0) return; // Scale Multiplier value must be > 0
            var target = instance.Target.GetStatusEffectTargetGameObject();
            var appearance = ComponentUtils.GetComponent<BaseAppearance>(target);
            if (appearance != null)
            {
                appearance.AddExtraScaleMultiplier(1f / value);
            }
        }

        static void OnApplyInjury(StatusEffectInstance instance, float value)
        {
            // Adds an injury for each entry in StatusEffectsValue that is AfflictionGameData;
            // other entries are skipped.
            GameObject origin = instance.Origin.GetStatusEffectOriginGameObjectOwner();
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = ComponentUtils.GetComponent<Health>(target);
            if (health != null)
            {
                for (int i = 0; i < instance.GameData.StatusEffectsValue.Count; i++)
                {
                    AfflictionGameData afflictionGameData = instance.GameData.StatusEffectsValue[i] as AfflictionGameData;
                    if (!DataObject.IsNullOrEmpty(afflictionGameData))
                    {
                        health.AddInjury(origin, afflictionGameData, true);
                    }
                }
            }
        }

        static void OnAdjustSoulbindProgress(StatusEffectInstance instance, float value)
        {
            // The origin must be an Equippable with a Soulbind; otherwise an on-screen design
            // warning is logged.
            var soulbind = instance.Origin.GetOriginOfType<Equippable>();
            if (soulbind != null && soulbind.Soulbind != null)
            {
                // Value is passed as the progress amount, and the integer part of ExtraValue as
                // the second argument.
                soulbind.Soulbind.AddUnlockProgress(value, (int)instance.ExtraValue);
            }
            else
            {
                UIDebug.LogOnScreenWarning("Failed adjust Soulbind Progress on " + instance.GetDebugName() + " effect from non-soubind item", UIDebug.Department.Design, 10);
            }
        }
    }
}
