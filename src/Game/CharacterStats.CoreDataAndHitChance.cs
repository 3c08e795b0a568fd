/*
 * Stores a creature's build and runtime combat state, and rerolls the hit type of each attack in
 * two stages. The attacker's status effects can move the result up or down one step in
 * AdjustHitTypeOfOutgoingAttack, and the target's effects can do the same in
 * AdjustHitTypeOfIncomingAttack. Every modifier is read through the StatusEffectManager property,
 * which finds or adds the manager component on first use and caches it. Damage is scaled by
 * comparing penetration against armor, and skill totals are summed from base values and effects.
 * Flanking is tracked in the m_flankers list, which CheckToAddFlanked and CheckToRemoveFlanked
 * keep in step as threateners arrive and leave, adding or clearing the Flanked affliction.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Onyx;
using Game;
using Game.GameData;
using Game.UI;
using OEIFormats;
using Debug = UnityEngine.Debug;

namespace Game
{
    /// <summary>
    /// This component is responsible for creature stats.
    /// If a creature is removed from the game, this component will save the stats so all data can be regenerated 
    /// on the next load
    /// </summary>
    public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
    {
        /// <summary>
        /// One identifier shared by every instance, since the field is static and readonly.
        /// </summary>
        public static readonly Guid TypeID = new Guid("a6e5bbdc-258a-48ad-bb14-6fee6ef285b6");
        private static bool s_debugStats = false;

        /// <summary>
        /// Each value is a distinct power of two so flags can be combined with bitwise OR; for
        /// example Attributes | Skills is 6 and tests true for both bits.
        /// </summary>
        [Flags]
        public enum DebugFlags
        {
            Properties = 1,
            Attributes = 2,
            Skills = 4,
            Team = 8,
            Abilities = 16,
            StatusEffects = 32,
            Sticky = 64,
            Resources = 128,
            Keywords = 256,
        }

        /// <summary>
        /// The character's build: level, identity game data, per-class level data, known
        /// unlockables, skill values and base attributes, with a Copy that gives each container its
        /// own instance.
        /// </summary>
        public class CoreData : IHasCharacterClasses
        {
            public int CharacterLevel;
            public GenderGameData Gender;
            public RaceGameData Race;
            public Subrace Subrace;
            public Dictionary<CharacterClass, CharacterClassLevelData> AllClassLevelData =
                DictionaryHelper.CreateWithEnumKey<CharacterClass, CharacterClassLevelData>(12);

            public CultureGameData Culture;
            public BackgroundGameData Background;
            public SpeakerGameData Speaker;
            public List<GameDataObject> KnownUnlockables = new List<GameDataObject>();
            public Dictionary<SkillGameData, int> SkillValues = new Dictionary<SkillGameData, int>();
            /// <summary>
            /// Copy always builds a six-element array and copies this array's length into it, so
            /// this array should stay at six entries.
            /// </summary>
            public int[] BaseAttributes = new int[6];
            public bool IsHiredAdventurer;

            public bool IsPlayerCharacter;
            public bool IsPartyMember;

            public CoreData()
            {
            }

            /// <summary>
            /// Game data references (gender, race, culture, background, speaker, skill keys,
            /// unlockables) are shared with the source. The lists and dictionaries are new
            /// containers, and each class level entry is duplicated through its own Copy. Adding to
            /// or removing from the copy's collections therefore leaves the original untouched.
            /// </summary>
            public CharacterStats.CoreData Copy()
            {
                CharacterStats.CoreData coreData = new CharacterStats.CoreData();
                coreData.CharacterLevel = this.CharacterLevel;
                coreData.Gender = this.Gender;
                coreData.Race = this.Race;
                coreData.Subrace = this.Subrace;
                // The new instance's dictionary starts empty, so Add cannot hit a duplicate key
                // here.
                foreach (KeyValuePair<CharacterClass, CharacterClassLevelData> keyValuePair in this.AllClassLevelData)
                    coreData.AllClassLevelData.Add(keyValuePair.Key, keyValuePair.Value.Copy());
                coreData.Culture = this.Culture;
                coreData.Background = this.Background;
                coreData.Speaker = this.Speaker;
                coreData.KnownUnlockables = new List<GameDataObject>(this.KnownUnlockables);
                coreData.IsPlayerCharacter = this.IsPlayerCharacter;
                coreData.IsHiredAdventurer = this.IsHiredAdventurer;
                coreData.IsPartyMember = this.IsPartyMember;
                using (Dictionary<SkillGameData, int>.Enumerator enumerator = this.SkillValues.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<SkillGameData, int> current = enumerator.Current;
                        coreData.SkillValues.Add(current.Key, current.Value);
                    }
                }
                for (int index = 0; index < this.BaseAttributes.Length; ++index)
                    coreData.BaseAttributes[index] = this.BaseAttributes[index];
                return coreData;
            }

            /// <summary>
            /// Removes every known unlockable whose ID matches the ability this unlockable grants,
            /// so duplicate entries are all dropped. A null skill, or a null or empty AddAbility,
            /// leaves the list unchanged.
            /// </summary>
            public void RemoveKnownSkill(UnlockableAbility skill)
            {
                if (skill == null)
                    return;
                GameDataObject addAbility = skill.AddAbility;
                if (DataObject.IsNullOrEmpty(addAbility))
                    return;
                // The loop walks backwards so that RemoveAt does not shift an unvisited entry into
                // the current index and cause it to be skipped.
                for (int index = this.KnownUnlockables.Count - 1; index >= 0; --index)
                {
                    if (this.KnownUnlockables[index].ID == addAbility.ID)
                        this.KnownUnlockables.RemoveAt(index);
                }
            }

            /// <summary>
            /// Returns the live dictionary rather than a copy, so changes made by callers alter
            /// this CoreData.
            /// </summary>
            public Dictionary<CharacterClass, CharacterClassLevelData> GetAllClassLevelData()
            {
                return this.AllClassLevelData;
            }
        }

        /// <summary>
        /// Every field is marked NonSerialized, so serializers that honour that attribute skip all
        /// of them.
        /// </summary>
        [Serializable]
        private class PersistentData
        {
            [NonSerialized] public int m_experience;
            [NonSerialized] public int m_notifiedLevel = 1;
            [NonSerialized] public int Level;
            [NonSerialized] public float m_fatigueAccrued;
            [NonSerialized] public int AttackerToHitRollOverride = -1;
            [NonSerialized] public bool EvadeEverything;
            [NonSerialized] public float CurrentGrimoireCooldown;
            [NonSerialized] public float m_detectTimer;
            [NonSerialized] public float RecoveryTimer;
            [NonSerialized] public bool m_hasStartingAbilities;
            [NonSerialized] public Dictionary<ModalGroupGameData, float> ModalCooldownTimers = new Dictionary<ModalGroupGameData, float>();
            [NonSerialized] public List<GenericTalentGameData> m_talents = new List<GenericTalentGameData>();
            [NonSerialized] public OnyxInt EmpowerPointsUsed = new OnyxInt();

            public PersistentData()
            {
            }
        }

        #region Hit Chance
        /// <summary>
        /// Adjusts outgoing attack hit type based off of User's stat mods
        /// </summary>
        /// <param name="damage">Damage Info</param>
        public void AdjustHitTypeOfOutgoingAttack(DamageInfo damage)
        {
            // Stats of the attacker!
            AttackBase attack = damage.Attack;
            // Only one branch runs, chosen by the current hit type in the order crit, plain hit,
            // graze, miss. Each branch can move the result by at most one step and records the
            // responsible effect type in AttackerStatModHitChange.
            if (damage.IsCriticalHit)
            {
                // Is there a modifier to crit hits?
                float critToHit = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusCritToHitChance, attack);
                // A critical hit is demoted to a plain hit with the chance given by the attacker's
                // BonusCritToHitChance effects.
                if (OEIRandom.Chance(critToHit))
                {
                    damage.IsPlainHit = true;
                    damage.AttackerStatModHitChange = StatusEffectType.BonusCritToHitChance;
                }
            }
            else if (damage.IsPlainHit)
            {
                // Four crit-upgrade sources are summed: flat, target-health-gated,
                // target-distance-gated, and the target's difficulty bonus.
                float hitToCrit = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusHitToCritChance, attack);
                CharacterStats targetStats = ComponentUtils.GetComponent<CharacterStats>(damage.Target);
                Health health = ComponentUtils.GetComponent<Health>(damage.Target);
                float hitToCritEnemyHealth = 0;
                if (health != null)
                {
                    // The target's current health ratio is passed as the extra value with
                    // LessThan, so the manager can count only effects whose health condition holds
                    // for this target.
                    hitToCritEnemyHealth = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusHitToCritChanceEnemyHealth, attack, new StatusEffectQueryParams { CompareExtraValue = true, ExtraValue = health.CurrentHealthRatio, ExtraValueOperator = Operator.LessThan });
                }

                // With no target the distance becomes float.MaxValue, so distance-gated effects
                // are compared against that value.
                float distanceToTarget = damage.Target == null ? float.MaxValue : Onyx.Math.Distance2D(transform.position, damage.Target.transform.position);
                float hitToCritEnemyDistance =
                    StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusHitToCritChanceEnemyDistance, attack, new StatusEffectQueryParams
                    {
                        CompareExtraValue = true,
                        ExtraValue = distanceToTarget,
                        ExtraValueOperator = Operator.GreaterThanOrEqualTo
                    });
                // A target without CharacterStats contributes no difficulty bonus.
                float difficulty = targetStats == null ? 0 : targetStats.DifficultyHitToCritBonusChance;
                float totalBonusCritChance = hitToCrit + hitToCritEnemyHealth + difficulty + hitToCritEnemyDistance;
                // A single roll is compared against the summed chance, then matched to cumulative
                // bands to name the source. For example, with hitToCrit 0.1, health 0.05,
                // difficulty 0.2 and distance 0: the total is 0.35, a roll of 0.12 falls in the
                // health band (0.1 to 0.15), and a roll of 0.3 matches no band.
                float critRoll = OEIRandom.FloatValue();
                // An attack that cannot crit skips the upgrade even on a winning roll and moves on
                // to the graze check.
                if (critRoll < totalBonusCritChance && damage.Attack.CanCrit)
                {
                    // The difficulty share is summed into the total but has no band of its own. A
                    // roll that lands only in that share still crits, but leaves
                    // AttackerStatModHitChange unchanged.
                    if (critRoll < hitToCrit)
                    {
                        damage.AttackerStatModHitChange = StatusEffectType.BonusHitToCritChance;
                    }
                    else if (critRoll < (hitToCrit + hitToCritEnemyHealth))
                    {
                        damage.AttackerStatModHitChange = StatusEffectType.BonusHitToCritChanceEnemyHealth;
                    }
                    else if (critRoll < (hitToCrit + hitToCritEnemyHealth + hitToCritEnemyDistance))
                    {
                        damage.AttackerStatModHitChange = StatusEffectType.BonusHitToCritChanceEnemyDistance;
                    }
                    damage.IsCriticalHit = true;
                }
                else
                {
                    // Check for improvement to Graze
                    float hitToGraze = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusHitToGrazeChance, attack);
                    // Failing the crit upgrade, a separate roll can downgrade the hit. Attacks
                    // that cannot graze drop straight to a miss.
                    if (OEIRandom.Chance(hitToGraze))
                    {
                        damage.AttackerStatModHitChange = StatusEffectType.BonusHitToGrazeChance;
                        if (damage.Attack.CanGraze)
                        {
                            damage.IsGraze = true;
                        }
                        else
                        {
                            damage.IsMiss = true;
                        }
                    }
                }
            }
            else if (damage.IsGraze)
            {
                float grazeToHit = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusGrazeToHitChance, attack);
                float grazeToHitMeleeOneHand = 0;
                // The one-hand melee bonus applies only when this attack is the equipped primary
                // melee attack, and the wielder is neither using a two-handed weapon nor dual
                // wielding.
                if (damage.Attack != null && m_equipment != null && !m_equipment.IsWieldingTwoHandedWeapon && !m_equipment.IsDualWielding && m_equipment.PrimaryAttack is AttackMelee && m_equipment.PrimaryAttack == damage.Attack)
                {
                    grazeToHitMeleeOneHand = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusGrazeToHitChanceMeleeOneHand, attack);
                }

                float totalGrazeToHit = grazeToHit + grazeToHitMeleeOneHand;
                // Same banding as the crit case. With grazeToHit 0.2 and the one-hand bonus 0.1, a
                // roll of 0.15 credits the flat bonus and a roll of 0.25 credits the one-hand
                // bonus. Either way the graze becomes a plain hit.
                float chance = OEIRandom.FloatValue();
                if (chance < totalGrazeToHit)
                {
                    if (chance < grazeToHit)
                    {
                        damage.AttackerStatModHitChange = StatusEffectType.BonusGrazeToHitChance;
                    }
                    else
                    {
                        damage.AttackerStatModHitChange = StatusEffectType.BonusGrazeToHitChanceMeleeOneHand;
                    }
                    damage.IsPlainHit = true;
                }
                else
                {
                    // Check for reduction to Miss
                    float grazeToMiss = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusGrazeToMissChance, attack);
                    // Only if the upgrade fails does an independent roll downgrade the graze to a
                    // miss.
                    if (OEIRandom.Chance(grazeToMiss))
                    {
                        damage.AttackerStatModHitChange = StatusEffectType.BonusGrazeToMissChance;
                        damage.IsMiss = true;
                    }
                }

            }
            else if (damage.IsMiss)
            {

                // Check for improvement to Graze
                float missToGraze = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusMissToGrazeChance, attack);
                // This upgrade sets IsGraze without consulting the attack's CanGraze.
                if (OEIRandom.Chance(missToGraze))
                {
                    damage.AttackerStatModHitChange = StatusEffectType.BonusMissToGrazeChance;
                    damage.IsGraze = true;
                }
            }
        }

        /// <summary>
        /// Adjsut incoming attack hit type based off of this object's stat mods
        /// </summary>
        /// <param name="damage">Damage Info</param>
        public void AdjustHitTypeOfIncomingAttack(DamageInfo damage)
        {
            // Stats of the target!
            AttackBase attack = damage.Attack;
            // EvadeEverything overrides all other checks, and also rewrites OriginalHitType so the
            // result reads as a miss from the start.
            if (EvadeEverything)
            {
                damage.OriginalHitType = HitType.Miss;
                damage.IsMiss = true;
                return;
            }
            // The blanket evade roll applies to any non-miss. On success it marks the attack
            // resisted and returns, so no later defender modifier is rolled.
            if (!damage.IsMiss)
            {
                float evadeChance = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.AttackResistance, attack);
                if (OEIRandom.Chance(evadeChance))
                {
                    damage.DefenderStatModHitChange = StatusEffectType.AttackResistance;
                    damage.IsMiss = true;
                    damage.IsResisted = true;
                    return;
                }
            }
            // Stats defending agaisnt an attack
            if (damage.IsCriticalHit)
            {
                // A crit demotion here clears IsCriticalHit instead of setting another flag, so
                // the resulting type is whatever DamageInfo derives from that.
                float critToHit = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyCritToHitChance, attack);
                if (OEIRandom.Chance(critToHit))
                {
                    damage.DefenderStatModHitChange = StatusEffectType.EnemyCritToHitChance;
                    damage.IsCriticalHit = false;
                }
            }
            else if (damage.IsPlainHit)
            {
                float hitToGraze = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyHitToGrazeChance, attack);
                // Defense-specific shares count only for matching defenses: Normal or Reflex adds
                // the deflect/reflex share, Fortitude or Will adds the other, and any other
                // defense adds neither.
                float hitToGrazeReflexDeflect = damage.DefendedBy == DefenseType.Normal || damage.DefendedBy == DefenseType.Reflex ?
                    StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyDeflectReflexHitToGrazeChance, attack) : 0;
                float hitToGrazeFortitudeWill = damage.DefendedBy == DefenseType.Fortitude || damage.DefendedBy == DefenseType.Will ?
                    StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyFortitudeWillHitToGrazeChance, attack) : 0;
                float totalHitToGraze = hitToGraze + hitToGrazeReflexDeflect + hitToGrazeFortitudeWill;
                // One roll against the summed chance, with source bands in the order flat,
                // deflect/reflex, fortitude/will. With 0.1, 0.2 and 0 a roll of 0.25 credits the
                // deflect/reflex effect.
                float chance = OEIRandom.FloatValue();
                if (chance < totalHitToGraze)
                {
                    if (chance < hitToGraze)
                    {
                        damage.DefenderStatModHitChange = StatusEffectType.EnemyHitToGrazeChance;
                    }
                    else if (chance < (hitToGraze + hitToGrazeReflexDeflect))
                    {
                        damage.DefenderStatModHitChange = StatusEffectType.EnemyDeflectReflexHitToGrazeChance;
                    }
                    else
                    {
                        damage.DefenderStatModHitChange = StatusEffectType.EnemyFortitudeWillHitToGrazeChance;
                    }
                    // When the attack is null the source is recorded but the hit type is left as a
                    // plain hit.
                    if (attack != null)
                    {
                        if (attack.CanGraze)
                        {
                            damage.IsGraze = true;
                        }
                        else
                        {
                            damage.IsMiss = true;
                        }
                    }
                }
                else if (attack != null && attack.CanCrit)
                {
                    float hitToCrit = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyHitToCritChance, attack);
                    if (OEIRandom.Chance(hitToCrit))
                    {
                        damage.DefenderStatModHitChange = StatusEffectType.EnemyHitToCritChance;
                        damage.IsCriticalHit = true;
                    }
                }
            }
            else if (damage.IsGraze)
            {
                float grazeToMiss = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyGrazeToMissChance, attack);
                if (OEIRandom.Chance(grazeToMiss))
                {
                    damage.DefenderStatModHitChange = StatusEffectType.EnemyGrazeToMissChance;
                    damage.IsMiss = true;
                }
                else if (damage.DefendedBy == DefenseType.Reflex)
                {
                    float grazeToMissReflexDeflect = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyReflexGrazeToMissChance, attack);
                    if (OEIRandom.Chance(grazeToMissReflexDeflect))
                    {
                        damage.DefenderStatModHitChange = StatusEffectType.EnemyReflexGrazeToMissChance;
                        damage.IsMiss = true;
                    }
                }
            }
        }

        /// <summary>
        /// The defense value is passed by ref, so each handler can alter it in place for the next
        /// handler and the caller.
        /// </summary>
        public delegate void DefenseAdjustmentEvent(DefenseType defenseType, AttackBase attack, GameObject enemy, bool isSecondary, ref int defense);

        public enum EffectType
        {
            Beneficial,
            Hostile,
            All
        }

        public delegate void FatigueLevelChanged(Game.GameData.FatigueLevel newlevel);

        /// <summary>
        /// Only a party member being targeted reveals the enemy's defense type, and only when the
        /// enemy has CharacterStats.
        /// </summary>
        public void RevealSecondaryDefense(GameObject enemy, DefenseType defendedBy)
        {
            // show player the defense type used against them
            if (IsPartyMember)
            {
                CharacterStats enemyStats = enemy.GetComponent<CharacterStats>();
                if (enemyStats != null)
                {
                    enemyStats.RevealDefense(defendedBy);
                }
            }
        }
        #endregion

        /// <summary>
        /// Damage is passed by ref, so a handler can replace the DamageInfo instance seen by the
        /// caller.
        /// </summary>
        public delegate void DamageModifier(ref DamageInfo damage, GameObject enemy);

        /// <summary>
        /// Scales an amount by the penetration-to-armor multiplier. Immunity zeroes the amount but
        /// still runs the rest. Raw damage returns at once, skipping the event and notices. With
        /// testing set, no notices, remembered ratings or events are produced, and isSecondary
        /// keeps a secondary pass from overwriting the ratings remembered on damageInfo.
        /// </summary>
        private float AdjustDamageForArmorHelper(AdjustedValue amount, DamageType dmgType, DamageInfo damageInfo, bool testing, bool isSecondary, StatBreakdown damageBreakdown = null)
        {
            if (this.IsImmuneToDamageType(dmgType))
                amount = (AdjustedValue)0.0f;
            if (dmgType == DamageType.Raw)
                return (float)amount;
            if (damageInfo != null)
            {
                StatBreakdown armorBreakdown = StatBreakdownUtility.AllocateArmorBreakdown();
                StatBreakdown breakdown = StatBreakdownUtility.AllocatePenetrationBreakdown();
                float rating = this.CalculateArmorRating(dmgType, damageInfo.Attack, damageInfo.AttackData, armorBreakdown);
                // Without an attack, the penetration already stored on damageInfo is used.
                AdjustedValue existing = damageInfo.Attack == null ? (AdjustedValue)damageInfo.PenetrationRating : damageInfo.Attack.GetPenetrationRating(breakdown);
                // Critical hits multiply penetration by the global crit penetration factor before
                // the armor comparison.
                if (damageInfo.IsCriticalHit)
                    existing.MultiplyPostAdd(StatBreakdown.AddMultiplicativePostAddBonus(breakdown, (AdjustedValue)GlobalGameSettingsGameData.Instance.CritPenetrationMult, StringTableType.Gui, 56));
                int penetrationIndex = GlobalGameSettingsGameData.Instance.CombatSettingsComponent.GetPenetrationIndex((float)existing, rating);
                float penetrationMultiplier = GlobalGameSettingsGameData.Instance.CombatSettingsComponent.GetPenetrationMultiplier((float)existing, rating);
                // On StoryTime difficulty, attacks by active party members are floored at
                // multiplier 1, so armor never reduces their damage; for example, 0.5 becomes 1.
                if (SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(damageInfo.Attacker) && GameState.Instance.Difficulty == GameDifficulty.StoryTime)
                    penetrationMultiplier = Mathf.Max(1f, penetrationMultiplier);
                // Chooses one of three breakdown labels by penetration index: at or below zero,
                // the last index of the multiplier table, or anything between.
                int gameStringTableId = penetrationIndex <= 0 ? 2946 : (penetrationIndex < GlobalGameSettingsGameData.Instance.PenetrationRatioMultipliers.Length - 1 ? 2947 : 2948);
                amount.Multiply(StatBreakdown.AddMultiplicativeBonus(damageBreakdown, (AdjustedValue)penetrationMultiplier, StringTableType.Gui, gameStringTableId));
                // The low-penetration notice needs all of these: not testing, a multiplier under
                // the notification threshold, an active party attacker, positive damage and a
                // non-miss.
                if (!testing && penetrationMultiplier < (double)GlobalGameSettingsGameData.Instance.NoPenetrationNotification && (SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(damageInfo.Attacker) && (float)damageInfo.DamageAmount > 0.0) && !damageInfo.IsMiss)
                    UIPopcornTextManager.ShowNotice(GuiStringTable.GetText(3960), this.gameObject, 1f);
                if (!testing && !isSecondary)
                {
                    damageInfo.RememberPenetrationRating((float)existing, breakdown);
                    damageInfo.RememberArmorRating(rating, armorBreakdown);
                }
            }
            // The event fires even when damageInfo is null, passing a null attacker in that case.
            if (!testing && this.OnApplyPenetrationRatio != null)
                this.OnApplyPenetrationRatio(this.gameObject, new CombatEventArgs(damageInfo, damageInfo == null ? null : damageInfo.Attacker, this.gameObject));
            if (!testing && (damageInfo == null || !damageInfo.IsMiss) && this.IsImmuneToDamageType(dmgType))
                UIPopcornTextManager.ShowNotice(GuiStringTable.GetText(2188), this.gameObject, 1f);
            return (float)amount;
        }

        /// <summary>
        /// The sum is base value, plus skill-specific effects, plus all-skill effects, plus the
        /// class and background bonus. Each effect total is truncated to int separately, so 2.7 and
        /// 1.6 add 2 and 1 for 3, not 4.
        /// </summary>
        protected int CalculateSkillInternal(SkillGameData skill, int baseValue, StatBreakdown breakdown = null)
        {
            int skillValue = baseValue + (int) this.StatusEffectManager.CalculateValueForStat(StatusEffectType.Skill, new StatusEffectQueryParams()
            {
                Skill = skill
            }, breakdown) + (int) this.StatusEffectManager.CalculateValueForStat(StatusEffectType.SkillAll, breakdown) + this.GetClassBackgroundSkillBonus(skill, breakdown);
            return skillValue;
        }

        private static float fatigueSoundDelay = 180f;
        private static bool s_PlayFatigueSoundWhenNotLoading = false;

        /// <summary>
        /// Pairs the new enemy with every other threatener. Each pair on opposite sides, or any
        /// pair when the flank requirement is one or less, adds both to m_flankers once, fires
        /// OnBeginFlanking once per newly added flanker, and applies the Flanked affliction if
        /// absent. Nothing happens without an AI controller or with fewer threateners than the
        /// requirement.
        /// </summary>
        private void CheckToAddFlanked(AIController newEnemy)
        {
            if(m_aiController == null)
            {
                return;
            }

            if(m_aiController.ThreatenedBy.Count < EnemiesNeededToFlank)
            {
                return;
            }

            // Clean up destroyed game objects
            for(int j = m_flankers.Count - 1; j >= 0; --j)
            {
                // The Unity bool conversion is false for destroyed objects, so this drops flankers
                // whose objects are gone.
                if(!m_flankers[j])
                {
                    m_flankers.RemoveAt(j);
                }
            }

            // Check for threats on either side of this creature
            for(int i = 0; i < m_aiController.ThreatenedBy.Count; ++i)
            {
                AIController threatener = m_aiController.ThreatenedBy[i];
                if(threatener == newEnemy)
                {
                    // The new enemy is skipped so it is never paired with itself. A lone
                    // threatener therefore cannot flank even when the requirement is one.
                    continue;
                }

                if(EnemiesNeededToFlank <= 1 || GameUtilities.AreAttackersOnOppositeSidesOfTarget(threatener.gameObject, newEnemy.gameObject, this.gameObject))
                {
                    // If this creature is not already "flanking," so long, and the hooks
                    CharacterStats threatenerStats = threatener.CharacterStats;
                    if(threatenerStats && !m_flankers.Contains(threatenerStats))
                    {
                        m_flankers.Add(threatenerStats);
                        threatenerStats.OnBeginFlanking.Trigger(threatener.gameObject, this.gameObject);
                    }

                    CharacterStats newEnemyStats = newEnemy.CharacterStats;
                    if(newEnemyStats && !m_flankers.Contains(newEnemyStats))
                    {
                        m_flankers.Add(newEnemyStats);
                        newEnemyStats.OnBeginFlanking.Trigger(newEnemy.gameObject, this.gameObject);
                    }

                    if(!StatusEffectManager.HasStatusEffect(GlobalReferencesGameData.Instance.FlankedAffliction))
                    {
                        StatusEffectManager.AddNewEffect(GlobalReferencesGameData.Instance.FlankedAffliction, null, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Drops the departing enemy, then clears all flanking if threateners fall below the
        /// requirement. Otherwise each remaining flanker must still have an opposite-side partner
        /// among the others, or it gets OnEndFlanking and is removed. An empty list clears the
        /// affliction.
        /// </summary>
        private void CheckToRemoveFlanked(AIController oldEnemy)
        {
            if(m_aiController == null)
            {
                return;
            }

            m_flankers.Remove(oldEnemy.CharacterStats);

            if(m_aiController.ThreatenedBy.Count < EnemiesNeededToFlank)
            {
                ClearFlanking();
                return;
            }

            // Clean up destroyed game objects
            for(int j = m_flankers.Count - 1; j >= 0; --j)
            {
                if(!m_flankers[j])
                {
                    m_flankers.RemoveAt(j);
                }
            }

            // Check for threats on either side of this creature
            for(int i = m_flankers.Count - 1; i >= 0; --i)
            {
                bool foundOtherThreatener = false;

                // Check for another threatener on the opposite side
                for(int j = m_flankers.Count - 1; j >= 0; --j)
                {
                    if(i == j)
                    {
                        continue;
                    }

                    if((EnemiesNeededToFlank <= 1) || GameUtilities.AreAttackersOnOppositeSidesOfTarget(m_flankers[i].gameObject, m_flankers[j].gameObject, this.gameObject))
                    {
                        foundOtherThreatener = true;
                        break;
                    }
                }

                // Maybe update the flanking data
                if(!foundOtherThreatener)
                {
                    if(m_flankers[i])
                    {
                        m_flankers[i].OnEndFlanking.Trigger(m_flankers[i].gameObject, this.gameObject);
                    }

                    m_flankers.RemoveAt(i);
                }
            }

            if(m_flankers.Count == 0)
            {
                ClearFlanking();
            }
        }

        /// <summary>
        /// Removes the Flanked affliction, ends flanking for each flanker still alive, then empties
        /// the list so no flanker keeps stale state.
        /// </summary>
        private void ClearFlanking()
        {
            StatusEffectManager.ClearStatusEffectsByGameData(GlobalReferencesGameData.Instance.FlankedAffliction, true);

            for(int i = 0; i < m_flankers.Count; ++i)
            {
                if(m_flankers[i])
                {
                    m_flankers[i].OnEndFlanking.Trigger(m_flankers[i].gameObject, this.gameObject);
                }
            }

            m_flankers.Clear();
        }

        /// <summary>
        /// Counts down every trap cooldown and drops the expired ones. For example, 0.5 left minus
        /// 0.7 seconds is removed, while 2 minus 0.5 is stored as 1.5.
        /// </summary>
        private void TrapCooldownTimerUpdate(float seconds)
        {
            if(m_trapCooldownTimers.Count == 0)
            {
                return;
            }

            // Keys are copied first because the dictionary is modified while looping, which would
            // break a direct enumeration.
            List<int> keys = new List<int>(m_trapCooldownTimers.Keys);

            foreach(int key in keys)
            {
                float timer = m_trapCooldownTimers[key];
                timer -= seconds;
                if(timer <= 0.0f)
                {
                    m_trapCooldownTimers.Remove(key);
                }
                else
                {
                    m_trapCooldownTimers[key] = timer;
                }
            }
        }
        
        public virtual void PreSave()
        {
        }

        /// <summary>
        /// Reapplies the melee attack attachment after load, passing false.
        /// </summary>
        public virtual void PostLoad()
        {
            //AGAIN, SAVE LOADING IS NOT THE PLACE FOR GAME LOGIC.
            this.HandleAttackMeleeAttachment(false);
        }

        /// <summary>
        /// Returns Guid.Empty when the object has no InstanceID component.
        /// </summary>
        public Guid GetUniqueID()
        {
            InstanceID id = GetComponent<InstanceID>();

            if (id != null)
            {
                return id.GetUniqueID();
            }

            return Guid.Empty;
        }

        public GameObject GetStatusEffectTargetGameObject()
        {
            return gameObject;
        }

        /// <summary>
        /// On first access, finds or adds the manager on this object and subscribes to its change
        /// event once. Later reads return the cached instance without subscribing again.
        /// </summary>
        public StatusEffectManager StatusEffectManager
        {
            get
            {
                if (m_statusEffectManager == null)
                {
                    m_statusEffectManager = ResourceManager.GetOrAddComponent<StatusEffectManager>(gameObject);
                    if(m_statusEffectManager && m_statusEffectManager.OnStatusEffectsChanged != null)
                    {
                        m_statusEffectManager.OnStatusEffectsChanged.Subscribe(HandleStatusEffectsChanged);
                    }
                }

                return m_statusEffectManager;
            }
        }

        /// <summary>
        /// Any one of three checks grants immunity: an AfflictionImmunity matching the effect's
        /// affliction type, an Immunity effect whose filter keywords the effect has, or an
        /// InverseKeywordImmunity whose keyword the effect lacks. Under an inverse effect, only
        /// effects carrying its keyword get through.
        /// </summary>
        public bool IsImmune(StatusEffectGameData statusEffectData)
        {
            AfflictionComponent afflictionData = statusEffectData.GetComponent<AfflictionComponent>();
            if(afflictionData != null && StatusEffectManager.HasStatusEffect(StatusEffectType.AfflictionImmunity, StatusEffectUtility.GetStatusEffectAfflictionTypePredicate(afflictionData.AfflictionType)))
            {
                return true;
            }

            var immunities = StatusEffectManager.FindStatusEffectsByType(StatusEffectType.Immunity);

            foreach(var immunityEffect in immunities)
            {
                if(statusEffectData.HasKeyword(immunityEffect.GameData.AttackFilter.Keywords))
                {
                    return true;
                }
            }

            var inverseImmunities = StatusEffectManager.FindStatusEffectsByType(StatusEffectType.InverseKeywordImmunity);
            foreach (var inverseImmunityEffect in inverseImmunities)
            {
                if (!statusEffectData.HasKeyword(inverseImmunityEffect.GameData.KeywordValue))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds this component's CharacterStatsData.Data to the caller's list, without clearing the
        /// list first.
        /// </summary>
        public void GetDataObjects(List<IDataObject> dataObjects)
        {
            dataObjects.Add(CharacterStatsData.Data);
        }
    }
}
