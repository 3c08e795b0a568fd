using System;
using System.Collections.Generic;
using System.Linq;
using Game.GameData;
using Game.UI;
using JetBrains.Annotations;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Primary stats to a unit. It also has a lot of functionality related to
	/// damage reduction, skill levels, skill bonuses, ability grants...
	/// </summary>
	public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner, IIcon, Onyx.IUniqueID
	{
		/// <summary>
		/// Adjusts <paramref name="amount"/> with all multipliers/adders from status effects (e.g. weapon specializations, charged attacks, overcharge, empower.)
		/// NOTE: because the IStatusEffectTarget interface defines this as AdjustValue, we need to use the 'new' keyword to hide it.
		/// </summary>
		/// <param name="context">StatusEffectManager, weapon, ability... that the value is being adjusted for.</param>
		/// <param name="amount">The value to be adjusted.</param>
		/// <param name="attack">The attack that generated damages</param>
		/// <param name="attackData">The data about the attack that generated damages</param>
		/// <param name="damageType">The damage type of the attack.</param>
		/// <param name="enemy">The enemy being attacked.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The adjusted value.</returns>
		public new AdjustedValue AdjustDamage(StatusEffectContext context, AdjustedValue amount, AttackBase attack,
			AttackBaseGameData attackData, DamageType damageType, GameObject enemy, StatBreakdown breakdown = null)
		{
			// With no context given, this character's own status effects are used. Context is
			// dereferenced below for disengagement, so it must be non-null from here on.
			if (context == null)
			{
				context = this.StatusEffectManager;
			}

			// If only the attack is given, its data fills in so status-effect filters can still
			// match.
			if (attackData == null && attack != null)
			{
				attackData = attack.AttackData;
			}

			// WHenever we are applying damage multipliers we need to include Might
			amount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, StatDamageHealMultiplier, CustomGameDataLookup.GetAttributeGameDataObject(AttributeType.Might)));

			//for dual-wielders, only modify damage of the one they are currently using
			amount = WeaponSpecializationData.AddWeaponSpecialization(amount, this, attack, breakdown);

			amount = CombatMath.AdjustDamageByStatusEffects(context, amount, gameObject, enemy, damageType, attack, attackData,
				breakdown);

			if (attack != null)
			{
				// The global disengagement multiplier scales everything so far; the
				// DisengagementDamage stat is added after, so it is not multiplied by it.
				if (attack.IsDisengagementAttack)
				{
					amount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown,
						GlobalGameSettingsGameData.Instance.DisengagementDamageBonus, StringTableType.Gui, 2150));
					// Independently of the global damage multiplier, add disengagement damage
					amount.Add(context.CalculateStatValueForAttack(StatusEffectType.DisengagementDamage, attack, breakdown));
				}
				Equippable equippableAttack = attack.EquippableOrigin;

				// Applies to all ranged types (not spellcraft)
				if (equippableAttack != null &&
				    (!(attack is AttackMelee)) &&
				    enemy != null && !IsEnemyDistant(enemy))
				{
					amount.Multiply(context.CalculateStatValueForAttack(StatusEffectType.BonusRangedWeaponCloseEnemyDamageMult, attack, breakdown));
				}
			}

			return amount;
		}

		/// <summary>
		/// Applies all damage adjustments from all statuseffects, item mods, and reveal rules.
		/// </summary>
		/// <param name="enemy">The enemy being attacked.</param>
		/// <param name="damage">The damage being dealt.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		public void AdjustDamageDealt(GameObject enemy, DamageInfo damage, StatBreakdown breakdown = null)
		{
			CharacterStats enemyCS = ComponentUtils.GetComponent<CharacterStats>(enemy);
			// A miss skips every adjustment, proc and armor reveal, but listeners are still
			// notified below.
			if (damage.IsMiss == false)
			{
				damage.DamageAmount = AdjustDamage(null, damage.DamageAmount, damage.Attack, damage.AttackData,
					damage.DamageType, enemy, breakdown);
				if (damage.Attack != null)
				{
					var origin = damage.Attack.EquippableOrigin;
					if (origin != null)
					{
						// Add effects from any itemmods that proc secondary damages
						origin.ApplyItemModDamageProcs(damage);
					}
					// Bonus procs are appended per matching status effect. Calling this twice on
					// the same DamageInfo adds them twice.
					foreach (StatusEffectInstance status in StatusEffectManager.FindStatusEffectsByType(StatusEffectType.BonusDamageProc))
					{
						//only apply if this status effect's attack filter matches this attack.
						if (StatusEffectUtility.DoesStatusEffectAttackFilterMatch(status, damage.Attack, damage.AttackData))
						{
							damage.AdditionalProcs.Add(new DamageProc(status.GameData.DamageTypeValue, (float)status.CalculateValue(null)));
						}
					}
				}
				// Reveal armor rating ?
				if (IsPartyMember && enemyCS)
				{
					enemyCS.RevealArmorRating(damage.DamageType);
					foreach (DamageProc proc in damage.GetDamageProcs())
					{
						enemyCS.RevealArmorRating(proc.DamageType);
					}
				}
			}

			if (OnPostDamageDealt != null)
			{
				OnPostDamageDealt(gameObject, new CombatEventArgs(damage, gameObject, enemy));
			}
		}

		public bool HasKeyword(KeywordGameData keyword)
		{
			if (DataReference.IsNullOrEmpty(CharacterStatsData)) return false;
			return CharacterStatsData.Keywords.Contains(keyword);
		}
		
		/// <summary>
		/// Gets the race's bonus/penalty to an attribute.
		/// </summary>
		/// <param name="attribute">The attribute to check.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The attribute bonus for this stat, or zero if not applicable.</returns>
		public int GetAttributeRaceBonus(AttributeType attribute, StatBreakdown breakdown = null)
		{
			RaceGameData race = RaceData;
			if (race != null)
			{
				return StatBreakdown.AddAdditiveBonus(breakdown, race.GetAttributeBonus(attribute),
					race.RaceComponent.DisplayNameStringTable, race.DisplayName);
			}
			return 0;
		}

		/// <summary>
		/// Gets the culture's bonus/penalty to an attribute.
		/// </summary>
		/// <param name="attribute">The attribute to check.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The attribute bonus for this stat, or zero if not applicable.</returns>
		public int GetAttributeCultureBonus(AttributeType attribute, StatBreakdown breakdown = null)
		{
			CultureGameData culture = Culture;
			if (culture != null)
			{
				return StatBreakdown.AddAdditiveBonus(breakdown, culture.GetAttributeBonus(attribute),
					culture.CultureComponent.DisplayNameStringTable, culture.DisplayName);
			}
			return 0;
		}

		/// <summary>
		/// Gets the race's and culture's total bonus/penalty to an attribute.
		/// </summary>
		/// <param name="attribute">The attribute to check.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The attribute bonus for this stat, or zero if not applicable.</returns>
		public int GetAttributeRaceCultureBonus(AttributeType attribute, StatBreakdown breakdown = null)
		{
			return GetAttributeRaceBonus(attribute, breakdown) + GetAttributeCultureBonus(attribute, breakdown);
		}


		/// <summary>
		/// Calculates the score for one of the primary attributes and takes
		/// equipped items, status effects, racial bonuses, and skill points into
		/// account.
		/// </summary>
		/// <param name="attribute">Attribute to calculate</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>Attribute score</returns>
		public int CalculateAttribute(AttributeType attribute, StatBreakdown breakdown = null)
		{
			int calculatedValue = 0;
			
			// base value
			calculatedValue += StatBreakdown.SetBaseValue(breakdown, GetBaseAttribute(attribute));

			// Attribute modified by status effects
			calculatedValue += (int)this.StatusEffectManager.CalculateValueForStat(StatusEffectUtility.AttributeTypeToStatMod(attribute),
				breakdown);

			// racial and culture bonus/penalty
			calculatedValue += GetAttributeRaceBonus(attribute, breakdown);
			calculatedValue += GetAttributeCultureBonus(attribute, breakdown);

			// NPC scaling
			if (!IsPartyMember && m_scaledContent)
			{
				calculatedValue += DifficultyScaling.Instance.GetScaleAdditive(
					m_scaledContent, scaleData => scaleData.CreatureAttributeBonus, breakdown);
			}

			// A MaxAttributeScore of zero or less means no upper cap. Either way, attributes never
			// drop below 1. For example, 10 base - 12 penalty gives 1.
			if (GlobalGameSettingsGameData.Instance.MaxAttributeScore > 0)
			{
				return Mathf.Clamp(calculatedValue, 1, GlobalGameSettingsGameData.Instance.MaxAttributeScore);
			}
			return Mathf.Max(1, calculatedValue);
		}

		public int GetBaseAttribute(AttributeType attributeType)
		{
			switch (attributeType)
			{
				case AttributeType.Resolve:
					return BaseResolve;
				case AttributeType.Might:
					return BaseMight;
				case AttributeType.Dexterity:
					return BaseDexterity;
				case AttributeType.Intellect:
					return BaseIntellect;
				case AttributeType.Constitution:
					return BaseConstitution;
				case AttributeType.Perception:
					return BasePerception;
				default:
					// Attribute types without a base field throw rather than defaulting to zero.
					throw new NotSupportedException("GetBaseAttribute: no known attribute '" + attributeType + "'.");
			}
		}

		public float CalculateDamageTaken(DamageInfo damageInfo)
		{
			if (damageInfo == null)
			{
				throw new ArgumentNullException("damageInfo");
			}

			StatBreakdown breakdown = damageInfo.DamageBreakdown;
			GameObject attacker = damageInfo.Attacker;
			CharacterStats attackerCS = ComponentUtils.GetComponent<CharacterStats>(attacker);
			CombatEventArgs cav = new CombatEventArgs(damageInfo, attacker, gameObject);

			//call attackers pre calcualtion events first
			if (attackerCS != null && attackerCS.OnPreCalculateDamageDealt != null)
			{
				attackerCS.OnPreCalculateDamageDealt(gameObject, cav);
			}

			//call defender pre calcualtion events
			if (OnPreCalculateDamageTaken != null)
			{
				OnPreCalculateDamageTaken(gameObject, new CombatEventArgs(damageInfo, attacker, gameObject));
			}

			// An absorbing pre-calculation handler stops everything here, so the post-calculation
			// events never fire for absorbed attacks.
			if (damageInfo.AttackAbsorbed)
				return 0.0f;

			// If the attack is AOE, there should be a multiplier on this damage
			if ((attackerCS != null) && (damageInfo.Attack is AttackAOE))
			{
				damageInfo.DamageAmount.Multiply(attackerCS.StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.AOEDamageMultiplier,
					damageInfo.Attack, breakdown));
			}

			// Calculate damage base damage minus natural, equippable, and true armor
			float finalDamageAmount = (float)damageInfo.DamageAmount;
			// The armor-reduced primary damage is taken after the AOE multiplier above, so AOE
			// bonuses are reduced by armor too.
			float adjustedDamage = AdjustDamageByArmorRating(damageInfo, damageInfo.DamageBreakdown);

			Health damageinfotargetHealth = ComponentUtils.GetComponent<Health>(damageInfo.Target);
			// Only damage from outside the active party gets the difficulty multiplier. Party
			// attacks keep whatever PostDtDamageMult the DamageInfo already held.
			if (!PartyManager.Instance.IsActivePartyMember(attackerCS))
			{
				damageInfo.PostDtDamageMult = GetEnemyDamageMultiplierForDifficulty(damageinfotargetHealth);
			}
			// The multiplier applies to the primary damage only; proc damage added below is not
			// scaled by it.
			adjustedDamage *= damageInfo.PostDtDamageMult;

			damageInfo.ArmorAdjustedDamage = adjustedDamage;

			//run through the secondary damages, adjusting them
			if (damageInfo.Damage != null)
			{
				foreach (DamageProc proc in damageInfo.GetDamageProcs())
				{
					float procAmount = finalDamageAmount * proc.PercentOfBaseDamage;

					procAmount = AdjustSecondaryDamageByArmorRating(procAmount, proc.DamageType, damageInfo, false);

					// Procs reduced to zero or below are dropped rather than subtracting from the
					// total.
					if (procAmount > 0.0f)
					{
						adjustedDamage += procAmount;
						// damageInfo was already checked non-null at the top of the method, so
						// this condition always holds.
						if (damageInfo != null)
						{
							damageInfo.ProcDamage[(int)proc.DamageType] += procAmount;
						}
					}
				}
			}
			damageInfo.FinalAdjustedDamage = adjustedDamage;

			// Automation - chatter and pause for immunity...
			if (PartyManager.Instance.IsActivePartyMember(attackerCS) && !PartyManager.Instance.IsActivePartyMember(damageInfo.Target) && damageInfo.AttackIsHostile)
			{
				if (damageInfo.MinDamage > 0.0f)
				{
					if (damageInfo.IsCriticalHit || damageInfo.IsPlainHit)
					{
						// Immunity chatter and the auto-pause fire only for weapon attack types,
						// only for party attackers hitting non-party targets, and only on a hit
						// that could have done damage.
						if (damageInfo.IsIneffective && (damageInfo.Attack is AttackMelee || damageInfo.Attack is AttackRanged || damageInfo.Attack is AttackFirearm))
						{
							ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.TargetImmune, attacker);
							GameState.AutoPause(AutoPauseOptions.PauseEvent.WeaponIneffective, attacker, gameObject);
						}
					}
				}
			}

			//call attackers post calcualtion events
			if (attackerCS != null && attackerCS.OnPostCalculateDamageDealt != null)
			{
				attackerCS.OnPostCalculateDamageDealt(gameObject, cav);
			}
			//call defenders post calcualtion events
			if (OnPostCalculateDamageTaken != null)
			{
				OnPostCalculateDamageTaken(gameObject, cav);
			}
			return damageInfo.FinalAdjustedDamage;
		}

		/// <summary>
		/// Notifies this character of a kill.
		/// </summary>
		/// <param name="victim">The victim.</param>
		/// <param name="damageInfo">Info about the killing blow.</param>
		public void NotifyKill(GameObject victim, DamageInfo damageInfo)
		{
			CombatEventHandler handler = OnKill;

			if (victim != null && handler != null)
			{
				handler(gameObject, new CombatEventArgs(damageInfo, gameObject, victim));
			}
		}

		/// <summary>
		/// Notifies this character of a potential attack roll.
		/// </summary>
		/// <param name="eventArgs">pre attack roll event args to pass to the event callbacks.</param>
		public void NotifyPreAttackRollCalculated(CombatEventArgs eventArgs)
		{
			OnPreAttackRollCalculated.Trigger(eventArgs);
		}

		/// <summary>
		/// Notifies this character of an impending incoming attack.
		/// Attack has been rolled successfully but not applied.
		/// </summary>
		/// <param name="eventArgs">Post attack roll event args to pass to the event callbacks.</param>
		public void NotifyPreIncomingAttackRollCalculated(CombatEventArgs eventArgs)
		{
			OnPreIncomingAttackRollCalculated.Trigger(eventArgs);
		}

		/// <summary>
		/// Notifies this character that an incoming attack roll has been calculated.
		/// </summary>
		/// <param name="eventArgs">Post attack roll event args to pass to the event callbacks.</param>
		public void NotifyPostIncomingAttackRollCalculated(CombatEventArgs eventArgs)
		{
			CombatEventHandler handler = OnPostIncomingAttackRollCalculated;
			if (handler != null)
			{
				handler(gameObject, eventArgs);
			}
		}

		/// <summary>
		/// Notifies this character of a successful attack roll.
		/// </summary>
		/// <param name="e">Attack event args.</param>
		public void NotifyAttackRollCalculated(CombatEventArgs e)
		{
			OnAttackRollCalculated.Trigger(this, e);
		}

		/// <summary>
		/// Notifies this character of damage dealt.
		/// </summary>
		/// <param name="args">Combat event args.</param>
		public void NotifyDamageDealt(CombatEventArgs args)
		{
			if (OnDamageDealt != null)
			{
				OnDamageDealt(gameObject, args);
			}
		}

		/// <summary>
		/// Reduces the damage of an attack against this character by armor rating.
		/// </summary>
		/// <param name="damage">Data from where the attack originated.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		public float AdjustDamageByArmorRating(DamageInfo damage, StatBreakdown breakdown = null)
		{
			DamageType dmgType = damage.DamageType;

			// damage is read on the previous line before this null check runs, so a null argument
			// has already thrown by this point.
			if (damage != null && damage.Damage != null && damage.Damage.AlternateDamageType != GameData.DamageType.None && damage.Damage.AlternateDamageType != dmgType)
			{
				// This damage supports an alternate damage type. If converting the type yields more damage, or equal damage and a higher armor
				// rating, convert the damage type to the alternate
				float primaryDamage = AdjustDamageForArmorHelper(damage.DamageAmount, dmgType, damage, true, false);
				float alternateDamage =
					AdjustDamageForArmorHelper(damage.DamageAmount, damage.Damage.AlternateDamageType, damage, true, false);
				if (primaryDamage < alternateDamage)
				{
					// Using this damage type yields more points that through the originally specified type
					dmgType = damage.Damage.AlternateDamageType;
					// Writing the chosen type back to DamageInfo matters: later armor reveals and
					// UI read damage.DamageType.
					damage.DamageType = dmgType;
				}
				else if (primaryDamage == alternateDamage)
				{
					// If equal damage, then compare the actual armor amounts. The one with more gets converted
					float primaryArmor = CalculateArmorRating(dmgType, damage.Attack, damage.AttackData);
					float alternateArmor = CalculateArmorRating(damage.Damage.AlternateDamageType, damage.Attack, damage.AttackData);
					if (primaryArmor > alternateArmor)
					{
						dmgType = damage.Damage.AlternateDamageType;
						damage.DamageType = dmgType;
					}
				}
			}

			return AdjustDamageForArmorHelper(damage.DamageAmount, dmgType, damage, false, false, breakdown);
		}

		/// <summary>
		/// Reduces the damage of a secondary attack against this character by armor rating.
		/// </summary>
		/// <param name="amount">The primary about of damage for this secondary</param>
		/// <param name="dmgType">The damage type being reduced</param>
		/// <param name="damageInfo">DamageInfo so we can check item mods</param>
		/// <param name="isTesting">is this method being called for damage mitigation rules, certain mods are disabled in this case</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		public float AdjustSecondaryDamageByArmorRating(float amount, DamageType dmgType, DamageInfo damageInfo, bool isTesting, StatBreakdown breakdown = null)
		{
			return AdjustDamageForArmorHelper(amount, dmgType, damageInfo, isTesting, true, breakdown);
		}

		/// <summary>
		/// Calculates the total armor rating of items equipped by this character against a certain type of attack.
		/// </summary>
		/// <param name="dmgType">What type of incoming attack to test against.</param>
		/// <param name="attack">The attack that the damage type came from, if it came from an ability</param>
		/// <param name="attackData">The attack data that the damage type came from, if it came from an ability</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The total armor rating, after status effects have been computed</returns>
		public float CalculateArmorRating(DamageType dmgType, AttackBase attack = null, AttackBaseGameData attackData = null, StatBreakdown breakdown = null)
		{
			// The Equipment lookup is cached lazily. Characters without Equipment start from zero
			// armor and use status effects only.
			if (m_equipment == null)
			{
				m_equipment = GetComponent<Equipment>();
			}

			AdjustedValue total;
			if (m_equipment != null)
			{
				total = (AdjustedValue)m_equipment.CalculateArmorRating(dmgType, gameObject, breakdown);
			}
			else
			{
				total = (AdjustedValue)0f;
			}
			
			total.Add(StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.ArmorRating, attack, attackData,
				new StatusEffectQueryParams { DamageType = dmgType }, breakdown));

			// Get the amount to return
			return Mathf.Max(0f, (float)total);
		}

		/// <summary>
		/// Is this character immune to this damage type?
		/// </summary>
		/// <param name="damageType">The damage type to test.</param>
		/// <returns>True if the character IS immune to the damage type and shouldn't take damage.</returns>
		public bool IsImmuneToDamageType(DamageType damageType)
		{
			if (m_equipment && m_equipment.IsImmuneToDamageType(damageType))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets maximum number of experience points a character can obtain. Currently this amount
		/// can either represent player level cap or enemy level cap.
		/// </summary>
		/// <returns>Max experience points.</returns>
		public int GetMaxExperienceObtainable()
		{
			// The cap is at least the player level cap, so characters already above it, such as
			// higher-level enemies, keep their own level's total.
			return CharacterStatsUtility.ExperienceNeededForLevel(Mathf.Max(Level, PlayerLevelCap));
		}

		/// <summary>
		/// Add experience points to be used towards leveling up.
		/// </summary>
		/// <param name="xp">Experience points to add</param>
		public void AddExperience(int xp)
		{
			Experience += xp;
		}

		/// <summary>
		/// Check if we can level up and give the player notification.
		/// </summary>
		private void CheckNotifyLevelUp()
		{
			int maxLevel = GetMaxLevelCanLevelUpTo();
			// m_notifiedLevel stops the same level from being announced again. It is recorded even
			// for summons and non-party characters, who then return silently.
			if (maxLevel > Level && maxLevel > m_notifiedLevel)
			{
				m_notifiedLevel = maxLevel;
				if ((m_aiController != null && m_aiController.SummonType != AISummonType.None) || !IsPartyMember)
				{
					return;
				}
				Console.AddMessage(Console.Format(GuiStringTable.GetTextWithLinks(1315, Gender.Neuter), CharacterStatsUtility.NameColored(this)), gameObject, UIGlobalColor.SGet(Game.PresetColor.ConsoleSystemMessage));
				PlayLevelUpEffect();
			}
		}

		/// <summary>
		/// Play effect for leveling up.
		/// </summary>
		private void PlayLevelUpEffect()
		{
			if (!GameState.IsLoading)
			{
				UIAudioManager.Instance.Play(UIAudioEventType.LevelUp);
				GameUtilities.LaunchEffect(InGameHUD.Instance.LevelUpVfx, 1.0f, transform);
				UIPopcornTextManager.ShowNotice(GuiStringTable.GetText(807), gameObject);
				TutorialManager.STriggerTutorialsOfType(TutorialEventType.LevelUpAvailable);
			}

			// The next reminder time is set even while loading, when no effects play.
			m_notifyLevelUpAt = Time.realtimeSinceStartup + 180f;
		}

		/// <summary>
		/// Gets the character's level based on current experience points.
		/// </summary>
		/// <returns>Level based on experience.</returns>
		public int GetMaxLevelCanLevelUpTo()
		{
			int level = Level;

			// This counts up from the current level, so experience below a level already reached
			// never lowers it. GetLevelBasedOnExperience below starts from 1 instead.
			while (CharacterStatsUtility.ExperienceNeededForNextLevel(level) <= Experience)
			{
				++level;
			}

			return level;
		}

		/// <summary>
		/// Gets the experience level based purely on experience.
		/// </summary>
		/// <returns>Level based on experience.</returns>
		public int GetLevelBasedOnExperience()
		{
			int level = 1;

			while (CharacterStatsUtility.ExperienceNeededForNextLevel(level) <= Experience)
			{
				++level;
			}

			return level;
		}

		/// <summary>
		/// Checks if we can level up.
		/// </summary>
		/// <returns>True if can level up.</returns>
		public bool LevelUpAvailable()
		{
			return (GetMaxLevelCanLevelUpTo() > Level);
		}

		/// <summary>
		/// Finishes a level up by granting new automatic abilities and notifying listeners.
		/// </summary>
		public void FinishLevelUp()
		{
			AddNewAutoGrants();

			if (OnLevelUp != null)
			{
				OnLevelUp(this, null);
			}

			if (IsPartyMember)
			{
				if (MaxSuperChargesAllowed > 0)
				{
					TutorialManager.STriggerTutorialsOfType(TutorialEventType.PartyMemberHasEmpower);
				}
			}
		}

		/// <summary>
		/// Level up this character to a certain level if able, gaining any benefits like skill points in the process.
		/// Used by the console command levelup.
		/// </summary>
		/// <param name="level">The level to set the character to</param>
		public void LevelUpToLevel(int level)
		{
			// Every class the character has gains numLevels levels. A target at or below the
			// current level makes numLevels zero or negative, and nothing is incremented.
			int numLevels = level - Level;


			//level up each class. 
			for (CharacterClass charClass = CharacterClass.None; charClass < CharacterClass.Count; charClass++)
			{
				// Classes with no level data are skipped here, unlike LevelUpToMaxPossibleLevel,
				// which indexes the dictionary directly and throws on a missing class.
				if (!m_allClassLevelData.ContainsKey(charClass))
				{
					continue;
				}
				if (m_allClassLevelData[charClass].HasClass())
				{
					//level up just this class.
					for (int leveled = numLevels; leveled > 0; leveled--)
					{
						IncrementClassLevel(charClass);
						AddNewAutoGrants();
					}
				}
			}


			if (OnLevelUp != null)
			{
				OnLevelUp(this, null);
			}
		}

		/// <summary>
		/// Levels up to maximum possible level.
		/// </summary>
		public void LevelUpToMaxPossibleLevel()
		{
			if (!LevelUpAvailable())
			{
				return;
			}

			while (CharacterStatsUtility.ExperienceNeededForNextLevel(Level) <= Experience)
			{
				bool hasClass = false;
				// Level up in all classes so that each of their levels is equal.
				for (CharacterClass charClass = CharacterClass.None; charClass < CharacterClass.Count; charClass++)
				{
					// Every held class advances together each pass. The character level is then
					// recalculated, which drives the loop condition.
					if (m_allClassLevelData[charClass].HasClass())
					{
						m_allClassLevelData[charClass].ClassLevel += 1;
						hasClass = true;
					}
				}
				// With no class nothing advances, so without this break the loop would never end.
				if (!hasClass)
				{
					UIDebug.LogOnScreenWarning("Attempted to level up '" + name + "' but failed to determine its class.",
						UIDebug.Department.Design);
					break;
				}

				RecalculateCharacterLevel();
				AddNewAutoGrants();
			}

			if (OnLevelUp != null)
			{
				OnLevelUp(this, null);
			}
		}

		/// <summary>
		/// Dispatches an event to all who are registered via OnActivateAbility targeting gameobject.
		/// </summary>
		/// <param name="ability">Ability that is being activated.</param>
		/// <param name="target">The target to run the ability on.</param>
		public void NotifyActivateAbility(GenericAbility ability, GameObject target)
		{
			if (OnActivateAbility != null)
			{
				OnActivateAbility(ability, new CombatEventArgs(gameObject, target));
			}

			if ((AnalyticsManager.Instance != null))
			{
				// target is dereferenced for its position, so a null target throws here when
				// analytics is present.
				AnalyticsManager.Instance.CombatAbilityUsed(gameObject, IsPartyMember, ability, target, target.transform.position);
			}
		}

		/// <summary>
		/// Dispatches an event to all who are registered via OnActivateAbility targeting position.
		/// </summary>
		/// <param name="ability">Ability that is being activated.</param>
		/// <param name="target">The target position to run the ability on.</param>
		public void NotifyActivateAbility(GenericAbility ability, Vector3 target)
		{
			if (OnActivateAbility != null)
			{
				OnActivateAbility(ability, new CombatEventArgs(gameObject, target));
			}

			if ((AnalyticsManager.Instance != null))
			{
				AnalyticsManager.Instance.CombatAbilityUsed(gameObject, IsPartyMember, ability, null, target);
			}
		}

		/// <summary>
		/// Sends a notification that this actor can't use this ability any more (out of ammo or whatever).
		/// </summary>
		/// <param name="ability">Ability to dispatch notification about.</param>
		public void DeactivateAbility(GenericAbility ability)
		{
			if (OnDeactivateAbility != null)
			{
				// NOTE: Should we need a target in these cases, simply store the target in the ability itself.
				OnDeactivateAbility(ability, new CombatEventArgs(gameObject, null));
			}
		}

		/// <summary>
		/// Loops thru CharacterStatsData.SkillsList for matching skill (some characters will have 0s rather than non existings)
		/// </summary>
		/// <param name="skill">Skill to get base for.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The skill level.</returns>
		public virtual int GetBaseSkillLevel(SkillGameData skill, StatBreakdown breakdown = null)
		{
			// Skills absent from the list count as a base of 0, same as an explicit 0 entry.
			for (int i = 0; i < CharacterStatsData.SkillsList.Length; i++)
			{
				if (CharacterStatsData.SkillsList[i].Skill == skill)
				{
					return StatBreakdown.SetBaseValue(breakdown, CharacterStatsData.SkillsList[i].Value);
				}
			}
			return StatBreakdown.SetBaseValue(breakdown, 0);
		}

		/// <summary>
		/// Core functions of CalculateSkill.  Takes into account Attribute bonus, base skill level, class bonus, background bonus, skill level status effects, and add level
		/// </summary>
		/// <param name="skill">Skill to calculate.</param>
		/// <param name="change">Normally 0, but may be something like -1 to determine level of skill if this one was one less.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The skill level.</returns>
		protected int CalculateSkillLevel(SkillGameData skill, int change = 0, StatBreakdown breakdown = null)
		{
			int baseSkillLevel = GetBaseSkillLevel(skill, breakdown);

			// Add the extra 'theoretical' skill level change (typically used to determine ability descriptions)
			return CalculateSkillInternal(skill, baseSkillLevel + change, breakdown);
		}

		/// <summary>
		/// Calculates active skill level, including status effects with attributes
		/// </summary>
		/// <param name="skill">Skill to calculate.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The skill level.</returns>
		public int CalculateSkill(SkillGameData skill, StatBreakdown breakdown = null)
		{
			return CalculateSkillLevel(skill, 0, breakdown);
		}

		/// <summary>
		/// Calculates active skill level, including status effects with attributes, as well as assist points.
		/// </summary>
		/// <param name="skill">Skill to calculate.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The skill level.</returns>
		public int CalculateSkillWithAssists(SkillGameData skill, StatBreakdown breakdown = null)
		{
			return CalculateSkillWithAssists(skill, 0, breakdown);
		}

		/// <summary>
		/// Calculates active skill level, including status effects with attributes, as well as assist points.
		/// </summary>
		/// <param name="skill">Skill to calculate.</param>
		/// <param name="change">Additional amount to add to calculated skill level.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The skill level.</returns>
		public int CalculateSkillWithAssists(SkillGameData skill, int change, StatBreakdown breakdown = null)
		{
			int assistBonus, leftoverAssistPoints, pointsUntilNextLevel;
			return CalculateSkillWithAssists(skill, out assistBonus, out leftoverAssistPoints,
				out pointsUntilNextLevel, change, breakdown);
		}

		/// <summary>
		/// Calculates active skill level, including status effects with attributes, as well as assist points.
		/// </summary>
		/// <param name="skill">Skill to calculate.</param>
		/// <param name="assistBonus">Resulting assist bonus from remaining assists.</param>
		/// <param name="leftoverAssistPoints">Resulting number of assists points left over.</param>
		/// <param name="pointsUntilNextLevel">Resulting amount of points still needed before hitting the next assist threshold.</param>
		/// <param name="change">Additional amount to add to calculated skill level.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The skill level.</returns>
		public int CalculateSkillWithAssists(SkillGameData skill, out int assistBonus, out int leftoverAssistPoints,
			out int pointsUntilNextLevel, int change = 0, StatBreakdown breakdown = null)
		{
			assistBonus = SkillManager.GetAssistValue(skill, this, out leftoverAssistPoints,
				out pointsUntilNextLevel, breakdown);
			// Assist points are added after the skill level is computed, outside whatever
			// CalculateSkillInternal applies.
			return CalculateSkillLevel(skill, change, breakdown) + assistBonus;
		}

		/// <summary>
		/// Gets any skill bonus this character has from their class(es).
		/// </summary>
		/// <param name="skill">Skill to check.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The total skill bonus from class(es), or 0 if they have no class with this skill.</returns>
		public int GetClassSkillBonus(SkillGameData skill, StatBreakdown breakdown = null)
		{
			int classBonus = 0;
			bool isMulticlassed = IHasCharacterClassesUtility.IsMulticlassed(this);

			foreach (KeyValuePair<CharacterClass, CharacterClassLevelData> charClass in m_allClassLevelData)
			{
				if (charClass.Value.HasClass())
				{
					CharacterClassGameData charData = CustomGameDataLookup.GetCharacterClassGameDataObject(charClass.Key);
					if (DataObject.IsNullOrEmpty(charData))
					{
						continue;
					}

					// Multiclassed characters use each class's multiclass bonus table instead of
					// its normal one, and add them all together.
					if (isMulticlassed)
					{
						string breakdownString = IDisplayNameUtilities.GetName(charData) + GuiStringTable.Format(1731, GuiStringTable.GetText(3099));
						classBonus += StatBreakdown.AddAdditiveBonus(breakdown, charData.GetMulticlassedSkillBonus(skill), 
							breakdownString);
					}
					else
					{
						classBonus += StatBreakdown.AddAdditiveBonus(breakdown, charData.GetSkillBonus(skill), charData);
					}
				}
			}

			return classBonus;
		}

		/// <summary>
		/// Gets this character's background bonus to a skill.
		/// </summary>
		/// <param name="skill">Skill to check.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The background skill bonus, or 0 if they don't have a background or its not merited in this skill.</returns>
		public int GetBackgroundSkillBonus(SkillGameData skill, StatBreakdown breakdown = null)
		{
			BackgroundGameData background = Background;
			if (background != null)
			{
				return StatBreakdown.AddAdditiveBonus(breakdown, background.GetSkillBonus(skill),
					background.BackgroundComponent.DisplayNameStringTable, background.DisplayName);
			}
			return 0;
		}

		/// <summary>
		/// Gets this character's class and background bonus to a skill.
		/// </summary>
		/// <param name="skill">Skill to check.</param>
		/// <param name="breakdown">A reference to a StatBreakdown object, if the caller wishes to generate one.</param>
		/// <returns>The background skill bonus, or 0 if they don't have a background or its not merited in this skill.</returns>
		public int GetClassBackgroundSkillBonus(SkillGameData skill, StatBreakdown breakdown = null)
		{
			return GetClassSkillBonus(skill, breakdown) + GetBackgroundSkillBonus(skill, breakdown);
		}

		/// <summary>
		/// Gets the number of engageable enemies.
		/// </summary>
		/// <returns>Number of engageable enemies.</returns>
		public int GetEngageableEnemyCount()
		{
			int count = 0;

			if (m_initialized)
			{
				// A negative cached value marks the cache as stale. Before initialization the
				// count is always recomputed and never cached.
				if (m_cachedEngageableCount < 0)
				{
					m_cachedEngageableCount = CalculateEngageableCount();
				}

				count = m_cachedEngageableCount;
			}
			else
			{
				count = CalculateEngageableCount();
			}

			return count;
		}

		/// <summary>
		/// Get the level of the minimum level creature that can engage me.
		/// </summary>
		/// <returns>Level that can engage me, 0 if everyone can.</returns>
		public int GetMinimumLevelThatCanEngageMe()
		{
			// The only level that can engage is this character's own current level. Without the
			// effect, 0 lets everyone engage.
			if (StatusEffectManager.HasStatusEffectByType(StatusEffectType.NonEngageableByLowerLevel))
			{
				return Level;
			}

			return 0;
		}

		/// <summary>
		/// Notifies character that an enemy is trying to engage him.
		/// Engaged when another character has been allowed to engage me.
		/// </summary>
		/// <param name="other">Character trying to engage me.</param>
		public void NotifyEngagement(AIController other)
		{
			if (OnEngagement != null)
			{
				DamageInfo damageInfo = new DamageInfo();
				damageInfo.Attacker = other.gameObject;
				damageInfo.Target = gameObject;
				damageInfo.AttackIsHostile = true;
				OnEngagement(gameObject, new CombatEventArgs(damageInfo, damageInfo.Attacker, damageInfo.Target));
			}
		}

		/// <summary>
		/// Notifies character that they are engaged by an enemy.
		/// Engaged when it is this Character A who allowed Character B to engage, not vice versa.
		/// </summary>
		/// <param name="other">Character physically engaged with me.</param>
		public void NotifyEngagedByOther(AIController other)
		{
			if (IsPartyMember)
			{
				TutorialManager.Instance.TriggerTutorialsOfType(TutorialEventType.PartyMemberEngaged);
				GameState.AutoPause(AutoPauseOptions.PauseEvent.MeleeEngaged, gameObject, other.gameObject);
			}

			// Flanking is checked before listeners run, so handlers already see the updated flank
			// state.
			CheckToAddFlanked(other);

			if (OnEngagedByOther != null)
			{
				DamageInfo damageInfo = new DamageInfo();
				damageInfo.Attacker = other.gameObject;
				damageInfo.Target = gameObject;
				damageInfo.AttackIsHostile = true;
				OnEngagedByOther(gameObject, new CombatEventArgs(damageInfo, damageInfo.Attacker, damageInfo.Target));
			}
		}

		/// <summary>
		/// Notifies this character that an engagement has been broken.
		/// </summary>
		/// <param name="other">The character that broke engagement.</param>
		public void NotifyEngagementBreak(AIController other)
		{
			if (OnEngagementBreak != null)
			{
				DamageInfo damageInfo = new DamageInfo();
				damageInfo.Attacker = other.gameObject;
				damageInfo.Target = gameObject;
				damageInfo.AttackIsHostile = true;
				OnEngagementBreak(gameObject, new CombatEventArgs(damageInfo, damageInfo.Attacker, damageInfo.Target));
			}
		}

		/// <summary>
		/// Notifies this character that an engagement against them has been broken.
		/// </summary>
		/// <param name="other">The character that broke engagement.</param>
		public void NotifyEngagementByOtherBroken(AIController other)
		{
			CheckToRemoveFlanked(other);

			if (OnEngagementByOtherBroken != null)
			{
				DamageInfo damageInfo = new DamageInfo();
				damageInfo.Attacker = other.gameObject;
				damageInfo.Target = gameObject;
				damageInfo.AttackIsHostile = true;
				OnEngagementByOtherBroken(gameObject, new CombatEventArgs(damageInfo, damageInfo.Attacker, damageInfo.Target));
			}
		}

		/// <summary>
		/// Notifies character that an enemy is trying to threaten him.
		/// Threatened when another character has been allowed to threaten me.
		/// </summary>
		/// <param name="other">Character trying to threaten me.</param>
		public void NotifyThreat(AIController other)
		{
			if (OnThreat != null)
			{
				// Threat events pass the other AIController as the sender, unlike engagement
				// events, which send this gameObject.
				OnThreat(other, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Notifies character that they are threatened by an enemy.
		/// Threatened when it is this Character A who allowed Character B to threaten, not vice versa.
		/// </summary>
		/// <param name="other">Character threatening me.</param>
		public void NotifyThreatenedByOther(AIController other)
		{
			CheckToAddFlanked(other);

			if (OnThreatenedByOther != null)
			{
				OnThreatenedByOther(other, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Notifies this character that a threat has been broken.
		/// </summary>
		/// <param name="other">The character that broke engagement.</param>
		public void NotifyThreatBreak(AIController other)
		{
			if (OnThreatBreak != null)
			{
				OnThreatBreak(other, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Notifies this character that a threat against them has been broken.
		/// </summary>
		/// <param name="other">The character that broke threat.</param>
		public void NotifyThreatenedByOtherBroken(AIController other)
		{
			CheckToRemoveFlanked(other);

			if (OnThreatenedByOtherBroken != null)
			{
				OnThreatenedByOtherBroken(other, EventArgs.Empty);
			}
		}

		public void WoundAdded()
		{
			if (OnWoundAdded != null)
			{
				OnWoundAdded(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Is a modal class in it's cool down period?
		/// </summary>
		/// <param name="group">Modal group.</param>
		/// <returns>True if we are in the modal class recovery period.</returns>
		public bool InModalRecovery(ModalGroupGameData group)
		{
			return (GetModalRecovery(group) > 0f);
		}

		/// <summary>
		/// Sets the modal recover for a group.
		/// </summary>
		/// <param name="grp">Group we are marking into the recovery period.</param>
		public void SetModalRecovery(ModalGroupGameData grp)
		{
			if (!DataObject.IsNullOrEmpty(grp))
			{
				// The timer is reset to the full recovery time each time. A null or empty group
				// records nothing.
				ModalCooldownTimers[grp] = GlobalGameSettingsGameData.Instance.ModalRecoveryTime;
			}
		}

		/// <summary>
		/// Get remaining modal recovery time.
		/// </summary>
		/// <param name="group">Group to check.</param>
		/// <returns>Seconds from now until the modal group recovers.</returns>
		public float GetModalRecovery(ModalGroupGameData group)
		{
			float remaining = 0f;
			// TryGetValue sets remaining to 0 for unknown groups, so they read as recovered.
			ModalCooldownTimers.TryGetValue(group, out remaining);
			return remaining;
		}

		/// <summary>
		/// Gets the active modal in a certain group.
		/// </summary>
		/// <param name="group">Group to check.</param>
		/// <returns>The active modal or null if we are not in modal in this group.</returns>
		public GenericAbility GetActiveModal(ModalGroupGameData group)
		{
			for (int i = 0; i < AbilityList.Abilities.Count; ++i)
			{
				GenericAbility ability = AbilityList.Abilities[i];
				// Only the first active modal in list order is returned.
				if (ability != null && ability.IsActive && ability.GenericAbilityData.IsModal && ability.GenericAbilityData.ModalGroup.Equals(group))
				{
					return ability;
				}
			}

			return null;
		}

		/// <summary>
		/// Character has concentration.
		/// </summary>
		/// <returns>Whether or not the character has Concentration for the purpose of expending.</returns>
		public bool HasConcentration()
		{
			return StatusEffectManager.HasStatusEffectByType(StatusEffectType.Concentration);
		}

		/// <summary>
		/// Gets the number of concentration stacks that are active on this object.
		/// If the character isn't affected by any concentration effects should return 0.
		/// </summary>
		/// <returns>The number of concentration stacks this character is currently affected by.</returns>
		public int GetConcentrationStacks()
		{
			return StatusEffectManager.CountStatusEffects(StatusEffectType.Concentration);
		}

		/// <summary>
		/// Expends one stack of concentration if one is available.
		/// </summary>
		/// <returns>Success</returns>
		public bool ExpendConcentration()
		{
			// Remove the first found 'Concentration' status effect.
			StatusEffectInstance effect = StatusEffectManager.FindFirstStatusEffectByType(StatusEffectType.Concentration);
			if (effect != null)
			{
				// Only one stack is removed per call; other concentration effects stay.
				effect.Remove();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the number of bonus spell casts this character has for the given spell class and level.
		/// </summary>
		/// <param name="characterClass">Which class type to lookup</param>
		/// <param name="level">Which spell level to look for (ex: 1, 2, ...)</param>
		/// <returns>The number of bonus spell casts.</returns>
		[UsedImplicitly]
		public int GetBonusSpellCasts(CharacterClass characterClass, int level)
		{
			float bonuses = StatusEffectManager.CalculateValueForStat(StatusEffectType.SpellCastBonus,
					new StatusEffectQueryParams
					{
						Class = characterClass,
						CompareExtraValue = true,
						ExtraValue = level,
						ExtraValueOperator = Operator.EqualTo
					});

			// Status values are summed as floats, then rounded to whole casts. Under Unity's
			// rounding, 1.5 becomes 2 and 2.5 becomes 2.
			return Mathf.RoundToInt(bonuses);
		}

		/// <summary>
		/// Restores (aka removes) a consumed spellcast of a specific spell class and level.
		/// </summary>
		/// <param name="spellClass">Which class type to lookup.</param>
		/// <param name="spellLevel">Which spell level to look for (ex: 1, 2, ...).</param>
		/// <param name="quantity">The number of spell charges to restore.</param>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="spellLevel"/> is &lt;= 0 or
		/// &gt; <see cref="GlobalGameSettingsGameData.MaxSpellLevel"/></exception>
		public void RestoreSpellCasts(CharacterClass spellClass, int spellLevel, OnyxInt quantity)
		{
			if (spellLevel < 1 || spellLevel > GlobalGameSettingsGameData.Instance.MaxSpellLevel)
			{
				throw new ArgumentOutOfRangeException("spellLevel", spellLevel, "The spell level must be in the range [1,"
					+ GlobalGameSettingsGameData.Instance.MaxSpellLevel + "].");
			}
			// Callers pass 1-based spell levels; storage is 0-based, so level 1 lives in index 0.
			// The event below converts back with spellLevel + 1, so listeners always see the
			// 1-based level.
			--spellLevel;
			int[] charClassSpellCount;
			if (!m_spellCastCounts.TryGetValue(spellClass, out charClassSpellCount))
			{
				m_spellCastCounts[spellClass] = charClassSpellCount = new int[GlobalGameSettingsGameData.Instance.MaxSpellLevel];
			}
			else if (spellLevel >= charClassSpellCount.Length)
			{
				// Arrays saved before MaxSpellLevel was raised can be shorter than the current
				// range. Growing to spellLevel + 1 keeps the existing counts and zero-fills the
				// new slots.
				System.Array.Resize(ref charClassSpellCount, spellLevel + 1);
				m_spellCastCounts[spellClass] = charClassSpellCount;
			}
			// The consumed count never goes below zero. With 2 consumed and a restore of 5, the
			// result is 0, not -3.
			charClassSpellCount[spellLevel] = (int)OnyxInt.Max(0, charClassSpellCount[spellLevel] - quantity);

			// Any change to spell usage restarts the post-combat refresh countdown.
			m_perEncounterResetTimer = GlobalGameSettingsGameData.Instance.PostCombatRefreshTime;

			OnSpellcastsChanged.Trigger(spellClass, spellLevel + 1);
		}

		/// <summary>
		/// Expends (aka uses) a spellcast of a specific spell class and level.
		/// </summary>
		/// <param name="spellClass">Which class type to lookup</param>
		/// <param name="spellLevel">Which spell level to look for (ex: 1, 2, ...)</param>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="spellLevel"/> is &lt;= 0 or
		/// &gt; <see cref="GlobalGameSettingsGameData.MaxSpellLevel"/></exception>
		public void ExpendSpellCast(CharacterClass spellClass, int spellLevel)
		{
			if (spellLevel < 1 || spellLevel > GlobalGameSettingsGameData.Instance.MaxSpellLevel)
			{
				throw new ArgumentOutOfRangeException("spellLevel", spellLevel, "The spell level must be in the range [1,"
					+ GlobalGameSettingsGameData.Instance.MaxSpellLevel + "].");
			}
			// Convert the 1-based level to a 0-based index. For example, spell level 3 increments
			// index 2, and the event below reports 3 again.
			--spellLevel;
			int[] charClassSpellCount;
			if (!m_spellCastCounts.TryGetValue(spellClass, out charClassSpellCount))
			{
				m_spellCastCounts[spellClass] = charClassSpellCount = new int[GlobalGameSettingsGameData.Instance.MaxSpellLevel];
			}
			else if (spellLevel >= charClassSpellCount.Length)
			{
				// Resize swaps in a new array, so it has to be written back to the dictionary.
				// Without that, the increment would land on an array nothing refers to.
				System.Array.Resize(ref charClassSpellCount, spellLevel + 1);
				m_spellCastCounts[spellClass] = charClassSpellCount;
			}
			++charClassSpellCount[spellLevel];

			m_perEncounterResetTimer = GlobalGameSettingsGameData.Instance.PostCombatRefreshTime;

			OnSpellcastsChanged.Trigger(spellClass, spellLevel + 1);
		}

		/// <summary>
		/// Gets the number of times a specific spell class and spell level has been used by this character.
		/// </summary>
		/// <param name="spellClass">Spell class to look up (ex: Fighter, Wizard, Priest, ...).</param>
		/// <param name="spellLevel">Spell level to look up (ex: 1, 2, ...).</param>
		/// <returns>The number of times this spell level has been consumed.</returns>
		public int GetSpellCastsConsumed(CharacterClass spellClass, int spellLevel)
		{
			if (spellLevel < 1)
			{
				throw new ArgumentOutOfRangeException("spellLevel", spellLevel, "");
			}
			// When resource limits are ignored, every spell level reports zero consumed, whatever
			// is stored.
			if (GameState.Instance.IgnoreResourceLimits)
			{
				return 0;
			}
			int[] charClassSpellCount;
			if (m_spellCastCounts.TryGetValue(spellClass, out charClassSpellCount))
			{
				// There is no upper-bound check here, unlike Expend and Restore. A level beyond
				// the stored array length throws IndexOutOfRangeException rather than returning 0.
				return charClassSpellCount[spellLevel - 1];
			}
			return 0;
		}
	}
}
