/*
 * Script conditionals that editor-authored scripts call to test game state and return a bool: NPC
 * stealth detection counts, global achievement stats, legacy save history, tutorials, level-up
 * choices, ability data, health, inventory, money and equipment. Each method resolves its GUID
 * arguments to components or game data through Scripts, reads one value and usually hands it to
 * CompareInt or CompareFloat with the chosen operator, the looked-up value on the left. The
 * attributes describe each method to the script browser: its display name, its category path and
 * its parameter defaults. The methods share no state and can be called in any order.
 */
using Game.GameData;
using Game.UI;
using UnityEngine;
using Onyx;
using static Game.Scripts;

namespace Game
{
	public static partial class Conditionals
	{

		#region Misc

		[ConditionalScript("Is Perceived Party From Stealth Count", "Conditionals\\Misc")]
		[ScriptParam(0, "NPC", "NPC to test.", "", BrowserType.ObjectGuid)]
		[ScriptParam(1, "Count", "Count to check against.", 0)]
		[ScriptParam(2, "Operator", "Comparison operator.", Operator.EqualTo)]
		public static bool IsPerceivedPartyFromStealthCount(System.Guid gameObject, int count, Operator comparisonOperator)
		{
			// Looks up the NPC's interaction component by object GUID; objects without one fall
			// through to the false result.
			NPCInteraction npcInteraction = Scripts.GetComponentByGuid<NPCInteraction>(gameObject);
			if (npcInteraction != null)
			{
				// The NPC's perceived count is the left operand; with GreaterThanOrEqualTo and
				// count 1, one or more perceptions passes.
				return CompareInt(npcInteraction.PerceivedPartyFromStealthCount, count, comparisonOperator);
			}
			// A missing NPCInteraction yields false for every operator, so EqualTo 0 does not pass
			// for such an object either.
			return false;
		}

		#endregion

		#region NewGamePlus

