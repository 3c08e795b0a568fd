/*
 * Extends CharacterStats with class progression, power pools, power level, effect scaling,
 * interrupts, and ability and talent bookkeeping. Per-class state lives in m_allClassLevelData,
 * which the level, subclass, copy, snapshot and auto-grant methods read or rewrite. Level changes
 * go one step at a time through IncrementClassLevel and DecrementClassLevel. Pool sizes and power
 * levels start from a class power level and are then raised by StatusEffectManager queries.
 * Abilities live in AbilityList and talents in m_talents; a talent is applied to, or removed from,
 * every ability present at the moment it is added or removed.
 */
using System.Collections.Generic;
using System.Linq;
using Onyx;
using UnityEngine;

namespace Game
{
	public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
	{
		public int GetBaseMaxPowerPoolPoints(Game.GameData.CharacterClass characterClass)
		{
			// The class power level is used as an index into the progression table. It is clamped
			// so that a level past the end reuses the last entry. For example, with 10 entries,
			// power level 12 reads index 9.
			int classPowerLevel = this.GetClassPowerLevel(characterClass);
			List<int> baseMaxPowerPoolByPowerLevel = Game.GameData.CharacterProgressionGameData.Instance.BaseMaxPowerPoolByPowerLevel;
			return baseMaxPowerPoolByPowerLevel[Mathf.Clamp(classPowerLevel, 0, baseMaxPowerPoolByPowerLevel.Count - 1)];
		}

		public int GetMaxPowerPoolPoints(Game.GameData.CharacterClass characterClass, StatBreakdown breakdown = null)
		{
			// SetBaseValue records the table value in the breakdown, if one is given, and returns
			// it, so the UI breakdown and the result start from the same number.
			int maxPoints = StatBreakdown.SetBaseValue(breakdown, this.GetBaseMaxPowerPoolPoints(characterClass));
			// Only AbilityPowerPoolMaximum effects scoped to this class are counted. The float sum
			// is truncated before it is added, so base 4 with effects totalling 1.7 gives 5.
			maxPoints += (int)this.StatusEffectManager.CalculateValueForStat(Game.GameData.StatusEffectType.AbilityPowerPoolMaximum, new StatusEffectQueryParams
            {
				Class = characterClass
			}, breakdown);
			return maxPoints;
		}

		public OnyxInt GetClassPowerPoolPointsAvailable(Game.GameData.CharacterClass characterClass)
		{
			// With resource limits ignored, the result is infinite instead of max minus used, so
			// every pool-cost check passes.
			if (GameState.Instance.IgnoreResourceLimits)
			{
				return OnyxInt.PositiveInfinity;
			}
			// No lower bound is applied here. If the maximum drops below what was already spent,
			// the result is negative.
			return this.GetMaxPowerPoolPoints(characterClass, null) - this.GetPowerPointsUsed(characterClass);
		}

		public void ResetClassAbilityPoolPoints()
		{
			// Walks every class value from None up to, but not including, Count, so every class's
			// pool is covered.
			for (Game.GameData.CharacterClass characterClass = Game.GameData.CharacterClass.None; characterClass < Game.GameData.CharacterClass.Count; characterClass++)
			{
				// Only entries that are nonzero are reset. OnPowerPoolChanged therefore fires just
				// for classes whose pool actually changed.
				if (this.m_classAbilityPoolPointsUsed[characterClass] != 0)
				{
					this.m_classAbilityPoolPointsUsed[characterClass] = 0;
					this.OnPowerPoolChanged.Trigger(characterClass);
				}
			}
		}

		public void ResetSpellCastCounts()
		{
			foreach (KeyValuePair<Game.GameData.CharacterClass, int[]> keyValuePair in this.m_spellCastCounts)
			{
				// Each array slot stands for a spell level one above its index. The event reports
				// i + 1, so slot 0 is announced as level 1. Every slot fires its event, even if it
				// was already zero.
				for (int i = 0; i < keyValuePair.Value.Length; i++)
				{
					keyValuePair.Value[i] = 0;
					this.OnSpellcastsChanged.Trigger(keyValuePair.Key, i + 1);
				}
			}
		}

		public void ResetEmpower()
		{
			// Clears only the per-encounter count. The EmpowerPoints total is left unchanged.
			this.m_empowerUsedPerEncounterCount = 0;
		}

		public void ComsumeEmpowerPoint()
		{
			// Spends one point from the EmpowerPoints property and also counts it toward this
			// encounter. No check for zero remaining points is made here.
			this.EmpowerPoints = this.EmpowerPoints - 1;
			this.m_empowerUsedPerEncounterCount++;
		}

		public void ClearClassLevelData()
		{
			// Each class's data is cleared in place, so the dictionary keys remain. The derived
			// character level is then recomputed from the emptied data.
			foreach (KeyValuePair<Game.GameData.CharacterClass, CharacterClassLevelData> keyValuePair in this.m_allClassLevelData)
			{
				keyValuePair.Value.Clear();
			}
			this.RecalculateCharacterLevel();
		}

		public Dictionary<Game.GameData.CharacterClass, CharacterClassLevelData> GetAllClassLevelData()
		{
			// Returns the live dictionary, not a copy. Changes made through it skip
			// RecalculateCharacterLevel.
			return this.m_allClassLevelData;
		}

		public IEnumerable<Game.GameData.CharacterClass> GetClassesByLevelDescending()
		{
			// The query is lazy and runs again each time it is enumerated. Only classes with
			// HasClass are included. LINQ ordering is stable, so classes with equal levels keep
			// dictionary order.
			return from kv in this.m_allClassLevelData
			where kv.Value.HasClass()
			orderby kv.Value.GetClassLevel() descending
			select kv.Key;
		}

		public void CopyClassLevelData(Dictionary<Game.GameData.CharacterClass, CharacterClassLevelData> classLevelData)
		{
			// Existing entries are replaced outright. Each incoming entry is stored as a Copy, so
			// later edits to the source do not reach this character.
			this.m_allClassLevelData.Clear();
			foreach (KeyValuePair<Game.GameData.CharacterClass, CharacterClassLevelData> keyValuePair in classLevelData)
			{
				this.m_allClassLevelData.Add(keyValuePair.Key, keyValuePair.Value.Copy());
			}
			// The level is recomputed and the class title ID is cached only after all entries are
			// in place, so both see the complete new data.
			this.RecalculateCharacterLevel();
			this.m_classTitleStringID = this.GetClassTitleStringID();
		}

		public void CopyClassLevelData(CharacterStats stats)
		{
			this.CopyClassLevelData(stats.m_allClassLevelData);
		}

		public void SetClassData(Game.GameData.CharacterClass characterClass, Game.GameData.CharacterSubClassGameData characterSubClass, int classLevel)
		{
			// The subclass is assigned before the level is set, so the level steps that
			// SetClassLevel performs already run with the new subclass.
			this.SetSubclass(characterClass, characterSubClass);
			this.SetClassLevel(characterClass, classLevel);
		}

		public void SetSubclass(Game.GameData.CharacterClass characterClass, Game.GameData.CharacterSubClassGameData characterSubClass)
		{
			// Uses the dictionary indexer, so a class with no entry throws KeyNotFoundException
			// instead of adding one.
			this.m_allClassLevelData[characterClass].CharacterSubClass = characterSubClass;
		}

		public void SetClassLevel(Game.GameData.CharacterClass characterClass, int level)
		{
			int classLevel = this.GetClassLevel(characterClass);
			// Moves one level per call, so any per-level work in IncrementClassLevel or
			// DecrementClassLevel runs for each step. Going from 2 to 5 makes three increment
			// calls. An equal level does nothing.
			if (level > classLevel)
			{
				for (int i = classLevel; i < level; i++)
				{
					this.IncrementClassLevel(characterClass);
				}
				return;
			}
			if (level < classLevel)
			{
				for (int j = classLevel; j > level; j--)
				{
					this.DecrementClassLevel(characterClass);
				}
			}
		}

		public bool HasSubClass(Game.GameData.CharacterSubClassGameData characterSubClass)
		{
			using (Dictionary<Game.GameData.CharacterClass, CharacterClassLevelData>.Enumerator enumerator = this.m_allClassLevelData.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<Game.GameData.CharacterClass, CharacterClassLevelData> keyValuePair = enumerator.Current;
					// A match counts only if that class also has a level above zero. A subclass
					// that is assigned at level 0 is not reported.
					if (keyValuePair.Value.CharacterSubClass == characterSubClass && enumerator.Current.Value.ClassLevel > 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		public int GetClassLevel(Game.GameData.CharacterClass characterClass)
		{
			CharacterClassLevelData characterClassLevelData;
			if (this.m_allClassLevelData.TryGetValue(characterClass, out characterClassLevelData))
			{
				return characterClassLevelData.GetClassLevel();
			}
			// A class with no entry reports level 0, not an error.
			return 0;
		}

		public int GetStatusEffectPowerLevelBonuses()
		{
			// Sums all PowerLevel effects with no class or keyword filter and truncates the total
			// to an int.
			return (int)this.StatusEffectManager.CalculateValueForStat(Game.GameData.StatusEffectType.PowerLevel, null);
		}

		public int GetRelatedPowerLevel(AttackBase attack, bool empowered = false)
		{
			if (attack != null)
			{
				// The triggering ability takes precedence over the ability origin. An attack with
				// neither gives 0.
				if (attack.TriggeringAbility != null)
				{
					return this.GetRelatedPowerLevel(attack.TriggeringAbility, empowered);
				}
				if (attack.AbilityOrigin != null)
				{
					return this.GetRelatedPowerLevel(attack.AbilityOrigin, empowered);
				}
			}
			return 0;
		}

		public int GetRelatedPowerLevel(GenericAbility ability, bool empowered = false)
		{
			if (ability != null)
			{
				return this.GetRelatedPowerLevel(ability.GenericAbilityData, empowered);
			}
			return 0;
		}

		public int GetRelatedPowerLevel(Game.GameData.GenericAbilityGameData ability, bool empowered)
		{
			if (ability != null)
			{
				// Starts from the power level of the ability's own class.
				int powerLevel = this.GetClassPowerLevel(ability.AbilityClass);
				// A classless ability that gets 0 from the class falls back to a power level
				// derived from the overall character Level, so it still scales with progression.
				if (ability.AbilityClass == Game.GameData.CharacterClass.None && powerLevel == 0)
				{
					powerLevel = Game.GameData.CharacterProgressionGameData.Instance.GetClassPowerLevel(false, this.Level);
				}
				// Adds PowerLevel effects filtered by the ability's class and its keywords.
				// Effects for other classes or keywords do not count.
				powerLevel += (int)this.StatusEffectManager.CalculateValueForStat(Game.GameData.StatusEffectType.PowerLevel, new StatusEffectQueryParams
                {
					Class = ability.AbilityClass,
					KeywordSource = ability
				}, null);
				// Empowering adds a flat bonus from the combat settings. For example, class level
				// 3 plus effects 1 plus a bonus of 5 gives 9.
				if (empowered)
				{
					powerLevel += Game.GameData.GlobalGameSettingsGameData.Instance.CombatSettingsComponent.EmpowerLevelBonus;
				}
				return powerLevel;
			}
			return 0;
		}

		public AdjustedValue AdjustDuration(AdjustedValue duration, StatBreakdown breakdown = null)
		{
			// The breakdown entry is labelled with the Intellect attribute text. The multiplier
			// itself comes from StatEffectDurationMultiplier.
			return duration.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, this.StatEffectDurationMultiplier, StringTableType.Gui, GuiStringTable.GetAttributeTypeID(Game.GameData.AttributeType.Intellect)));
		}

		public AdjustedValue AdjustDurationWithAdditionalEffect(AdjustedValue duration, Game.GameData.StatusEffectType statusEffectType, StatBreakdown breakdown = null)
		{
			// Applies the base duration scaling first, then multiplies by the summed value of the
			// given status effect type.
			return this.AdjustDuration(duration, breakdown).Multiply(this.StatusEffectManager.CalculateValueForStat(statusEffectType, breakdown));
		}

		public AdjustedValue AdjustEffectRadius(AdjustedValue radius, Game.GameData.AttackBaseGameData attackData, StatBreakdown breakdown = null)
		{
			// Radius is squared so that the multipliers scale area, not radius, and the square
			// root turns the result back into a radius. For example, radius 2 gives area 4; a
			// multiplier of 2.25 gives area 9, which is radius 3.
			float effectArea = radius * radius;
			AdjustedValue f = effectArea;
			f = this.AdjustEffectArea(f, attackData, breakdown);
			return (AdjustedValue)Mathf.Sqrt(f);
		}

		public AdjustedValue AdjustEffectArea(AdjustedValue area, Game.GameData.AttackBaseGameData attackData, StatBreakdown breakdown = null)
		{
			// Two multipliers are applied in turn: the character's area stat and any AoEMult
			// effects that match this attack.
			area.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, this.StatEffectAreaMultiplier, StringTableType.Gui, GuiStringTable.GetAttributeTypeID(Game.GameData.AttributeType.Intellect)));
			area.Multiply(this.StatusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.AoEMult, attackData, breakdown));
			return area;
		}

		public void LockEquipment()
		{
			// The lock is a counter, so nested locks need the same number of unlocks before
			// equipment is free again.
			this.m_EquipmentLock += 1U;
		}

		public void UnlockEquipment()
		{
			// Guards the unsigned counter, so an extra unlock leaves it at zero instead of
			// wrapping around.
			if (this.m_EquipmentLock > 0U)
			{
				this.m_EquipmentLock -= 1U;
			}
		}

		public CharacterStats.CoreData GetCopyOfCoreData()
		{
			// Builds a standalone snapshot. The class level data is copied per entry, so the
			// snapshot does not share state with this character.
			CharacterStats.CoreData coreData = new CharacterStats.CoreData();
			coreData.CharacterLevel = this.Level;
			foreach (KeyValuePair<Game.GameData.CharacterClass, CharacterClassLevelData> keyValuePair in this.m_allClassLevelData)
			{
				coreData.AllClassLevelData.Add(keyValuePair.Key, keyValuePair.Value.Copy());
			}
			coreData.Gender = CustomGameDataLookup.GetGenderDataObject(this.Gender);
			coreData.Race = this.RaceData;
			coreData.Subrace = this.CharacterSubrace;
			coreData.Culture = this.Culture;
			coreData.Speaker = this.Speaker;
			coreData.Background = this.Background;
			coreData.IsPlayerCharacter = (base.GetComponent<Player>() != null);
			// A character counts as a hired adventurer when it is neither the player character nor
			// a companion, meaning it has no CompanionInstanceID component.
			coreData.IsHiredAdventurer = (!coreData.IsPlayerCharacter && base.GetComponent<CompanionInstanceID>() == null);
			coreData.IsPartyMember = (base.GetComponent<PartyMember>() != null);
			// Attribute slots are fixed: 0 Resolve, 1 Might, 2 Dexterity, 3 Intellect, 4
			// Constitution, 5 Perception.
			coreData.BaseAttributes[2] = this.BaseDexterity;
			coreData.BaseAttributes[1] = this.BaseMight;
			coreData.BaseAttributes[0] = this.BaseResolve;
			coreData.BaseAttributes[3] = this.BaseIntellect;
			coreData.BaseAttributes[5] = this.BasePerception;
			coreData.BaseAttributes[4] = this.BaseConstitution;
			IList<Game.GameData.SkillGameData> allSkills = CustomGameDataLookup.GetAllSkills();
			for (int i = 0; i < allSkills.Count; i++)
			{
				Game.GameData.SkillGameData key = allSkills[i];
				// Each skill value is the base level plus the class and background bonus. Other
				// bonuses are not included.
				int value = this.GetBaseSkillLevel(key, null) + this.GetClassBackgroundSkillBonus(key, null);
				coreData.SkillValues.Add(key, value);
			}
			foreach (GenericAbility genericAbility in this.AbilityList.Abilities)
			{
				coreData.KnownUnlockables.Add(genericAbility.GenericAbilityData);
			}
			// KnownUnlockables gathers ability data, then talents, then known chanter phrases,
			// then animal companion abilities.
			coreData.KnownUnlockables.AddRange(this.m_talents);
			ChanterTrait chanterTrait = this.AbilityList.FindAbilityByType<ChanterTrait>();
			if (chanterTrait != null)
			{
				foreach (Game.GameData.PhraseGameData item in chanterTrait.GetKnownPhrases())
				{
					coreData.KnownUnlockables.Add(item);
				}
			}
			AnimalCompanionManager component = ComponentUtils.GetComponent<AnimalCompanionManager>(base.gameObject);
			if (component)
			{
				foreach (Game.GameData.GenericAbilityGameData ability in component.Abilities)
				{
					coreData.KnownUnlockables.Add(ability);
				}
			}
			return coreData;
		}

		public void StartRecovery(AttackBase attack, float time)
		{
			this.RecoveryTimer = time;
			// The total is kept so that AdjustRemainingRecovery can cap later extensions against
			// it.
			this.m_totalRecoveryTime = time;
			this.m_recoveringFromAttack = attack;
		}

		public void AdjustRemainingRecovery(float newRecoveryTime)
		{
			// Caps the remaining time at twice the recovery length set by the last StartRecovery.
			// With a total of 3 and a request of 7, the timer becomes 6.
			this.RecoveryTimer = Mathf.Min(this.m_totalRecoveryTime * 2f, newRecoveryTime);
		}

		public bool Interrupt(DamageInfo damageInfo, Game.GameData.HitReactType interruptType)
		{
			// Returns false, with no state changed, when the damage negates effects or a
			// PreventInterrupts effect is active.
			if (damageInfo != null && damageInfo.NegateEffects)
			{
				return false;
			}
			if (this.StatusEffectManager.HasStatusEffectByType(Game.GameData.StatusEffectType.PreventInterrupts))
			{
				return false;
			}
			if (this.IsPartyMember)
			{
				TutorialManager.STriggerTutorialsOfType(Game.GameData.TutorialEventType.PartyMemberInterrupted);
			}
			// If concentration can be spent, it absorbs the interrupt. The message is logged and
			// no recovery or action cancel follows.
			if (this.ExpendConcentration())
			{
				if (damageInfo != null)
				{
					Console.AddBatchedMessage(Console.Format(GuiStringTable.GetTextWithLinks(2848, Game.GameData.Gender.Neuter), new object[]
                    {
						this.NameColored(),
						damageInfo.Attacker.NameColored()
					}), base.gameObject, AttackBase.GetMessageColor(damageInfo.Attacker.GetComponent<Faction>(), base.GetComponent<Faction>()), damageInfo.Attack);
				}
				return false;
			}
			AdjustedValue adjustedValue = Game.GameData.GlobalGameSettingsGameData.Instance.InterruptRecoveryTime;
			adjustedValue.Multiply(this.DifficultyRecoveryTimeMult);
			// A fresh interrupt adds the full recovery time. While the previous interrupt timer is
			// still running, the added time is reduced by what remains. For example, base 1.0 with
			// 0.4 left adds 0.6, and the timer restarts at 1.0.
			if (this.m_interruptTimer <= 0f)
			{
				this.m_interruptTimer = adjustedValue;
			}
			else
			{
				float interruptTimer = adjustedValue;
				adjustedValue = Mathf.Max(0f, adjustedValue - this.m_interruptTimer);
				this.m_interruptTimer = interruptTimer;
			}
			// An ongoing recovery is extended, capped at twice its total. Otherwise a new recovery
			// starts with no attack attached.
			if (this.RecoveryTimer > 0f)
			{
				this.AdjustRemainingRecovery(this.RecoveryTimer + adjustedValue);
			}
			else
			{
				this.StartRecovery(null, adjustedValue);
			}
			string currentActionName = string.Empty;
			bool hasCurrentAction = false;
			if (this.m_aiController != null)
			{
				this.m_aiController.CancelAllThreatsAndDelayReengagement();
				// The name of the current action is read before CancelAndLoseCurrentAction runs,
				// so the log can name the action that was interrupted.
				if (this.m_aiController.GetCurrentAbility() != null)
				{
					hasCurrentAction = true;
					currentActionName = this.m_aiController.GetCurrentAbility().GetName();
				}
				else if (this.m_aiController.GetCurrentAttack() != null)
				{
					hasCurrentAction = true;
					currentActionName = this.m_aiController.GetCurrentAttack().GetName();
				}
				// The popup text, and the audio for party members, happen only when the cancel
				// call reports that an action was lost.
				if (this.m_aiController.CancelAndLoseCurrentAction())
				{
					Game.UI.UIPopcornTextManager.ShowNotice(GuiStringTable.GetText(2937), base.gameObject, 1f);
					if (this.IsPartyMember)
					{
						UIAudioManager.Instance.Play(Game.GameData.UIAudioEventType.ActionInterrupted);
					}
				}
				this.m_aiController.NotifyHitReact(interruptType);
			}
			if (damageInfo != null)
			{
				// The action fragment stays empty when nothing was in progress, so the log line
				// then names only the attacker and the damage source.
				string arg = string.Empty;
				if (hasCurrentAction)
				{
					arg = GuiStringTable.Format(1731, new object[]
                    {
						currentActionName
					});
				}
				Console.AddBatchedMessage(Console.Format(GuiStringTable.GetTextWithLinks(3236, Game.GameData.Gender.Neuter), new object[]
                {
					this.NameColored(),
					damageInfo.Attacker.NameColored(),
					arg,
					GuiStringTable.Format(1731, new object[]
					{
						damageInfo.GetName()
					})
				}), base.gameObject, AttackBase.GetMessageColor(damageInfo.Attacker.GetComponent<Faction>(), base.GetComponent<Faction>()), damageInfo.Attack);
			}
			return true;
		}

		public void HandleAttackMeleeAttachment(bool removeExisting)
		{
			// Characters without a race, and pets, get no unarmed attacks.
			if (this.CharacterRace != Game.GameData.Race.None)
			{
				if (this.m_aiController && this.m_aiController.IsPet)
				{
					return;
				}
				Game.GameData.AttackBaseGameData attackBase = null;
				if (this.HasClass(Game.GameData.CharacterClass.Monk))
				{
					attackBase = Game.GameData.GlobalReferencesGameData.Instance.MonkUnarmedAttack;
				}
				else
				{
					attackBase = Game.GameData.GlobalReferencesGameData.Instance.NormalUnarmedAttack;
				}
				// Existing attack objects are kept unless removeExisting is set. A monk, for
				// example, keeps its old non-monk attacks unless asked to replace them.
				if (this.m_primaryUnarmedAttack == null || removeExisting)
				{
					this.m_primaryUnarmedAttack = AttackManager.AllocateAttack(attackBase, base.gameObject);
				}
				if (this.m_secondaryUnarmedAttack == null || removeExisting)
				{
					this.m_secondaryUnarmedAttack = AttackManager.AllocateAttack(attackBase, base.gameObject);
				}
				this.UpdateUnarmedProficiency();
			}
		}

		public bool HasAbility(Game.GameData.GenericAbilityGameData abilityData)
		{
			return this.AbilityList.HasAbility(abilityData);
		}

		public bool HasTalent(Game.GameData.GenericTalentGameData talentData)
		{
			return this.m_talents.Contains(talentData);
		}

		public void ClearAllProgressionAbilitiesAndTalents(bool respec)
		{
			List<Game.GameData.BaseProgressionTableGameData> list = new List<Game.GameData.BaseProgressionTableGameData>();
			// Collects progression tables only for the classes this character has. Tables that are
			// null or empty are skipped.
			for (int i = 0; i < 12; i++)
			{
				Game.GameData.CharacterClass characterClass = (Game.GameData.CharacterClass)i;
				if (this.HasClass(characterClass))
				{
					Game.GameData.BaseProgressionTableGameData classProgressionTable = ProgressionTableManager.GetClassProgressionTable(characterClass);
					if (!DataObject.IsNullOrEmpty(classProgressionTable))
					{
						list.Add(classProgressionTable);
					}
				}
			}
			// Walks the talents backwards because RemoveTalent shrinks the list. A talent is
			// removed if any collected class table lists it.
			for (int j = this.m_talents.Count - 1; j >= 0; j--)
			{
				for (int k = 0; k < list.Count; k++)
				{
					if (list[k].HasAbility(this.m_talents[j]))
					{
						this.RemoveTalent(this.m_talents[j]);
						break;
					}
				}
			}
			AnimalCompanionManager component = base.GetComponent<AnimalCompanionManager>();
			if (component)
			{
				component.ClearAllProgressionAbilities();
			}
			for (int l = this.AbilityList.Abilities.Count - 1; l >= 0; l--)
			{
				// Re-clamps the index in case a removal shrinks the list by more than one entry.
				l = Mathf.Min(l, this.AbilityList.Abilities.Count - 1);
				GenericAbility genericAbility = this.AbilityList.Abilities[l];
				// Only abilities that came from progression are considered. Racial, attribute and
				// equipment abilities stay.
				if (genericAbility.Source == Game.GameData.AbilitySource.Progression)
				{
					// Chants are always removed, even on respec.
					if (genericAbility is Chant)
					{
						this.AbilityList.Remove(genericAbility);
					}
					else
					{
						if (genericAbility is ChanterTrait)
						{
							ChanterTrait chanterTrait = genericAbility as ChanterTrait;
							// The chanter trait loses its phrases here. The trait itself is
							// removed only if the rules below apply to it.
							chanterTrait.ClearKnownPhrases();
						}
						// On respec, abilities added at character level 1 are kept. In all other
						// cases, classless progression abilities are removed, and class abilities
						// are removed only if one of the collected tables lists them.
						if (!respec || genericAbility.m_characterLevelAdded != 1)
						{
							if (genericAbility.AbilityClass == Game.GameData.CharacterClass.None)
							{
								this.AbilityList.Remove(genericAbility);
							}
							else
							{
								for (int m = 0; m < list.Count; m++)
								{
									if (list[m].HasAbility(genericAbility))
									{
										this.AbilityList.Remove(genericAbility);
										break;
									}
								}
							}
						}
					}
				}
			}
		}

		public void ClearAllAbilities()
		{
			if (this.m_aiController)
			{
				// The modal stack is cleared before the abilities it refers to are cleared.
				this.m_aiController.ModalStack.Clear();
			}
			this.AbilityList.Clear();
			this.m_talents.Clear();
			this.m_hasStartingAbilities = false;
		}

		public void RefreshProgressionAbilities(bool respec)
		{
			// Order matters: progression grants are cleared first, then the starting and racial
			// abilities are restored, then class auto-grants are added again.
			this.ClearAllProgressionAbilitiesAndTalents(respec);
			this.AddGlobalAbilities();
			this.AddNewAutoGrants();
		}

		public void AddGlobalAbilities()
		{
			// Marks the starting abilities as granted before adding them.
			this.m_hasStartingAbilities = true;
			this.AddPresetAbilities();
			this.RefreshRacialAbilities();
		}

		public void AddPresetAbilities()
		{
			this.AddSecondWind();
		}

		public void AddSecondWind()
		{
			// Only active primary party members get Second Wind, and never a second copy.
			if (SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(base.gameObject) && SingletonBehavior<PartyManager>.Instance.GetPartyMemberType(base.gameObject) == Game.GameData.PartyMemberType.Primary && !this.HasAbility(Game.GameData.GlobalReferencesGameData.Instance.SecondWindAbility))
			{
				this.AddAbility(Game.GameData.GlobalReferencesGameData.Instance.SecondWindAbility, Game.GameData.AbilitySource.Attribute);
			}
		}

		public void AddProficiencyAbility(Equippable equippable)
		{
			// The lookup keeps a second item with the same proficiency from adding a duplicate
			// ability.
			if (this.FindAbilityInstance(equippable.EquippableGameData.ProficientAbility) == null)
			{
				this.AbilityList.AddAbility(equippable.EquippableGameData.ProficientAbility, Game.GameData.AbilitySource.WeaponOrShield);
			}
			this.UpdateUnarmedProficiency();
		}

		public void RemoveProficiencyAbility(Equippable equippable)
		{
			// The ability stays while another equipped item still grants the same proficiency.
			// Nothing is removed if the item has no owner equipment.
			if (equippable.OwnerEquipment != null && !equippable.OwnerEquipment.HasDuplicateProficiencies(equippable))
			{
				this.AbilityList.RemoveAbility(equippable.EquippableGameData.ProficientAbility);
			}
			this.UpdateUnarmedProficiency();
		}

		public void UpdateUnarmedProficiency()
		{
			// The unarmed proficiency ability exists only while the primary attack is the unarmed
			// one and an unarmed WeaponProficiency effect is active. Otherwise it is removed.
			if (this.PrimaryUnarmedAttack != null && this.PrimaryAttack == this.PrimaryUnarmedAttack && this.StatusEffectManager.HasStatusEffect(Game.GameData.StatusEffectType.WeaponProficiency, new StatusEffectQueryParams
            {
				WeaponType = Game.GameData.WeaponType.Unarmed
			}))
			{
				if (this.FindAbilityInstance(Game.GameData.GlobalReferencesGameData.Instance.UnarmedProficiencyAbility) == null)
				{
					this.AbilityList.AddAbility(Game.GameData.GlobalReferencesGameData.Instance.UnarmedProficiencyAbility, Game.GameData.AbilitySource.WeaponOrShield);
				}
			}
			else
			{
				this.AbilityList.RemoveAbility(Game.GameData.GlobalReferencesGameData.Instance.UnarmedProficiencyAbility);
			}
		}

		public void AddNewUnlockables(Game.GameData.BaseProgressionTableGameData progressionTable)
		{
			// A null table adds nothing.
			if (progressionTable != null)
			{
				List<Game.GameData.UnlockableAbility> list = new List<Game.GameData.UnlockableAbility>();
				// Takes every category, filtered by the default auto-grant flags, and grants each
				// result with a Progression source. That source is what
				// ClearAllProgressionAbilitiesAndTalents later checks.
				progressionTable.GetAbilities(list, this, Game.GameData.BaseProgressionTableGameData.AllCategoryFlags, Game.GameData.BaseProgressionTableGameData.DefaultAutoGrantFilterFlags);
				foreach (Game.GameData.UnlockableAbility unlockableAbility in list)
				{
					Game.GameData.BaseProgressionTableGameData.AddAbilityToCharacter(unlockableAbility, this, Game.GameData.AbilitySource.Progression);
				}
			}
		}

		public void AddNewAutoGrants()
		{
			foreach (KeyValuePair<Game.GameData.CharacterClass, CharacterClassLevelData> keyValuePair in this.m_allClassLevelData)
			{
				// Only classes the character actually has contribute their tables.
				if (keyValuePair.Value.HasClass())
				{
					Game.GameData.BaseProgressionTableGameData classProgressionTable = ProgressionTableManager.GetClassProgressionTable(keyValuePair.Key);
					this.AddNewUnlockables(classProgressionTable);
				}
			}
		}

		public void RefreshRacialAbilities()
		{
			// Removes all racial-source abilities first, walking backwards with a clamp as the
			// list shrinks, then re-adds them from the racial table so a race change leaves no
			// stale grants.
			for (int i = this.AbilityList.Abilities.Count - 1; i >= 0; i--)
			{
				i = Mathf.Min(i, this.AbilityList.Abilities.Count - 1);
				GenericAbility genericAbility = this.AbilityList.Abilities[i];
				if (genericAbility.Source == Game.GameData.AbilitySource.Racial)
				{
					this.AbilityList.Remove(genericAbility);
				}
			}
			Game.GameData.BaseProgressionTableGameData racialProgressionTable = Game.GameData.ProgressionTableManagerGameData.Instance.RacialProgressionTable;
			if (!DataObject.IsNullOrEmpty(racialProgressionTable))
			{
				List<Game.GameData.UnlockableAbility> list = new List<Game.GameData.UnlockableAbility>();
				racialProgressionTable.GetAbilities(list, this, Game.GameData.BaseProgressionTableGameData.AllCategoryFlags, Game.GameData.BaseProgressionTableGameData.DefaultAutoGrantFilterFlags);
				foreach (Game.GameData.UnlockableAbility unlockableAbility in list)
				{
					Game.GameData.BaseProgressionTableGameData.AddAbilityToCharacter(unlockableAbility, this, Game.GameData.AbilitySource.Racial);
				}
			}
		}

		public bool UseAbilityForScript(GameDataObject ability)
		{
			for (int i = 0; i < this.AbilityList.Abilities.Count; i++)
			{
				// The first matching instance that passes the instance-level check pays its
				// resources, and the search stops there.
				if (this.AbilityList.Abilities[i].IsInstanceOf(ability) && this.CanUseAbilityForScript(this.AbilityList.Abilities[i]))
				{
					this.AbilityList.Abilities[i].ConsumeResources();
					return true;
				}
			}
			ChanterTrait chanterTrait = this.AbilityList.FindAbilityByType<ChanterTrait>();
			// A known chanter phrase also counts as used, but no resources are consumed for it.
			return chanterTrait != null && chanterTrait.HasKnownPhrase(ability);
		}

		public bool CanUseAbilityForScript(GameDataObject ability)
		{
			for (int i = 0; i < this.AbilityList.Abilities.Count; i++)
			{
				// Same search as UseAbilityForScript, but nothing is consumed.
				if (this.AbilityList.Abilities[i].IsInstanceOf(ability) && this.CanUseAbilityForScript(this.AbilityList.Abilities[i]))
				{
					return true;
				}
			}
			ChanterTrait chanterTrait = this.AbilityList.FindAbilityByType<ChanterTrait>();
			return chanterTrait != null && chanterTrait.HasKnownPhrase(ability);
		}

		public GenericAbility AddAbility(Game.GameData.GenericAbilityGameData abilityData, Game.GameData.AbilitySource source)
		{
			return this.AbilityList.AddAbility(abilityData, source);
		}

		public GenericAbility FindAbilityInstance(Game.GameData.GenericAbilityGameData abilityPrefab)
		{
			return this.AbilityList.FindAbilityInstance(abilityPrefab);
		}

		public void AddTalent(Game.GameData.GenericTalentGameData talent)
		{
			// The talent is applied to each ability already present. The list does not reject
			// duplicates, so adding a talent again applies it again.
			this.m_talents.Add(talent);
			for (int i = 0; i < this.AbilityList.Abilities.Count; i++)
			{
				talent.Apply(this.AbilityList.Abilities[i]);
			}
		}

		public bool RemoveTalent(Game.GameData.GenericTalentGameData talent)
		{
			// Remove returns false when the talent was not held. In that case no ability is
			// touched.
			if (this.m_talents.Remove(talent))
			{
				for (int i = 0; i < this.AbilityList.Abilities.Count; i++)
				{
					talent.Remove(this.AbilityList.Abilities[i]);
				}
				return true;
			}
			return false;
		}

		public void HandleGameOnResting(bool isFullRestore)
		{
			// Resets spell counts and pools, then lets each ability handle rest, then clears
			// empower use.
			this.ResetSpellCastCounts();
			this.ResetClassAbilityPoolPoints();
			for (int i = 0; i < this.AbilityList.Abilities.Count; i++)
			{
				this.AbilityList.Abilities[i].HandleGameOnResting();
			}
			this.EmpowerPointsUsed = 0;
			if (isFullRestore)
			{
				// Only a full restore clears injury keywords and fatigue.
				for (int j = 0; j < Game.GameData.GlobalReferencesGameData.Instance.InjuryKeywords.Count; j++)
				{
					this.StatusEffectManager.ClearStatusEffectsByKeyword(Game.GameData.GlobalReferencesGameData.Instance.InjuryKeywords[j], false);
				}
				this.SetFatigueLevel(Game.GameData.FatigueLevel.None);
			}
			if (this.m_health != null)
			{
				this.m_health.HandleGameOnResting();
			}
			this.OnResting.Trigger(base.gameObject, new RestEventArgs(isFullRestore));
			if (AnalyticsManager.Instance != null)
			{
				AnalyticsManager.Instance.PlayerResting(isFullRestore);
			}
		}

		public void TriggerWhenEntersAttack(GameObject enemy, AttackBase attack, Vector3 location)
		{
			if (this.OnAttackEnter != null)
			{
				// The event carries a zero-damage DamageInfo, since no hit has happened yet.
				DamageInfo eventData = new DamageInfo(enemy, 0f, attack);
				// With no enemy, the event targets the location instead of an object.
				if (enemy == null)
				{
					this.OnAttackEnter(base.gameObject, new CombatEventArgs(eventData, base.gameObject, location));
				}
				else
				{
					this.OnAttackEnter(base.gameObject, new CombatEventArgs(eventData, base.gameObject, enemy));
				}
			}
			// Analytics is reported whether or not anyone is subscribed to OnAttackEnter.
			if (AnalyticsManager.Instance != null)
			{
				AnalyticsManager.Instance.CharacterAttack(base.gameObject, attack);
			}
		}

		public void TriggerOnHitFrame(GameObject enemy, DamageInfo damage)
		{
			// The event is raised only when it has subscribers.
			if (this.OnAttackHitFrame != null)
			{
				this.OnAttackHitFrame(base.gameObject, new CombatEventArgs(damage, base.gameObject, enemy));
			}
		}

		public void TriggerWhenHits(GameObject enemy, DamageInfo damage)
		{
			// The event is raised only when it has subscribers.
			if (this.OnAttackHits != null)
			{
				this.OnAttackHits(base.gameObject, new CombatEventArgs(damage, base.gameObject, enemy));
			}
		}
	}
}
