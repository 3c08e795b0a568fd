/*
 * Tracks a character's class spell-cast usage and accrued resource traits, and restores them
 * through empowering, random restoration or per-class restores. It also manages the grimoire
 * cooldown, reference-counted invisibility, tooltip and name text, and the multi-step
 * recovery-time and attack-speed adjustments. Decision trees and starting experience come from the
 * progression table. Movement, combat, equipment and status-effect events are forwarded to every
 * ability and to each quickbar consumable's ability. Spell-cast math shares m_spellCastCounts,
 * where each class maps to an array of casts consumed indexed by spell level minus one. Expending
 * or empowering resets m_perEncounterResetTimer to PostCombatRefreshTime.
 */
using UnityEngine;
using System.Collections.Generic;
using Onyx;
using Game.GameData;
using System;
using System.Text;

namespace Game
{
	public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
	{
		#region Use Ability
		/// <summary>
		/// Scans every enum value from None up to Count but only checks classes the character has,
		/// returning at the first one with a positive remaining count. While resource limits are
		/// ignored, any held class yields infinity and so true.
		/// </summary>
		public bool HasAnySpellCastsRemainingAtLevel(int spellLevel)
		{
			for (CharacterClass c = CharacterClass.None; c < CharacterClass.Count; c++)
			{
				if (IHasCharacterClassesUtility.HasClass(this, c) && GetSpellCastsRemaining(c, spellLevel) > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Remaining casts are the class maximum minus the consumed count stored at index
		/// spellLevel - 1, clamped at zero: max 4 with 3 consumed gives 1, with 5 consumed gives 0.
		/// A class with no stored array has used nothing, so the full max is returned. Levels below
		/// 1 throw before the resource-limit check runs.
		/// </summary>
		public OnyxInt GetSpellCastsRemaining(CharacterClass spellClass, int spellLevel)
		{
			if (spellLevel < 1)
				throw new ArgumentOutOfRangeException("spellLevel", spellLevel, string.Empty);
			if (GameState.Instance.IgnoreResourceLimits)
			{
				return OnyxInt.PositiveInfinity;
			}
			int[] spellsCastForLevel;
			OnyxInt max = SingletonBehavior<SpellMax>.Instance.GetSpellCastMax(this, spellClass, spellLevel);
			//Does this class have any casts stored? (Otherwise the max is the total remaining)
			if (m_spellCastCounts.TryGetValue(spellClass, out spellsCastForLevel))
			{
				//Subtract off the number of casts that have been stored.
				return OnyxInt.Max(0, max - spellsCastForLevel[spellLevel - 1]);
			}
			return max;
		}

		/// <summary>
		/// Picks one spell level that has consumed casts and restores value casts there. Nothing
		/// happens if the class has no stored array or nothing has been consumed. Example: consumed
		/// array [0, 2, 1] offers indices 1 and 2, so level 2 or 3 is restored.
		/// </summary>
		public void RestoreRandomSpellCast(CharacterClass spellClass, int value)
		{
			int[] spellGrimoireForClass;
			List<int> levelsToPickFrom = new List<int>();
			//Does this class have any casts stored? (Otherwise the max is the total remaining)
			if (m_spellCastCounts.TryGetValue(spellClass, out spellGrimoireForClass))
			{
				for (int i = 0; i < spellGrimoireForClass.Length; i++)
				{
					if (spellGrimoireForClass[i] > 0)
					{
						levelsToPickFrom.Add(i);
					}
				}
				if (levelsToPickFrom.Count > 0)
				{
					// Indices are zero-based while RestoreSpellCasts takes a one-based level,
					// hence the +1 in the call below.
					int level = OEIRandom.Element(levelsToPickFrom);
					//Restore casts by level 
					RestoreSpellCasts(spellClass, level+1, value);
				}
			}
		}
		#endregion
		#region Accrued Resources
		///<summary> Returns the current value of this valid resource </summary>
		public OnyxInt GetAccruedResource(CharacterClass characterClass)
		{
			// The trait is looked up before the limit check, but an ignored limit returns infinity
			// even when the character has no trait. A missing GameState instance skips that check,
			// and a missing trait reads as 0.
			var resource = GetAccruedResourceTrait(characterClass);
			if ((GameState.Instance != null) && GameState.Instance.IgnoreResourceLimits)
			{
				return OnyxInt.PositiveInfinity;
			}
			if (resource != null)
			{
				return resource.GetResource();
			}
			return 0;
		}
		///<summary> Expends the given amount of this valid resource </summary>
		public void ExpendAccruedResource(CharacterClass characterClass, int amount)
		{
			var resourceTrait = GetAccruedResourceTrait(characterClass);
			if (resourceTrait != null)
			{
				// Only a character that owns a trait for this class expends anything and restarts
				// the per-encounter timer; otherwise the call does nothing.
				resourceTrait.ExpendResource(amount);
				m_perEncounterResetTimer = GlobalGameSettingsGameData.Instance.PostCombatRefreshTime;
			}
		}

		#endregion
		#region Empower

		/// <summary> Returns true if any Resource is Missing some of their steel or empower points will return false.</summary>
		public bool IsMissingAnyEmpowerResource
		{
			// True if any accrued trait is below its maximum, any spell level from 1 to
			// MaxSpellLevel has consumed casts in any class, or any class has power points used.
			// Every class enum value is checked, not only the classes the character holds.
			get
			{
				//ResourceTrait checking
				foreach (var ability in this.AbilityList.FindAbilitiesByType<AccruedResourceTrait>())
				{
					if (ability.GetResource() < ability.GetResourceMax())
						return true;
				}
				//Class checking
				for (CharacterClass characterClass = CharacterClass.None; characterClass < CharacterClass.Count; characterClass++)
				{
					for (int i = 1; i <= GlobalGameSettingsGameData.Instance.MaxSpellLevel; ++i)
					{
						if (GetSpellCastsConsumed(characterClass, i) > 0)
							return true;
					}
					if (GetPowerPointsUsed(characterClass)>0)
					{
						return true;
					}
				}
				return false;
			}
		}
		/// <summary>
		/// Manually calls this character's empower functionality
		/// </summary>
		public void EmpowerResources()
		{
			//ResourceTrait
			foreach (var ability in this.AbilityList.FindAbilitiesByType<AccruedResourceTrait>())
			{
				// Each trait decides its own self-empower amount; the method does not cap it here.
				var amount = ability.GetSelfEmpowerRestoreCount();
				ability.RestoreResource(amount);
			}

			// Character Classes
			for (CharacterClass c = CharacterClass.None; c < CharacterClass.Count; c++)
			{
				for (int i = 1; i <= GlobalGameSettingsGameData.Instance.MaxSpellLevel; ++i)
				{
					OnyxInt max = SingletonBehavior<SpellMax>.Instance.GetSpellCastMax(this, c, i);
					// Restores (max + 1) / 2 casts per level. For a max of 5 that gives 3, so odd
					// maxima round toward the larger half.
					RestoreSpellCasts(c, i, (max + 1) / 2);
				}
				// Pool points are restored at half the maximum rounded up: a max of 5 gives
				// ceil(2.5) = 3, a max of 4 gives 2.
				AddClassAbilityPoolPoints(c, Mathf.CeilToInt(GetMaxPowerPoolPoints(c)/2f));
			}

			GameUtilities.LaunchEffect(
				ResourceManager.GetEffectsPrefab(GlobalGameSettingsGameData.Instance.EmpowerSelfVfx, GlobalGameSettingsGameData.Instance),
				1.0f, transform);

			// Analytics is optional; the empower still applies when no manager exists.
			if (AnalyticsManager.Instance != null)
			{
				AnalyticsManager.Instance.EmpowerClassResources(this);
			}
			// Empowering counts as resource use, so the per-encounter timer restarts the same way
			// as in ExpendAccruedResource.
			m_perEncounterResetTimer = GlobalGameSettingsGameData.Instance.PostCombatRefreshTime;
		}
		#endregion
		#region GetAccruedResourceTrait
		/// <summary>
		/// Linear scan of the whole ability list that returns the first accrued trait whose
		/// resource class matches, or null. If two traits share a class, only the first is ever
		/// read, expended or restored by the methods in this file.
		/// </summary>
		public AccruedResourceTrait GetAccruedResourceTrait(CharacterClass characterClass)
		{
			foreach (var ability in this.AbilityList.Abilities)
			{
				var floatTrait = ability as AccruedResourceTrait;
				if (floatTrait != null && floatTrait.GetResourceClass() == characterClass)
				{
					return floatTrait;
				}
			}
			return null;
		}
		#endregion
		#region RestoreAccruedResource - for ablities that restore a specific class
		///<summary> Restore an accrued resource based on characterclass</summary>
		///<param name="characterClass">The class to restore from</param>
		///<param name="amount">How much to restore</param>
		public void RestoreAccruedResource(CharacterClass characterClass, int amount)
		{
			// A class with no matching trait is silently ignored.
			var resource = GetAccruedResourceTrait(characterClass);
			if (resource != null)
			{
				resource.RestoreResource(amount);
			}
		}
		#endregion

		#region Grimoire

		public void CoolDownGrimoire()
		{
			// Starts a full cooldown; the duration is recomputed on each call, so bonus changes
			// take effect at the next cooldown.
			CurrentGrimoireCooldown = GetGrimoireCooldown();
		}

		public float GetGrimoireCooldown()
		{
			// The global base time plus the summed GrimoireCooldownBonus status value, so a
			// negative bonus shortens the cooldown.
			return GlobalGameSettingsGameData.Instance.GrimoireCooldownTime + StatusEffectManager.CalculateValueForStat(StatusEffectType.GrimoireCooldownBonus);
		}
#endregion

		/// <summary>
		/// m_invisState counts outstanding invisibility requests and never drops below zero. The
		/// linger starts only when a false call brings the count to zero. The alpha control follows
		/// this call's argument alone. Example: true, true, false leaves count 1 with no linger; a
		/// second false reaches 0 and starts the linger.
		/// </summary>
		public void SetInvisible(bool state)
		{
			AlphaControl alphaControl = ResourceManager.GetOrAddComponent<AlphaControl>(gameObject);
			if (state)
				++m_invisState;
			else
			{
				m_invisState = Mathf.Max(0, m_invisState-1);
				if (m_invisState == 0)
				{
					StartInvisibleLinger();
				}
			}
			if (state)
			{
				alphaControl.Hide();
			}
			else
			{
				alphaControl.Show();
			}
		
		}

		public void StartInvisibleLinger()
		{
			// Resets the linger to the full global stealth linger duration each time the
			// invisibility count reaches zero.
			m_invisibleLingerDuration = GameData.GlobalGameSettingsGameData.Instance.StealthLingerDuration;
		}

		public bool IsNarrator()
		{
			// A character counts as the narrator only when a Speaker is set and its ID equals the
			// narrator GUID.
			if (!DataObject.IsNullOrEmpty(Speaker) && Speaker.ID == SpecialCharacterInstanceID.NarratorGuid) {
				return true;
			}
			return false;
		}

		#region IAbilityTooltipContent

		/// <summary>
		/// Builds two colored heading sections. The first lists every attribute in GuiStringTable
		/// display order as "name: value". The second lists only skills whose calculated value is
		/// non-zero. TrimEnd drops the trailing newline left by the last AppendLine.
		/// </summary>
		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			StringBuilder sb = new StringBuilder();
			// Attributes
			sb.Append(UIGlobalColor.Instance.GetColorOpenTag(PresetColor.BrownNeutral));
			sb.Append(GuiStringTable.GetText(306));
			sb.AppendLine("</color>");

			for (int i = 0; i < GuiStringTable.AttributeDisplayOrder.Length; i++)
			{
				var attributeGameData = CustomGameDataLookup.GetAttributeGameDataObject(GuiStringTable.AttributeDisplayOrder[i]);

				sb.Append(attributeGameData.GetDisplayName());
				sb.Append(": ");
				sb.AppendLine(CalculateAttribute((AttributeType)attributeGameData).ToStringLocal());
			}

			sb.AppendLine();
			sb.Append(UIGlobalColor.Instance.GetColorOpenTag(PresetColor.BrownNeutral));
			sb.Append(GuiStringTable.GetText(901));
			sb.AppendLine("</color>");
	
			var allSkills = CustomGameDataLookup.GetAllSkills();
			for (int i = 0; i < allSkills.Count; i++)
			{
				var skillGameData = allSkills[i];
				int value = CalculateSkill(skillGameData);
				
				if(value!=0)//I know but apparently the default has an empty value so it crashes...
				{
						sb.Append(skillGameData.GetDisplayName());
						sb.Append(": ");
						sb.AppendLine(value.ToStringLocal());
				}
			}

			return sb.TrimEnd().ToString();
		}

		#endregion

		#region IGender Implementation
		/// <summary>
		/// Name priority: a valid override string, then the stats data's display name when it is
		/// not negative, then an empty string for data whose speaker ID is empty or the narrator,
		/// then an attached Trap's name, else the placeholder text. The first two branches read the
		/// Gender property; only the Trap branch passes the gender argument.
		/// </summary>
		public virtual string GetName(Gender gender)
		{
			var result = "*CharacterStats:no name set*";

			if (OverrideStartingDisplayName.IsValidString)
			{
				result = StringTableManager.GetText(OverrideStartingDisplayName.GetStringTable(), OverrideStartingDisplayName.StringID, Gender);
			}
			else if (!DataObject.IsNullOrEmpty(CharacterStatsData.Data) && CharacterStatsData.DisplayName >= 0)
			{
				result = StringTableManager.GetCharacterName(CharacterStatsData.Data, Gender);
			}
			else
			{
				if (!DataObject.IsNullOrEmpty(CharacterStatsData.Data) && (CharacterStatsData.SpeakerID == Guid.Empty || CharacterStatsData.SpeakerID == SpecialCharacterInstanceID.NarratorGuid))
				{
					return string.Empty;
				}
				Trap trap = GetComponent<Trap>();
				if (trap)
				{
					result = trap.GetName(gender);
				}
			}
				

			return result;
		}
		#endregion

		#region IIcon Methods
		public SpriteKey GetSpriteIcon()
		{
			// No icon is provided by character stats; callers always receive SpriteKey.Empty.
			return SpriteKey.Empty;
		}
		#endregion

		/// <summary>
		/// Uses the attack currently being recovered from. It counts as a weapon attack only when
		/// that attack has a weapon origin, and the attack data is filled in from it by the
		/// overload.
		/// </summary>
		public  AdjustedValue AdjustRecoveryTime(AdjustedValue time, StatBreakdown breakdown = null)
		{
			return AdjustRecoveryTime(time, m_recoveringFromAttack, null, m_recoveringFromAttack!=null && m_recoveringFromAttack.WeaponOrigin != null, breakdown);
		}

		/// <summary>
		/// The order matters. Attack-speed effects are applied as a duration first, then the
		/// starting multiplier, armor, status recovery multiplier and difficulty, then ability
		/// modifiers, then weapon-specific multipliers. Each Multiply also records its factor in
		/// the optional breakdown.
		/// </summary>
		public AdjustedValue AdjustRecoveryTime(AdjustedValue time, AttackBase attackInstance, AttackBaseGameData attackData, bool isWeapon, StatBreakdown breakdown = null)
		{
			// Explicit attack data wins; instance data is used only when none was passed, so
			// ranged and melee checks below see the right type.
			if(attackInstance != null && DataObject.IsNullOrEmpty(attackData))
				attackData = attackInstance.AttackData;

			// 1. First adjust the attack duration.
			time = AdjustAttackDuration( time, attackInstance, breakdown );

			// 2. Apply the starting attack speed multiplier and the armor speed factor.
			time.Multiply((1.0f / CharacterStatsData.StartingAttackSpeedMultiplier));
			// Armor slows recovery by its reciprocal: a speed factor of 0.8 multiplies time by
			// 1.25, and a factor of 1 leaves it unchanged.
			time.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, (1 / GetArmorSpeedFactor()), StringTableType.Gui, 1006));

			//Multiply recovery by multiplier
			time = StatusEffectManager.CalculateStatValueForAttack(time, StatusEffectType.RecoveryTimeMultiplier, attackInstance, attackData, breakdown);
			time.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, DifficultyRecoveryTimeMult, GuiStringTable.GetDifficultyDatabaseString(GameState.Option.Difficulty)));

