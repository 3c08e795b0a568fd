/*
 * Works out a character's combat numbers: accuracy against a target, each defense, critical
 * damage, healing and immunity. Each number is a sum of base values, equipment and status-effect
 * parts, and an optional StatBreakdown records each part. The file also does per-frame upkeep: it
 * counts down recovery and modal cooldown timers and scans now and then for detectables in range
 * and in sight. It sets flags for which defenses and armor ratings are known, and it builds a
 * debug text dump. The many overloads lead into one full CalculateAccuracy and one full
 * CalculateDefense. CalculateDefense may first hand off to TryGetRedirectDefense, which calls back
 * into CalculateDefense with redirect turned off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;







namespace Game
{
    public partial class CharacterStats : Onyx.OnyxBehavior, Onyx.IPersistentData, Onyx.IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, Onyx.IGameDataOwner, IIcon, Onyx.IUniqueID
    {
        /// <summary>
        /// Raises OnAttackMiss with this character's GameObject as sender and an argument that
        /// carries the damage record, this attacker and the enemy. With no subscribers, nothing
        /// happens.
        /// </summary>
        public void TriggerWhenMiss(GameObject enemy, DamageInfo damage)
        {
            if(OnAttackMiss != null)
                OnAttackMiss(this.gameObject, new CombatEventArgs(damage, this.gameObject, enemy));
        }

        /// <summary>
        /// Works like the miss trigger but raises OnBeamHits, and its argument carries only the
        /// attacker and the enemy, with no damage record.
        /// </summary>
        public void TriggerWhenBeamHits(GameObject enemy)
        {
            if(OnBeamHits != null)
                OnBeamHits(this.gameObject, new CombatEventArgs(this.gameObject, enemy));
        }

        /// <summary>
        /// Marks one defense as known by indexing DefensesKnown with the enum's integer value.
        /// DefenseType.None is ignored, so the array never gets a write for it.
        /// </summary>
        public void RevealDefense(Game.GameData.DefenseType type)
        {
            if (type != Game.GameData.DefenseType.None)
                this.DefensesKnown[(int)type] = true;
        }

        /// <summary>
        /// The All branch relies on the DamageType enum order: every value from Slash up to, but
        /// not including, All is marked known. A single type is marked only when IsNormalDamageType
        /// accepts it, so other special values leave the array untouched.
        /// </summary>
        public void RevealArmorRating(Game.GameData.DamageType type)
        {
            if (type == Game.GameData.DamageType.All)
            {
                // For GameData.DamageType.All, just hit every normal damage type starting at Slash.
                for (Game.GameData.DamageType damageType = Game.GameData.DamageType.Slash; damageType < Game.GameData.DamageType.All; ++damageType)
                    this.ArmorRatingsKnown[(int)damageType] = true;
            }
            else
            {
                if (Game.GameData.DamageData.IsNormalDamageType(type))
                    this.ArmorRatingsKnown[(int)type] = true;
            }
        }

        /// <summary>
        /// Reports the live defense as Exact, computed with no attack, no enemy and redirect off,
        /// so a SharedDefense link does not change the shown value. None yields 0, marked Unknown.
        /// </summary>
        public int GetPerceivedDefense(Game.GameData.DefenseType type, out BestiaryCertainty known)
        {
            if (type == Game.GameData.DefenseType.None)
            {
                known = BestiaryCertainty.Unknown;
                return 0;
            }

            known = BestiaryCertainty.Exact;
            return this.CalculateDefense(type, null, null, false, false);
        }

        public float GetPerceivedArmorRating(Game.GameData.DamageType type, out BestiaryCertainty known)
        {
            bool doNotScale = true;
            if (doNotScale || IsPartyMember)
            {
                // The Exact result is this character's live armor rating, computed with no attack,
                // enemy or breakdown context.
                known = BestiaryCertainty.Exact;
                return this.CalculateArmorRating(type, null, null, null);
            }
            else if (BestiaryManager.Instance.CanSeeStat(this.CharacterStatsData.BestiaryEntry, Game.GameData.IndexableStat.ArmorRating))
            {
                known = BestiaryCertainty.Estimated;
                return this.CharacterStatsData.BestiaryEntry.CharacterStats.CalculateArmorRating(type, null);
	        }
	        else
	        {
                known = BestiaryCertainty.Unknown;
                return 0;
	        }
        }

        /// <summary>
        /// Gets a string, suitable for drawing in a GUILabel, that shows information about this CharacterStats. This information can be drawn 
        /// in-game to show the status of a character.
        /// </summary>
        /// <returns>Returns a string suitable for debug output.</returns>
        public string GetCharacterStatsDebugOutput()
        {
            // Each section header is appended whatever the flags are. ActiveDebugFlags only
            // decides whether a section's body follows, so collapsed sections still show their
            // titles and counts.
            string output = string.Empty;
            AttackBase attack = m_aiController.GetCurrentAttack();

            output += this.name + "\n-- Properties --\n";
            if ((CharacterStats.ActiveDebugFlags & CharacterStats.DebugFlags.Properties) != 0)
            {
                // Attack speed shows "N/A" when the AI controller reports no current attack.
                // Recovery shows time left over total time with two decimals, e.g. "0.50 / 1.20".
                output += "<b>Character Level: </b>" + this.Level.ToString() + "\n" +
                "<b>Health: </b>" + m_health.CurrentHealth.ToString() + "/" + m_health.MaxHealth.ToString() + "\n" +
                "<b>Attack Speed: </b>" + (attack == null ? "N/A" : attack.GetAttackSpeedMultiplier().ToString()) + "\n" +
                "<b>Recovery: </b>" + RecoveryTimer.ToString("#0.00") + " / " + TotalRecoveryTime.ToString("#0.00") + "\n";
            }

            output += "\n-- Resources --\n";

            if ((CharacterStats.ActiveDebugFlags & CharacterStats.DebugFlags.Resources) != 0)
            {
                foreach (KeyValuePair<Game.GameData.CharacterClass, CharacterClassLevelData> classPair in this.m_allClassLevelData)
                {
                    // Entries keyed None and classes the character does not have are skipped. The
                    // cast on the next step turns the class key into its game data so the pool's
                    // display name can be read.
                    if (classPair.Key != Game.GameData.CharacterClass.None)
                    {
                        if (classPair.Value.HasClass())
                        {
                            var characterClassGameData = (Game.GameData.CharacterClassGameData)classPair.Key;
                            output += characterClassGameData.GetPowerPoolName() + "(" + classPair.Key.ToString() + " Pool): " + this.GetClassPowerPoolPointsAvailable(classPair.Key) + "\n";
                        }
                    }
                }
            }

            output += "\n-- Team --\n";

            if ((CharacterStats.ActiveDebugFlags & CharacterStats.DebugFlags.Team) != 0)
            {
                Faction faction = this.GetComponent<Faction>();

                if (faction)
                {
                    output += TeamManager.Instance.GetTeamDebugInfo(faction.CurrentTeam) + "\n";
                }
                else
                    output += "[no faction]\n";
            }

            output += "\n-- Abilities (" + this.AbilityList.Abilities.Count.ToString() + ") --\n";

            if ((CharacterStats.ActiveDebugFlags & CharacterStats.DebugFlags.Abilities) != 0)
            {

                for (int i = 0; i < this.AbilityList.Abilities.Count; i++)
                {
                    // Active abilities get a brighter cyan than inactive ones. The color tag
                    // opened here is closed only after the optional keyword text, so the keywords
                    // take the same tint.
                    output += "\n" + TextTagging.CreateColorTag(this.AbilityList.Abilities[i].IsActive ? "00FFFF" : "00AAAA") + this.AbilityList.Abilities[i].ToString();

                    if ((CharacterStats.ActiveDebugFlags & CharacterStats.DebugFlags.Keywords) != 0)
                    {
                        output += this.AbilityList.Abilities[i].GenericAbilityData.GetKeywordsDebugDisplay();
                    }

                    output += "</color>";
                }
            }

            output += "\n\n";

            output += "-- Status Effects (" + this.StatusEffectManager.StatusEffects.Count.ToString() + ") --";

            if ((CharacterStats.ActiveDebugFlags & CharacterStats.DebugFlags.StatusEffects) != 0)
            {
                output += this.StatusEffectManager.DebugDisplay();
            }

            return output;
        }

        /// <summary>
        /// Gets our character's FatigueLevel.
        /// </summary>
        /// <returns>Our character's FatigueLevel.</returns>
        public Game.GameData.FatigueLevel GetFatigueLevel()
        {
            var fatigueLevel = Game.GameData.FatigueLevel.None;

            return fatigueLevel;
        }

        /// <summary>
        /// Sets our character's FatigueLevel.
        /// </summary>
        /// <param name="level">FatigueLevel to set.</param>
        public void SetFatigueLevel(Game.GameData.FatigueLevel level)
        {
        }


        /// <summary>
        /// Increases this character's fatigue level.
        /// </summary>
        public void IncreaseFatigueLevel()
        {
            SetFatigueLevel(this.GetFatigueLevel() + 1);
        }

        #region Recovery

        /// <summary>
        /// Advances attack recovery and modal cooldowns by one frame. While the recovery timer is
        /// paused, both freeze together.
        /// </summary>
        private void UpdateRecovery()
        {
            if (!this.GetPauseRecoveryTimer())
            {
                // The frame time is scaled, not the timers, so one scaled step drives both
                // recovery and modal cooldowns. Moving applies the global moving-recovery
                // multiplier. A ranged primary weapon while moving stacks a status-effect
                // multiplier on top, e.g. 0.1 s × 0.5 × 1.5 counts as 0.075 s.
                AdjustedValue adjustedDeltaTime = Time.deltaTime;
                if (m_mover != null && m_mover.IsMoving)
                {
                    adjustedDeltaTime.Multiply(Game.GameData.GlobalGameSettingsGameData.Instance.MovingRecoverySpeedMultiplier);
                    if (m_equipment != null && m_equipment.PrimaryAttack is AttackRanged)
                    {
                        adjustedDeltaTime.Multiply(this.StatusEffectManager.CalculateValueForStat(Game.GameData.StatusEffectType.RangedMovingRecoverySpeedMultiplier, null));
                    }
                }

                // Only a running timer is counted down. Once it reaches zero or below, the
                // reference to the attack being recovered from is cleared, so that reference lives
                // only as long as the recovery.
                if (RecoveryTimer > 0.0f)
                {
                    RecoveryTimer -= adjustedDeltaTime;
                    if (RecoveryTimer <= 0.0f)
                        m_recoveringFromAttack = null;
                }

                // Only groups that already have an entry in ModalCooldownTimers are counted down,
                // and no entry is created here. Clamping at zero stops overshoot: 0.05 s left with
                // a 0.1 s step becomes 0, not -0.05.
                IList<Game.GameData.ModalGroupGameData> modalGroups = CustomGameDataLookup.GetAllModalGroups();
                for (int i = 0; i < modalGroups.Count; ++i)
                {
                    Game.GameData.ModalGroupGameData modalGroup = modalGroups[i];
                    float cooldownTimer = 0.0f;
                    if (this.ModalCooldownTimers.TryGetValue(modalGroup, out cooldownTimer))
                    {
                        this.ModalCooldownTimers[modalGroup] = Mathf.Max(0.0f, cooldownTimer - adjustedDeltaTime);
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Update any available detectables, detecting those which are within range and in line of sight.
        /// </summary>
        private void UpdateDetection()
        {
            if (!this.CanDetect)
                return;

            // The timer drops on every call, but the scan runs only when it reaches zero and then
            // resets it to 0.1 s. The detectable list is therefore walked about ten times a second
            // rather than every frame.
            m_detectTimer -= Time.deltaTime;

            // There are probably active detectables. Let's check the list for the ones which are within range and visible.
            if (m_detectTimer <= 0.0f)
            {
                Transform cache = this.transform;
                int perception = this.Perception;

                for (int i = 0; i < Detectable.ActiveDetectables.Count; ++i)
                {
                    Detectable detectable = Detectable.ActiveDetectables[i];
                    // Destroyed entries (Unity's overloaded bool test is false) and already
                    // detected ones are skipped. Each detectable is detected once, and the
                    // found-chatter plays only for new finds.
                    if (detectable && !detectable.IsDetected)
                    {
                        // A range of zero or less means perception cannot beat this detectable's
                        // difficulty at any distance, so the distance and line-of-sight checks are
                        // skipped.
                        float detectionRange = GetDetectionRange(perception, detectable);

                        if (detectionRange > 0.0f)
                        {
                            GameObject detectableGameObject = detectable.gameObject;
                            Trap trap = detectable.Trap;
                            Usable usable = detectable.Usable;

                            // If this is a trap created by an OCL, that OCL may care about the trigger. Set the
                            // gameObject to the OCL parent for that reason.
                            if (trap != null && trap.OCLOwner != null)
                            {
                                detectableGameObject = trap.OCLOwner.gameObject;
                                usable = trap.OCLOwner;
                            }

                            // The test point starts at the object's own position. When a usable
                            // exists, it is replaced by the interaction point nearest this
                            // character, and the range grows by the usable's radius.
                            Vector3 interactionPoint = detectableGameObject.transform.position;

                            if (usable != null)
                            {
                                // Drop down to interaction point.
                                interactionPoint = usable.BaseGetClosestInteractionPoint(cache.position, 0.0f, this.gameObject);

                                // Ensure that we can detect from the edge of the interaction radius.
                                // This fixes some trap issues (e.g. arrow launcher) and makes sense for custom-interactable objects like barrels on the ground.
                                detectionRange += usable.UsableRadius;
                            }

                            // Squared lengths are compared to avoid a square root. For example,
                            // range 6 plus a usable radius of 1.5 allows 7.5 units, so
                            // sqrMagnitude up to 56.25. Line of sight must also pass.
                            if ((cache.position - interactionPoint).sqrMagnitude <= detectionRange * detectionRange && GameUtilities.LineofSight(cache.position, interactionPoint, 1.0f))
                            {
                                detectable.Detect(this.gameObject);

                                // Chatter is started only after Detect, so it fires once per newly
                                // found detectable.
                                ChatterManager.Instance.StartSoundSetChatter(Game.GameData.ChatterEventType.DetectableFound, this.gameObject, false);
                            }
                        }
                    }
                }

                m_detectTimer = 0.1f;
            }
        }

        /// <summary>
        /// Instance form that uses this character's current Perception.
        /// </summary>
        public float GetDetectionRange(Detectable detectable)
        {
            return GetDetectionRange(this.Perception, detectable);
        }

        /// <summary>
        /// Range is perception plus one minus the detectable's difficulty. Perception 15 against
        /// difficulty 10 gives 6; against difficulty 16 it gives 0, which UpdateDetection treats as
        /// out of reach. A null detectable gives perception plus one. The int sum becomes a float
        /// only on return.
        /// </summary>
        public static float GetDetectionRange(int perception, Detectable detectable)
        {
            int result = perception;
            result += 1;

            if (detectable != null)
            {
                result -= detectable.GetDifficulty();
            }

            return result;
        }

        #region Accuracy
        /// <summary>
        /// Gets this character's actual to hit, rebased to a range from 0-100, and formatted as an int.
        /// </summary>
        /// <returns>This character's actual to hit, rebased to a range from 0-100, and formatted as an int.</returns>
        public int CalculateAccuracyForUi(AttackBase attack, GenericAbility ability, GameObject enemy = null, StatBreakdown breakdown = null)
        {
            // Passes the attack's own data along, so the full overload can choose the base
            // accuracy from the attack type.
            return this.CalculateAccuracyForUi(attack, attack == null ? null : attack.AttackData, ability, enemy, breakdown);
        }

        /// <summary>
        /// Gets this character's actual to hit, rebased to a range from 0-100, and formatted as an int.
        /// </summary>
        /// <returns>This character's actual to hit, rebased to a range from 0-100, and formatted as an int.</returns>
        public int CalculateAccuracyForUi(AttackBase attack, Game.GameData.AttackBaseGameData attackData, GenericAbility ability = null, GameObject enemy = null, StatBreakdown breakdown = null)
        {
            // A DamageInfo is built here only so RememberAccuracy can turn the raw sum into the
            // display rating read back from AccuracyRating. It never deals damage.
            DamageInfo display = new DamageInfo();
            display.Attack = attack;

            int accuracy = this.CalculateAccuracy(null, ability, attack, attackData, enemy, breakdown);

            // With no attack object, each ability's UI hook adds the accuracy bonus it would grant
            // during a real attack, so the shown number includes those bonuses.
            if (attack == null)
            {
                for (int i = 0; i < this.AbilityList.Abilities.Count; ++i)
                {
                    accuracy += this.AbilityList.Abilities[i].UIGetBonusAccuracyOnAttack(this.gameObject, display, breakdown);
                }
            }

            display.RememberAccuracy(accuracy, breakdown);

            return display.AccuracyRating;
        }

        /// <summary>
        /// Gets this character's actual initialized to hit.
        /// </summary>
        /// <returns>This character's actual to hit.</returns>
        public int CalculateAccuracy(StatBreakdown breakdown = null)
        {
            // With no attack, data or enemy, the sum holds only perception, level, status effects
            // and difficulty. No attack-type base value is added.
            return this.CalculateAccuracy(null, null, null, null, null, breakdown);
        }

        /// <summary>
        /// Gets this character's actual initialized to hit.
        /// </summary>
        /// <returns>This character's actual to hit.</returns>
        public int CalculateAccuracy(AttackBase attack, GameObject enemy, StatBreakdown breakdown = null)
        {
            return this.CalculateAccuracy(null, null, attack, attack == null ? null : attack.AttackData, enemy, breakdown);
        }

        /// <summary>
        /// Gets this character's actual initialized to hit.
        /// </summary>
        /// <returns>This character's actual to hit.</returns>
        public int CalculateAccuracy(StatusEffectContext context, AttackBase attack, GameObject enemy, StatBreakdown breakdown = null)
        {
            return this.CalculateAccuracy(context, null, attack, attack == null ? null : attack.AttackData, enemy, breakdown);
        }

        /// <summary>
        /// Gets this character's actual initialized to hit.
        /// </summary>
        /// <returns>This character's actual to hit.</returns>
        public int CalculateAccuracy(StatusEffectContext context, GenericAbility ability, AttackBase attack, Game.GameData.AttackBaseGameData attackData, GameObject enemy, StatBreakdown breakdown = null)
        {
            // A null context falls back to this character's own status effect context. All later
            // CalculateStatValueForAttack calls in this method read from it.
            if (context == null)
                context = this.StatusEffectManager.Context;

            // Explicit attackData wins. It is filled from the attack only when it is null or
            // empty, so a caller can price an attack with different data.
            if (attack != null && Onyx.DataObject.IsNullOrEmpty(attackData))
                attackData = attack.AttackData;

            AIController enemyAiController = ComponentUtils.GetComponent<AIController>(enemy);
            int accuracy = 0;

            // Perception for all
            accuracy += StatBreakdown.AddAdditiveBonus(breakdown, this.StatBonusAccuracy, StringTableType.Gui, GuiStringTable.GetAttributeTypeID(Game.GameData.AttributeType.Perception));

            // Add AttackRating for character level
            accuracy += StatBreakdown.AddAdditiveBonus(breakdown, this.AccuracyBonusFromLevel, StringTableType.Gui, 373);

            // Sum all other bonusus
            if (attack != null)
            {
                // A live attack supplies its own bonus and can take the ability into account. The
                // data's bonus is used only when there is no attack object.
                accuracy += attack.GetAccuracyBonus(ability, breakdown);
            }
            else if (!Onyx.DataObject.IsNullOrEmpty(attackData))
            {
                accuracy += attackData.GetAccuracyBonus(breakdown);
            }

            // Calculate all accuracy bonuses from status effects.
            accuracy = CombatMath.AdjustAccuracyByStatusEffects(context, accuracy, this.gameObject, enemy, attack, attackData, breakdown);

            // Set the base accuracy based on our creature type or class level.
            if (breakdown != null && IHasCharacterClassesUtility.GetClassTitleStringID(this) >= 0)
            {
                // When the character has a class title, the breakdown labels the base value with
                // that title.
                breakdown.OverrideBaseValueString = this.CharacterClassTitle;
            }

            // The base value depends on the attack data type. Melee data uses the melee bonus,
            // ranged or beam data uses the ranged bonus, and other or missing data gets no base
            // value at all.
            if (attackData is Game.GameData.AttackMeleeGameData)
            {
                int baseMeleeAccuracy = 0;

                // A set creature type replaces class data entirely. Otherwise the bonuses of every
                // class the character actually has are averaged.
                if (!Onyx.DataObject.IsNullOrEmpty(this.CreatureType))
                    baseMeleeAccuracy = this.CreatureType.BaseStats.MeleeAccuracyBonus;
                else
                {
                    // Integer averaging truncates: classes with melee bonuses 10 and 15 give 25 /
                    // 2 = 12. With no classes applied, the base stays 0 and no division happens.
                    int numClassesApplied = 0;
                    foreach (KeyValuePair<Game.GameData.CharacterClass, CharacterClassLevelData> pair in this.GetAllClassLevelData())
                    {
                        Game.GameData.CharacterClassGameData characterClassGameData = CustomGameDataLookup.GetCharacterClassGameDataObject(pair.Key);
                        if (!Onyx.DataObject.IsNullOrEmpty(characterClassGameData) && pair.Value.HasClass())
                        {
                            baseMeleeAccuracy += characterClassGameData.BaseStats.MeleeAccuracyBonus;
                            ++numClassesApplied;
                        }
                    }

                    // If we apply multiple classes, then we should average their accuracy. Averaging the accuracy
                    // is better than adding it, since it would start at quite a large value.
                    if (numClassesApplied > 0)
                        baseMeleeAccuracy /= numClassesApplied;
                }

                // SetBaseValue records the base in the breakdown and returns it so it joins the
                // sum.
                accuracy += StatBreakdown.SetBaseValue(breakdown, baseMeleeAccuracy);
            }
            else if (attackData is Game.GameData.AttackRangedGameData || attackData is Game.GameData.AttackBeamGameData)
            {
                int baseRangedAccuracy = 0;

                if (!Onyx.DataObject.IsNullOrEmpty(this.CreatureType))
                    baseRangedAccuracy = this.CreatureType.BaseStats.RangedAccuracyBonus;
                else
                {
                    int numClassesApplied = 0;
                    foreach (var pair in this.GetAllClassLevelData())
                    {
                        var data = CustomGameDataLookup.GetCharacterClassGameDataObject(pair.Key);
                        if (!Onyx.DataObject.IsNullOrEmpty(data) && pair.Value.HasClass())
                        {
                            baseRangedAccuracy += data.BaseStats.RangedAccuracyBonus;
                            ++numClassesApplied;
                        }
                    }

                    // If we apply multiple classes, then we should average their accuracy. Averaging the accuracy
                    // is better than adding it, since it would start at quite a large value.
                    if (numClassesApplied > 0)
                        baseRangedAccuracy /= numClassesApplied;
                }

                accuracy += StatBreakdown.SetBaseValue(breakdown,  baseRangedAccuracy);
                // The distant-enemy bonus is given here only on the ranged and beam path. Its
                // weapon-specific part is added only for normal attacks, so abilities get the
                // general bonus alone.
                if (enemy != null &&
                    IsEnemyDistant(enemy))
                {
                    accuracy += (int)context.CalculateStatValueForAttack(Game.GameData.StatusEffectType.DistantEnemyBonus, attack, attackData, breakdown);
                    if (attack != null && attack.IsNormalAttack)
                        accuracy += (int)context.CalculateStatValueForAttack(Game.GameData.StatusEffectType.DistantEnemyWeaponAccuracyBonus, attack, attackData, breakdown);
                }
            }

            // Disengagement attacks get three extra parts: a global setting, a status-effect bonus
            // and a bonus that depends on difficulty.
            if (attack != null && attack.IsDisengagementAttack)
            {
                accuracy += StatBreakdown.AddAdditiveBonus(breakdown, Game.GameData.GlobalGameSettingsGameData.Instance.DisengagementAccuracyBonus, StringTableType.Gui, 2150);
                accuracy += (int)context.CalculateStatValueForAttack(Game.GameData.StatusEffectType.DisengagementAccuracy, attack, attackData, breakdown);
                accuracy += StatBreakdown.AddAdditiveBonus(breakdown, this.DifficultyDisengagementAccuracyBonus, GuiStringTable.GetDifficultyDatabaseString(GameState.Option.Difficulty));
            }

            // The backstab test reads the enemy's AI target, so an enemy without an AIController
            // never counts as attacked from behind.
            if (enemyAiController != null)
            {
                // Add OnBackstab
                Vector3 directionToEnemy = (enemy.transform.position - this.transform.position).normalized;
                float dot = Vector3.Dot(enemy.transform.forward, directionToEnemy);
                // The enemy is hit from behind when it has no current target and its forward
                // vector points away from the attacker. Attacker at the origin and enemy at
                // (0,0,5) facing +z gives direction (0,0,1) and dot 1, a back attack. Facing -z
                // gives -1, and a side-on dot of exactly 0 does not count.
                bool isBackAttack = enemyAiController.CurrentTarget == null && dot > 0.0f;
                if (isBackAttack)
                {
                    accuracy += (int)context.CalculateStatValueForAttack(Game.GameData.StatusEffectType.BackstabAccuracy, attack, attackData, breakdown);
                }
            }

            // Add status effects that all weapons should share
            if (this.m_equipment != null)
            {
                // Shield accuracy applies to every attack. The single-weapon bonus applies only to
                // normal attacks, or when no attack is given. It also needs one one-handed weapon,
                // no shield, and priced data equal to the primary attack's data.
                accuracy += this.m_equipment.GetShieldAccuracyBonus(breakdown);
                if (attack == null || attack.IsNormalAttack)
                {
                    if (!this.m_equipment.IsWieldingTwoHandedWeapon && !this.m_equipment.IsDualWielding && !this.m_equipment.HasShieldEquipped() &&
                        this.PrimaryAttack != null && this.PrimaryAttack.AttackData == attackData)
                    {
                        accuracy += StatBreakdown.AddAdditiveBonus(breakdown, Game.GameData.GlobalGameSettingsGameData.Instance.SingleWeaponAccuracyBonus, StringTableType.Gui, 1806);
                    }
                }
            }

            // The shared-target bonus needs an enemy to compare targets against.
            if (enemy != null)
                accuracy += this.NearestAllyWithSharedTarget(enemy, attack, attackData, breakdown);

            // The difficulty bonus is added last, after all other parts.
            accuracy += StatBreakdown.AddAdditiveBonus(breakdown, this.DifficultyStatBonus, GuiStringTable.GetDifficultyDatabaseString(GameState.Option.Difficulty));

            return accuracy;
        }

        /// <summary>
        /// Returns the BonusAccuracyForNearestAllyOnSameEnemy value of a friendly within 30 units
        /// who targets the same enemy. It pays only when this character is nearer to that ally than
        /// any other creature that also targets the enemy.
        /// </summary>
        private int NearestAllyWithSharedTarget(GameObject enemy, AttackBase attack, Game.GameData.AttackBaseGameData attackData, StatBreakdown breakdown = null)
        {
            List<Faction> creatures = new List<Faction>();
            GameUtilities.GetCreaturesInRange(creatures, CreaturesInRangeParams.FriendliesInRange(this.gameObject, 30.0f));

            // Keeps only allies whose effect value is non-zero and whose AI currently targets the
            // same enemy, keyed by GameObject.
            Dictionary<GameObject, int> allyModifierMap = new Dictionary<GameObject, int>();
            foreach (Faction ally in creatures)
            {
                CharacterStats allyStats = ally.CharacterStats;
                if (allyStats != null)
                {
                    int accuracyModifier = (int)allyStats.StatusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.BonusAccuracyForNearestAllyOnSameEnemy, attack, attackData);
                    if (accuracyModifier != 0)
                    {
                        AIController allyController = ally.AIController;
                        if (allyController != null && allyController.CurrentTarget == enemy)
                        {
                            allyModifierMap.Add(ally.gameObject, accuracyModifier);
                        }
                    }
                }
            }

            if (allyModifierMap.Count == 0)
                return 0;

            // Find the first key which is this game object, which means that this object is the closest.
            IOrderedEnumerable<KeyValuePair<GameObject, int>> sorted = allyModifierMap.OrderByDescending((pair) => pair.Value);

            // Allies are tried from the largest modifier down, and the first one that has this
            // character as its nearest partner wins. This character gets the best bonus it
            // qualifies for, and never more than one.
            foreach (KeyValuePair<GameObject, int> sortedPair in sorted)
            {
                GameObject sharedAlly = sortedPair.Key;
                GameObject closestAlly = this.gameObject;
                // The search starts with this character as nearest, at its own distance to the
                // ally. Others replace it only when strictly closer, so a tie keeps this
                // character. If the ally checked is this character itself, the start distance is
                // zero and its own modifier comes back.
                float closestDistSquared = (sharedAlly.transform.position - this.transform.position).sqrMagnitude;

                foreach (Faction ally in creatures)
                {
                    if (ally == null || ally.gameObject == sharedAlly)
                        continue;

                    AIController allyController = ally.AIController;
                    if (allyController == null || allyController.CurrentTarget != enemy)
                        continue;

                    // Distances are measured from the ally, not from the enemy or this character.
                    float allyDistSquared = (sharedAlly.transform.position - ally.transform.position).sqrMagnitude;
                    if (allyDistSquared < closestDistSquared)
                    {
                        closestAlly = ally.gameObject;
                        closestDistSquared = allyDistSquared;
                    }
                }

                if (closestAlly == this.gameObject)
                    return sortedPair.Value;
            }
            
            // No qualifying ally had this character as its nearest partner.
            return 0;
        }
        #endregion // Accuracy

        #region Defense

        /// <summary>
        /// Succeeds only when a SharedDefense effect traces back to a LinkedEffectAbility. The
        /// result is the highest defense among this character and every linked character: own 40
        /// with linked 35 and 55 gives 55.
        /// </summary>
        public bool TryGetRedirectDefense(Game.GameData.DefenseType defenseType, AttackBase attack, GameObject enemy, bool isSecondary, out int defense)
        {
            if (this.StatusEffectManager.HasStatusEffectByType(Game.GameData.StatusEffectType.SharedDefense))
            {
                StatusEffectInstance instance = this.StatusEffectManager.FindFirstStatusEffectByType(Game.GameData.StatusEffectType.SharedDefense);
                if (instance != null)
                {
                    LinkedEffectAbility sharedAbility = instance.Origin.GetOriginOfType<LinkedEffectAbility>();
                    if (sharedAbility != null)
                    {
                        // Every candidate is computed with allowRedirect false. If linked
                        // characters each carry SharedDefense, redirecting again from each one
                        // would call back into this method without end.
                        int maxDefense = this.CalculateDefense(defenseType, attack, enemy, isSecondary, false);

                        for (int i = 0; i < sharedAbility.LinkedEffects.Count; ++i)
                        {
                            // Link targets that have no CharacterStats are skipped and add no
                            // candidate.
                            CharacterStats linkedCharacter = ComponentUtils.GetComponent<CharacterStats>(sharedAbility.LinkedEffects[i].Target.GetStatusEffectTargetGameObject());
                            if (linkedCharacter != null)
                            {
                                maxDefense = Mathf.Max(maxDefense, linkedCharacter.CalculateDefense(defenseType, attack, enemy, isSecondary, false));
                            }
                        }
                        defense = maxDefense;
                        return true;
                    }
                }
            }

            defense = 0;
            return false;
        }

        /// <summary>
        /// The shorter overloads turn redirect on; only the full overload lets a caller turn it
        /// off.
        /// </summary>
        public int CalculateDefense(Game.GameData.DefenseType defenseType)
        {
            return this.CalculateDefense(defenseType, null, null, false, true);
        }

        public int CalculateDefense(Game.GameData.DefenseType defenseType, AttackBase attack, GameObject enemy)
        {
            return this.CalculateDefense(defenseType, attack, enemy, false, true);
        }

        public int CalculateDefense(Game.GameData.DefenseType defenseType, AttackBase attack, GameObject enemy, bool isSecondary)
        {
            return this.CalculateDefense(defenseType, attack, enemy, isSecondary, true);
        }

        public int CalculateDefense(Game.GameData.DefenseType defenseType, AttackBase attack, GameObject enemy, bool isSecondary, bool allowRedirect, StatBreakdown breakdown = null)
        {
            // Allow our creature to redirect us to another creature.
            int redirect;
            // A successful redirect returns at once. Its value already counts this character's own
            // full defense as one candidate.
            if (allowRedirect && this.TryGetRedirectDefense(defenseType, attack, enemy, isSecondary, out redirect))
                return redirect;

            Game.GameData.AttackBaseGameData attackData = attack == null ? null : attack.AttackData;
            StatusEffectManager statusEffectManager = this.StatusEffectManager;

            int defense = 0;
            // Base defense, AllDefense and the shield bonus apply to every defense type before the
            // type-specific parts.
            defense += this.CharacterStatsData.Data.CalculateBaseDefense(defenseType, this, breakdown);
            defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.AllDefense, attack, attackData, breakdown);
            defense += this.GetShieldDefenseBonus(defenseType, attackData, breakdown);

            switch (defenseType)
            {
                // Deflect does not take AllDefenseExceptDeflection; Fortitude, Reflex and Will
                // each add it once.
                case Game.GameData.DefenseType.Deflect:
                    defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.Deflection, attack, attackData, breakdown);
                    if (enemy != null && IsEnemyDistant(enemy))
                        defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.DistantEnemyBonus, attack, attackData, breakdown);
                    {
                        AttackRanged attackRanged = attack as AttackRanged;
                        if (attackRanged != null && !attackRanged.AttackRangedData.IgnoreMagicDefense)
                            defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.VeilDeflection, attack, attackData, breakdown);
                    }
                    break;

                case Game.GameData.DefenseType.Fortitude:
                    defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.Fortitude, attack, attackData, breakdown);
                    defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.AllDefenseExceptDeflection, attack, attackData, breakdown);
                    break;

                case Game.GameData.DefenseType.Reflex:
                    defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.Reflex, attack, attackData, breakdown);
                    defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.AllDefenseExceptDeflection, attack, attackData, breakdown);
                    if (enemy != null && IsEnemyDistant(enemy))
                        defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.DistantEnemyBonus, attack, attackData, breakdown);
                    break;

                case Game.GameData.DefenseType.Will:
                    defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.Will, attack, attackData, breakdown);
                    defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.AllDefenseExceptDeflection, attack, attackData, breakdown);
                    break;
            }

            if (attack != null)
            {
                // Each applied StatusEffectDefense instance adds its value only when the incoming
                // attack carries the status effect type it guards against. Every matching instance
                // counts separately.
                for (int i = 0; i < statusEffectManager.StatusEffects.Count; ++i)
                {
                    StatusEffectInstance instance = statusEffectManager.StatusEffects[i];
                    if (instance.IsApplied && 
                        instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.StatusEffectDefense && 
                        attack.HasStatusEffect(instance.GameData.StatusEffectTypeValue))
                    {
                        defense += StatBreakdown.AddAdditiveBonus(breakdown, (int)instance.CalculateValue(), instance);
                    }
                }

                // Push defense applies when the attack pushes by distance or carries a Push
                // effect; either one is enough.
                if (attack.PushDistance != 0.0f || attack.HasStatusEffect(Game.GameData.StatusEffectType.Push))
                    defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.PushDefense, attack, attackData, breakdown);

                if (attack.IsDisengagementAttack)
                    defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.DisengagementDefense, attack, attackData, breakdown);

                // This bonus depends only on holding a two-handed weapon while an attack is given,
                // and is added to whichever defense type is being computed.
                if (this.m_equipment != null && this.m_equipment.IsWieldingTwoHandedWeapon)
                    defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.TwoHandedDeflectionBonus, attack, attackData, breakdown);

                if (attack is AttackAOE)
                    defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.AOEDefense, attack, attackData, breakdown);
            }

            // Reaction bonuses need no attack. They follow the current animation reaction, knocked
            // down or stunned.
            AnimationController animationController = this.GetComponent<AnimationController>();
            if (animationController != null)
            {
                if (animationController.CurrentReaction == Game.GameData.ReactionType.Knockdown)
                    defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.WhileKnockedDownDefense, attack, attackData, breakdown);

                if (animationController.CurrentReaction == Game.GameData.ReactionType.Stun)
                    defense += (int)statusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.WhileStunnedDefense, attack, attackData, breakdown);
            }

            if (this.OnDefenseAdjustment != null)
            {
                // Subscribers add into a value that starts at zero. Because it is passed by ref,
                // each handler of a multicast event sees the running total and can add to it.
                int value = 0;
                this.OnDefenseAdjustment(defenseType, attack, enemy, isSecondary, ref value);
                defense += value;
            }

            // The difficulty bonus is added last, as in accuracy.
            defense += StatBreakdown.AddAdditiveBonus(breakdown, this.DifficultyStatBonus, GuiStringTable.GetDifficultyDatabaseString(GameState.Option.Difficulty));
            return defense;   
        }
        #endregion // Defense

        /// <summary>
        /// Gets the override for our AttackerToHitRoll. If we don't have an override, returns the given roll.
        /// </summary>
        /// <returns>Our AttackerToHitRoll override if we have one, otherwise the given roll.</returns>
        public int GetAttackerToHitRollOverride(int roll)
        {
            // -1 marks "no override". A roll of 37 returns 37 when the override is -1, and 90 when
            // the override is 90.
            return this.AttackerToHitRollOverride == -1 ? roll : this.AttackerToHitRollOverride;
        }

        public bool CalculateIsImmune(AttackBase attack)
        {
            // An Immunity effect that matches this attack is enough on its own.
            if (this.StatusEffectManager.HasStatusEffectForAttack(Game.GameData.StatusEffectType.Immunity, attack))
                return true;

            // Each InverseKeywordImmunity instance grants immunity to any attack that lacks its
            // keyword. With several such effects, the attack must carry every listed keyword to
            // get through.
            foreach (StatusEffectInstance instance in this.StatusEffectManager.FindStatusEffectsByType(Game.GameData.StatusEffectType.InverseKeywordImmunity))
            {
                if(!attack.HasKeyword(instance.GameData.KeywordValue))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The multiplier steps run in order: the global crit multiplier, then the attacker's
        /// CriticalDamageMultiplier, then the enemy's EnemyCriticalDamageMultiplier. With a crit
        /// multiplier of 1.5 and no effects, 20 damage becomes 30.
        /// </summary>
        public AdjustedValue AdjustCriticalDamage(AdjustedValue damageValue, GameObject enemy, AttackBase attack, StatBreakdown breakdown = null)
        {
            damageValue.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, CharacterStats.CritMultiplier, StringTableType.Gui, 56));
            damageValue = this.StatusEffectManager.CalculateStatValueForAttack(damageValue, Game.GameData.StatusEffectType.CriticalDamageMultiplier, attack, breakdown);

            // An enemy without a StatusEffectManager adds no enemy-side change.
            StatusEffectManager statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(enemy);
            if (statusEffectManager != null)
            {
                damageValue = statusEffectManager.CalculateStatValueForAttack(damageValue, Game.GameData.StatusEffectType.EnemyCriticalDamageMultiplier, attack, breakdown);
            }

            return damageValue;
        }

        /// <summary>
        /// A null context falls back to this character's StatusEffectManager. The amount is scaled
        /// by the Might-based multiplier and then by BonusHealingGivenMult, e.g. 20 × 1.1 × 1.25 =
        /// 27.5.
        /// </summary>
        public AdjustedValue AdjustHealing(StatusEffectContext context, AdjustedValue amount, StatBreakdown breakdown = null)
        {
            if (context == null)
                context = this.StatusEffectManager;

            amount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, this.StatDamageHealMultiplier, CustomGameDataLookup.GetAttributeGameDataObject(Game.GameData.AttributeType.Might)));
            amount.Multiply(context.CalculateValueForStat(Game.GameData.StatusEffectType.BonusHealingGivenMult, breakdown));
            return amount;
        }
    }
}
