/*
 * Ranged attack data that forwards projectile settings from an AttackRangedComponent and adds
 * calculations specific to ranged attacks. AssignComponentLinks must run before the pass-through
 * properties are read, since it sets the component they all dereference. Projectile count, launch
 * angles, launch position and multi-hit travel distance come from those settings. When the caster
 * has CharacterStats, abilities and status effects adjust them. The GetRangeString and
 * GetAoeString overrides turn these values into tooltip text.
 */
using Newtonsoft.Json;
using Onyx;
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.GameData;
using System.Collections;

namespace Game.GameData {
   public class AttackRangedGameData : AttackBaseGameData {
      public const string DataTypeID = "0dc6d0c3-fd70-41f0-a556-d2e45ea2e06c";
      public const string BundleName = "attacks";

      private static AttackRangedGameData s_empty;

      public AttackRangedGameData() { }

      public static AttackRangedGameData Empty {
         get {
            if (s_empty == null) {
               s_empty = new AttackRangedGameData();
               s_empty.InitEmptyGameDataObject();
            }
            return s_empty;
         }
      }

      // Components
      public AttackRangedComponent AttackRangedComponent { get; private set; }

      /// <summary>
      /// Each of these reads through AttackRangedComponent, which is never null once
      /// AssignComponentLinks has run.
      /// </summary>
      public bool LaunchAttackOnCollision { get { return AttackRangedComponent.LaunchAttackOnCollision; } }
      public int ProjectileCount { get { return AttackRangedComponent.ProjectileCount; } }
      public bool IgnoreMagicDefense { get { return AttackRangedComponent.IgnoreMagicDefense; } }
      public float ProjectileConeAngle { get { return AttackRangedComponent.ProjectileConeAngle; } }
      public string ProjectilePrefab { get { return AttackRangedComponent.ProjectilePrefab; } }
      public bool IsMultiHit { get { return AttackRangedComponent.IsMultiHit; } }
      public float MultiHitTravelDist { get { return AttackRangedComponent.MultiHitTravelDist; } }
      public int MultiHitMaxHits { get { return AttackRangedComponent.MultiHitMaxHits; } }
      public EffectAttachObject LaunchSource { get { return AttackRangedComponent.LaunchSource; } }
      public Vector3 LaunchOffset { get { return AttackRangedComponent.LaunchOffset; } }
      public Vector3 LaunchOffsetRandom { get { return AttackRangedComponent.LaunchOffsetRandom; } }

      public override void AssignComponentLinks() {
         // Base links are assigned first. A missing AttackRangedComponent is replaced by its
         // shared Empty instance, so the properties above return blank defaults instead of
         // dereferencing null.
         base.AssignComponentLinks();
         AttackRangedComponent = GetComponent(typeof(AttackRangedComponent)) as AttackRangedComponent;
         if (AttackRangedComponent == null) {
            AttackRangedComponent = AttackRangedComponent.Empty;
         }
      }

      public override bool IsRangeUsed { get { return base.IsRangeUsed && PathsToTarget; } }

      public override AdjustedValue GetTotalAttackDistance(GameObject caster, AttackBase instance, StatBreakdown breakdown = null) {
         AdjustedValue adjusted = base.GetTotalAttackDistance(caster, instance, breakdown);
         CharacterStats casterStats = ComponentUtils.GetComponent<CharacterStats>(caster);
         // Without CharacterStats on the caster, the base distance is returned unscaled. Otherwise
         // it is multiplied by the caster's RangedAttackDistanceMultiplier status value for this
         // attack; for example, 10 with a multiplier of 1.2 gives 12.
         if (casterStats != null) {
            adjusted.Multiply(
               casterStats.StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.RangedAttackDistanceMultiplier, instance, this, breakdown)
            );
         }
         return adjusted;
      }

      public AdjustedValue GetMultiHitTravelDist(AttackRanged instance, StatBreakdown breakdown = null) {
         return GetMultiHitTravelDist(instance == null ? null : instance.Owner, instance, breakdown);
      }