		[ConditionalScript("Compare Global Achievement Stat", "Conditionals\\NewGameBonus")]
		[ScriptParam(0, "Achievement Stat", "Achievement Stat.", TrackedAchievementStat.BerkanasFollyComplete)]
		[ScriptParam(1, "Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
		[ScriptParam(2, "Value", "Compare the global tracked achievement stat value.", 1)]
		public static bool CompareGlobalAchievementStat(TrackedAchievementStat achievementStat, Operator comparisonOperator, int compareValue)
		{
			// Reads a stat from the global achievement tracker rather than from the current save,
			// so the value can come from earlier playthroughs.
			int value = GlobalAchievementTracker.GetTrackedAchievementStat(achievementStat);
			// With the default operator GreaterThanOrEqualTo and value 1, any stat value of 1 or
			// more passes.
			return CompareInt(value, compareValue, comparisonOperator);
		}

		#endregion

		#region Legacy History
        
		/// <summary>
		/// The sync attribute refers to parameters 0 and 2, the variable tag and the value it is
		/// compared with.
		/// </summary>
		[ConditionalScript("Is Legacy History Value", "Conditionals\\LegacyHistory")]
		[ScriptParam(0, "History Global", "Tag of the legacy history variable to query.", "", BrowserType.GlobalVariable)]
		[ScriptParam(1, "Operator", "Comparison operator.", Operator.EqualTo)]
		[ScriptParam(2, "Value", "Compare the history variable against this value.", 0)]
		[ScriptSyncInfo(ScriptSyncType.GlobalVariables, 0, 2)]
		public static bool IsLegacyHistoryValue(string name, Operator comparisonOperator, int value)
		{
			// The named legacy history variable is the left operand; with EqualTo and 0, the test
			// holds only when that variable reads 0.
			var result = CompareInt(LegacyGameHistoryManager.GetVariable(name), value, comparisonOperator);
			return result;
		}

		[ConditionalScript("Compare Legacy History Values", "Conditionals\\LegacyHistory")]
		[ScriptParam(0, "Histoty Global 1", "Tag of the first history global variable to query.", "", BrowserType.GlobalVariable)]
		[ScriptParam(1, "Operator", "Comparison operator.", Operator.EqualTo)]
		[ScriptParam(2, "History Global 2", "Tag of the second history global variable to query.", "", BrowserType.GlobalVariable)]
		public static bool CompareLegacyHistoryValues(string historyGlobal1, Operator comparisonOperator, string historyGlobal2)
		{
			// Both tags are read from the legacy history manager and the first is the left
			// operand, so with LessThan the result is true when the first value is below the
			// second; swapping the tags reverses the meaning.
			return CompareInt(LegacyGameHistoryManager.GetVariable(historyGlobal1), LegacyGameHistoryManager.GetVariable(historyGlobal2), comparisonOperator);
		}

		[ConditionalScript("Did Import Legacy Save", "Conditionals\\LegacyHistory")]
		public static bool DidImportLegacySave()
		{
			// The implicit bool test on the UI singleton instance runs first, so the result is
			// false while that window instance is absent, before ImportedLegacyHistory is asked.
			return UISingletonHudWindow<UILegacyHistoryManager>.Instance && UISingletonHudWindow<UILegacyHistoryManager>.Instance.ImportedLegacyHistory();
		}

		#endregion

		#region UI
        
		[ConditionalScript("Has Tutorial Been Shown", "Conditionals\\UI")]
		[ScriptParam(0, "Tutorial", "The tutorial to check.", "", "74c21e35-cb1c-47da-8f3f-4baf0062d745", BrowserType.GameData)]
		public static bool HasTutorialBeenShown(System.Guid tutorialGuid)
		{
			// The tutorial data is resolved before the manager check, so the lookup runs even when
			// there is no manager.
			TutorialGameData data = Scripts.GetGameDataByGuid<TutorialGameData>(tutorialGuid);
			// Without a TutorialManager instance the tutorial counts as not shown and the result
			// is false.
			return (TutorialManager.Instance != null) && TutorialManager.Instance.HasTutorialBeenSeen(data);
		}
        
		#endregion

		#region Level Up

		[ConditionalScript("(Level Up) Is Ability Selected", "Conditionals\\Level Up")]
		[ScriptParam(0, "Ability", "The ability to check for.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		public static bool LevelUPIsAbilitySelected(System.Guid abilityGuid)
		{
			// Resolves the ability to ask the level-up ability selection window about.
			GenericAbilityGameData data = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);

			// Only a resolved, non-empty ability is passed to the selection window; anything else
			// reports not selected.
			if (!data.IsNullOrEmpty())
			{
				return UISingletonHudWindow<UIAbilitySelectionManager>.Instance.IsAbilitySelected(data);
			}

			return false;
		}

		#endregion

		#region Combat

		/// <summary>
		/// Fetches the ability currently stored under the InteractionSelected special game-data
		/// slot.
		/// </summary>
		static GenericAbilityGameData GetSelectedAbility()
		{
			return SpecialGameDataID.GetGameDataObject<GenericAbilityGameData>(SpecialGameDataID.SpecialGameDataType.InteractionSelected);
		}

		[AbilityCondition("damageType")]
		[ConditionalScript("Ability Has Damage Type", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Damage Type", "The damage type to check for.", DamageType.None)]
		public static bool AbilityHasDamageType(System.Guid abilityGuid, DamageType damageType)
		{
			// The test is delegated to the ability's attack data, so the answer comes from the
			// damage types that attack carries.
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			return ability.Attack.HasDamageType(damageType);
		}

		[AbilityCondition("keywordGuid")]
		[ConditionalScript("Ability Has Keyword", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Keyword", "The keyword to check for.", "", "09e6580a-15ce-451c-9abc-210d2dcfddb4", BrowserType.GameData)]
		public static bool AbilityHasKeyword(System.Guid abilityGuid, System.Guid keywordGuid)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			KeywordGameData keyword = Scripts.GetGameDataByGuid<KeywordGameData>(keywordGuid);
			// Both GUIDs are resolved to game data and the ability decides whether it carries that
			// keyword.
			return ability.HasKeyword(keyword);
		}

		[ConditionalScript("Ability Has Status Effect", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Status Effect", "The effect type to check for.", StatusEffectType.None)]
		public static bool AbilityHasStatusEffect(System.Guid abilityGuid, StatusEffectType effectType)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// Matches by status effect type, so any effect of that type on the ability satisfies
			// the test.
			return ability.HasStatusEffectOfType(effectType);
		}

		[ConditionalScript("Ability Is Spell", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		public static bool AbilityIsSpell(System.Guid abilityGuid)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// Returns the ability data's own spell flag with no comparison.
			return ability.IsSpell;
		}

		[ConditionalScript("Ability Spell Level Is", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Operator", "Comparison operator.", Operator.EqualTo)]
		[ScriptParam(2, "Count", "Level to compare against.", 0)]
		public static bool AbilitySpellLevelIs(System.Guid abilityGuid, Operator op, int target)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// AbilityLevel is the left operand; with GreaterThanOrEqualTo and 3, abilities of
			// level 3 and up pass.
			return CompareInt(ability.AbilityLevel, target, op);
		}

		[ConditionalScript("Ability Class Is", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Class", "The class to check for.", CharacterClass.Wizard)]
		public static bool AbilityClassIs(System.Guid abilityGuid, CharacterClass charClass)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// Exact equality against the ability's class; there is no operator choice here.
			return ability.AbilityClass == charClass;
		}

		[ConditionalScript("Ability Noise Level Is", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Operator", "Comparison operator.", Operator.EqualTo)]
		[ScriptParam(2, "Level", "Level to compare against.", "", "951f27c2-5d04-4b7e-bcd3-df61fcd8adb3", BrowserType.GameData)]
		public static bool AbilityNoiseLevelIs(System.Guid abilityGuid, Operator op, System.Guid levelGuid)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// The noise level parameter is game data, not a number; its Radius is the value
			// compared.
			NoiseLevelGameData level = Scripts.GetGameDataByGuid<NoiseLevelGameData>(levelGuid);
			// Only the radii are compared, so two different noise level entries with the same
			// radius satisfy EqualTo.
			return CompareFloat(ability.NoiseLevel.Radius, level.Radius, op);
		}

		[ConditionalScript("Ability Attack Distance Is", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Operator", "Comparison operator.", Operator.EqualTo)]
		[ScriptParam(2, "Range", "Distance to compare against.", 10f)]
		public static bool AbilityAttackDistanceIs(System.Guid abilityGuid, Operator op, float target)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// Uses the attack's total attack distance, so whatever GetTotalAttackDistance adds to
			// the base range is included.
			return CompareFloat(ability.Attack.GetTotalAttackDistance(), target, op);
		}

		[ConditionalScript("Ability Attack Speed Is", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Operator", "Comparison operator.", Operator.LessThan)]
		[ScriptParam(2, "Duration", "Duration to compare against.", 1f)]
		public static bool AbilityAttackSpeedIs(System.Guid abilityGuid, Operator op, float target)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// Starts at 0 so an ability or attack that is null or empty compares as a zero
			// duration; with the default LessThan 1 such an ability passes, since 0 < 1.
			float animHatTime = 0;
			if (!ability.IsNullOrEmpty() && !ability.Attack.IsNullOrEmpty())
				animHatTime = (float)ability.Attack.GetBaseAnimationHitDuration();
			return CompareFloat(animHatTime, target, op);
		}
		
		[ConditionalScript("Ability Push Distance Is", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Operator", "Comparison operator.", Operator.EqualTo)]
		[ScriptParam(2, "Distance", "Distance to compare against.", 0f)]
		public static bool AbilityPushDistanceIs(System.Guid abilityGuid, Operator op, float target)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// Compares the attack's PushDistance directly; with the default EqualTo 0f, abilities
			// with no push pass.
			return CompareFloat(ability.Attack.PushDistance, target, op);
		}
        
		[ConditionalScript("Ability Primary Defense Type Is", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Defense Type", "The type to check for.", DefenseType.Deflect)]
		[AbilityCondition("defenseType")]
		public static bool AbilityPrimaryDefenseTypeIs(System.Guid abilityGuid, DefenseType defenseType)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// Matches the defense the attack itself is rolled against; afflictions can use a
			// different defense, checked by the next method.
			return (defenseType == ability.Attack.DefendedBy);
		}

		[ConditionalScript("Ability Secondary Defense Type Is", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Defense Type", "The type to check for.", DefenseType.Deflect)]
		public static bool AbilityAfflictionDefenseTypeIs(System.Guid abilityGuid, DefenseType defenseType)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// Despite the "Secondary" display name this reads AfflictionsDefendedBy, the defense
			// used against the attack's afflictions.
			return (defenseType == ability.Attack.AfflictionsDefendedBy);
		}

		[ConditionalScript("Ability Interrupts On", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Rating", "Interrupt rating to compare against.", HitType.None)]
		public static bool AbilityInterruptsOn(System.Guid abilityGuid, HitType target)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// Compares HitType by its underlying enum values, so the result is true when the
			// attack's InterruptsOn is at or above the given rating in the declaration order of
			// HitType.
			return (target <= ability.Attack.InterruptsOn);
		}

		[ConditionalScript("Ability Accuracy Is", "Conditionals\\Abilities")]
		[ScriptParam(0, "Caster", "The object casting the ability.", "", BrowserType.ObjectGuid)]
		[ScriptParam(1, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(2, "Operator", "Comparison operator.", Operator.EqualTo)]
		[ScriptParam(3, "Accuracy", "Value to compare against.", 50)]
		public static bool AbilityAccuracyIs(System.Guid casterGuid, System.Guid abilityGuid, Operator op, int target)
		{
			// Accuracy depends on the caster, so the caster's CharacterStats are looked up as well
			// as the ability.
			CharacterStats characterStats = Scripts.GetComponentByGuid<CharacterStats>(casterGuid);
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// Passes null as the first argument, so the accuracy is computed without a specific
			// target.
			int value = characterStats.CalculateAccuracyForUi(null, ability.Attack);
			return CompareInt(value, target, op);
		}

		[ConditionalScript("Ability Average Damage Is", "Conditionals\\Abilities")]
		[ScriptParam(0, "Caster", "The object casting the ability.", "", BrowserType.ObjectGuid)]
		[ScriptParam(1, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(2, "Operator", "Comparison operator.", Operator.EqualTo)]
		[ScriptParam(3, "Damage", "Value to compare against.", 10f)]
		public static bool AbilityAverageDamageIs(System.Guid casterGuid, System.Guid abilityGuid, Operator op, float target)
		{
			CharacterStats characterStats = Scripts.GetComponentByGuid<CharacterStats>(casterGuid);
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// A fresh DamageInfo collects the caster's damage modifiers; it has the caster as
			// Attacker and no target assigned here.
			DamageInfo info = new DamageInfo();
			info.Attacker = characterStats.gameObject;
			// The caster adjusts this DamageInfo first, so the AdjustDamage calls below apply the
			// caster's modifiers to the raw minimum and maximum.
			characterStats.AdjustDamageDealt(info.Target, info);
			// Stays 0 when the ability has no attack, so such abilities compare as zero average
			// damage.
			float average = 0;
			if (!ability.Attack.IsNullOrEmpty())
				average = (info.AdjustDamage(ability.Attack.DamageData.GetMinimum(characterStats)) + info.AdjustDamage(ability.Attack.DamageData.GetMaximum(characterStats))) / 2;
			return CompareFloat(average, target, op);
		}

		[ConditionalScript("Ability Penetration Rating Is", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Operator", "Comparison operator.", Operator.EqualTo)]
		[ScriptParam(2, "Bypass", "Value to compare against.", 0f)]
		public static bool AbilityPenetrationRatingIs(System.Guid abilityGuid, Operator op, float target)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// Compares the attack's PenetrationRating directly against the given value.
			return CompareFloat(ability.Attack.PenetrationRating, target, op);
		}

		[ConditionalScript("Ability Estimated Max Targets Is", "Conditionals\\Abilities")]
		[ScriptParam(0, "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", BrowserType.GameData)]
		[ScriptParam(1, "Operator", "Comparison operator.", Operator.EqualTo)]
		[ScriptParam(2, "Targets", "Number rating to compare against.", 1)]
		public static bool AbilityEstimatedMaxTargetsIs(System.Guid abilityGuid, Operator op, int target)
		{
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);
			// Defaults to one target, which is what single-target attacks and abilities without an
			// attack report.
			int targetCount = 1;
			if (!ability.Attack.IsNullOrEmpty())
			{
				if (ability.Attack is GameData.AttackAOEGameData)
				{
					// For area attacks the target count is estimated from the blast area divided
					// by 4.
					float radius = ((GameData.AttackAOEGameData)ability.Attack).BlastRadius;
					// Example: radius 2 gives PI * 4 / 4 ≈ 3.14, rounded to 3 targets; radius 1
					// gives about 0.79, rounded to 1.
					targetCount = Mathf.RoundToInt((Mathf.PI * radius * radius) / 4);
				}
				else if (ability.Attack is GameData.AttackRangedGameData)
				{
					// Ranged attacks count one target per projectile, so a 3-projectile attack
					// estimates 3.
					targetCount = ((GameData.AttackRangedGameData)ability.Attack).AttackRangedComponent.ProjectileCount;
				}
				// GetMaxBounces is called without caster or target, only the ability; its result
				// decides whether bouncing multiplies the count.
				int bounces = ability.Attack.GetMaxBounces(null, null, ability);
				if (bounces > 0)
					targetCount *= ability.Attack.BounceData.Bounces;
			}
            // The estimated count is the left operand; with the default EqualTo 1 only
            // single-target estimates pass.
            return CompareInt(targetCount, target, op);
		}
        
		#endregion

		#region Health

		[ConditionalScript("Is Health Value", "Conditionals\\Health")]
		[ScriptParam(0, "Object", "Object to test.", "", BrowserType.ObjectGuid)]
		[ScriptParam(1, "Operator", "Comparison operator.", Operator.EqualTo)]
		[ScriptParam(2, "Health Value", "Compare the object's statmina against this value.", 0f)]
		public static bool IsHealthValue(System.Guid objectGuid, Operator comparisonOperator, float healthValue)
		{
			// Resolves the Health component of the object to test.
			Health health = Scripts.GetComponentByGuid<Health>(objectGuid);
			// Compares the absolute current health, not a fraction of maximum.
			return CompareFloat(health.CurrentHealth, healthValue, comparisonOperator);
		}

		[ConditionalScript("Is Health Percentage", "Conditionals\\Health")]
		[ScriptParam(0, "Object", "Object to test.", "", BrowserType.ObjectGuid)]
		[ScriptParam(1, "Operator", "Comparison operator.", Operator.EqualTo)]
		[ScriptParam(2, "Health Percentage", "Compare the object's health against this percentage (0-100).", 0f)]
		public static bool IsHealthPercentage(System.Guid objectGuid, Operator comparisonOperator, float healthPercentage)
		{
			// Resolves the Health component whose ratio is tested.
			Health health = Scripts.GetComponentByGuid<Health>(objectGuid);
			// The percentage argument is scaled to a 0-1 ratio to match CurrentHealthRatio; for
			// example 50 becomes 0.5, so LessThan 50 passes below half health.
			return CompareFloat(health.CurrentHealthRatio, healthPercentage * 0.01f, comparisonOperator);
		}

		[ConditionalScript("Is Unconscious", "Conditionals\\Health")]
		[ScriptParam(0, "Object", "Object to test.", "", BrowserType.ObjectGuid)]
		public static bool IsUnconscious(System.Guid objectGuid)
		{
			Health health = Scripts.GetComponentByGuid<Health>(objectGuid);
			// Returns the component's unconscious flag as it stands.
			return health.IsUnconscious;
		}

		[ConditionalScript("Is Dead", "Conditionals\\Health")]
		[ScriptParam(0, "Object", "Object to test.", "", BrowserType.ObjectGuid)]
		public static bool IsDead(System.Guid objectGuid)
		{
			Health health = Scripts.GetComponentByGuid<Health>(objectGuid);
			// Returns the component's dead flag as it stands.
			return health.IsDead;
		}

		#endregion

		#region Inventory

		/// <summary>
		/// The item requirement attribute names the item, operator and count parameters.
		/// </summary>
		[ItemRequirement("itemGuid", "comparisonOperator", "itemCount")]
		[ConditionalScript("Party Has Item Count", "Conditionals\\Items")]
		[ScriptParam(0, "Item", "The item to check.", "", "b051b1a5-b45c-45ef-8db3-1eb49e8361d0", BrowserType.GameData)]
		[ScriptParam(1, "Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
		[ScriptParam(2, "Count", "Compare the item count against this value.", 1)]
		public static bool IsItemCount(System.Guid itemGuid, Operator comparisonOperator, int itemCount)
		{
			ItemGameData itemData = Scripts.GetGameDataByGuid<ItemGameData>(itemGuid);
			// The running total is kept in an OnyxInt and cast back to int for the comparison.
			OnyxInt itemCountInParty = 0;
			// Only the active primary party members are counted.
			var partyList = SingletonBehavior<PartyManager>.Instance.GetActivePrimaryPartyMembers();
			// Sums three sources per member: main inventory, quickbar and equipped items.
			for (int i = 0; i < partyList.Count; ++i)
			{
				PartyMember partyMember = partyList[i];

				// Members without an inventory add nothing here.
				if (partyMember.Inventory != null)
					itemCountInParty += partyMember.Inventory.GetItemCount(itemData);

				// Members without a quickbar add nothing here.
				if (partyMember.QuickbarInventory != null)
					itemCountInParty += partyMember.QuickbarInventory.GetItemCount(itemData);

				Equipment partyMemberEquipment = partyMember.GetComponent<Equipment>();
				// Equipped copies also count; for example 2 in the inventory, 1 on the quickbar
				// and 1 equipped make 4.
				if (partyMemberEquipment != null)
					itemCountInParty += partyMemberEquipment.GetItemCount(itemData);
			}
			return CompareInt((int)itemCountInParty, itemCount, comparisonOperator);
		}
        
		[ConditionalScript("Is Item Equipped", "Conditionals\\Items")]
		[ScriptParam(0, "Object", "object", "", BrowserType.ObjectGuid)]
		[ScriptParam(1, "Item", "The item to check.", "", "b051b1a5-b45c-45ef-8db3-1eb49e8361d0", BrowserType.GameData)]
		public static bool IsItemEquipped(System.Guid objectGuid, System.Guid itemGuid)
		{
			// The item is resolved as equippable data, which is what Equipment.IsEquipped is asked
			// about.
			EquippableGameData itemData = Scripts.GetGameDataByGuid<EquippableGameData>(itemGuid);
            Equipment equipment = Scripts.GetComponentByGuid<Equipment>(objectGuid);
			// Asks the object's Equipment whether that item data is currently equipped.
			return equipment.IsEquipped(itemData);
		}

		[ConditionalScript("Player Has Money", "Conditionals\\Items")]
		[ScriptParam(0, "Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
		[ScriptParam(1, "Amount", "Compare the player's money against this value.", 1)]
		public static bool HasMoneyPlayer(Operator comparisonOperator, int amount)
		{
			// Money is read only from the player character's inventory.
			PlayerInventory inventory = GameState.PlayerCharacter.Inventory;
			// A missing inventory yields false for any operator, so LessThan 10 also fails when
			// the player has no inventory.
			return (inventory != null) && CompareInt(inventory.Money, amount, comparisonOperator);
		}

		[ConditionalScript("Player Has Money At Least", "Conditionals\\Items")]
		[ScriptParam(0, "Amount", "Does the player have at least this amount of money?", 1)]
		[MoneyRequirement]
		public static bool CanGiveMoney(int amount)
		{
			// Same as HasMoneyPlayer with GreaterThanOrEqualTo; amount 0 passes whenever the
			// player has an inventory.
			return HasMoneyPlayer(Operator.GreaterThanOrEqualTo, amount);
		}

		[ConditionalScript("Object Has Item Count", "Conditionals\\Items")]
		[ScriptParam(0, "Object", "Object with an inventory.", "", BrowserType.ObjectGuid)]
		[ScriptParam(1, "Item", "The item to check.", "", "b051b1a5-b45c-45ef-8db3-1eb49e8361d0", BrowserType.GameData)]
		[ScriptParam(2, "Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo)]
		[ScriptParam(3, "Count", "Compare the item count against this value.", 1)]
		public static bool ObjectHasItemCount(System.Guid objectGuid, System.Guid itemGuid, Operator comparisonOperator, int itemCount)
		{
			ItemGameData itemData = Scripts.GetGameDataByGuid<ItemGameData>(itemGuid);
			
			// TryGetComponentByGuid is used, so an object without an Inventory gives null and the
			// method returns false.
			Inventory inventory = Scripts.TryGetComponentByGuid<Inventory>(objectGuid);
			// Objects without an inventory return false for every operator, so EqualTo 0 does not
			// pass for them.
			return (inventory != null) && CompareInt((int)inventory.GetItemCount(itemData), itemCount, comparisonOperator);
		}

        [ConditionalScript("Is Weapon Type Equipped In Primary Slot", "Conditionals\\Items")]
        [ScriptParam(0, "Object", "object", "", BrowserType.ObjectGuid)]
        [ScriptParam(1, "Weapon Type", "Type of Weapon", WeaponType.None)]
        public static bool IsWeaponTypeEquippedInPrimarySlot(System.Guid objectGuid, WeaponType weaponType)
        {
	        // An object without Equipment is treated as having no weapon type equipped.
	        Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
	        if (equipment == null)
	        {
		        return false;
	        }
	        // Only the primary weapon of the currently selected weapon set is considered; other
	        // sets and the secondary slot are ignored.
	        Equippable equippable = equipment.CurrentItems.GetSelectedWeaponSet().PrimaryWeapon;
	        // An empty primary slot returns false, including when weaponType is None.
	        return equippable != null && equippable.EquipmentType == weaponType;
        }

        [ConditionalScript("Is Armor Type Equipped", "Conditionals\\Items")]
        [ScriptParam(0, "Object", "object", "", BrowserType.ObjectGuid)]
        [ScriptParam(1, "Armor Type", "Type of armor", ArmorCategory.Light)]
        public static bool IsArmorTypeEquipped(System.Guid objectGuid, ArmorCategory armorType)
        {
	        // Looks the component up without requiring it, so a missing one can be handled below.
	        Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
	        // Uses the implicit bool conversion; a null result returns false.
	        if (!equipment)
	        {
		        return false;
	        }

	        // Only the chest slot is checked; an empty chest, or a chest item without an
	        // ArmorComponent, leaves armorItem null.
	        ArmorComponent armorItem = equipment.CurrentItems.Chest == null ? null : equipment.CurrentItems.Chest.ItemData.GetComponent(typeof(ArmorComponent)) as ArmorComponent;
	        // A null armorItem returns false for every armor category.
	        return armorItem != null && armorItem.ArmorCategory == armorType;
        }

        [ConditionalScript("Is Any Weapon Equipped In Primary Slot", "Conditionals\\Items")]
        [ScriptParam(0, "Object", "object", "", BrowserType.ObjectGuid)]
        public static bool IsAnyWeaponEquippedInPrimarySlot(System.Guid objectGuid)
        {
	        // Looks the component up without requiring it, so a missing one can be handled below.
	        Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
	        if (equipment == null)
	        {
		        return false;
	        }
        
	        // The primary slot item must be a Weapon; anything else in that slot gives null and
	        // the result is false.
	        Weapon weapon = equipment.CurrentItems.GetSelectedWeaponSet().PrimaryWeapon as Weapon;
	        return weapon != null;
        }

        [ConditionalScript("Is Melee Weapon Equipped In Primary Slot", "Conditionals\\Items")]
        [ScriptParam(0, "Object", "object", "", BrowserType.ObjectGuid)]
        [ScriptDisplayString("IsMeleeWeaponEquippedInPrimarySlotGetString")]
        public static bool IsMeleeWeaponEquippedInPrimarySlot(System.Guid objectGuid)
        {
	        // Looks the component up without requiring it, so a missing one returns false below.
	        Equipment equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
	        // Tests the Equipment's PrimaryAttack rather than the item itself, so the result is
	        // true when that attack is an AttackMelee.
	        return equipment != null && equipment.PrimaryAttack as AttackMelee != null;
        }

	    /// <summary>
	    /// Named by the ScriptDisplayString attribute above; takes the same parameter list as the
	    /// conditional.
	    /// </summary>
	    public static string IsMeleeWeaponEquippedInPrimarySlotGetString(System.Guid objectGuid)
	    {
		    // The object GUID is ignored; the text always comes from the same GUI string table
		    // entry.
		    return GuiStringTable.GetText(1369);
	    }
        #endregion
	}
}