			// Null attack data makes both flags false, so no ranged or melee multiplier is
			// applied.
			bool isRanged = attackData is AttackRangedGameData;
			bool isMelee = attackData is AttackMeleeGameData;

			// 3. If from an ability change the speed based on AttackSpeedMultiplier
			if (attackInstance != null && attackInstance.AbilityOrigin != null)
			{
				float abilityRecoveryTime = 1.0f;
				// The ability's attack-speed mods are applied to a base of 1.0 and then inverted.
				// A resulting speed of 1.25 multiplies recovery by 0.8.
				abilityRecoveryTime = (float)attackInstance.AbilityOrigin.AdjustValueByAbilityMods(abilityRecoveryTime, AbilityModType.AttackSpeedMultiplier);
				time.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, 1 / abilityRecoveryTime, attackInstance.AbilityOrigin));
				//Quick item recovery mod
				if (attackInstance.AbilityOrigin.ConsumableOrigin != null)
				{
					time.Multiply(StatusEffectManager.CalculateValueForStat(StatusEffectType.QuickItemRecoveryMult, breakdown));
				}
			}

			// 4. apply weapon recovery mult
			if (isWeapon || ((attackData != null) && attackData.IsNormalAttack))
			{
				if (m_equipment != null)
				{
					// Non-weapon normal attacks always pass. Weapon attacks pass only when they
					// are this character's primary or secondary attack. Two-handed wielders get
					// neither the dual nor the single multiplier.
					if  (!isWeapon ||  PrimaryAttack == attackInstance || SecondaryAttack == attackInstance) 
					{
						if (m_equipment.IsDualWielding)
						{
							time.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, GameData.GlobalGameSettingsGameData.Instance.DualWeaponRecoveryMultiplier, StringTableType.Gui, 3619));
							time = StatusEffectManager.CalculateStatValueForAttack(time, StatusEffectType.DualWieldWeaponRecoveryMultiplier, attackInstance, attackData, breakdown);
						}
						else if (!m_equipment.IsWieldingTwoHandedWeapon) // single wielding
						{
							time = StatusEffectManager.CalculateStatValueForAttack(time, StatusEffectType.SingleWeaponRecoveryMultiplier, attackInstance, attackData, breakdown);
						}
					}
				}

				// Ranged and melee multipliers do not depend on equipment, so they still apply
				// when m_equipment is null.
				if(isRanged)
				{
					time = StatusEffectManager.CalculateStatValueForAttack(time, StatusEffectType.RangedWeaponRecoveryMultiplier, attackInstance, attackData, breakdown);
				}

				if (isMelee)
				{
					time = StatusEffectManager.CalculateStatValueForAttack(time, StatusEffectType.MeleeWeaponRecoveryMultiplier, attackInstance, attackData, breakdown);
				}
			}

			return time;
		}

		/// <summary>
		/// This method should be used to adjust a speed by the character's attack speed multipliers.
		/// If you have a time duration, use AdjustAttackDuration.
		/// </summary>
		public AdjustedValue AdjustAttackSpeed(AdjustedValue speed, AttackBase instance, StatBreakdown breakdown = null)
		{
			// The Dexterity-derived multiplier is labelled in the breakdown with the Dexterity
			// attribute name, and the status multiplier is taken for this specific attack
			// instance.
			speed.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown,StatAttackSpeedMultiplier,StringTableType.Gui, GuiStringTable.GetAttributeTypeID(AttributeType.Dexterity)));
			speed.Multiply(StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.AttackSpeedMultiplier, instance, breakdown));
			return speed;
		}

		/// <summary>
		/// This method should be used to adjust the time duration for something to inheret attack system's speed adjustments.
		/// </summary>
		public AdjustedValue AdjustAttackDuration(AdjustedValue duration, AttackBase instance, StatBreakdown breakdown = null)
		{
			//A duration uses the reciprocal of all speed multipliers, so invert them on the breakdown
			//and on the value while adjusting the speed.
			if (breakdown != null)
				breakdown.InvertIncomingMultipliers = true;
			// With inversion on, a speed multiplier of 1.25 turns a 2 second duration into 1.6
			// seconds.
			duration.InvertIncomingMultipliers = true;
			duration = AdjustAttackSpeed(duration, instance, breakdown);
			if (breakdown != null)
				breakdown.InvertIncomingMultipliers = false;
			// Both flags must be cleared again; otherwise later Multiply calls, such as those in
			// AdjustRecoveryTime, would also be inverted.
			duration.InvertIncomingMultipliers = false;
			return duration;
		}

		/// <summary>
		/// Returns 1.0, meaning no slowdown, when there is no equipment, no current items, no chest
		/// item or no armor component.
		/// </summary>
		private float GetArmorSpeedFactor()
		{
			Equipment equipment = GetComponent<Equipment>();
			if (equipment == null || equipment.CurrentItems == null || equipment.CurrentItems.Chest == null)
				return 1.0f;

			ArmorComponent armor = equipment.CurrentItems.Chest.GetArmorComponent();
			if (armor == null)
			{
				return 1.0f;
			}

			float returnVal = armor.SpeedFactor;

			// Status adjustments add to the armor's factor, and the result is capped at 1.
			// Example: 0.8 + 0.1 gives 0.9, while 0.8 + 0.3 gives 1.0.
			returnVal += StatusEffectManager.CalculateValueForStat(StatusEffectType.ArmorSpeedFactorAdj);

			// Cap our reductions at having no speed reduction.
			if(returnVal > 1.0f)
			{
				returnVal = 1.0f;
			}
			return returnVal;
		}

		#region Trap Cooldowns

		public bool HasTrapCooldownTimer(int trapID)
		{
			// A trap counts as on cooldown for as long as its ID is present in the dictionary.
			return m_trapCooldownTimers.ContainsKey(trapID);
		}

		public void SetTrapCooldownTimer(int trapID)
		{
			// An existing timer is not refreshed; only a trap without an entry gets a new timer
			// starting at 1.0.
			if (HasTrapCooldownTimer(trapID) == false)
			{
				m_trapCooldownTimers.Add(trapID, 1.0f);
			}
		}
		#endregion

		/// <summary>
		/// Removes the bonuses of earlier inn rests: the rest bonus of any inn room.
		/// </summary>
		public void ClearInnBonuses()
		{
			List<InnRoomGameData> rooms = new List<InnRoomGameData>();
			ResourceManager.GetGameDataObjects(rooms);
			// Clears any status effect whose game data matches the rest bonus of any inn room,
			// searching every room for each effect.
			StatusEffectManager.ClearStatusEffects(effect => rooms.Exists(room => room.RestBonus == effect.GameData));
		}

		public float AdjustBeneficialEffectTime(float DurationAdj)
		{	
			float AdjAmount = 0;
			return AdjAmount;
		}

		public void SpreadBeneficialEffectTime(float DurationAdj)
		{
		}

		#region effectDurationAdj

		public void AdjustEffectDurations(CharacterStats.EffectType effectType, float mult)
		{
		}
		#endregion
		#region IAIController
		public AIDecisionTreeCollectionItem[] GetDecisionTrees()
		{
			// Returns the progression table's default trees only when there is at least one; an
			// empty array is reported as null.
			CharacterProgressionTableGameData progressionTable = ProgressionTable;
			if (progressionTable != null && progressionTable.DefaultDecisionTrees.Length > 0)
			{
				return progressionTable.DefaultDecisionTrees;		
			} 

			return null; 
		}
		
		public AIDecisionTreeSelectionType GetDecisionTreeSelectionType()
		{
			// Uses the same condition as GetDecisionTrees, so a custom selection type is only
			// reported when trees exist; otherwise RandomOrder is the default.
			CharacterProgressionTableGameData progressionTable = ProgressionTable;
			if (progressionTable != null && progressionTable.DefaultDecisionTrees.Length > 0)
			{
				return progressionTable.DecisionTreeSelectionType;
			}
			
			return AIDecisionTreeSelectionType.RandomOrder;
		}
		#endregion
	    public Guid[] Editor_GetDecisionTreeGuids()
	    {
            // The base reference is assigned first so the ID used for the editor lookup in
            // "characters" is resolved.
            CharacterStatsData.AssignBaseReference();
	        CharacterStatsGameData characterStatsGameData = GameDataLookupEditor.GameDataLookup.GetDataObject(CharacterStatsData.ID, "characters", false) as CharacterStatsGameData;
	        if (characterStatsGameData != null && characterStatsGameData.CharacterProgressionTable != null && characterStatsGameData.CharacterProgressionTable.DefaultDecisionTrees != null)
	        {

	            // Produces the tree GUIDs in the same order as the progression table's entries,
	            // resolving each reference before reading its ID. Returns null when the data,
	            // table or tree array is missing.
	            Guid[] decisionTreeIDs = new Guid[characterStatsGameData.CharacterProgressionTable.DefaultDecisionTrees.Length];

	            for (int i = 0; i < characterStatsGameData.CharacterProgressionTable.DefaultDecisionTrees.Length; ++i)
	            {
	                characterStatsGameData.CharacterProgressionTable.DefaultDecisionTrees[i].AIDecisionTree.AssignBaseReference();
	                decisionTreeIDs[i] = characterStatsGameData.CharacterProgressionTable.DefaultDecisionTrees[i].AIDecisionTree.ID;
	            }

	            return decisionTreeIDs;
	        }
	        return null;
	    }

		public bool IgnoreResources
	    {
	        get
	        {
	            var progressionTable = ProgressionTable;
	            // Without a progression table resources are never ignored.
	            return (progressionTable != null && progressionTable.IgnoreResources);
	        }
	    }


		#region Character Progression

		// Character Progression functions

		/// <summary>
		/// Handle Character Progression
		/// </summary>
		public void HandleStartingProgression()
		{
			// Only perform starting progression on monsters that are not part of the party.
			// This can cause issues with pet creatures or power levels
			if (Onyx.SingletonBehavior<PartyManager>.Instance == null || Onyx.SingletonBehavior<PartyManager>.Instance.GetPartyMemberStatus(this.gameObject) == PartyMemberStatus.NotInParty)
			{
				// Runs only for characters not in the party, or when no PartyManager exists.
				// Experience is then synced to Level, or to BaseLevel when Level is 1. A character
				// at level 1 keeps its current experience.
				CharacterProgression.HandleCharacterProgressionNPC(this, this.ProgressionTable);

				// If this character has a leveled uped level but no experience(from like an editor set level), update experience to the level
				if (Level > 1)
				{
					Experience = CharacterStatsUtility.ExperienceNeededForLevel(Level);
				}
				//If this is for characters that don't start at level, it's important they get the correct amount of Experience.
				else if(BaseLevel > 1)
				{
					Experience = CharacterStatsUtility.ExperienceNeededForLevel(BaseLevel);
				}
			}
		}

		/// <summary>
		/// Handle Character Progression but using the encounter components
		/// </summary>
		public void HandleEncounterStartingProgression(Encounter encounter)
		{
			// Only perform starting progression on monsters that are not part of the party.
			// This can cause issues with pet creatures or power levels
			if (Onyx.SingletonBehavior<PartyManager>.Instance == null || !Onyx.SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(this.gameObject))
			{
				// The party test here uses IsActivePartyMember rather than GetPartyMemberStatus.
				CharacterProgression.HandleEncounterCharacterProgressionNPC(encounter, this, this.ProgressionTable);
			}
			// If this character has a leveled uped level but no experience(from like an editor set level), update experience to the level
			if (Level > 1)
			{
				// Unlike HandleStartingProgression, this experience sync runs for every character,
				// party members included.
				Experience = CharacterStatsUtility.ExperienceNeededForLevel(Level);
			}
			//If this is for characters that don't start at level, it's important they get the correct amount of Experience.
			else if (BaseLevel > 1)
			{
				Experience = CharacterStatsUtility.ExperienceNeededForLevel(BaseLevel);
			}
		}

		/// <summary>
		/// Handle Character Progression
		/// </summary>
		public virtual void HandleLoadGameProgression()
		{
			// Reapplies NPC progression on load without touching experience.
			if (Onyx.SingletonBehavior<PartyManager>.Instance == null || Onyx.SingletonBehavior<PartyManager>.Instance.GetPartyMemberStatus(this.gameObject) == PartyMemberStatus.NotInParty)
			{
				CharacterProgression.HandleCharacterProgressionNPC(this, ProgressionTable);
			}
		}

		private void IncrementClassLevel(CharacterClass characterClass)
		{
			// The level is recalculated before OnClassChanged fires, so listeners see the new
			// Level and class title.
			IHasCharacterClassesUtility.IncrementClassLevel(this, characterClass);
			RecalculateCharacterLevel();
			
			OnClassChanged.Trigger(this);
		}

		private void DecrementClassLevel(CharacterClass characterClass)
		{
			IHasCharacterClassesUtility.DecrementClassLevel(this, characterClass);
			RecalculateCharacterLevel();
			
			OnClassChanged.Trigger(this);
		}
		

		/// <summary>
		/// Level is derived from the class levels. Max health is only marked dirty here and
		/// recalculated later. The achievement stat is raised, never lowered, and only for party
		/// members.
		/// </summary>
		public void RecalculateCharacterLevel()
		{
			this.Level = IHasCharacterClassesUtility.GetCharacterLevel(this);
			m_classTitleStringID = IHasCharacterClassesUtility.GetClassTitleStringID(this);

			//We need to recalculate all player maxes, but other monsters need not matter.
			m_baseMaxHealthFromClassDirty = true;

			if (IsPartyMember && SingletonBehavior<AchievementTracker>.Instance)
			{
				SingletonBehavior<AchievementTracker>.Instance.ForceSetTrackedStatIfLarger
				(
					TrackedAchievementStat.MaxLevelReached,
					this.Level
				);
			}
		}

		
		#endregion



		#region Event Handling

		private void HandleOnEquipmentChanged( GameObject sender, EquipmentChangedEventArgs e )
		{
			// Summoned-weapon swaps skip both the AI threat reset and the recovery penalty, but
			// still reach the preloading below.
			if ( !e.IsSwappingSummonedWeapon )
			{
				if ( e.Slot == EquipmentSlot.PrimaryWeapon || e.Slot == EquipmentSlot.SecondaryWeapon )
				{
					if ( e.OldEquippable != e.NewEquippable )
					{
						if ( m_aiController != null )
						{
							m_aiController.CancelAllThreats();
						}

						if ( e.EnforceRecoveryPenalty )
						{
							// The switch penalty is the global time plus the status bonus, floored
							// at 0, then scaled by the difficulty multiplier.
							AdjustedValue addedRecoveryTime = Mathf.Max( 0f, GlobalGameSettingsGameData.Instance.SwitchWeaponRecoveryTime + StatusEffectManager.CalculateValueForStat(StatusEffectType.WeaponSwitchCooldownBonus) );

							// Multiply by difficulty setting
							addedRecoveryTime.Multiply(DifficultyRecoveryTimeMult);

							// A running switch timer reduces the added recovery so back-to-back
							// switches don't fully stack. Example: a penalty of 2.0 with 0.5 still
							// on the timer adds 1.5, and the timer restarts at 2.0.
							if ( m_weaponSwitchingTimer <= 0f )
							{
								m_weaponSwitchingTimer = addedRecoveryTime;
							}
							else
							{
								float tempSwitchRecovery = addedRecoveryTime;
								addedRecoveryTime -= m_weaponSwitchingTimer;
								m_weaponSwitchingTimer = tempSwitchRecovery;
							}

							// An ongoing recovery is extended by the penalty; otherwise a new
							// recovery of that length starts with no attack.
							if ( RecoveryTimer > 0f )
							{
								AdjustRemainingRecovery( RecoveryTimer + addedRecoveryTime );
							}
							else
							{
								StartRecovery( null, addedRecoveryTime );
							}
						}
					}
				}
			}

			// Dynamic loading for attack effects and projectiles.
			if ( e.OldEquippable != e.NewEquippable )
			{
				// Effect and projectile prefabs are fetched and the results discarded, so the
				// calls are made only to load these assets when a new attack is equipped in any
				// slot.
				if ( e.NewEquippable != null && e.NewEquippable.Attack != null )
				{
					AttackBaseGameData attackData = e.NewEquippable.Attack.AttackData;
					if ( !DataObject.IsNullOrEmpty( attackData ) )
					{
						for ( int i = 0; i < attackData.VisualEffects.Length; ++i )
						{
							ResourceManager.GetEffectsPrefab( attackData.VisualEffects[i].VisualEffect, attackData );
						}

						if ( attackData is AttackRangedGameData )
						{
							AttackRangedGameData attackRangedData = attackData as AttackRangedGameData;

							if ( !string.IsNullOrEmpty( attackRangedData.ProjectilePrefab ) )
							{
								ResourceManager.GetProjectilePrefab( attackRangedData.ProjectilePrefab );
							}
						}
					}
				}
			}
			
			// Runs for every equipment change, including unchanged items and summoned swaps.
			UpdateUnarmedProficiency();
		}

		/// <summary>
		/// Every ability, then every quickbar consumable that has an ability, is told the owner
		/// started moving. Non-consumable quickbar items are skipped.
		/// </summary>
		private void HandleStartsMoving(Mover sender)
		{
			int i;
			for ( i = 0 ; i < AbilityList.Abilities.Count ; ++i )
			{
				AbilityList.Abilities[i].HandleOwnerStartsMoving();
			}
			QuickbarInventory quickbarInventory = this.GetComponent<QuickbarInventory>();
			if ( quickbarInventory != null )
			{
				for ( i = 0 ; i < quickbarInventory.ItemList.Count ; ++i )
				{
					Consumable consumable = quickbarInventory.ItemList[i] as Consumable;
					if ( consumable != null && consumable.Ability != null )
					{
						consumable.Ability.HandleOwnerStartsMoving();
					}
				}
			}
		}
		
		/// <summary>
		/// Mirrors HandleStartsMoving with the stop notification.
		/// </summary>
		private void HandleStopsMoving(Mover sender)
		{
			int i;
			for ( i = 0 ; i < AbilityList.Abilities.Count ; ++i )
			{
				AbilityList.Abilities[i].HandleOwnerStopsMoving();
			}
			QuickbarInventory quickbarInventory = this.GetComponent<QuickbarInventory>();
			if ( quickbarInventory != null )
			{
				for ( i = 0 ; i < quickbarInventory.ItemList.Count ; ++i )
				{
					Consumable consumable = quickbarInventory.ItemList[i] as Consumable;
					if ( consumable != null && consumable.Ability != null )
					{
						consumable.Ability.HandleOwnerStopsMoving();
					}
				}
			}
		}
		#endregion
		
		#region Status Effect Updates

		private void HandleStatusEffectsChanged(StatusEffectManager sender)
		{
			// Cached stats are refreshed only after initialization, before the abilities are
			// notified, so any ability reading them in its handler sees the new values. The
			// no-injury max health is cached only for party members.
			if(m_initialized)
			{
				m_cachedMaxHealth = CalculateMaxHealth();
				m_cachedEngageableCount = CalculateEngageableCount();
				m_cachedPauseRecovery = CalculatePauseRecovery();
				m_cachedDisableModalAbilities = CalculateDisableModalAbilities();
				m_cachedHideHealth = CalculateHideHealth();
				if (IsPartyMember)
				{
					m_cachedMaxHealthNoInjuries = CalculateMaxHealthNoInjuries();
				}
			}

			int i;
			for ( i = 0 ; i < AbilityList.Abilities.Count ; ++i )
			{
				AbilityList.Abilities[i].HandleStatusEffectsChanged();
			}
			QuickbarInventory quickbarInventory = this.GetComponent<QuickbarInventory>();
			if ( quickbarInventory != null )
			{
				for ( i = 0 ; i < quickbarInventory.ItemList.Count ; ++i )
				{
					Consumable consumable = quickbarInventory.ItemList[i] as Consumable;
					if ( consumable != null && consumable.Ability != null )
					{
						consumable.Ability.HandleStatusEffectsChanged();
					}
				}
			}
		}

		/// <summary>
		/// A script may use an ability unless it is not ready for one of three reasons: at its
		/// per-rest or per-encounter maximum, disabled, or an invalid level. Example: an ability
		/// waiting only on recovery returns true.
		/// </summary>
		public bool CanUseAbilityForScript(GenericAbility ability)
		{
			if (ability.Ready)
			{
				return true;
			}
			// Abilities out of uses, disabled or of an invalid level are unusable for scripts. Any
			// other reason, such as recovery or combat state, does not matter to a script.
			int reasonMask = GenericAbility.NotReadyMask(NotReadyValue.AtMaxPer) | GenericAbility.NotReadyMask(NotReadyValue.Disabled) | GenericAbility.NotReadyMask(NotReadyValue.InvalidLevel);
			//If it's not ready because we're out of PER, we don't really care.
			if ((ability.WhyNotReady & reasonMask) == 0)
				return true;
			return false;
		}
		#endregion

		#region Combat state handling

		private void HandleOnCombatStart()
		{
			// Forwards combat start to abilities and quickbar consumable abilities in the same
			// order as the movement handlers.
			int i;
			for ( i = 0 ; i < AbilityList.Abilities.Count ; ++i )
			{
				AbilityList.Abilities[i].HandleOnCombatStart();
			}

			QuickbarInventory quickbarInventory = this.GetComponent<QuickbarInventory>();
			if ( quickbarInventory != null )
			{
				for ( i = 0 ; i < quickbarInventory.ItemList.Count ; ++i )
				{
					Consumable consumable = quickbarInventory.ItemList[i] as Consumable;
					if ( consumable != null && consumable.Ability != null )
					{
						consumable.Ability.HandleOnCombatStart();
					}
				}
			}
		}

		private void HandleOnCombatEnd()
		{
			int i;
			for ( i = 0 ; i < AbilityList.Abilities.Count ; ++i )
			{
				AbilityList.Abilities[i].HandleOnCombatEnd();
			}

			QuickbarInventory quickbarInventory = this.GetComponent<QuickbarInventory>();
			if ( quickbarInventory != null )
			{
				for ( i = 0 ; i < quickbarInventory.ItemList.Count ; ++i )
				{
					Consumable consumable = quickbarInventory.ItemList[i] as Consumable;
					if ( consumable != null && consumable.Ability != null )
					{
						consumable.Ability.HandleOnCombatEnd();
					}
				}
			}

			// Combat end may also queue the party's fatigue chatter.
			PlayPartyFatigueSoundIfAble();
		}

		private void PlayPartyFatigueSoundIfAble()
		{
			// Does nothing while the fatigue sound timer is still running or the global variable
			// reads 0. Otherwise it only sets the static flag; this method plays no sound.
			if(AfflictionData.Instance.TravelFatigueSoundTimer > 0f || SingletonBehavior<GlobalVariables>.Instance.GetVariable("bPlayerWatcher") == 0)
				return;

			s_PlayFatigueSoundWhenNotLoading = true;
		}

		private bool PlayPartyMemberFatigueSound(PartyMember partyMemberToSpeak)
		{
			// Plays Rest chatter only for a non-null member when no load is in progress, the timer
			// has run out and the global variable is non-zero. The timer then restarts at
			// fatigueSoundDelay. Returns whether the chatter started.
			if (partyMemberToSpeak && !GameState.IsLoading && AfflictionData.Instance.TravelFatigueSoundTimer <= 0f && SingletonBehavior<GlobalVariables>.Instance.GetVariable("bPlayerWatcher") != 0)
			{
				Onyx.SingletonBehavior<ChatterManager>.Instance.StartSoundSetChatter(ChatterEventType.Rest, partyMemberToSpeak.gameObject);
				AfflictionData.Instance.TravelFatigueSoundTimer = fatigueSoundDelay;
				return true;
			}

			return false;
		}
		#endregion

		#region Defense Calculations

		/// <summary>
		/// Starts from the shield's base bonus for the requested defense. Reflex with
		/// ShieldDeflectionExtendToReflex also adds the bonus shield deflection and the shield's
		/// Deflect base bonus, without a shield-equipped check. Deflect adds bonus deflection only
		/// with a shield equipped. The status values are truncated to int.
		/// </summary>
		private int GetShieldDefenseBonus(DefenseType defense, AttackBaseGameData attackData, StatBreakdown breakdown = null)
		{
			Equipment equipment = GetComponent<Equipment>();
			
			int result = 0;
			if( equipment != null )
			{
				result += equipment.GetShieldBaseDefenseBonus(defense, breakdown);
				if(defense == DefenseType.Reflex && StatusEffectManager.HasStatusEffectByType(StatusEffectType.ShieldDeflectionExtendToReflex))
				{
					result += (int)StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusShieldDeflection, attackData, breakdown);
					result += equipment.GetShieldBaseDefenseBonus(DefenseType.Deflect, breakdown);
				}
				// If the user has a shield equipped and the code calculating defenses is looking for deflect defense...
				else if(defense == DefenseType.Deflect && equipment.HasShieldEquipped())
				{
					result += (int)StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusShieldDeflection, attackData, breakdown);
				}
			}

			return result;
		}

		private bool IsEnemyDistant(GameObject enemy)
		{	
			Vector3 deltaPos = transform.position - enemy.transform.position;
			
			// Comparing squared distance with 16 means "farther than 4 units" without taking a
			// square root.
			return (deltaPos.sqrMagnitude > 16.0f);
		}
		#endregion
	}
}