      public AdjustedValue GetMultiHitTravelDist(GameObject caster, AttackBase instance, StatBreakdown breakdown = null) {
         AdjustedValue adjusted = (AdjustedValue)StatBreakdown.SetBaseValue(breakdown, MultiHitTravelDist);
         CharacterStats casterStats = ComponentUtils.GetComponent<CharacterStats>(caster);
         // Applies the same ranged distance multiplier as the attack distance, then the caster's
         // effect area adjustment, in that order.
         if (casterStats != null) {
            adjusted.Multiply(casterStats.StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.RangedAttackDistanceMultiplier, instance, this, breakdown));
            adjusted = casterStats.AdjustEffectArea(adjusted, this, breakdown);
         }
         return adjusted;
      }

      public override Transform GetLaunchTransform(GameObject caster, IStatusEffectOrigin origin) {
         Equippable equippable = origin as Equippable;
         // When the origin is an Equippable with an item renderer, the fx_bone_01 child of that
         // renderer is preferred. If there is no such child, the base launch transform is used.
         if (equippable != null && equippable.ItemRenderer) {
            Transform result = GameUtilities.FindChild(equippable.ItemRenderer.transform, "fx_bone_01");
            if (result) {
               return result;
            }
         }
         return base.GetLaunchTransform(caster, origin);
      }

      public virtual Vector3 GetProjectileLaunchPosition(GameObject caster, AttackBase attackInstance, IStatusEffectOrigin origin, Vector3 target) {
         // A Caster launch source starts from the launch transform, and any other LaunchSource
         // starts from the target point. Either way, the offset is turned by the caster's own
         // orientation.
         if (LaunchSource == EffectAttachObject.Caster) {
            Transform launchTransform = GetLaunchTransform(caster, origin);
            return launchTransform.position + GetLaunchOffset(caster.transform);
         } else {
            return target + GetLaunchOffset(caster.transform);
         }
      }

      public Vector3 GetLaunchOffset(Transform transform) {
         Vector3 offset = GetLaunchOffset();
         // Maps the local offset onto the transform's axes: x along right, y along up, z along
         // forward. Example: an offset of (0, 1, 2) on an untilted caster facing world +Z gives
         // (0, 1, 2), but facing +X it gives (2, 1, 0).
         Vector3 result = transform.forward * offset.z + transform.up * offset.y + transform.right * offset.x;
         return result;
      }

      public Vector3 GetLaunchOffset() {
         Vector3 offset = LaunchOffset;
         // A zero random range returns LaunchOffset exactly. Otherwise each axis is jittered by a
         // point inside the unit sphere scaled per axis, so x shifts by at most
         // LaunchOffsetRandom.x either way, and every call gives a new value.
         if (LaunchOffsetRandom == Vector3.zero) {
            return offset;
         } else {
            Vector3 random = UnityEngine.Random.insideUnitSphere;
            offset.x = offset.x + random.x * LaunchOffsetRandom.x;
            offset.y = offset.y + random.y * LaunchOffsetRandom.y;
            offset.z = offset.z + random.z * LaunchOffsetRandom.z;
            return offset;
         }
      }

      public int GetProjectileCount(AttackRanged instance, bool empowered, StatBreakdown breakdown = null) {
         // Derives the caster and the ability from the instance. A missing instance or
         // AbilityOrigin leaves them null, which skips the matching adjustments.
         return GetProjectileCount(instance == null ? null : instance.Owner, instance != null && instance.AbilityOrigin != null ? instance.AbilityOrigin.GenericAbilityData : null, empowered, breakdown);
      }

      public int GetProjectileCount(GameObject caster, GenericAbilityGameData ability, bool empowered, StatBreakdown breakdown = null) {
         int projectileCount = StatBreakdown.SetBaseValue(breakdown, ProjectileCount);
         CharacterStats casterStats = ComponentUtils.GetComponent<CharacterStats>(caster);
         if (casterStats != null) {
            // The ability adjustment uses the power level returned by GetRelatedPowerLevel for the
            // empowered flag, and it runs before the status multiplier.
            if (!DataObject.IsNullOrEmpty(ability)) {
               projectileCount = (int)(float)ability.AdjustProjectileCount((AdjustedValue)projectileCount, casterStats.GetRelatedPowerLevel(ability, empowered), breakdown);
            }
            // The product with ProjectileCountMult is truncated toward zero: 3 projectiles with a
            // 1.5 multiplier gives 4.5, stored as 4.
            projectileCount = (int)(projectileCount * casterStats.StatusEffectManager.CalculateValueForStat(StatusEffectType.ProjectileCountMult, breakdown));
         }
         return projectileCount;
      }

      /// <summary>
      /// This is a lazy iterator, so the projectile count is computed when enumeration starts and
      /// computed again for each new enumeration.
      /// </summary>
      public IEnumerable<Quaternion> LaunchAngles(AttackRanged instance, Quaternion dir, bool empowered) {
         return LaunchAngles(instance == null ? null : instance.Owner, instance != null && instance.AbilityOrigin != null ? instance.AbilityOrigin.GenericAbilityData : null, dir, empowered);
      }

      public IEnumerable<Quaternion> LaunchAngles(GameObject caster, GenericAbilityGameData ability, Quaternion dir, bool empowered) {
         // Divides the cone evenly by the count and fans projectiles out alternately to negative
         // and positive angles about the up axis. For example, a count of 3 with a 60 degree cone
         // gives 20 degree steps and the angles 0, -20 and +20. A count of 0 yields nothing.
         int count = GetProjectileCount(caster, ability, empowered);
         float angleSpread = ProjectileConeAngle / count;
         float nextAngle = 0;
         int start = 0;
         // Even counts leave the centre line empty: a count of 2 with a 60 degree cone starts at
         // 30 and yields -30 and +30, while a count of 4 yields -15, +15, -30 and +30.
         if (count % 2 == 0) { // If even, start one to the side :D
            nextAngle = angleSpread;
            start = 1;
         }
         for (int i = 0; i < count; ++i) {
            // The angle grows only after a positive step, so each nonzero magnitude is emitted
            // once on each side.
            float mult = ((i + start) % 2) != 0 ? -1 : 1;
            yield return dir * Quaternion.AngleAxis(nextAngle * mult, Vector3.up);
            if (mult > 0) {
               nextAngle += angleSpread;
            }
         }
      }

      #region GenericAbility implementation
      protected override string GetRangeString(AttackBase instance, GameObject character) {
         var ability = instance == null || instance.AbilityOrigin == null ? null : instance.AbilityOrigin.GenericAbilityData;
         var empowered = instance != null && instance.AbilityOrigin != null && instance.AbilityOrigin.Empowered;

         // No range text is shown when range does not apply, for an AttackDistance of 1.0 or less,
         // for modal or passive abilities, or for multi-hit attacks that need no hit object.
         if (!IsRangeUsed || !PathsToTarget) return string.Empty;
         if (AttackDistance <= 1.0f) return string.Empty;
         if (ability != null) {
            if (ability.IsModal || ability.IsPassive) return string.Empty;
         }
         if (!RequiresHitObject && IsMultiHit) return string.Empty;

         StatBreakdown attackDistanceBreakdown = new StatBreakdown(StringTableType.Gui, 444);
         attackDistanceBreakdown.SetFormatMeters();
         attackDistanceBreakdown.Total = (float)GetTotalAttackDistance(character, instance, attackDistanceBreakdown);
         string distance = TextUtils.FormatBase(attackDistanceBreakdown);

         StatBreakdown projectileCountBreakdown = new StatBreakdown(StringTableType.Gui, -1);
         projectileCountBreakdown.Total = GetProjectileCount(instance as AttackRanged, empowered, projectileCountBreakdown);
         string projectileCount = string.Empty;
         // The projectile line appears only for more than one projectile. When it is empty, Trim
         // drops the trailing newline so only the distance remains.
         if (projectileCountBreakdown.Total > 1) {
            projectileCount = StatBlockUtils.FormatWC(GuiStringTable.GetText(1755), StatBlockUtils.StringKeyColors.Default, TextUtils.FormatBase(projectileCountBreakdown));
         }

         return (distance + "\n" + projectileCount).Trim();
      }

      protected override string GetAoeString(AttackBase instance, GameObject character, StatBlockUtils.StringKeyColors color) {
         List<string> lines = new List<string>();
         // Keeps the base area text when present and, for multi-hit attacks, appends the multi-hit
         // travel distance, joining the parts with a plus sign.
         string result = base.GetAoeString(instance, character, color);
         if (!String.IsNullOrEmpty(result)) {
            lines.Add(result);
         }
         if (IsMultiHit) {
            StatBreakdown multihitTravelBreakdown = new StatBreakdown(StringTableType.Gui, -1);
            multihitTravelBreakdown.SetFormatMeters();
            multihitTravelBreakdown.Total = (float)GetMultiHitTravelDist(character, instance, multihitTravelBreakdown);
            lines.Add(GuiStringTable.Format(1541, TextUtils.FormatBase(multihitTravelBreakdown)));
         }
         return TextUtils.Join(" + ", lines, true, false).Trim();
      }
      #endregion
   }
}
