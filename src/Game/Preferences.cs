/*
 * Implements the targeting preferences that AI scripts can call, each narrowing a list of
 * candidate targets. Before a preference runs, the caller fills the public static fields: the
 * attacking AIController, its action component, the PotentialTargets to examine and the
 * PreferredTargetsContainer that receives matches. Each script method stores its arguments in
 * private static fields and hands a delegate to one of three helpers. The condition helper adds
 * every target whose predicate is true. The comparison helpers add every target whose numeric
 * trait passes CompareStats, and FindTargetWhereTraitIs adds all targets tied for the lowest or
 * highest trait. All of this state is static and shared, so one preference must finish before the
 * next one starts.
 */
using Game.GameData;
using Onyx;
using OEIFormats.FlowCharts;
using OEIFormats.GlobalScripts;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
	public static class Preferences
	{
		/// <summary>
		/// The attacker whose point of view the preferences judge. The predicates read it for
		/// engagement, threat, position and current target, and it must be set before any of them
		/// runs.
		/// </summary>
		public static AIController AttackingAIController;
		/// <summary>
		/// The action being chosen. The AOE and ability-range checks read its Ability.Attack and
		/// treat a missing component, ability or attack as no result.
		/// </summary>
		public static AIActionComponent ActionComponent;
		/// <summary>
		/// The candidates each preference iterates, read by index. Entries are never removed here.
		/// </summary>
		public static List<Faction> PotentialTargets;
		/// <summary>
		/// Receives matching targets. Helpers only append to it, or clear it entirely on an unmet
		/// hard preference, so results from several preferences accumulate until the caller resets
		/// it.
		/// </summary>
		public static List<Faction> PreferredTargetsContainer;
		/// <summary>
		/// A reusable buffer for the AOE target count. It is cleared before each fill, so only its
		/// Count after a call has meaning.
		/// </summary>
		private static List<GameObject> s_aoeTargets = new List<GameObject>();

		/// <summary>
		/// Chooses which StatusEffectUtility predicate GetStatusEffectTargetPreferenceCount uses to
		/// count a target's effects.
		/// </summary>
		public enum StatusEffectTargetPreferenceType
		{
			Affliction = 0,
			Inspiration,
			Hostile,
			Beneficial,
		}

		/// <summary>
		/// The minimum time left that is passed to FlankingAbility.HasSneakAttackAffliction when
		/// checking sneak-attack vulnerability.
		/// </summary>
		private const float MIN_AFFLICTION_TIME_LEFT = 2.0f;

		/// <summary>
		/// The fields from here down carry the current script call's arguments to its parameterless
		/// delegates. Each public entry point writes them just before evaluation.
		/// </summary>
		private static CharacterClass m_characterClass;
		private static Race m_characterRace;
		private static float m_castTime = 0f;
		private static Operator m_operator;
		private static AfflictionTypeGameData m_afflictionType;
		private static AfflictionGameData m_affliction;
		private static StatusEffectGameData m_statusEffectData;
		private static StatusEffectType m_statusEffectType;
		private static GameObject m_statusEffectSource;
		private static AutoTargetingType m_aoeTargetType;
		private static DamageType m_damageType;
		private static DefenseType m_defenseType;
		private static StatusEffectTargetPreferenceType m_statusEffectTargetPreferenceType;

		/// <summary>
		/// Three delegate shapes: a yes/no test for condition preferences, and nullable float or
		/// int traits for comparisons and searches. A null trait means the target is skipped, not
		/// counted as zero.
		/// </summary>
		private delegate bool GetTargetConditionDelegate( Faction target );
		private delegate float? GetTraitDelegate( Faction target );
		private delegate int? GetIntTraitDelegate( Faction target );

		[PreferenceScriptAttribute( "Is Target Class", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Class", "Check if the target is this character class.", "None" ) ]
		public static void IsTargetClass( CharacterClass characterClass )
		{
			// The parameter is stored statically because IsClass has the fixed delegate signature
			// and can only read it from here.
			m_characterClass = characterClass;
			IsTargetConditionMet( IsClass, false );
		}

		private static bool IsClass( Faction target )
		{
			// Targets without CharacterStats never match.
			return ( target.CharacterStats != null && target.CharacterStats.HasClass( m_characterClass ) );
		}

		[PreferenceScriptAttribute( "Is Target Race", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Race", "Check if the target is this race.", "None" ) ]
		public static void IsTargetRace( Race characterRace )
		{
			m_characterRace = characterRace;
			IsTargetConditionMet( IsRace, false );
		}

		private static bool IsRace( Faction target )
		{
			return ( target.CharacterStats != null && target.CharacterStats.CharacterRace == m_characterRace );
		}

		[PreferenceScriptAttribute( "Is Target Kith Race", "Preferences\\Targeting" )]
		public static void IsTargetKithRace( Race characterRace )
		{
			// The match is decided by GameUtilities.IsKithRace on the target's own race. The race
			// argument is not read.
			IsTargetConditionMet( IsKithRace, false );
		}

		private static bool IsKithRace( Faction target )
		{
			return ( target.CharacterStats != null && GameUtilities.IsKithRace( target.CharacterStats.CharacterRace ) );
		}

		[PreferenceScriptAttribute( "Is Target Current Engager", "Preferences\\Targeting" )]
		public static void IsTargetCurrentEngager()
		{
			IsTargetConditionMet( IsCurrentEngager, false );
		}

		private static bool IsCurrentEngager( Faction target )
		{
			// Matches targets whose AIController the attacker reports as engaging it.
			return AttackingAIController.IsEngagedBy(target.AIController);
		}

		[PreferenceScriptAttribute( "Is Target Current Threat", "Preferences\\Targeting" )]
		public static void IsTargetCurrentThreat()
		{
			IsTargetConditionMet( IsCurrentThreat, false );
		}

		private static bool IsCurrentThreat( Faction target )
		{
			return AttackingAIController.IsThreatenedBy(target.AIController);
		}

		[PreferenceScriptAttribute( "TODO : Is Target Vulnerable To Sneak Attack", "Preferences\\Targeting" ) ]
		public static void IsTargetVulnerableToSneakAttack()
		{
			IsTargetConditionMet( IsVulnerableToSneakAttack, false );
		}

		private static bool IsVulnerableToSneakAttack( Faction target )
		{
			// Passes the target's GameObject and the minimum time left to FlankingAbility.
			return FlankingAbility.HasSneakAttackAffliction( target.gameObject, MIN_AFFLICTION_TIME_LEFT );
		}

		[PreferenceScriptAttribute( "Is Target Spellcaster", "Preferences\\Targeting" )]
		public static void IsTargetSpellcaster()
		{
			IsTargetConditionMet( IsSpellcaster, false );
		}

		private static bool IsSpellcaster( Faction target )
		{
			// Unlike most predicates here, this one reads CharacterStats without a null check, so
			// every candidate is expected to have stats. A target matches if it has any one of the
			// five listed classes.
			CharacterStats targetStats = target.CharacterStats;
			return (    targetStats.HasClass( CharacterClass.Wizard ) || targetStats.HasClass( CharacterClass.Cipher ) || targetStats.HasClass( CharacterClass.Druid )
					 || targetStats.HasClass( CharacterClass.Priest ) || targetStats.HasClass( CharacterClass.Chanter ) );
		}

		[PreferenceScriptAttribute( "Is Target Casting", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Operator", "Operator to use.", Operator.GreaterThan ) ]
		[ScriptParam1Attribute( "Time Remaining", "The cast time remaining.", "1" ) ]
		public static void IsTargetCasting(Operator op, float timeRemaining)
		{
			// Both values must be stored before evaluation, because IsCastTime reads them for
			// every target.
			m_operator = op;
			m_castTime = timeRemaining;
			IsTargetConditionMet(IsCastTime, false);
		}

		private static bool IsCastTime(Faction target)
		{
			AIController targetController = target.AIController;
			if (targetController != null )
			{
				// Only a target whose current behavior state is an AttackIntroState counts as
				// casting. Any other state, or a missing controller, yields false.
				var attackIntroState = targetController.BehaviorStack.CurrentBehavior.CurrentState as Game.AI.AttackIntroState;
				if(attackIntroState != null)
				{
					// Compares the state's remaining time to the stored threshold with the stored
					// operator. For example, GreaterThan with 1 accepts 1.5 seconds remaining and
					// rejects 0.8.
					return Conditionals.CompareFloat(attackIntroState.GetRemainingTime(), m_castTime, m_operator);
				}
			}
			return false;
		}

		[PreferenceScriptAttribute( "Is Target Afflicted By Type", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "AfflictionType", "Check if the target is afflicted by this affliction type.", "7e2ef43a-1bbc-4ed1-baf6-6c69412b2132", Scripts.BrowserType.GameData )]
		public static void IsTargetAfflictedByType( AfflictionTypeGameData afflictionType )
		{
			m_afflictionType = afflictionType;
			IsTargetConditionMet( IsAfflictedByType, false );
		}

		private static bool IsAfflictedByType( Faction target )
		{
			CharacterStats targetStats = target.CharacterStats;
			return ( targetStats != null && targetStats.StatusEffectManager.HasStatusEffectWithAfflictionType( m_afflictionType ) );
		}

		[PreferenceScriptAttribute( "Is Target Afflicted By", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Affliction", "Check if the target is afflicted by this affliction.", "97b05fe6-7232-43d5-8aa2-b1df0179fe98", Scripts.BrowserType.GameData )]
		public static void IsTargetAfflictedBy( AfflictionGameData affliction )
		{
			m_affliction = affliction;
			IsTargetConditionMet( IsAfflictedBy, false );
		}

		private static bool IsAfflictedBy( Faction target )
		{
			CharacterStats targetStats = target.CharacterStats;
			return ( targetStats != null && targetStats.StatusEffectManager.HasStatusAffectOfAfflictionInstance( m_affliction ) );
		}

		[PreferenceScriptAttribute( "Has Status Effect", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Status Effect", "The status effect to check", "", "48ec8dff-635c-4f9b-9fbc-7bd373ff7e2c", Scripts.BrowserType.GameData )]
		public static void HasStatusEffect( Guid statusEffectDataGuid )
		{
			// The GUID is resolved to game data once per call, not once per target.
			m_statusEffectData = ResourceManager.GetGameDataObject<StatusEffectGameData>( statusEffectDataGuid );
			// The source is reset so that an object left over from an earlier From Source call
			// does not restrict this unsourced check.
			m_statusEffectSource = null;
			IsTargetConditionMet( HasStatusEffect, false );
		}

		[PreferenceScriptAttribute( "Has Status Effect From Source", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Status Effect", "The status effect to check", "", "48ec8dff-635c-4f9b-9fbc-7bd373ff7e2c", Scripts.BrowserType.GameData )]
		[ScriptParam1Attribute( "Object", "Object to check for status effect source.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
		public static void HasStatusEffectFromSource( Guid statusEffectDataGuid, Guid sourceGuid )
		{
			m_statusEffectData = ResourceManager.GetGameDataObject<StatusEffectGameData>( statusEffectDataGuid );
			// If the GUID resolves to no object, the source stays null and the check falls back to
			// the unsourced test.
			m_statusEffectSource = Scripts.GetObjectByGuid( sourceGuid );
			IsTargetConditionMet( HasStatusEffect, false );
		}

		[PreferenceScriptAttribute( "Has Status Effect Type", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Status Effect Type", "The status effect to check", "" ) ]
		public static void HasStatusEffectType( StatusEffectType type )
		{
			m_statusEffectType = type;
			// The source is cleared for the same reason as in HasStatusEffect, since both type
			// variants share the field.
			m_statusEffectSource = null;
			IsTargetConditionMet( HasStatusEffectType, false );
		}

		[PreferenceScriptAttribute( "Has Status Effect Type From Source", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Status Effect Type", "The status effect to check", "" ) ]
		[ScriptParam1Attribute( "Object", "Object to check for status effect source.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
		public static void HasStatusEffectTypeFromSource( StatusEffectType type, Guid sourceGuid )
		{
			m_statusEffectType = type;
			m_statusEffectSource = Scripts.GetObjectByGuid( sourceGuid );
			IsTargetConditionMet( HasStatusEffectType, false );
		}

		/// <summary>
		/// Shared by both status-effect entry points. A non-null source switches to the
		/// source-restricted query, and targets without stats never match.
		/// </summary>
		private static bool HasStatusEffect( Faction target )
		{
			CharacterStats targetStats = target.CharacterStats;
			if( targetStats != null )
			{
				if( m_statusEffectSource != null )
				{
					return targetStats.StatusEffectManager.HasSimilarEffectFromSource( m_statusEffectData, m_statusEffectSource );
				}
				else
				{
					return targetStats.StatusEffectManager.HasSimilarEffect( m_statusEffectData );
				}
			}

			return false;
		}

		/// <summary>
		/// Has the same source-or-any split as HasStatusEffect, but matches by StatusEffectType
		/// instead of specific effect data.
		/// </summary>
		private static bool HasStatusEffectType( Faction target )
		{
			CharacterStats targetStats = target.CharacterStats;
			if( targetStats != null )
			{
				if( m_statusEffectSource != null )
				{
					return targetStats.StatusEffectManager.HasStatusEffectByTypeFromSource( m_statusEffectType, m_statusEffectSource );
				}
				else
				{
					return targetStats.StatusEffectManager.HasStatusEffectByType( m_statusEffectType );
				}
			}

			return false;
		}

		[PreferenceScriptAttribute( "Is Target Behind Attacker", "Preferences\\Targeting" )]
		public static void IsTargetBehindAttacker()
		{
			IsTargetConditionMet( IsBehindAttacker, false );
		}

		private static bool IsBehindAttacker( Faction target )
		{
			// The reach is 3 units plus the attacker's radius, squared so it can be compared with
			// a squared distance without a square root. A radius of 0.5 gives 3.5 squared, which
			// is 12.25.
			float maxRange = 3.0f;
			maxRange += AttackingAIController.Mover.Radius;
			maxRange *= maxRange;
			// Distances and directions are measured in the horizontal plane only, so height
			// differences are ignored.
			Vector2 vectorToTarget = Onyx.Math.Subtract2D( target.transform.position, AttackingAIController.transform.position );
			float distance2DSquared = vectorToTarget.sqrMagnitude;
			if( distance2DSquared < maxRange )
			{
				Vector2 forward2D = Onyx.Math.ToVector2( AttackingAIController.transform.forward );
				Vector2 normalizedToTarget = vectorToTarget;
				// A target standing exactly at the attacker's position has no direction and is
				// treated as not behind.
				if( vectorToTarget.sqrMagnitude > float.Epsilon )
				{
					normalizedToTarget.Normalize();
					float dotProduct = Vector2.Dot( forward2D, normalizedToTarget );
					// A dot product below -0.5 between the unit vectors means the angle from the
					// attacker's forward direction exceeds 120 degrees. That is a cone within 60
					// degrees of directly behind.
					if( dotProduct < -0.5f )
					{
						return true;
					}
				}
			}

			return false;
		}

		[PreferenceScriptAttribute( "Is Target Being Attacked By Attacker's Animal Companion", "Preferences\\Targeting" ) ]
		public static void IsTargetEngagedByAttackersAnimalCompanion()
		{
			IsTargetConditionMet( IsTargetBeingAttackedByAttackersAnimalCompanion, false );
		}

		private static bool IsTargetBeingAttackedByAttackersAnimalCompanion( Faction target )
		{
			// Looks up the attacker's animal companion every time it is evaluated. It matches only
			// when that companion's AIController is currently targeting this target's GameObject.
			GameObject animalCompanionGO = GameUtilities.FindAnimalCompanion( AttackingAIController.gameObject );
			AIController animalCompanionAIController = ComponentUtils.GetComponent<AIController>( animalCompanionGO );
			if( animalCompanionAIController != null &&
				animalCompanionAIController.CurrentTarget == target.gameObject )
			{
				return true;
			}

			return false;
		}

		[PreferenceScriptAttribute( "Is Target In Attack Range", "Preferences\\Targeting" )]
		public static void IsTargetInAttackRange()
		{
			IsTargetConditionMet( IsInAttackRange, false );
		}

		private static bool IsInAttackRange( Faction target )
		{
			AttackBase currentAttack = AttackingAIController.GetCurrentAttack();
			if( currentAttack == null )
			{
				// When no attack is in progress, the range check falls back to the primary attack
				// from the attacker's Equipment.
				currentAttack = AttackingAIController.GetComponent<Equipment>().PrimaryAttack;
			}

			if( currentAttack == null )
			{
				return false;
			}

			return currentAttack.IsInRange( target.gameObject );
		}

		[PreferenceScriptAttribute( "Is Target In Ability Range", "Preferences\\Targeting" )]
		public static void IsTargetInAbilityRange()
		{
			IsTargetConditionMet( IsInAbilityRange, false );
		}

		private static bool IsInAbilityRange( Faction target )
		{
			if( ActionComponent == null || ActionComponent.Ability == null || ActionComponent.Ability.Attack == null )
			{
				return false;
			}

			// Checks range from the attacker to the target using the selected ability's attack,
			// passing null for the last argument.
			return ActionComponent.Ability.Attack.IsInRange( AttackingAIController.gameObject, target.gameObject, null );
		}

		[PreferenceScriptAttribute( "Is Target Engaged By Anyone", "Preferences\\Targeting" )]
		public static void IsTargetEngagedByAnyone()
		{
			IsTargetConditionMet( IsEngagedByAnyone, false );
		}

		private static bool IsEngagedByAnyone( Faction target )
		{
			// Targets without an AIController never match this check or the three engagement and
			// threat checks that follow.
			return ( target.AIController != null && target.AIController.EngagedBy.Count > 0 );
		}

		[PreferenceScriptAttribute( "Is Target Engaging Anyone", "Preferences\\Targeting" )]
		public static void IsTargetEngagingAnyone()
		{
			IsTargetConditionMet( IsEngagingAnyone, false );
		}

		private static bool IsEngagingAnyone( Faction target )
		{
			return ( target.AIController != null && target.AIController.EngagedEnemies.Count > 0 );
		}

		[PreferenceScriptAttribute( "Is Target Threatened By Anyone", "Preferences\\Targeting" )]
		public static void IsTargetThreatenedByAnyone()
		{
			IsTargetConditionMet( IsThreatenedByAnyone, false );
		}

		private static bool IsThreatenedByAnyone( Faction target )
		{
			return ( target.AIController != null && target.AIController.ThreatenedBy.Count > 0 );
		}

		[PreferenceScriptAttribute( "Is Target Threatening Anyone", "Preferences\\Targeting" )]
		public static void IsTargetThreateningAnyone()
		{
			IsTargetConditionMet( IsThreateningAnyone, false );
		}

		private static bool IsThreateningAnyone(Faction target)
		{
			return ( target.AIController != null && target.AIController.ThreatenedEnemies.Count > 0 );
		}

		[PreferenceScriptAttribute( "Is Target Stunned", "Preferences\\Targeting" )]
		public static void IsTargetStunned()
		{
			IsTargetConditionMet( IsStunned, false );
		}

		private static bool IsStunned( Faction target )
		{
			CharacterStats targetStats = target.CharacterStats;
			// Reads the Stunned effect through the status effect manager, with no null check on
			// CharacterStats.
			return targetStats.StatusEffectManager.HasStatusEffectByType( StatusEffectType.Stunned );
		}

		[PreferenceScriptAttribute( "Is Target Attacker's Animal Companion", "Preferences\\Targeting" )]
		public static void IsTargetAttackersAnimalCompanion()
		{
			IsTargetConditionMet( IsAttackersAnimalCompanion, false );
		}

		private static bool IsAttackersAnimalCompanion( Faction target )
		{
			// Requires both the companion summon type and membership in the attacker's own
			// summoned list, so another character's companion is rejected.
			return ( target.AIController.SummonType == AISummonType.AnimalCompanion && AttackingAIController.SummonedCreatureList.Contains( target.gameObject ) );
		}

		[PreferenceScriptAttribute( "Is Target Health", "Preferences\\Targeting" )]
		[ScriptParam0Attribute("Operator", "Comparison type to test health against.", Operator.LessThan )]
		[ScriptParam1Attribute("Health Percentage", "Compare the target's health against this percentage.", "0" ) ]
		public static void IsTargetHealth(Targeting.Operator targetingOperator, float healthPercentage)
		{
			// The threshold is compared directly with Health.CurrentHealthRatio. Targets with no
			// Health component produce null and are skipped.
			IsTargetConditionMet(targetingOperator, GetHealthPercentage, healthPercentage, false);
		}

		[PreferenceScriptAttribute( "Is Distance To Target", "Preferences\\Targeting" )]
		[ScriptParam0Attribute("Operator", "Comparison type to test distance against.", Operator.LessThan)]
		[ScriptParam1Attribute("Distance", "Compare the target's actual distance against this distance.", "1")]
		public static void IsDistanceToTarget(Targeting.Operator targetingOperator, float distance)
		{
			IsTargetConditionMet(targetingOperator, GetDistance, distance, false);
		}

		private static float? GetDistance(Faction target)
		{
			// Horizontal distance between the attacker's and target's positions. It serves both
			// the distance comparison and the distance search.
			return Onyx.Math.Distance2D(AttackingAIController.transform.position, target.transform.position);
		}

		[PreferenceScriptAttribute("Is Number Of Targets In AOE", "Preferences\\Targeting")]
		[ScriptParam0Attribute("Target Type", "Target type.", "Hostile")]
		[ScriptParam1Attribute("Operator", "Comparison type to test number of targets in AOE against.", Operator.GreaterThanOrEqualTo)]
		[ScriptParam2Attribute("Count", "Compare the number of targets in AOE against this count.", "2")]
		public static void IsNumberOfTargetsInAOE(AutoTargetingType targetType, Targeting.Operator targetingOperator, int count)
		{
			// The targeting type must be stored first, because the int-trait delegate reads it
			// while counting.
			m_aoeTargetType = targetType;
			IsTargetConditionMet(targetingOperator, GetNumberOfTargetsInAOE, count, false);
		}

		/// <summary>
		/// A public entry point for callers outside the preference flow. It returns null when
		/// either object is missing or lacks the needed component. It overwrites
		/// AttackingAIController and the stored AOE type, which later preferences will see, and
		/// uses whatever ActionComponent is already set.
		/// </summary>
		public static int? GetNumberOfTargetsInAOE( GameObject caster, GameObject target, AutoTargetingType targetType )
		{
			if( caster == null || target == null )
			{
				return null;
			}

			AIController controller = caster.GetComponent<AIController>();
			Faction targetFaction = target.GetComponent<Faction>();
			if( controller != null && targetFaction != null )
			{
				m_aoeTargetType = targetType;
				AttackingAIController = controller;
				return GetNumberOfTargetsInAOE( targetFaction );
			}

			return null;
		}

		private static int? GetNumberOfTargetsInAOE(Faction target)
		{
			// Returns null when the ability has no area-of-effect data, so the target is skipped
			// by the comparison instead of counting as zero. The same applies when no ability
			// with an attack is selected.
			if( ActionComponent == null || ActionComponent.Ability == null || ActionComponent.Ability.Attack == null )
			{
				return null;
			}

			AttackAOEGameData attackAOEGameData = ActionComponent.Ability.Attack.GetAttackAOEGameData();
			if (attackAOEGameData == null)
			{
				return null;
			}

			s_aoeTargets.Clear();
			// Gathers the candidates for the chosen targeting type and the AOE's death-state
			// filter, then lets the AOE data fill the buffer with those hit when aimed at this
			// target. The hostile flag is true only for the Hostile type.
			attackAOEGameData.FindAoeTargetsPrefiltered( m_aoeTargetType == AutoTargetingType.Hostile, AI.AIActionSelection.GetPotentialTargets( m_aoeTargetType, attackAOEGameData.AffectedTargetDeathState ), s_aoeTargets, AttackingAIController.gameObject, target );

			return s_aoeTargets.Count;
		}

		[PreferenceScriptAttribute( "Find Best Current Threat", "Preferences\\Targeting" )]
		public static void FindBestEngager()
		{
			// Threat scores are 2 for a threatening current target, 1 for another threat and 0
			// otherwise. With Highest, if nobody threatens the attacker, every candidate ties at 0
			// and all are added.
			FindTargetWhereTraitIs(Targeting.FindType.Highest, GetThreateningScore);
		}

		private static float? GetThreateningScore(Faction target)
		{
			if( AttackingAIController.IsThreatenedBy(target.AIController) )
			{
				if (AttackingAIController.CurrentTarget == target.gameObject)
				{
					return 2f;
				}
				return 1f;
			}

			return 0f;
		}

		[PreferenceScriptAttribute( "Find Target With Highest Damage Inflicted", "Preferences\\Targeting" )]
		public static void FindTargetWithHighestDamageInflicted()
		{
			FindTargetWhereTraitIs(Targeting.FindType.Highest, GetDamageInflicted);
		}

		private static float? GetDamageInflicted(Faction target)
		{
			// Only the attacker's recorded highest damage dealer scores 1. If no candidate is that
			// faction, all tie at 0 and all are added by the Highest search.
			return ( target == AttackingAIController.HighestDamageInflictor ) ? 1f : 0f;
		}

		[PreferenceScriptAttribute( "Call Global Preference", "Preferences\\Globals")]
		[ScriptParam0Attribute( "Global Preference", "Name of the global preference.", "", Scripts.BrowserType.GlobalPreference )]
		public static bool CallGlobalPreference( Guid id )
		{
			// An id with no global preference does nothing. When one is found, its stored script
			// calls are evaluated one by one in list order, so their matches collect in the shared
			// container.
			GlobalPreferenceData globalPref = ResourceManager.GlobalScriptDataManager.GetGlobalPreference(id);
			if (globalPref != null)
			{
                List<ScriptCall> prefs = globalPref.Preferences;
				for( int ii = 0; ii < prefs.Count; ++ii )
				{
					ScriptManager.EvaluateGlobalTargetingPreference( prefs[ ii ] );
				}
			}
			// The method returns false whether or not the preference was found.
			return false;
		}

		[PreferenceScriptAttribute( "Find Target Where Health Is", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Find Type", "Search for the target with this amount of health.", "Lowest" ) ]
		public static void FindTargetWhereHealthIs(Targeting.FindType findType)
		{
			FindTargetWhereTraitIs(findType, GetHealthPercentage);
		}

		private static float? GetHealthPercentage(Faction target)
		{
			if (target.Health != null)
			{
				// Health is a ratio rather than a percentage, which the Lowest and Highest
				// searches compare directly.
				return target.Health.CurrentHealthRatio;
			}

			return null;
		}

		[PreferenceScriptAttribute( "Find Target Where Armor Rating Is", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Find Type", "Search for the target with this amount of armor rating.", "Lowest" )]
		[ScriptParam1Attribute( "Damage Type", "Checks armor rating for this damage type.", "All" )]
		public static void FindTargetWhereArmorRatingIs(Targeting.FindType findType, DamageType damageType)
		{
			m_damageType = damageType;
			FindTargetWhereTraitIs(findType, GetArmorRating);
		}

		private static float? GetArmorRating(Faction target)
		{
			CharacterStats targetStats = target.CharacterStats;
			// The stored damage type selects which armor rating CalculateArmorRating returns.
			return targetStats.CalculateArmorRating( m_damageType );
		}

		[PreferenceScriptAttribute( "Find Target Where Defense Is", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Find Type", "Search for the target with this amount of defense.", "Lowest" ) ]
		[ScriptParam1Attribute( "Defense Type", "Checks defense for this defense type.", "Fortitude" )]
		public static void FindTargetWhereDefenseIs(Targeting.FindType findType, DefenseType defenseType)
		{
			m_defenseType = defenseType;
			FindTargetWhereTraitIs(findType, GetDefense);
		}

		private static float? GetDefense(Faction target)
		{
			CharacterStats targetStats = target.CharacterStats;
			return targetStats.CalculateDefense( m_defenseType );
		}

		[PreferenceScriptAttribute( "Find Target Where Number Of Engagers Is", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Find Type", "Search for the target with this amount of engagers.", "Lowest" ) ]
		public static void FindTargetWhereNumberOfEngagersIs(Targeting.FindType findType)
		{
			FindTargetWhereTraitIs(findType, GetNumberOfEngagers);
		}

		private static float? GetNumberOfEngagers( Faction target )
		{
			// The attacker's own engagement is subtracted so it does not count against its current
			// target. A count of 3 that includes the attacker becomes 2.
			int numEngagers = target.AIController.EngagedBy.Count;
			if( AttackingAIController.IsEngaging( target.AIController ) )
			{
				numEngagers--;
			}
			return numEngagers;
		}

		[PreferenceScriptAttribute( "Find Target Where Number Of Threats Is", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Find Type", "Search for the target with this amount of threats.", "Lowest" ) ]
		public static void FindTargetWhereNumberOfThreatsIs(Targeting.FindType findType)
		{
			FindTargetWhereTraitIs(findType, GetNumberOfThreats);
		}

		private static float? GetNumberOfThreats(  Faction target )
		{
			// Subtracts the attacker's own threat in the same way as the engager count.
			int numThreats = target.AIController.ThreatenedBy.Count;
			if( AttackingAIController.IsThreatening( target.AIController ) )
			{
				numThreats--;
			}
			return numThreats;
		}

		[PreferenceScriptAttribute( "Find Target Where Class Speed Is", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Find Type", "Search for the target with this amount of class speed.", "Highest" ) ]
		public static void FindTargetWhereClassSpeedIs(Targeting.FindType findType)
		{
			FindTargetWhereTraitIs(findType, GetClassSpeed);
		}

		private static float? GetClassSpeed( Faction target )
		{
			float speed = 0f;
			int numClasses = 0;
			//go through each of the target's classes and find the average speed
			foreach( KeyValuePair<CharacterClass, CharacterClassLevelData> kvp in target.CharacterStats.GetAllClassLevelData() )
			{
				CharacterClassGameData charClassGameData = CustomGameDataLookup.GetCharacterClassGameDataObject( kvp.Key );
				if( !DataObject.IsNullOrEmpty( charClassGameData ) && kvp.Value.HasClass() )
				{
					speed += charClassGameData.GetSpeedRating();
					numClasses++;
				}
			}
			// Averages over classes that have game data and a taken class level. Two classes with
			// speed ratings of 3 and 5 give 4.
			return speed / numClasses;
		}

		[PreferenceScriptAttribute( "Find Target Where Status Effects Count Is", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Find Type", "Search for the target with this amount of status effects.", "Lowest" ) ]
		[ScriptParam1Attribute( "Status Effect Type", "Checks status effects of this type.", "Affliction" )]
		public static void FindTargetWhereStatusEffectCountIs(Targeting.FindType findType, StatusEffectTargetPreferenceType statusEffectType)
		{
			m_statusEffectTargetPreferenceType = statusEffectType;
			FindTargetWhereTraitIs(findType, GetStatusEffectTargetPreferenceCount);
		}

		private static float? GetStatusEffectTargetPreferenceCount(Faction target)
		{
			StatusEffectManager statusEffectManager = target.CharacterStats.StatusEffectManager;
			// Each enum value selects one counting predicate. A value outside the four known ones
			// counts as 0.
			if( m_statusEffectTargetPreferenceType == StatusEffectTargetPreferenceType.Hostile )
			{
				return statusEffectManager.CountStatusEffects(StatusEffectUtility.IsStatusEffectHostile);
			}
			else if( m_statusEffectTargetPreferenceType == StatusEffectTargetPreferenceType.Beneficial )
			{
				return statusEffectManager.CountStatusEffects(StatusEffectUtility.IsStatusEffectBeneficial);
			}
			else if( m_statusEffectTargetPreferenceType == StatusEffectTargetPreferenceType.Affliction )
			{
				return statusEffectManager.CountStatusEffects(StatusEffectUtility.IsStatusEffectAffliction);
			}
			else if( m_statusEffectTargetPreferenceType == StatusEffectTargetPreferenceType.Inspiration )
			{
				return statusEffectManager.CountStatusEffects(StatusEffectUtility.IsStatusEffectInspiration);
			}
			return 0;
		}

		[PreferenceScriptAttribute( "Find Target Where Distance Is", "Preferences\\Targeting" )]
		[ScriptParam0Attribute( "Find Type", "Search for the target with this amount of distance.", "Lowest" ) ]
		public static void FindTargetWhereDistanceIs(Targeting.FindType findType)
		{
			FindTargetWhereTraitIs(findType, GetDistance);
		}


		private static void FindTargetWhereTraitIs(Targeting.FindType findType, GetTraitDelegate getTrait)
		{
			// The starting extreme is the opposite bound for the search direction, so any real
			// trait value replaces it. If every trait is null, it never changes and the second
			// pass adds nothing.
			float targetTraitValue = float.MinValue;
			if( findType == Targeting.FindType.Lowest )
			{
				targetTraitValue = float.MaxValue;
			}

			int numTargets = PotentialTargets.Count;
			// The first pass finds the lowest or highest trait value among targets whose trait is
			// not null.
			for( int ii = 0; ii < numTargets; ++ii )
			{
				Faction target = PotentialTargets[ii];
				float? traitValue = getTrait(target);
				if( traitValue.HasValue )
				{
					if( findType == Targeting.FindType.Lowest )
					{
						if( traitValue.HasValue && traitValue.Value < targetTraitValue )
						{
							targetTraitValue = traitValue.Value;
						}
					}
					else
					{
						if( traitValue.HasValue && traitValue.Value > targetTraitValue )
						{
							targetTraitValue = traitValue.Value;
						}
					}
				}
			}

			// The second pass re-evaluates each trait and adds every target equal to the extreme,
			// so ties are all kept. With health ratios of 0.4, 0.2 and 0.2 and Lowest, both 0.2
			// targets are added. Trait functions must therefore return the same value on both
			// passes.
			for( int ii = 0; ii < numTargets; ++ii )
			{
				Faction target = PotentialTargets[ii];
				float? traitValue = getTrait(target);
				if( traitValue.HasValue )
				{
					if( traitValue.Value == targetTraitValue && traitValue.HasValue )
					{
						PreferredTargetsContainer.Add( target );
					}
				}
			}
		}

		/// <summary>
		/// Adding happens inside CompareStats; this loop only records whether anything matched. A
		/// null trait skips the target.
		/// </summary>
		private static void IsTargetConditionMet(Targeting.Operator targetingOperator, GetTraitDelegate getTrait, float traitCompareValue, bool hardPreference )
		{
			bool satisfactoryTargetExists = false;
			int numTargets = PotentialTargets.Count;
			for( int ii = 0; ii < numTargets; ++ii )
			{
				Faction target = PotentialTargets[ii];
				float? targetTraitValue = getTrait( target );
				if( targetTraitValue.HasValue && CompareStats( targetingOperator, target, targetTraitValue.Value, traitCompareValue ) )
				{
					satisfactoryTargetExists = true;
				}
			}
			// With a hard preference and no match, the whole container is cleared, including
			// targets added by earlier preferences.
			if( hardPreference && !satisfactoryTargetExists )
			{
				PreferredTargetsContainer.Clear();
			}
		}

		/// <summary>
		/// The int-trait counterpart, used by the AOE count. The int values widen to float when
		/// passed to CompareStats.
		/// </summary>
		private static void IsTargetConditionMet(Targeting.Operator targetingOperator, GetIntTraitDelegate getTrait, int traitCompareValue, bool hardPreference)
		{
			bool satisfactoryTargetExists = false;
			int numTargets = PotentialTargets.Count;
			for( int ii = 0; ii < numTargets; ++ii )
			{
				Faction target = PotentialTargets[ii];
				int? targetTraitValue = getTrait( target );
				if( targetTraitValue.HasValue && CompareStats( targetingOperator, target, targetTraitValue.Value, traitCompareValue ) )
				{
					satisfactoryTargetExists = true;
				}
			}
			if( hardPreference && !satisfactoryTargetExists )
			{
				PreferredTargetsContainer.Clear();
			}
		}

		/// <summary>
		/// Adds every target whose predicate holds, in PotentialTargets order. A target already in
		/// the container from an earlier preference can be added a second time.
		/// </summary>
		private static void IsTargetConditionMet(GetTargetConditionDelegate getCondition, bool hardPreference)
		{
			bool satisfactoryTargetExists = false;
			int numTargets = PotentialTargets.Count;
			for( int ii = 0; ii < numTargets; ++ii )
			{
				Faction target = PotentialTargets[ii];
				if( getCondition( target ) )
				{
					PreferredTargetsContainer.Add( target );
					satisfactoryTargetExists = true;
				}
			}
			if( hardPreference && !satisfactoryTargetExists )
			{
				PreferredTargetsContainer.Clear();
			}
		}

		/// <summary>
		/// Tests the target's value against the threshold with the chosen operator. On success it
		/// appends the target to the container and returns true. An operator not handled by the
		/// switch returns false without adding anything.
		/// </summary>
		private static bool CompareStats(Targeting.Operator targetingOperator, Faction target, float targetValue, float compareValue)
		{
			switch( targetingOperator )
			{
				case Targeting.Operator.Equals:
				{
					if( targetValue == compareValue )
					{
						PreferredTargetsContainer.Add( target );
						return true;
					}
					break;
				}

				case Targeting.Operator.GreaterThan:
				{
					if( targetValue > compareValue )
					{
						PreferredTargetsContainer.Add( target );
						return true;
					}
					break;
				}

				case Targeting.Operator.GreaterThanOrEqualTo:
				{
					if( targetValue >= compareValue )
					{
						PreferredTargetsContainer.Add( target );
						return true;
					}
					break;
				}

				case Targeting.Operator.LessThan:
				{
					if( targetValue < compareValue )
					{
						PreferredTargetsContainer.Add( target );
						return true;
					}
					break;
				}

				case Targeting.Operator.LessThanOrEqualTo:
				{
					if( targetValue <= compareValue )
					{
						PreferredTargetsContainer.Add( target );
						return true;
					}
					break;
				}

				case Targeting.Operator.NotEqualTo:
				{
					if( targetValue != compareValue )
					{
						PreferredTargetsContainer.Add( target );
						return true;
					}
					break;
				}
			}
			return false;
		}
	}
}
