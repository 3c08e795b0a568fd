/*
 * Defines an attack as game data: every setting comes from a linked AttackBaseComponent and is
 * exposed through read-only pass-through properties, so AssignComponentLinks must run before any
 * of them is read. Rule queries (hostility, defenses, damage types, status durations) walk into
 * the nested AttackOnImpact and ExtraAttack attacks through GetAdditionalAttacks. Timing is
 * layered: the base hit duration comes from the attack variation or cast speed, CharacterStats
 * adjusts it, and recovery builds on the base value. GetString turns all of this into tooltip
 * lines. It also fills a StringEffects collection that nested attacks add to as well.
 */
using Onyx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Subclasses are detected by type tests (AttackMeleeGameData in range checks,
	/// AttackRangedGameData in tooltips, AttackAOEGameData in the AOE lookup). The virtual members
	/// here are the points where they change behaviour.
	/// </summary>
	public class AttackBaseGameData : GameDataObject,
									  IKeywordSource,
		                              IStatusEffectContextDataSource,
		                              IStatusEffectOriginLite,
		                              IStatusEffectContextSource,
		                              IDisplayName,
	                                  IIcon
	{
		/// <summary>
		/// Set only by AssignComponentLinks. Until then it is null, and reading any property below
		/// throws a NullReferenceException because each one dereferences it.
		/// </summary>
		public AttackBaseComponent AttackBaseComponent { get; private set; }
		/// <summary>
		/// This is only the attack's own list. HasKeyword and GetKeywords use a merged, cached set
		/// that also includes status effect and AttackOnImpact keywords.
		/// </summary>
		public List<KeywordGameData> Keywords { get { return AttackBaseComponent.Keywords; } }
	    /// <summary>
	    /// Base reach only. GetTotalAttackDistance can be overridden to adjust it, and melee range
	    /// checks add the attacker's selection circle radius on top.
	    /// </summary>
	    public float AttackDistance { get { return AttackBaseComponent.AttackDistance; } }
	    public float MinAttackDistance { get { return AttackBaseComponent.MinAttackDistance; } }
		public AttackVariationGameData AttackVariation { get { return AttackBaseComponent.AttackVariation; } }
		public Guid AttackVariationID { get { return AttackBaseComponent.AttackVariationID; } }
		public CastSpeedGameData CastSpeed { get { return AttackBaseComponent.CastSpeed; } }
		public Guid CastSpeedID { get { return AttackBaseComponent.CastSpeedID; } }
		public RecoveryTimeGameData RecoveryTime { get { return AttackBaseComponent.RecoveryTime; } }
		public Guid RecoveryTimeID { get { return AttackBaseComponent.RecoveryTimeID; } }
		public float ImpactDelay { get { return AttackBaseComponent.ImpactDelay; } }
		public AttackForcedTarget ForcedTarget { get { return AttackBaseComponent.ForcedTarget; } }
	    public TargetType AffectedTargetType { get { return AttackBaseComponent.AffectedTargetType; } }
	    public PrerequisiteData AffectedTargetConditional { get { return AttackBaseComponent.AffectedTargetConditional; } }
	    public DeathState AffectedTargetDeathState { get { return AttackBaseComponent.AffectedTargetDeathState; } }
        public HostilityType HostilityOverride { get { return AttackBaseComponent.HostilityOverride; } }
		/// <summary>
		/// Any nonzero value makes IsHostile return true. The sign picks the tooltip wording in
		/// AddEffects, and a negative distance is shown by its absolute value.
		/// </summary>
		public float PushDistance { get { return AttackBaseComponent.PushDistance; } }
		public bool FaceTarget { get { return AttackBaseComponent.FaceTarget; } }
		public float AccuracyBonus { get { return AttackBaseComponent.AccuracyBonus; } }
		public float PenetrationRating { get { return AttackBaseComponent.PenetrationRating; } }
		public DamageData DamageData { get { return AttackBaseComponent.DamageData; } }
	    public bool RequiresHitObject { get { return AttackBaseComponent.RequiresHitObject; } }

		public List<KeywordGameData> StatusEffectKeywords { get { return AttackBaseComponent.StatusEffectKeywords; } }
		public List<StatusEffectGameData> StatusEffects { get { return AttackBaseComponent.StatusEffects; } }
	    public bool RandomizeStatusEffect { get { return AttackBaseComponent.RandomizeStatusEffect; } }
		public bool CanGraze { get { return AttackBaseComponent.CanGraze; } }
		public bool CanCrit { get { return AttackBaseComponent.CanCrit; } }
		public DefenseType DefendedBy { get { return AttackBaseComponent.DefendedBy; } }
        public DefenseType AfflictionsDefendedBy { get { return AttackBaseComponent.AfflictionsDefendedBy; } }
        public AfflictionModifier AfflictionApplicationModifier { get { return AttackBaseComponent.AfflictionApplicationModifier; } }

	    public string SubstituteHitVisualEffect { get { return AttackBaseComponent.SubstituteHitVisualEffect; } }
	    public AttackBaseVisualEffect[] VisualEffects { get { return AttackBaseComponent.VisualEffects; } }

		/// <summary>
		/// AttackOnImpact and ExtraAttack are the two nested attacks that GetAdditionalAttacks
		/// yields. The recursive queries in this class follow these links, so the chain of nested
		/// attacks has to end.
		/// </summary>
		public AttackBaseGameData AttackOnImpact { get { return AttackBaseComponent.AttackOnImpact; } }
		public Guid AttackOnImpactID { get { return AttackBaseComponent.AttackOnImpactID; } }
		public AttackBaseGameData ExtraAttack { get { return AttackBaseComponent.ExtraAttack; } }
		public Guid ExtraAttackID { get { return AttackBaseComponent.ExtraAttackID; } }
		public EffectAttachType LaunchBone { get { return AttackBaseComponent.LaunchBone; } }
		public EffectAttachType HitBone { get { return AttackBaseComponent.HitBone; } }
		public ScreenShakeType OnHitShakeDuration { get { return AttackBaseComponent.OnHitShakeDuration; } }
		public ScreenShakeType OnHitShakeStrength { get { return AttackBaseComponent.OnHitShakeStrength; } }
		public NoiseLevelGameData NoiseLevel { get { return AttackBaseComponent.NoiseLevel; } }
		public Guid NoiseLevelID { get { return AttackBaseComponent.NoiseLevelID; } }
		public bool AllReactNoise { get { return AttackBaseComponent.AllReactNoise; } }
		public HitType InterruptsOn { get { return AttackBaseComponent.InterruptsOn; } }
		public HitReactType InterruptType { get { return AttackBaseComponent.InterruptType; } }
		public float TargetAngle { get { return AttackBaseComponent.TargetAngle; } }
		public bool ApplyOnceOnly { get { return AttackBaseComponent.ApplyOnceOnly; } }
		public bool PathsToTarget { get { return AttackBaseComponent.PathsToTarget; } }
		public bool HideFromCombatLog { get { return AttackBaseComponent.HideFromCombatLog; } }
		public bool DoesNotApplyDamage { get { return AttackBaseComponent.DoesNotApplyDamage; } }
		public bool TreatAsWeapon { get { return AttackBaseComponent.TreatAsWeapon; } }

		public BounceAttackData BounceData { get { return AttackBaseComponent.BounceData; } }

		public const string DataTypeID = "78969bd4-db6f-4684-8cb5-c55f8758c36f";
		public const string BundleName = "attacks";

		/// <summary>
		/// Built on the first read of Empty and reused after that, so InitEmptyGameDataObject runs
		/// once for the shared instance.
		/// </summary>
		static AttackBaseGameData s_empty = null;
		public static AttackBaseGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackBaseGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AttackBaseGameData()
		{
		}

		/// <summary>
		/// The base call runs first, before this class looks up its component. A missing component
		/// is replaced by AttackBaseComponent.Empty, so the pass-through properties have an object
		/// to read.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			AttackBaseComponent = GetComponent(typeof(AttackBaseComponent)) as AttackBaseComponent;
			if (AttackBaseComponent == null)
				AttackBaseComponent = AttackBaseComponent.Empty;
		}

		/// <summary>
		/// Marks every defense this attack and its nested attacks target, and gathers their
		/// distinct UI accuracy values. The defenses array is indexed by (int)DefenseType, so it
		/// must be long enough for every value used. If both defense fields are set and yield the
		/// same accuracy, say 75, the list gets 75 only once. Nested attacks get the resolved
		/// ability but a null instance, so their accuracy is computed without instance data.
		/// </summary>
		public virtual void GetAllDefenses(CharacterStats attacker, GenericAbility ability, AttackBase instance, bool[] defenses, IList<int> accuracies)
		{
			// A null ability falls back to the instance's AbilityOrigin. The result is passed down
			// the recursion, so nested attacks still know the ability even though they receive no
			// instance.
			ability = ability ?? (instance == null ? null : instance.AbilityOrigin);
			if (DefendedBy != DefenseType.None)
			{
				defenses[(int)DefendedBy] = true;
				int accuracy = attacker.CalculateAccuracyForUi(instance, this, ability);
				if (!accuracies.Contains(accuracy))
					accuracies.Add(accuracy);
			}
			if (AfflictionsDefendedBy != DefenseType.None)
			{
				defenses[(int)AfflictionsDefendedBy] = true;
				int accuracy = attacker.CalculateAccuracyForUi(instance, this, ability);
				if (!accuracies.Contains(accuracy))
					accuracies.Add(accuracy);
			}
			foreach (var attack in GetAdditionalAttacks())
			{
				attack.GetAllDefenses(attacker, ability, null, defenses, accuracies);
			}
		}

		/// <summary>
		/// The float bonus is rounded with Mathf.RoundToInt, which rounds halves to even: 2.5
		/// becomes 2 and 3.5 becomes 4. The rounded value is recorded as an additive term in the
		/// breakdown.
		/// </summary>
		public int GetAccuracyBonus(StatBreakdown breakdown=null)
		{
			return StatBreakdown.AddAdditiveBonus(breakdown, Mathf.RoundToInt(AccuracyBonus), this);
		}

	    /// <summary>
	    /// All three must hold: the damage flag is not switched off, a damage type is set, and
	    /// DamageData itself reports damage.
	    /// </summary>
	    public bool DoesDamage
        {
            get { return !DoesNotApplyDamage && DamageData.DamageType != DamageType.None && DamageData.DoesDamage; }
	    }

	    /// <summary>
	    /// Raw damage is excluded. GetString uses this to decide whether to show the penetration
	    /// line.
	    /// </summary>
	    public bool DoesDamageExceptRaw
	    {
	        get { return DoesDamage && DamageData.DamageType != DamageType.Raw; }
	    }

		/// <summary>
		/// Checks run in order and the first match wins. A HostilityOverride other than None
		/// decides outright, so an override that is not Hostile returns false even for a damaging
		/// attack. Damage, push and interrupts are checked next. After that, each status effect is
		/// tested against the target. Nested attacks are checked last.
		/// </summary>
		public virtual bool IsHostile(IStatusEffectOrigin origin, GameObject target)
		{
            if (HostilityOverride != HostilityType.None)
            {
                if (HostilityOverride == HostilityType.Hostile)
                    return true;
                return false;
            }
			if (DoesDamage)
				return true;
			if (PushDistance != 0)
				return true;
			if (InterruptsOn != HitType.None)
				return true;
			if (StatusEffects.Count > 0)
			{
				// If the target has no CharacterStats, any status effect flagged hostile counts.
				// If it does, the effect must also pass its hostility check against that target.
				CharacterStats targetStats = ComponentUtils.GetComponent<CharacterStats>(target);
				foreach (var effect in StatusEffects)
				{
					if (effect != null && effect.IsHostile && (targetStats == null || effect.CanApplyHostilityCheck(targetStats, origin, targetStats)))
						return true;
				}
			}

			foreach (var attack in GetAdditionalAttacks())
			{
				if (attack.IsHostile(origin, target))
					return true;
			}

			return false;
		}

		//If this attack is an AOE type, returns the AOE game data
		//There could be another AOE attack as part of an AttackOnImpact
		public AttackAOEGameData GetAttackAOEGameData()
		{
			//Check if this AttackBaseGameData is an AOE type
			AttackAOEGameData aoeData = this as AttackAOEGameData;

			//Check AttackOnImpact for AOE type
			if (IsNullOrEmpty(aoeData))
				aoeData = AttackOnImpact as AttackAOEGameData;

			//Check ExtraAttack for AOE type
			if (IsNullOrEmpty(aoeData))
				aoeData = ExtraAttack as AttackAOEGameData;

			//Return if any of these turn up an AOE type
			if (!IsNullOrEmpty(aoeData))
				return aoeData;

			//No AOE type was found
			return null;
		}

		/// <summary>
		/// Without the AttacksTargetAll status on the caster, the configured value is returned
		/// unchanged. With it, Self stays Self, the three ally/not-self types become NotSelf, and
		/// every other type, hostile ones included, becomes All.
		/// </summary>
		public TargetType GetAffectedTargetType(GameObject caster)
		{
			var casterStatusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(caster);
			if (casterStatusEffectManager != null && casterStatusEffectManager.HasStatusEffectByType(StatusEffectType.AttacksTargetAll))
			{ // Animal Companion Status: Upon activating, the pet will change its ability activation priority to no longer discriminate between Self, Ally, and Hostile.
				switch (AffectedTargetType)
				{
					case TargetType.Self:					return TargetType.Self;
					case TargetType.AllyNotSelf:
					case TargetType.AllyNotSelfOrHostile:
					case TargetType.NotSelf:				return TargetType.NotSelf;
                    default:								return TargetType.All;
				}
			}
			return AffectedTargetType;
		}

		/// <summary>
		/// Scans only this attack's own status effects by index. Nested attacks are not searched.
		/// </summary>
		public bool HasStatusEffectOfType(StatusEffectType effectType)
		{
            if (StatusEffects != null)
            {
                for (int ii = 0; ii < StatusEffects.Count; ++ii)
                {
                    if (StatusEffects[ii].StatusEffectType == effectType)
                        return true;
                }
            }

            return false;
		}

		/// <summary>
		/// Lookup order for the launch point: if the origin is an Equippable with a renderer, the
		/// bone on the weapon model is tried first, then the character's own bone, then the
		/// caster's root transform. Root skips the search entirely.
		/// </summary>
		public virtual Transform GetLaunchTransform(GameObject caster, IStatusEffectOrigin origin)
		{
			if (LaunchBone == EffectAttachType.Root)
				return caster.transform;

			Transform foundTransform = null;
			AnimationBoneMapper boneMapper = ComponentUtils.GetComponent<AnimationBoneMapper>(caster);
			if (boneMapper != null)
			{
				Equippable equippable = origin as Equippable;
				if (equippable != null && equippable.ItemRenderer != null)
					foundTransform = boneMapper.GetBone(equippable.ItemRenderer.gameObject, LaunchBone, false);
				if (foundTransform == null)
					foundTransform = boneMapper.GetBone(LaunchBone);
			}
			if (foundTransform == null)
				foundTransform = caster.transform;

			// A transform with a NaN coordinate would send the attack from an invalid point, so
			// the caster's transform is used instead and an error is logged.
			if (foundTransform != null && (float.IsNaN(foundTransform.position.x) || float.IsNaN(foundTransform.position.y) || float.IsNaN(foundTransform.position.z)))
			{
				Debug.LogError("Attack from '" + caster + "' doesn't have a valid LaunchTransform. Reverting to the owner's transform.");
				foundTransform = caster.transform;
			}
			
			return foundTransform;
		}

		/// <summary>
		/// An attack forced onto its own user has no meaningful range. GetRangeString shows no
		/// range text in that case.
		/// </summary>
		public virtual bool IsRangeUsed { get { return ForcedTarget != AttackForcedTarget.Self; } }

		/// <summary>
		/// The base version ignores attacker and instance and returns AttackDistance, recording it
		/// as the base value in the breakdown. Subclasses override this to add modifiers.
		/// </summary>
		public virtual AdjustedValue GetTotalAttackDistance(GameObject attacker = null, AttackBase instance = null, StatBreakdown breakdown = null)
		{
			return new AdjustedValue(StatBreakdown.SetBaseValue(breakdown, AttackDistance));
		}

       /// <summary>
       /// Takes the caster and the ability data from the instance. With a null instance the caster
       /// is null, so no stats are found and only BounceData.Bounces is returned.
       /// </summary>
       public int GetMaxBounces(AttackBase instance, bool empowered, StatBreakdown breakdown = null)
		{
			return GetMaxBounces(instance == null ? null : instance.Owner,
			                     instance,
			                     instance == null || instance.AbilityOrigin == null ? null : instance.AbilityOrigin.GenericAbilityData,
                                 empowered,
			                     breakdown);
		}

        /// <summary>
        /// Starts from BounceData.Bounces, or 0 when there is no bounce data. The ability then
        /// rescales that count using the caster's power level, and attacks that need a hit object
        /// add the ExtraStraightBounces stat. For example, 2 base bounces adjusted to 3, plus a
        /// stat of 1.0, gives 4. Each float is cast to int, which truncates, so 1.9 becomes 1.
        /// </summary>
        public int GetMaxBounces(GameObject caster, AttackBase instance, GenericAbilityGameData ability, bool empowered = false, StatBreakdown breakdown = null)
        {
            int bounces = StatBreakdown.SetBaseValue(breakdown, BounceData == null ? 0 : BounceData.Bounces);
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(caster);
            if (stats != null)
            {
                if (ability != null)
                    bounces = (int)ability.AdjustBounceCount(bounces, stats.GetRelatedPowerLevel(ability, empowered), breakdown);
                
                if (RequiresHitObject)
                    bounces += (int)stats.StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.ExtraStraightBounces, instance, this, breakdown);
            }
            return bounces;
        }

		/// <summary>
		/// Melee reach is measured from the attacker's edge rather than its centre. A distance of
		/// 1.5 plus a selection radius of 0.5 gives 2.0.
		/// </summary>
		private float GetMeasuredAttackDistance(GameObject attacker, AttackBase instance)
		{
			float attackRange = (float)GetTotalAttackDistance(attacker, instance);
			if (this is AttackMeleeGameData)
			{
				ISelectionCircle selectionCircle = ComponentUtils.GetComponent<ISelectionCircle>(attacker);
				if (selectionCircle != null)
				{
					attackRange += selectionCircle.Radius;
				}
			}
			return attackRange;
		}

		/// <summary>
		/// Compares squared distances to avoid a square root. With a range of 2 and a squared
		/// distance of 3, 3 &lt;= 4, so the point is in range. A point has no radius, so only the
		/// attacker's radius can apply.
		/// </summary>
		public bool IsInRange(GameObject attacker, Vector3 targetLocation, AttackBase instance)
		{
			if (attacker == null)
				return false;

			float attackRange = GetMeasuredAttackDistance(attacker, instance);
			
			float attackerTargetractionDistance = Onyx.Math.Distance2DSquared(attacker.transform.position, targetLocation);

			return attackerTargetractionDistance <= attackRange * attackRange;
		}

		/// <summary>
		/// Also adds the target's selection radius, so range is measured edge to edge. The target
		/// is dereferenced for its transform, so it must not be null.
		/// </summary>
		public bool IsInRange(GameObject attacker, GameObject target, AttackBase instance)
		{
			if (attacker == null)
				return false;

			float attackRange = GetMeasuredAttackDistance(attacker, instance);
			ISelectionCircle selectionCircle = ComponentUtils.GetComponent<ISelectionCircle>(target);
			if (selectionCircle != null)
			{
				attackRange += selectionCircle.Radius;
			}

			float attackerTargetractionDistance = Onyx.Math.Distance2DSquared(attacker.transform.position, target.transform.position);

			return attackerTargetractionDistance <= attackRange * attackRange;
		}

		public bool HasForcedTarget { get { return ForcedTarget != AttackForcedTarget.None; } }

		/// <summary>
		/// Returns null for None and for any forced-target value not listed.
		/// </summary>
		public GameObject GetForcedTarget(GameObject owner)
		{
			switch (ForcedTarget)
			{
				case AttackForcedTarget.Self:						return owner;
				case AttackForcedTarget.AnimalCompanion:			return GameUtilities.FindAnimalCompanion(owner);
				case AttackForcedTarget.AnimalCompanionMaster:		return GameUtilities.FindMaster(owner);
			}
			return null;
		}

        /// <summary>
        /// Uses the type as widened by GetAffectedTargetType.
        /// </summary>
        public bool IsValidTarget(GameObject target, GameObject caster, GenericAbility abilityOrigin)
        {
			return IsValidTarget(target, caster, abilityOrigin, GetAffectedTargetType(caster));
		}

		/// <summary>
		/// Checks run from cheapest to most expensive. A target with no Health component fails. The
		/// death state check is skipped when the target is the caster. ApplyOnceOnly rejects
		/// targets that already carry an effect from this ability. Prerequisite exceptions are
		/// caught rather than propagated.
		/// </summary>
		public bool IsValidTarget(GameObject target, GameObject caster, GenericAbility abilityOrigin, TargetType validType)
		{
			if (target == null || !target.activeInHierarchy)
				return false;

			var health = target.GetComponent<Health>();
            if (health == null || (!health.IsTargetable(AffectedTargetDeathState) && target != caster))
                return false;

			var stats = target.GetComponent<CharacterStats>();
            if (stats != null && stats.IsImmuneToAttacks)
                return false;

            if (ApplyOnceOnly && abilityOrigin != null && stats != null && stats.StatusEffectManager.HasStatusEffectByOrigin(abilityOrigin))
                return false;

			if (!AttackUtils.IsValidTargetType(target, caster, validType))
				return false;

			return Prerequisites.PassesPrerequisites(caster, target, target, AffectedTargetConditional, ExceptionMode.Catch);
		}

		/// <summary>
		/// A cheaper check for AI decisions that works on Faction wrappers. Death states not listed
		/// in the switch pass. The ignoreAttackPrerequisites flag skips only the final prerequisite
		/// test.
		/// </summary>
		public bool DecisionTreeIsValidTarget(Faction target, Faction caster, GenericAbility abilityOrigin, bool ignoreAttackPrerequisites)
		{
			switch (AffectedTargetDeathState)
			{
			case DeathState.Alive:
				if (target.Health.IsDeadOrUnconscious)
					return false;
				break;
			case DeathState.Dead:
				if (!target.Health.IsDead)
					return false;
				break;
			case DeathState.Unconscious:
				if (!target.Health.IsUnconsciousButNotDead)
					return false;
				break;
			}

			if (ApplyOnceOnly && abilityOrigin != null && target.CharacterStats != null && target.CharacterStats.StatusEffectManager.HasStatusEffectByOrigin(abilityOrigin))
				return false;

            // Only hostile targets are protected by NonTargetable. Allies carrying the effect
            // still pass this check.
            if (caster.GetRelationship(target) == Relationship.Hostile && target.CharacterStats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.NonTargetable))
                return false;

			if (ignoreAttackPrerequisites)
				return true;

            var prereqCheck = Prerequisites.PassesPrerequisites(caster.gameObject, target.gameObject, target.gameObject, AffectedTargetConditional, ExceptionMode.Catch);
            return prereqCheck;
        }

        /// <summary>
        /// This and the four helpers below all go through GetAffectedTargetType, so the
        /// AttacksTargetAll status on the caster widens their answers as well.
        /// </summary>
        public bool ValidTargetSelf(GameObject caster)
        {
            return TargetTypeUtils.ValidTargetSelf(GetAffectedTargetType(caster));
        }

        public bool ValidTargetAny(GameObject caster)
        {
            return TargetTypeUtils.ValidTargetAny(GetAffectedTargetType(caster));
        }

        public bool ValidTargetAlly(GameObject caster)
        {
            return TargetTypeUtils.ValidTargetAlly(GetAffectedTargetType(caster));
        }

		public bool ValidTargetHostile(GameObject caster)
		{
            return TargetTypeUtils.ValidTargetHostile(GetAffectedTargetType(caster));
		}

		public bool ValidTargetFriendly(GameObject caster)
		{
            return TargetTypeUtils.ValidTargetFriendly(GetAffectedTargetType(caster));
		}

		/// <summary>
		/// Built on the first keyword query. After that it is not rebuilt, so later changes to
		/// Keywords, StatusEffects or AttackOnImpact are not seen. It stays null when no keyword
		/// was found.
		/// </summary>
		private HashSet<KeywordGameData> m_cachedKeywords = null;

		public virtual bool HasKeyword(KeywordGameData keyword)
		{
			CacheKeywords();

			return m_cachedKeywords != null && m_cachedKeywords.Contains(keyword);
		}

		/// <summary>
		/// A single shared empty sequence, so GetKeywords returns a usable sequence even when the
		/// cache set was never created.
		/// </summary>
		private static IEnumerable<KeywordGameData> emptyKeywordEnum = Enumerable.Empty<KeywordGameData>();

		public IEnumerable<KeywordGameData> GetKeywords()
		{
			CacheKeywords();

			return m_cachedKeywords ?? emptyKeywordEnum;
		}

		/// <summary>
		/// Creates the set lazily. Duplicate keywords from different sources collapse into one
		/// entry.
		/// </summary>
		private void CacheKeyword(KeywordGameData keyword)
		{
			if (m_cachedKeywords == null)
				m_cachedKeywords = new HashSet<KeywordGameData>();

			m_cachedKeywords.Add(keyword);
		}

		private bool m_keywordsCached = false;
		/// <summary>
		/// Merges keywords from three sources: the attack's own list, each status effect's list,
		/// and AttackOnImpact, which recurses through that attack's own cache. The flag is set only
		/// at the end.
		/// </summary>
		private void CacheKeywords()
		{
			if (m_keywordsCached)
				return;

			if (Keywords != null)
			{
				for (int ii = 0; ii < Keywords.Count; ++ii)
				{
					CacheKeyword(Keywords[ii]);
				}
			}

			if (StatusEffects != null)
			{
				for (int effectIndex = 0; effectIndex < StatusEffects.Count; ++effectIndex)
				{
					var statusKeywords = StatusEffects[effectIndex].Keywords;
					for (int keywordIndex = 0; keywordIndex < statusKeywords.Count; keywordIndex++)
					{
						CacheKeyword(statusKeywords[keywordIndex]);
					}
				}
			}

			// Only AttackOnImpact contributes here. ExtraAttack keywords are not merged.
			if (!IsNullOrEmpty(AttackOnImpact))
			{
				foreach (var keyword in AttackOnImpact.GetKeywords())
				{
					CacheKeyword(keyword);
				}
			}

			m_keywordsCached = true;
		}
			
		/// <summary>
		/// True if this attack or any nested attack deals the given damage type.
		/// </summary>
		public virtual bool HasDamageType(DamageType damageType)
		{
            if (DamageData != null && DamageData.DamageType == damageType)
                return true;

            foreach (var attack in GetAdditionalAttacks())
            {
                if (attack.HasDamageType(damageType))
                    return true;
            }

	        return false;
		}

		//This will return true if any status effect has a Duration
		public virtual bool HasStatusEffectWithDuration()
		{
			// Only effects using UseDurationTime count. The search then continues through nested
			// attacks.
			if (StatusEffects.Any(effect => effect.DurationType == StatusEffectDurationType.UseDurationTime))
				return true;

			foreach (var attack in GetAdditionalAttacks())
			{
				if (attack.HasStatusEffectWithDuration())
					return true;
			}

			return false;
		}

		/// <summary>
		/// Zero or negative cast duration counts as instant. The owner is not consulted.
		/// </summary>
		public bool IsCastSpeedInstant(GameObject owner)
		{
			return CastSpeed.Duration <= 0;
		}

		/// <summary>
		/// An instance's attack variation takes precedence over the data's own, in this method and
		/// in the duration methods below.
		/// </summary>
		public AdjustedValue GetBaseAnimationHitTime(AttackBase instance, GameObject owner)
		{
			AttackVariationGameData variation = instance == null ? AttackVariation : instance.AttackVariation;
			return variation.GetPreHitDuration(owner, DebugName);
		}
		
		/// <summary>
		/// Looping variations with a positive cast speed use the cast duration. Otherwise the
		/// variation's pre-hit duration is used. For example, a looping variation with a 3 s cast
		/// and 0.8 s pre-hit gives 3; a non-looping one gives 0.8.
		/// </summary>
		public AdjustedValue GetBaseAnimationHitDuration(AttackBase instance = null, GameObject owner = null, StatBreakdown breakdown = null)
		{
			AttackVariationGameData variation = instance == null ? AttackVariation : instance.AttackVariation;
			if (variation.GetSupportsLooping(owner, DebugName) && CastSpeed.Duration > 0)
				return StatBreakdown.SetBaseValue(breakdown, CastSpeed.Duration);
			return StatBreakdown.SetBaseValue(breakdown, variation.GetPreHitDuration(owner, DebugName));
		}

		/// <summary>
		/// CharacterStats, when present, adjusts the base duration, for example through speed
		/// modifiers, and records those adjustments in the breakdown.
		/// </summary>
		public AdjustedValue GetAnimationHitDuration(AttackBase instance, GameObject owner, StatBreakdown breakdown = null)
		{
			var hitDuration = GetBaseAnimationHitDuration(instance, owner, breakdown);

			var stats = ComponentUtils.GetComponent<CharacterStats>(owner);
			if (stats != null)
				hitDuration = stats.AdjustAttackDuration(hitDuration, instance, breakdown);

			return hitDuration;
		}

		/// <summary>
		/// The adjusted total minus the unadjusted pre-hit time. A 3 s cast adjusted to 2.7 s with
		/// a 0.8 s pre-hit leaves 1.9 s of looping.
		/// </summary>
		public AdjustedValue GetAnimationLoopTime(AttackBase instance, GameObject owner)
		{
			var loopTime = GetAnimationHitDuration(instance, owner) - GetBaseAnimationHitTime(instance, owner);
			return loopTime;
		}

		/// <summary>
		/// The instance must not be null, because its Owner is read directly. The attack counts as
		/// a weapon attack when it has a WeaponOrigin.
		/// </summary>
		public AdjustedValue GetRecoveryDuration(AttackBase instance, StatBreakdown breakdown = null)
		{
			return GetRecoveryDuration(instance, instance.Owner, instance.WeaponOrigin != null, breakdown);
		}

		/// <summary>
		/// Beyond the comment below: the animation-based value is the base hit duration (before
		/// stat adjustment) times the global recovery multiplier, so 1.0 s × 1.5 gives 1.5 s.
		/// CharacterStats then adjusts the result, and it never drops below zero.
		/// </summary>
		public AdjustedValue GetRecoveryDuration(AttackBase instance, GameObject owner, bool isWeapon, StatBreakdown breakdown=null)
		{
			CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(owner);

			float recoveryTime;
				
			// determining recovery time is intended to work like this:
			// By default, the recovery time is directly tied to the attack's animation length (times the scalar).
			// If the attack instace specifies a specific recovery time to be used instead, it takes precidence.
			// Otherwise, if the attack data specifies a recovery times to be used instead, it takes precidence.
			RecoveryTimeGameData recoveryData = instance == null ? RecoveryTime : instance.RecoveryTime;
			if (!IsNullOrEmpty(recoveryData))
				recoveryTime = recoveryData.Duration;
			else
				recoveryTime = (float)GetBaseAnimationHitDuration(instance, owner) * GlobalGameSettingsGameData.Instance.GlobalRecoveryMultiplier;

			AdjustedValue time = StatBreakdown.SetBaseValue(breakdown, recoveryTime);
		
			if (stats != null)
				time = stats.AdjustRecoveryTime(time, instance, this, isWeapon, breakdown);

			// NegateNextRecovery is consumed only when there is positive recovery to cancel. An
			// attack with no recovery leaves the effect for a later one.
			if (time > float.Epsilon)
            {
				if (stats != null && stats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.NegateNextRecovery))
				{
					// Clears every effect of this type, so reading the recovery duration with such
					// an effect present consumes it.
					stats.StatusEffectManager.ClearStatusEffectsByType(StatusEffectType.NegateNextRecovery);
					return 0F;
				}

				if (time < 0F)
                    return 0F;

				return time;
            }

		    return 0;
		}

        /// <summary>
        /// Order matters. Start from the base rating, adjust through the ability origin, then the
        /// triggering ability, then the flat status bonus, and multiply last. For example, 5 base,
        /// +2 from the ability gives 7, +1 flat gives 8, and ×1.25 gives 10. The context defaults
        /// to the owner's StatusEffectManager.
        /// </summary>
        public AdjustedValue CalculatePenetration(AttackBase attack, GameObject owner, StatusEffectContext context=null, StatBreakdown breakdown = null)
        {
            AdjustedValue result = StatBreakdown.SetBaseValue(breakdown, PenetrationRating);
			if (attack != null)
			{
				if (attack.AbilityOrigin != null)
					result = attack.AbilityOrigin.AdjustPenetration(result, owner, attack.Empowered, breakdown);

				if (attack.TriggeringAbility != null)
					result = attack.TriggeringAbility.AdjustPenetration(result, owner, attack.Empowered, breakdown);
			}

            if (context == null)
                context = ComponentUtils.GetComponent<StatusEffectManager>(owner);
            if (context != null)
            {
				result = context.CalculateStatValueForAttack(result, StatusEffectType.PenetrationRating, attack, this, breakdown);
				// The multiplier is applied after the additive bonuses, so it scales them too.
				result.Multiply(context.CalculateStatValueForAttack(StatusEffectType.PenetrationMult, attack, this, breakdown));
            }
            return result;
        }

        public virtual bool IsNormalAttack { get { return TreatAsWeapon; } }

        public string GetName(Gender gender) { return string.Empty; }

        /// <summary>
        /// Adds only this attack's own effects. The buffer must not be null.
        /// </summary>
        public void GetContextStatusEffectData(List<StatusEffectGameData> buffer) { buffer.AddRange(StatusEffects); }

        /// <summary>
        /// Tags each text entry with this attack as its source.
        /// </summary>
        protected void AddStringEffect(string target, string effect, bool hostile, StringEffects stringEffects)
        {
            StatBlockUtils.AddStringEffect(target, new StringEffect(effect, this, hostile), stringEffects);
        }

	    /// <summary>
	    /// Counts the attack as a weapon attack only when an instance exists and has a
	    /// WeaponOrigin.
	    /// </summary>
	    public string GetString(AttackBase instance, GameObject character, StringEffects stringEffects, StatusEffectContext context, StatBlockUtils.StringKeyColors color)
	    {
			return GetString(instance, instance != null && instance.WeaponOrigin != null, character, stringEffects, context, color);
	    }

		/// <summary>
		/// Both branches build the same kinds of lines in a different order. The weapon branch
		/// starts with damage and penetration, then range, one effect tag line and timing. The
		/// other branch starts with timing and shows penetration near the end, with no damage line
		/// or tag line. Nested attacks only add to stringEffects here. TrimEnd strips the newline
		/// left by the last AppendLine.
		/// </summary>
		public string GetString(AttackBase instance, bool isWeapon, GameObject character, StringEffects stringEffects, StatusEffectContext context, StatBlockUtils.StringKeyColors color)
		{
			var result = new StringBuilder();

			var rangedAttack = this as AttackRangedGameData;

			var stats = ComponentUtils.GetComponent<CharacterStats>(character);

			if (isWeapon)
			{
				// Subclasses that return false from AffectsTarget drop the main-target damage
				// line.
				if (DoesDamage && AffectsTarget())
				{
					result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(428), color, DamageData.GetString(stats, context, this, instance)));
				}

				if (DoesDamageExceptRaw)
				{
                    // Penetration is worked out with a breakdown so the tooltip can show how it is
                    // built up, not just the total.
                    var penBreakdown = StatBreakdownUtility.AllocatePenetrationBreakdown();
					penBreakdown.Total = (float)CalculatePenetration(instance, character, context, penBreakdown);
					result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(2585), color, penBreakdown.FormatBase()));
				}

				var attackRange = GetRangeString(instance, character);

				// Multi-hit ranged attacks show only a damage multiplier line, and only when that
				// multiplier is not 1. Other bouncing attacks append the bounce reach to the range
				// text, joined with " + ".
				if (GetMaxBounces(instance, false) > 0)
				{
					var bounceRange = string.Empty;
					if (rangedAttack != null && rangedAttack.IsMultiHit)
					{
						if (rangedAttack.BounceData.Multiplier != 1)
							result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(2407), color, (GuiStringTable.Format(1329, TextUtils.MultiplierAsPercentBonus(rangedAttack.BounceData.Multiplier)))));
					}
					else
					{
						bounceRange = GuiStringTable.Format(1626, TextUtils.FormatDistance(BounceData.Range));
					}

					attackRange = TextUtils.Join(" + ", attackRange, bounceRange);
				}

				if (!string.IsNullOrEmpty(attackRange))
				{
					result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(444), color, attackRange));
				}

				// Fills stringEffects for the main target, then turns only the first key into a
				// single tag line. The break leaves the other keys in place for the AddEffects
				// call further down.
				if (AffectsTarget() && stringEffects != null)
				{
					AddEffects(instance, GetMainTargetString(instance), character, 1, stringEffects, TargetType.None, context);
					foreach (KeyValuePair<string, List<StringEffect>> effectPair in stringEffects.Effects)
					{
						// There are sometimes too many skill tags to fit on the UI, so we have to filter ones that are really redundant
						//keep the two and three word string effects
						//i.e. one or two action phrases and a descriptor
						if (effectPair.Value.Count >= 2)
						{
							// Walks down from the end so removals don't shift the items still to
							// be visited. A list of 5 loses indices 4, 3 and 2, keeping the first
							// two.
							for (int i = effectPair.Value.Count - 1; i > 1; i--)
							{
								StatBlockUtils.RemoveStringEffect(effectPair.Key, effectPair.Value[i], stringEffects);
							}
						}

						string effectsString = Game.UI.UIItemInspectStringEffect.GetEffectsString(stats, effectPair.Value, context);

						// Strip prefix from skill tags (Stats/Passives)
						if (effectsString.Contains('|'))
						{
							// Keeps the text after the first '|' and drops its first character.
							// For example, "Tag| text" becomes " text" and then "text".
							effectsString = Glossary.AddUrlTags(effectsString.Split('|')[1].Substring(1));
						}
						if (effectsString.Contains("\n"))
						{
							// Only the first line of a multi-line effect string is kept for the
							// tag line.
							effectsString = effectsString.Substring(0, effectsString.IndexOf("\n"));
						}
						if (!string.IsNullOrEmpty(effectsString))
						{
							result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(4455), color, effectsString));
						}
						// Removes this key's effects from the shared collection, so the later
						// AddEffects call and its readers don't see them again.
						StatBlockUtils.ClearStringEffect(effectPair.Key, stringEffects);
						break;
					}
				}

				// Execute time and recovery speed info
				int hitDurationStringTableIndex = isWeapon ? GuiStringTable.RowIndex("AvgWeaponExecuteDuration") : GuiStringTable.RowIndex("AvgMagicExecuteDuration");

				StatBreakdown hitTime = new StatBreakdown(StringTableType.Gui, hitDurationStringTableIndex);
				hitTime.SetFormatSeconds();

				// A zero or negative duration shows a fixed text instead of seconds.
				hitTime.Total = (float)GetAnimationHitDuration(instance, character, hitTime);
				if (hitTime.Total <= 0)
				{
					result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(hitDurationStringTableIndex), color, GuiStringTable.GetText(1507)));
				}
				else
				{
					result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(hitDurationStringTableIndex), color, StatBlockUtils.FormatBase(GuiStringTable.Seconds(hitTime.Total), hitTime.GetString(GuiStringTable.Comma(), false), hitTime.GetAdjustedValueLinkProtocol())));
				}

			
				AddRecoveryTimeString(result, instance, character, isWeapon, color);
			
				// Joins this attack's area text with that of each nested attack using " + ". Empty
				// parts are passed to TextUtils.Join like any other.
				var areaOfEffectString = GetAoeString(instance, character, color);

				foreach (var addAttack in GetAdditionalAttacks())
				{
					string addAttackString = addAttack.GetAoeString(instance, character, color);
					areaOfEffectString = TextUtils.Join(" + ", areaOfEffectString, addAttackString);
				}

				// A second bounce count, this time with a breakdown, so its formatted text can
				// show the components.
				StatBreakdown maxBounces = new StatBreakdown(StringTableType.Gui, -1);
				maxBounces.Total = GetMaxBounces(instance, false, maxBounces);
				if (rangedAttack != null && rangedAttack.IsMultiHit && maxBounces.Total > 0)
				{
					if (!string.IsNullOrEmpty(areaOfEffectString))
						areaOfEffectString += GuiStringTable.Comma();

					areaOfEffectString += GuiStringTable.Format(2406, maxBounces.FormatBase());
				}

				if (!string.IsNullOrEmpty(areaOfEffectString))
				{
					// Attacks that must hit an object first name the first target (any target or
					// the valid target type) before the spread text.
					if (RequiresHitObject)
					{
						string target;
						if (TargetTypeUtils.ValidTargetAny(AffectedTargetType))
							target = GuiStringTable.GetText(1595);
						else
							target = GuiStringTable.Format(1600, TargetTypeUtils.GetValidTargetString(AffectedTargetType));
						areaOfEffectString = target + " + " + areaOfEffectString;
					}
					
					result.AppendLine(StatBlockUtils.FormatWC(GuiStringTable.GetText(1590), color, areaOfEffectString));
				}

				var durationString = GetDurationString(instance, character, color);
				if (!string.IsNullOrEmpty(durationString))
				{
					result.AppendLine(durationString);
				}

				if (InterruptsOn != HitType.None)
				{
					result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(2587), color, GuiStringTable.GetHitTypeString(InterruptsOn)));
				}

				if (stringEffects != null)
				{
					if (AffectsTarget())
						AddEffects(instance, GetMainTargetString(instance), character, 1, stringEffects, TargetType.None, context);

					// Bounce targets get their own effect entries, with damage scaled by the
					// bounce multiplier. AlwaysBounceAtEnemies forces All_Hostiles as the target
					// type.
					if (maxBounces.Total > 0 && RequiresHitObject)
					{
						string targetText = TargetTypeUtils.ValidTargetAny(AffectedTargetType)
                                            ? GuiStringTable.GetText(1613)
                                            : GuiStringTable.Format(1613, GuiStringTable.Format(1278, maxBounces.Total));

						string targetAutoString = TargetTypeUtils.ValidTargetAny(AffectedTargetType)
                                                  ? GuiStringTable.GetText(1608)
                                                  : GuiStringTable.Format(1608, GuiStringTable.Format(1278, maxBounces.Total));

						FormattableTarget target = new FormattableTarget(targetText, targetAutoString);
						AddEffects(instance, target, character, BounceData.Multiplier, stringEffects, BounceData.AlwaysBounceAtEnemies ? TargetType.All_Hostiles : TargetType.None, context);
					}

					// The returned strings are not used. These calls run only to add the nested
					// attacks' effects into the shared stringEffects.
					if (!IsNullOrEmpty(ExtraAttack))
					{
						ExtraAttack.GetString(instance, character, stringEffects, context, StatBlockUtils.StringKeyColors.Default);
					}
					if (!IsNullOrEmpty(AttackOnImpact))
					{
						AttackOnImpact.GetString(instance, character, stringEffects, context, StatBlockUtils.StringKeyColors.Default);
					}
					// A hook for subclasses to add extra effect entries. The base version adds
					// nothing.
					GetAdditionalEffects(instance, stringEffects, character);
				}
			}
			else
			{
				// Execute time and recovery speed info
				int hitDurationStringTableIndex = isWeapon ? GuiStringTable.RowIndex("AvgWeaponExecuteDuration") : GuiStringTable.RowIndex("AvgMagicExecuteDuration");

				// Unlike the weapon branch, timing comes first here, and there is no damage line
				// or trimmed tag line.
				StatBreakdown hitTime = new StatBreakdown(StringTableType.Gui, hitDurationStringTableIndex);
				hitTime.SetFormatSeconds();

				hitTime.Total = (float)GetAnimationHitDuration(instance, character, hitTime);
				if (hitTime.Total <= 0)
				{
					result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(hitDurationStringTableIndex), color, GuiStringTable.GetText(1507)));
				}
				else
				{
					result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(hitDurationStringTableIndex), color, StatBlockUtils.FormatBase(GuiStringTable.Seconds(hitTime.Total), hitTime.GetString(GuiStringTable.Comma(), false), hitTime.GetAdjustedValueLinkProtocol())));
				}
				
				AddRecoveryTimeString(result, instance, character, isWeapon, color);
			
				var attackRange = GetRangeString(instance, character);

				if (GetMaxBounces(instance, false) > 0)
				{
					var bounceRange = string.Empty;
					if (rangedAttack != null && rangedAttack.IsMultiHit)
					{
						if (rangedAttack.BounceData.Multiplier != 1)
							result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(2407), color, (GuiStringTable.Format(1329, TextUtils.MultiplierAsPercentBonus(rangedAttack.BounceData.Multiplier)))));
					}
					else
					{
						bounceRange = GuiStringTable.Format(1626, TextUtils.FormatDistance(BounceData.Range));
					}

					attackRange = TextUtils.Join(" + ", attackRange, bounceRange);
				}
				
				if (!string.IsNullOrEmpty(attackRange))
				{
					result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(444), color, attackRange));
				}

				var areaOfEffectString = GetAoeString(instance, character, color);

				foreach (var addAttack in GetAdditionalAttacks())
				{
					string addAttackString = addAttack.GetAoeString(instance, character, color);
					areaOfEffectString = TextUtils.Join(" + ", areaOfEffectString, addAttackString);
				}

				StatBreakdown maxBounces = new StatBreakdown(StringTableType.Gui, -1);
				maxBounces.Total = GetMaxBounces(instance, false, maxBounces);
				if (rangedAttack != null && rangedAttack.IsMultiHit && maxBounces.Total > 0)
				{
					if (!string.IsNullOrEmpty(areaOfEffectString))
						areaOfEffectString += GuiStringTable.Comma();

					areaOfEffectString += GuiStringTable.Format(2406, maxBounces.FormatBase());
				}
				
				if (!string.IsNullOrEmpty(areaOfEffectString))
				{
					if (RequiresHitObject)
					{
						string target;
						if (TargetTypeUtils.ValidTargetAny(AffectedTargetType))
							target = GuiStringTable.GetText(1595);
						else
							target = GuiStringTable.Format(1600, TargetTypeUtils.GetValidTargetString(AffectedTargetType));
						areaOfEffectString = target + " + " + areaOfEffectString;
					}
					
					result.AppendLine(StatBlockUtils.FormatWC(GuiStringTable.GetText(1590), color, areaOfEffectString));
				}

				var durationString = GetDurationString(instance, character, color);
				if (!string.IsNullOrEmpty(durationString))
				{
					result.AppendLine(durationString);
				}
				
				
				if (InterruptsOn != HitType.None)
				{
					result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(2587), color, GuiStringTable.GetHitTypeString(InterruptsOn)));
				}

				// In this branch penetration is listed after interrupts, using a plain
				// StatBreakdown.
				if (DoesDamageExceptRaw)
				{
					StatBreakdown penBreakdown = new StatBreakdown();
					penBreakdown.Total = (float)CalculatePenetration(instance, character, context, penBreakdown);
					result.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(2585), color, penBreakdown.FormatBase()));
				}

				if (stringEffects != null)
				{
					if (AffectsTarget())
						AddEffects(instance, GetMainTargetString(instance), character, 1, stringEffects, TargetType.None, context);

					if (maxBounces.Total > 0 && RequiresHitObject)
					{
						string targetText = TargetTypeUtils.ValidTargetAny(AffectedTargetType)
                                            ? GuiStringTable.GetText(1613)
                                            : GuiStringTable.Format(1613, GuiStringTable.Format(1278, maxBounces.Total));

						string targetAutoString = TargetTypeUtils.ValidTargetAny(AffectedTargetType)
                                                  ? GuiStringTable.GetText(1608)
                                                  : GuiStringTable.Format(1608, GuiStringTable.Format(1278, maxBounces.Total));

						FormattableTarget target = new FormattableTarget(targetText, targetAutoString);
						AddEffects(instance, target, character, BounceData.Multiplier, stringEffects, BounceData.AlwaysBounceAtEnemies ? TargetType.All_Hostiles : TargetType.None, context);
					}

					if (!IsNullOrEmpty(ExtraAttack))
					{
						ExtraAttack.GetString(instance, character, stringEffects, context, StatBlockUtils.StringKeyColors.Default);
					}
					if (!IsNullOrEmpty(AttackOnImpact))
					{
						AttackOnImpact.GetString(instance, character, stringEffects, context, StatBlockUtils.StringKeyColors.Default);
					}
					GetAdditionalEffects(instance, stringEffects, character);
				}
			
				
			}

			return result.ToString().TrimEnd();
		}

		/// <summary>
		/// The same row is used for the breakdown label and the property name. Note that
		/// GetRecoveryDuration can consume a NegateNextRecovery effect on the character.
		/// </summary>
		protected virtual void AddRecoveryTimeString(StringBuilder stringBuilder, AttackBase instance, GameObject character, bool isWeapon, StatBlockUtils.StringKeyColors color)
		{
			StatBreakdown recoveryTime = new StatBreakdown(StringTableType.Gui, 1542);
			recoveryTime.SetFormatSeconds();
			recoveryTime.Total = (float)GetRecoveryDuration(instance, character, isWeapon, recoveryTime);
			stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(1542), color, StatBlockUtils.FormatBase(GuiStringTable.Seconds(recoveryTime.Total), recoveryTime.GetString(GuiStringTable.Comma(), false), recoveryTime.GetAdjustedValueLinkProtocol())));
		}
		/// <summary>
		/// Subclasses return false to leave out main-target damage and effect entries in GetString.
		/// </summary>
		protected virtual bool AffectsTarget() { return true; }

        /// <summary>
        /// The target type comes from externalTargets unless that is None, in which case the
        /// caster-adjusted type is used. Damage text is added when a damage type is set and
        /// DamageData reports damage. Status effects are listed through a formatter whose origin is
        /// the instance, or this data when there is none. Push text is added last.
        /// </summary>
        public void AddEffects(AttackBase instance, FormattableTarget formatTarget, GameObject character, float bounceDamageMult, StringEffects stringEffects, TargetType externalTargets, StatusEffectContext context)
        {
		        var stats = ComponentUtils.GetComponent<CharacterStats>(character);

		        var selectFrom = externalTargets == TargetType.None ? GetAffectedTargetType(character) : externalTargets;

                string target = formatTarget.GetText(selectFrom);

				var targetQualifier = GetTargetQualifiers();
				if (!string.IsNullOrEmpty(targetQualifier))
				{
					target += GuiStringTable.Format(1731, targetQualifier);
				}

	            bool hostile = DamageData != null && DamageData.DamageType != DamageType.None && DamageData.DoesDamage;

	            if (hostile)
	            {
	                AddStringEffect(target, DamageData.GetString(stats, context, this, instance, bounceDamageMult), hostile, stringEffects);
	            }

		        // Positive or zero distances use one row. Negative distances use another and show
		        // the absolute value, so -2 is formatted as 2. The text is built even for zero,
		        // but it is added only when the distance is nonzero.
		        var pushText = PushDistance >= 0
                						? GuiStringTable.Format(1614, TextUtils.FormatDistance(PushDistance))
                						: GuiStringTable.Format(1901, TextUtils.FormatDistance(-PushDistance));
                StatusEffectTextUtility.ListToStringEffects(new StatusEffectListFormatProvider(StatusEffectFormatMode.Attack, instance ?? (IStatusEffectOriginLite)this), StatusEffects, this, formatTarget, targetQualifier, selectFrom, stringEffects);

		        if (PushDistance != 0)
                    AddStringEffect(target, pushText, true, stringEffects);
        }

		//Get any attacks that this attack may create
		public virtual IEnumerable<AttackBaseGameData> GetAdditionalAttacks()
		{
			// A lazy iterator: AttackOnImpact first, then ExtraAttack, each only when set. Every
			// recursive query in this class walks this sequence.
			if (!IsNullOrEmpty(AttackOnImpact))
				yield return AttackOnImpact;

			if (!IsNullOrEmpty(ExtraAttack))
				yield return ExtraAttack;
		}

		/// <summary>
		/// A hook for subclasses. The base version adds nothing.
		/// </summary>
		public virtual void GetAdditionalEffects(AttackBase instance, StringEffects stringEffects, GameObject character)
		{}

		/// <summary>
		/// Returns empty when range is not used, when the distance is 1 or less, or when the
		/// ability is modal or passive. The first distance read, without a breakdown, only decides
		/// this. The second fills the breakdown. A 10 m attack shows its breakdown formatted in
		/// meters.
		/// </summary>
		protected virtual string GetRangeString(AttackBase instance, GameObject character)
		{
			var ability = instance == null || instance.AbilityOrigin == null ? null : instance.AbilityOrigin.GenericAbilityData;

			if (IsRangeUsed && (float)GetTotalAttackDistance(character, instance, null) > 1) // Range 1 is just melee
			{
				if(ability != null)
				{
					if (ability.IsModal || ability.IsPassive)
					{
						return string.Empty;
					}
				}

				StatBreakdown totalAttackDistance = new StatBreakdown(StringTableType.Gui, -1);
				totalAttackDistance.SetFormatMeters();
				totalAttackDistance.Total = (float)GetTotalAttackDistance(character, instance, totalAttackDistance);

				return totalAttackDistance.FormatBase();
			}

			return string.Empty;
		}

		/// <summary>
		/// The base version describes only bounces, and only for attacks that need a hit object.
		/// Exactly one bounce and more than one bounce use different rows. Always-hostile bouncing
		/// adds an extra argument to the row.
		/// </summary>
		protected virtual string GetAoeString(AttackBase instance, GameObject character, StatBlockUtils.StringKeyColors color)
		{
			string areaOfEffects = string.Empty;

			StatBreakdown maxBounces = new StatBreakdown(StringTableType.Gui, -1);
			maxBounces.Total = GetMaxBounces(instance, false, maxBounces);
			if (maxBounces.Total > 0 && RequiresHitObject)
			{
				if (BounceData.AlwaysBounceAtEnemies)
				{
					areaOfEffects = GuiStringTable.Format(maxBounces.Total > 1 ? 1602 : 1601, maxBounces.FormatBase(), GuiStringTable.GetText(1598));
				}
				else
				{
					areaOfEffects = GuiStringTable.Format(maxBounces.Total > 1 ? 1608 : 1607, maxBounces.FormatBase());
				}
			}
			return areaOfEffects;
		}

		/// <summary>
		/// Self and AnimalCompanion wrap the area text in a template chosen by the caster's gender.
		/// All other cases return it unchanged.
		/// </summary>
		public string FormatAoeFromTarget(GameObject caster, string aoe)
		{
			switch (ForcedTarget)
			{
				case AttackForcedTarget.Self:						return GuiStringTable.GetText(1592, CharacterStatsUtility.GetGender(caster)).Format(aoe);
				case AttackForcedTarget.AnimalCompanion:			return GuiStringTable.GetText(2456, CharacterStatsUtility.GetGender(caster)).Format(aoe);
				case AttackForcedTarget.AnimalCompanionMaster:		return aoe;
			}
			return aoe;
		}

		/// <summary>
		/// Subclasses override this to supply a duration line. An empty result is skipped by
		/// GetString.
		/// </summary>
		public virtual string GetDurationString(AttackBase instance, GameObject character, StatBlockUtils.StringKeyColors color)
		{
			return string.Empty;
		}

		/// <summary>
		/// For self-targeted attacks the ability can supply its own self wording. Without an
		/// ability, the generic self target is used.
		/// </summary>
		public virtual FormattableTarget GetMainTargetString(AttackBase instance)
		{
			if (ForcedTarget == AttackForcedTarget.Self)
			{
				var ability = instance == null || instance.AbilityOrigin == null ? null : instance.AbilityOrigin.GenericAbilityData;
				return ability == null ? StatBlockUtils.TARGET_SELF : ability.GetSelfTarget();
			}
			if (ForcedTarget == AttackForcedTarget.AnimalCompanion)
				return StatBlockUtils.TARGET_ANIMALCOMPANION;
			return StatBlockUtils.GENERAL_TARGET;
		}

		/// <summary>
		/// An empty result makes AddEffects skip the qualifier suffix.
		/// </summary>
		protected string GetTargetQualifiers()
		{
            return string.Empty;
		}

		public FormattableTarget GetSelfTarget()
		{
			return StatBlockUtils.TARGET_SELF;
		}

        #region IIcon

        /// <summary>
        /// Returns a default SpriteKey.
        /// </summary>
        public SpriteKey GetSpriteIcon()
	    {
            return new SpriteKey();
		}

		#endregion
	}
}
