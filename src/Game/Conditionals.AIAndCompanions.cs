/*
 * Script conditionals: static boolean checks for AI state, chatter events, companions, decision
 * trees, encounters and factions, plus the comparison and lookup helpers they share. Each check
 * turns the guids it is given into components or game data through Scripts, ResourceManager or
 * singleton managers, and returns false when a lookup yields nothing instead of throwing. The
 * ConditionalScript and ScriptParam attributes carry a display name, a category path and parameter
 * defaults for each check. The decision tree checks read the static
 * AIDecisionTreeData.s_CurrentDecisionTreeProcessing, so they only give a real answer while a tree
 * is being processed; outside one they log an error and report false. CompareInt and CompareFloat
 * turn an Operator value into a comparison for the checks that take one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Game.GameData;
using DataObject = Onyx.DataObject;
using AIDecisionTreeData = Onyx.AIDecisionTreeData;
using AIActionData = Onyx.AIActionData;
using Game.UI;
using Game.AI;

namespace Game
{
	public static partial class Conditionals
	{
		#region AI Conditionals

		#region Patrol

		[ConditionalScript("Is Within Arrival Radius", "Conditionals\\AI\\Patrol")]
		[ScriptParam0("Character", "Character to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool IsWithinArrivalRadius(Guid objectGuid)
		{
			// A character with no patrol parameters, or with parameters but no destination
			// GameObject, is never treated as having arrived.
			PatrolParams patrolParams = Scripts.GetPatrolParams(objectGuid);
			if (patrolParams == null || patrolParams.GameObject == null)
			{
				return false;
			}

			AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);

			// Distance is measured in 2D and the radius is inclusive: a character 3 units from the
			// destination with a radius of 3 counts as arrived.
			return Onyx.Math.Distance2D(aiController.transform.position, patrolParams.GameObject.transform.position) <= patrolParams.Radius;
		}
			
		[ConditionalScript("Has Next Waypoint", "Conditionals\\AI\\Patrol")]
		[ScriptParam0("Character", "Character to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool HasNextWaypoint(Guid objectGuid)
		{
			// No patrol parameters means no next waypoint, so a patrol conditional on a
			// non-patrolling character falls through to false.
			PatrolParams patrolParams = Scripts.GetPatrolParams(objectGuid);
			if (patrolParams == null)
			{
				return false;
			}

			return patrolParams.HasNextWaypoint();
		}

		[ConditionalScript("Should Patrol Pop When Complete", "Conditionals\\AI\\Patrol")]
		[ScriptParam0("Character", "Character to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool ShouldPatrolPopWhenComplete(Guid objectGuid)
		{
			// Without patrol parameters the patrol is never popped by this check.
			PatrolParams patrolParams = Scripts.GetPatrolParams(objectGuid);
			if (patrolParams == null)
			{
				return false;
			}

			return patrolParams.ShouldPopWhenComplete;
		}
		#endregion

		#region Investigate

		[ConditionalScript("Is Hostile Investigation", "Conditionals\\AI")]
		[ScriptParam0("Character", "Character to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool IsHostileInvestigate(Guid objectGuid)
		{
			// The AIController lookup only acts as a gate here; the investigation state itself
			// comes from the current AI parameters below.
			AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
			if (aiController == null)
			{
				return false;
			}

			// The current AI parameters must be InvestigateParams; in any other AI state the cast
			// gives null and the check returns false.
			InvestigateParams investigateParams = (Scripts.GetCurrentAIParams(objectGuid) as InvestigateParams);
			if (investigateParams == null)
			{
				return false;
			}

			return investigateParams.IsHostile;
		}

		#endregion

		#region Flee

		[ConditionalScript("Has Flee Teleport Ability", "Conditionals\\AI\\FleeCombat")]
		[ScriptParam0("Character", "Character to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool HasFleeTeleportAbility(Guid objectGuid)
		{
			// Does this guy have a teleport flee action to attempt?
			FleeCombatParams fleeParams = (Scripts.GetCurrentAIParams(objectGuid) as FleeCombatParams);
			if (fleeParams != null)
			{
				// The action object alone is not enough: once the teleport action reports it has
				// finished, this returns false, so the flee teleport is offered only while that
				// action is still pending.
				return (fleeParams.TeleportAction != null && !fleeParams.TeleportAction.IsActionFinished);
			}
			return false;
		}

		[ConditionalScript("Should Skip Flee Movement", "Conditionals\\AI\\FleeCombat")]
		[ScriptParam0("Character", "Character to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool ShouldSkipFleeMovement(Guid objectGuid)
		{
			// Does this guy have a teleport flee action that allows for skipping movement?
			FleeCombatParams fleeParams = (Scripts.GetCurrentAIParams(objectGuid) as FleeCombatParams);
			// Any AI state other than flee combat makes the cast null and yields false.
			return (fleeParams != null && fleeParams.SkipMovement);
		}

		#endregion

		[ConditionalScript("Is Mover Blocked", "Conditionals\\AI")]
		[ScriptParam0("Character", "Character to check for movement block (should only be called directly after a MoveState completes).", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool IsMoverBlocked(Guid objectGuid)
		{
			// Is my character blocked from where they are trying to reach?
			Mover mover = Scripts.TryGetComponentByGuid<Mover>(objectGuid);
			// A character with no Mover is reported as not blocked.
			if (mover == null)
			{
				return false;
			}
			return mover.Blocked;
		}

		#region CastAbilityState
		
		[ConditionalScript("Is Casting Ability", "Conditionals\\AI")]
		[ScriptParam0("Object", "Object to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Ability", "Ability to test.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", Scripts.BrowserType.GameData)]
		public static bool IsCastingAbility(Guid objectGuid, Guid abilityGuid)
		{
			// The ability is looked up before the state checks; the match below compares this
			// object with the one the cast action holds by equality.
			GenericAbilityGameData ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>(abilityGuid);

			// Only action states carry a current action, so any other AI state reports that the
			// character is not casting.
			ActionParams actionParams = (Scripts.GetCurrentAIParams(objectGuid) as ActionParams);
			if (actionParams == null)
			{
				return false;
			}

			// The current action must be a cast; attacks and other actions give null here and fall
			// through to false.
			CastAction castAction = (actionParams.CurrentAction as CastAction);
			if (castAction == null)
			{
				return false;
			}

			// True only when the ability being cast is the same game data object as the one
			// requested, not merely one of a similar type.
			return (castAction.Ability.GenericAbilityData == ability);
		}

		#endregion
			
		#region Targeting Filter

		[ConditionalScript("Is Engaged By", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Object", "Object to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Target", "Object to check if engaged by.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool IsEngagedBy(Guid objectGuid, Guid engagedGuid)
		{
			AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
			AIController aiControllerEngaged = Scripts.TryGetComponentByGuid<AIController>(engagedGuid);

			// The direction matters: this is true when the target is listed in the object's
			// EngagedBy set, meaning the target engages the object, not the reverse.
			return (aiController != null && aiControllerEngaged != null && aiController.EngagedBy.Contains(aiControllerEngaged));
		}

		#endregion

		#endregion

		#region Chatter Conditionals
		[ConditionalScript("(Chatter) Is Party Member Death", "Conditionals\\Chatter")]
		[ScriptParam0("Party Member 1", "The character to check", "", Scripts.BrowserType.ObjectGuid)]
		public static bool ChatterIsPartyMemberDeath(Guid partyMemberGuid)
		{
			// Chatter variables are stored as object; the type test makes a missing value or one
			// of another type give false instead of throwing on the unboxing cast.
			object obj = ChatterManager.Instance.GetChatterVariable(ChatterEventType.PartyAllyDeath);
			if(obj is Guid)
			{
				Guid value = (Guid)obj;
				return value == partyMemberGuid;
			}
			return false;
		}
		[ConditionalScript("(Chatter) Is Party Knock Out", "Conditionals\\Chatter")]
		[ScriptParam0("Party Member 1", "The character to check", "", Scripts.BrowserType.ObjectGuid)]
		public static bool ChatterIsPartyKnockOut(Guid partyMemberGuid)
		{
			// Same pattern as the death check, but reads the value stored for the knock-out event.
			object obj = ChatterManager.Instance.GetChatterVariable(ChatterEventType.PartyAllyKnockOut);
			if(obj is Guid)
			{
				Guid value = (Guid)obj;
				return value == partyMemberGuid;
			}
			return false;
		}

		[ConditionalScript("(Chatter) Is Character Class", "Conditionals\\Chatter")]
		[ScriptParam0("Class", "The class to check", CharacterClass.Fighter)]
		public static bool ChatterIsCharacterClass(CharacterClass characterClass)
		{
			// Reads the value stored for the ability cast event and matches it only when that
			// value is a CharacterClass.
			object obj = ChatterManager.Instance.GetChatterVariable(ChatterEventType.AbilityCast);

			if(obj is CharacterClass)
			{
				CharacterClass value = (CharacterClass)obj;
				return value == characterClass;
			}
			return false;
		}
		
		[ConditionalScript("Should Play Selected Humor", "Conditionals\\Chatter")]
		public static bool ShouldPlaySelectedHumor()
		{
			// The null check comes first so the humor query is never made on a missing player
			// character.
			return GameState.PlayerCharacter != null && GameState.PlayerCharacter.ShouldPlaySelectedHumor();
		}
		#endregion

		#region Companion Conditionals

		[ConditionalScript("Is Companion Active In Party", "Conditionals\\Companion")]
		[ScriptParam0("Companion", "Companion to check.", "", Scripts.BrowserType.ObjectGuid)]
		public static bool IsCompanionActiveInParty(Guid objectGuid)
		{
			// The implicit Unity bool conversion of goInst fails for both a null and a destroyed
			// object, so the party status lookup only runs for a live instance.
			GameObject goInst = InstanceID.GetObjectByID(objectGuid);
			return goInst && PartyManager.IsActiveStatus(PartyManager.Instance.GetPartyMemberStatus(goInst));
		}

		[ConditionalScript("Is Companion Active In Party Or Present", "Conditionals\\Companion")]
		[ScriptParam0("Companion", "Companion to check.", "", Scripts.BrowserType.ObjectGuid)]
		public static bool IsCompanionActiveInPartyOrPresent(Guid objectGuid)
		{
			// The whole decision, including the "present" case, is delegated to the party manager.
			return PartyManager.Instance.IsCompanionActiveInPartyOrPresent(objectGuid);
		}
		
		[ConditionalScript("Is Any Companion Active In Party", "Conditionals\\Companion")]
		public static bool IsAnyCompanionActiveInParty()
		{
			// Returns on the first active primary member that is not the player; an empty list, or
			// one holding only the player, gives false.
			List<PartyMember> partyMembers = PartyManager.Instance.GetActivePrimaryPartyMembers();
			foreach(PartyMember partyMember in partyMembers)
			{
				// If the party member is not null, and not the player return true;
				if(partyMember != null && partyMember.gameObject != GameState.PlayerCharacter.gameObject)
				{
					return true;
				}
			}

			return false;
		}

		[ConditionalScript("Is Companion In Roster", "Conditionals\\Companion")]
		[ScriptParam0("Companion", "Companion to check.", "", Scripts.BrowserType.ObjectGuid)]
		public static bool IsCompanionInRoster(Guid objectGuid)
		{
			// Roster membership only requires that party member data exists for the guid; the
			// member need not be active.
			return (PartyManager.Instance.GetPartyMemberData(objectGuid) != null);
		}
		
		[ConditionalScript("Is Companion Relationship", "Conditionals\\Companion")]
		[ScriptParam0("Party Member Source", "The character to check", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Party Member Target", "The character to relationship towards", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam2("Relationship", "Relationship Threshold to check against.", RelationshipThreshold.Neutral)]
		public static bool IsCompanionRelationship(Guid sourceGuid, Guid targetGuid, RelationshipThreshold relationship)
		{
			// Neutral is only a starting value; each reachable branch below either overwrites it
			// or returns early.
			RelationshipThreshold companionRelationship = RelationshipThreshold.Neutral;
			// Source should not be player
			if(sourceGuid == SpecialCharacterInstanceID.PlayerGuid)
			{
				// Relationships only run from a companion towards someone, so a player source is
				// rejected with an error instead of being looked up.
				Debug.LogError("Player does not have relationship towards a companion");
				return false;
			}
			// If target is the player, get the special relationship
			else if(targetGuid == SpecialCharacterInstanceID.PlayerGuid)
			{
				// When the target is the player, the source companion's data is used to read its
				// special relationship towards the player instead of a companion-to-companion
				// value.
				CompanionGameData data = CompanionManager.GetCompanionData(sourceGuid);
				companionRelationship = PartyManager.Instance.GetPlayerRelationship(data);
			}
			// Normal comparison
			else
			{
				CompanionGameData soureData = CompanionManager.GetCompanionData(sourceGuid);
				CompanionGameData targetData = CompanionManager.GetCompanionData(targetGuid);
				companionRelationship = PartyManager.Instance.GetRelationship(soureData, targetData);	
			}

			// This is an exact match on the threshold, not "at least": asking for Neutral fails
			// when the relationship is any other threshold.
			return (companionRelationship == relationship);
		}
		#endregion

		#region Decision Tree Conditionals

		public static bool CompareInt(Onyx.OnyxInt param1, Onyx.OnyxInt param2, Operator comparisonOperator)
		{
			// Any operator outside the six listed cases falls to the default and reads as false.
			// Example: param1 2, param2 5 with LessThanOrEqualTo gives true.
			switch (comparisonOperator)
			{
				case Operator.EqualTo:					{ return (param1 == param2); }
				case Operator.GreaterThan:				{ return (param1 > param2); }
				case Operator.LessThan:					{ return (param1 < param2); }
				case Operator.NotEqualTo:				{ return (param1 != param2); }
				case Operator.GreaterThanOrEqualTo:		{ return (param1 >= param2); }
				case Operator.LessThanOrEqualTo:		{ return (param1 <= param2); }

				default:								{ return (false); }
			}
		}

		public static bool CompareFloat(float param1, float param2, Operator comparisonOperator)
		{
			switch (comparisonOperator)
			{
				// Float equality here is exact with no tolerance, so values that differ only by
				// rounding compare as not equal.
				case Operator.EqualTo:					{ return (param1 == param2); }
				case Operator.GreaterThan:				{ return (param1 > param2); }
				case Operator.LessThan:					{ return (param1 < param2); }
				case Operator.NotEqualTo:				{ return (param1 != param2); }
				case Operator.GreaterThanOrEqualTo:		{ return (param1 >= param2); }
				case Operator.LessThanOrEqualTo:		{ return (param1 <= param2); }

				default:								{ return (false); }
			}
		}

		public static void ClearScriptingProfile()
		{
		}

		public static void LoadScriptingProfile(string gameDataBundleFilename)
		{
		}

		public static Gender GetGender(Guid objectGuid)
		{
			// Without CharacterStats the gender falls back to Male instead of failing.
			CharacterStats characterStats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
			if (characterStats)
			{
				return characterStats.Gender;
			}

			return Gender.Male;
		}

		/// <summary>
		/// The overloads let callers pass speaker data or a gender directly and get a Gender back
		/// in each case.
		/// </summary>
		public static Gender GetGender(SpeakerGameData speakerGameData)
		{
			return speakerGameData.Gender;
		}

		public static Gender GetGender(Gender gender)
		{
			return gender;
		}

		static Race GetRace(Guid objectGuid)
		{
			// Without CharacterStats the race reads as None, which no real race value matches.
			CharacterStats characterStats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
			if (characterStats)
			{
				return characterStats.CharacterRace;
			}

			return Race.None;
		}

		static Subrace GetSubrace(Guid objectGuid)
		{
			CharacterStats characterStats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
			if (characterStats)
			{
				return characterStats.CharacterSubrace;
			}

			return Subrace.None;
		}

		static CultureGameData GetCulture(Guid objectGuid)
		{
			// Returns the Empty culture object rather than null when there are no stats.
			CharacterStats characterStats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
			if (characterStats)
			{
				return characterStats.Culture;
			}

			return CultureGameData.Empty;
		}

		static Background GetBackground(Guid objectGuid)
		{
			CharacterStats characterStats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
			if (characterStats)
			{
				// The stats hold a background object; only its Type enum is returned for
				// comparison.
				return characterStats.Background.Type;
			}

			return Background.None;
		}

		static DeityGameData GetDeity(Guid objectGuid)
		{
			// Falls back to the Empty deity data when there are no stats.
			CharacterStats characterStats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
			if (characterStats)
			{
				return characterStats.Deity;
			}

			return DeityGameData.Empty;
		}

		static PaladinOrderGameData GetPaladinOrder(Guid objectGuid)
		{
			// Falls back to the Empty paladin order data when there are no stats.
			CharacterStats characterStats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
			if (characterStats)
			{
				return characterStats.PaladinOrder;
			}

			return PaladinOrderGameData.Empty;
		}

		static GameDifficulty GetDifficulty()
		{
			// With no GameState instance the difficulty reads as Normal.
			if (GameState.Instance != null)
			{
				return GameState.Instance.Difficulty;
			}

			return GameDifficulty.Normal;
		}

		static bool IsDaytime()
		{
			// Without a WorldTime instance it is treated as daytime, and IsNighttime below returns
			// false, so the two never both report true in that case.
			if (WorldTime.Instance != null)
			{
				return WorldTime.Instance.IsCurrentlyDaytime();
			}
			return true;
		}

		static bool IsNighttime()
		{
			if (WorldTime.Instance != null)
			{
				return WorldTime.Instance.IsCurrentlyNighttime();
			}
			return false;
		}

		static bool IsSkillValue(CharacterStats stats, Guid skillGuid, Operator comparisonOperator, int skillValue, bool isAssisted, bool hideNotificationIfFailure)
		{
			// A falsy stats object gives false without a lookup or notification.
			if (stats)
			{
				SkillGameData skill = ResourceManager.GetGameDataObject<SkillGameData>(skillGuid);
				// An unknown or empty skill guid returns false before any calculation, so no skill
				// check notification is shown.
				if (DataObject.IsNullOrEmpty(skill))
				{
					return false;
				}

				// The breakdown is filled in by the skill calculation and then handed to the
				// notification, so the notification can show how the value was made up.
				StatBreakdown breakdown = new StatBreakdown(skill);
				int skillCheckValue = 0;
				// Assisted checks use the skill value that includes assists; unassisted ones use
				// the character's own value.
				if (isAssisted)
				{
					skillCheckValue = stats.CalculateSkillWithAssists(skill, breakdown);
				}
				else
				{
					skillCheckValue = stats.CalculateSkill(skill, breakdown);
				}

				// The character's skill is the left operand: with GreaterThanOrEqualTo and a
				// skillValue of 5, a skill of 6 passes and a skill of 4 fails.
				bool result = CompareInt(skillCheckValue, skillValue, comparisonOperator);

				// A success is always reported; a failure is reported only when
				// hideNotificationIfFailure is false.
				if (result || !hideNotificationIfFailure)
				{
					// There is a check visual and audio cue. 
					// Keep record of when this occurs.
					UIScriptedInteractionSuccessNotification.ReportSkillCheck(stats, skill, skillValue, breakdown, comparisonOperator);
				}

				return result;
			}

			return false;
		}

		static int GetDispositionRank(Guid dispositionGuid)
		{
			DispositionGameData dispositionData = ResourceManager.GetGameDataObject<DispositionGameData>(dispositionGuid);
			// Returns the player's rank in the given disposition, read through the reputation
			// manager.
			return ReputationManager.Instance.PlayerDisposition.GetRank(dispositionData);
		}
		#endregion

		#region Decision Tree Conditionals
		[ConditionalScript("Is Action Node Off Cooldown", "Conditionals\\Decision Tree")]
		[ScriptParam0("Character", "Character to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Node ID", "Node ID.", -1)]
		public static bool IsActionNodeOffCooldown(Guid objectGuid, int nodeID)
		{
			AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
			if (aiController == null)
			{
				return false;
			}

			// Cooldowns are keyed by decision tree, so the tree currently being processed must be
			// known; without it there is no key to look up.
			if (AIDecisionTreeData.s_CurrentDecisionTreeProcessing == null)
			{
				Debug.LogError("Running a Decision Tree conditional outside of a Decision Tree is not permitted.");
				return false;
			}

			ActionCooldown[] cooldowns = null;
			// A character that has no cooldown array for this tree reports the node as not off
			// cooldown.
			if (!aiController.Cooldowns.TryGetValue(AIDecisionTreeData.s_CurrentDecisionTreeProcessing.ID, out cooldowns))
			{
				return false;
			}

			// Node IDs index straight into the cooldown array; the default of -1, or any ID past
			// the end, gives false.
			if (cooldowns == null || nodeID < 0 || nodeID >= cooldowns.Length)
			{
				return false;
			}

			return !cooldowns[nodeID].InCooldown;
		}

		[ConditionalScript("Is Action Node Use Count", "Conditionals\\Decision Tree")]
		[ScriptParam0("Character", "Character to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Node ID", "Node ID.", -1)]
		[ScriptParam2("Operator", "Comparison operator.", Operator.LessThan)]
		[ScriptParam3("Use Count", "Use count to compare to.", 1)]
		public static bool IsActionNodeUseCount(Guid objectGuid, int nodeID, Operator comparisonOperator, int useCount)
		{
			// Same lookups and guards as the cooldown check above; only the final comparison
			// differs.
			AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
			if (aiController == null)
			{
				return false;
			}

			if (AIDecisionTreeData.s_CurrentDecisionTreeProcessing == null)
			{
				Debug.LogError("Running a Decision Tree conditional outside of a Decision Tree is not permitted.");
				return false;
			}

			ActionCooldown[] cooldowns = null;
			if (!aiController.Cooldowns.TryGetValue(AIDecisionTreeData.s_CurrentDecisionTreeProcessing.ID, out cooldowns))
			{
				return false;
			}

			if (cooldowns == null || nodeID < 0 || nodeID >= cooldowns.Length)
			{
				return false;
			}

			// The node's use count is the left operand: with the defaults LessThan and 1, this is
			// true only when the node has never been used.
			return CompareInt(cooldowns[nodeID].UseCount, useCount, comparisonOperator);
		}

		[ConditionalScript("Is Within Range and LOS", "Conditionals\\Decision Tree")]
		[ScriptParam0("Character", "Character to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Target", "Target.", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam2("Range", "Minimum Range.", 1)]
		public static bool IsWithInRangeAndLOS(Guid objectGuid, Guid targetGuid, float range)
		{
			// Both objects must resolve to a Transform; if either is missing the check fails.
			Transform myTransform = Scripts.TryGetComponentByGuid<Transform>(objectGuid);
			Transform targetTransform = Scripts.TryGetComponentByGuid<Transform>(targetGuid);
			if (myTransform == null || targetTransform == null)
			{
				return false;
			}

			// Comparing squared distances avoids a square root: a range of 4 is tested as a
			// squared distance of at most 16. The line of sight test only runs when the target is
			// already in range.
			return (Onyx.Math.Distance2DSquared(myTransform.position, targetTransform.position) <= range * range && GameUtilities.LineofSight(myTransform.position, targetTransform.position, 1f));
		}

		[ConditionalScript("Are Conditional Node Children Off Cooldown", "Conditionals\\Decision Tree")]
		[ScriptParam0("Character", "Character to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Node ID", "Node ID.", -1)]
		public static bool AreDecisionTreeConditionalNodeChildrenOffCooldown(Guid objectGuid, int conditionalNodeID)
		{
			AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
			if (aiController == null)
			{
				return false;
			}

			if (AIDecisionTreeData.s_CurrentDecisionTreeProcessing == null)
			{
				Debug.LogError("Running a Decision Tree conditional outside of a Decision Tree is not permitted.");
				return false;
			}

			ActionCooldown[] cooldowns = null;
			if (!aiController.Cooldowns.TryGetValue(AIDecisionTreeData.s_CurrentDecisionTreeProcessing.ID, out cooldowns))
			{
				return false;
			}

			// The conditional node's own ID must also fall inside the cooldown array, even though
			// only its children are checked below.
			if (cooldowns == null || conditionalNodeID < 0 || conditionalNodeID >= cooldowns.Length)
			{
				return false;
			}

			// The node must be an AI conditional node; any other node type with this ID gives
			// false.
			OEIFormats.FlowCharts.AI.AIConditionalNode conditionalNode = AIDecisionTreeData.s_CurrentDecisionTreeProcessing.GetNodeByID(conditionalNodeID) as OEIFormats.FlowCharts.AI.AIConditionalNode;
			if (conditionalNode == null)
			{
				return false;
			}

			return AreChildNodesOffCooldown(cooldowns, conditionalNode.NodeID);
		}

		/// <summary>
		/// Walks the subtree under a node depth first and returns false at the first action node
		/// found on cooldown. It reads the static current decision tree, so callers must be inside
		/// tree processing.
		/// </summary>
		public static bool AreChildNodesOffCooldown(ActionCooldown[] cooldowns, int nodeID)
		{
			// An ID with no node has no children to check, so it counts as off cooldown.
			OEIFormats.FlowCharts.FlowChartNode node = AIDecisionTreeData.s_CurrentDecisionTreeProcessing.GetNodeByID(nodeID);
			if (node == null)
			{
				return true;
			}

			// Iterate through the children of this node.
			for (int i = 0; i < node.Links.Count; i++)
			{
				OEIFormats.FlowCharts.FlowChartNode childNode = AIDecisionTreeData.s_CurrentDecisionTreeProcessing.GetNodeByID(node.Links[i].ToNodeID);

				// Only action nodes have cooldowns; other child nodes are skipped here but their
				// own children are still searched below.
				AIActionData action = childNode as AIActionData;
				if (action != null)
				{
					// Action nodes whose ID falls outside the cooldown array are skipped rather
					// than treated as on cooldown.
					if (action.NodeID >= 0 && action.NodeID < cooldowns.Length)
					{
						if (cooldowns[action.NodeID].InCooldown)
						{
							return false;
						}
					}
				}

				// Proceed to the children of the children.
				if (childNode != null && !AreChildNodesOffCooldown(cooldowns, childNode.NodeID))
				{
					return false;
				}
			}

			// We have made it through the tree without running into a child that is on cooldown.
			return true;
		}
		#endregion

		#region Encounter Conditionals

		[ConditionalScript("Is Encounter Members Killed", "Conditionals\\Encounter")]
		[ScriptParam0("Operator", "Operator to use.", Operator.EqualTo)]
		[ScriptParam1("Count", "The number to compare against.", 1)]
		public static bool IsEncounterMembersKilled(Operator op, int value)
		{
			// The encounter is the component on the object running the script, resolved through
			// ThisGuid, not one passed in.
			Encounter encounter = Scripts.TryGetComponentByGuid<Encounter>(SpecialCharacterInstanceID.ThisGuid);
			// DeadCount is the left operand: with GreaterThanOrEqualTo and a count of 3, four dead
			// members passes and two fails.
			return (encounter != null && CompareInt(encounter.DeadCount, value, op));
		}

		[ConditionalScript("Is Encounter Biome", "Conditionals\\Encounter")]
		[ScriptParam0("Biome", "The encounter biome to check", "", "3ed9cd92-50d1-4042-897a-712e8ebbbd75", Scripts.BrowserType.GameData)]
		public static bool IsEncounterBiome(Guid biomeGuid)
		{
			EncounterBiomeGameData biome = ResourceManager.GetGameDataObject<EncounterBiomeGameData>(biomeGuid);
			// The active encounter can be null or empty, and then the biome check returns false.
			WorldMapEncounterGameData encounter = RandomEncounterManager.Instance.ActiveEncounter;
			if (!DataObject.IsNullOrEmpty(encounter)) //For the encounter editor to make my conditional nodes work, this can be null
			{
				return encounter.Biome == biome;
			}
			return false;
		}

		[ConditionalScript("Is Encounter Active", "Conditionals\\Encounter")]
		[ScriptParam0("Encounter", "The world map random encounter to check", "", "23cef4f9-02d0-468c-ada2-89fbc9d87f2e", Scripts.BrowserType.GameData)]
		public static bool IsEncounterActive(Guid encounterGuid)
		{
			WorldMapEncounterGameData encounter = ResourceManager.GetGameDataObject<WorldMapEncounterGameData>(encounterGuid);
			// Compares the looked-up encounter data with the active encounter by equality.
			return encounter == RandomEncounterManager.Instance.ActiveEncounter;
		}
		#endregion

		#region Faction Conditionals
		[ConditionalScript("Is Team Relationship", "Conditionals\\Faction")]
		[ScriptParam0("Team A", "The first team to check", "", "d485bf0e-34dc-47d7-8e9e-f5788c14ac1f", Scripts.BrowserType.GameData)]
		[ScriptParam1("Team B", "The second team to check", "", "d485bf0e-34dc-47d7-8e9e-f5788c14ac1f", Scripts.BrowserType.GameData)]
		[ScriptParam2("Relationship", "How team A and B will relate to each other", Relationship.Neutral)]
		public static bool IsTeamRelationship(Guid teamA, Guid teamB, Relationship testRelationship)
		{
			TeamGameData t_A = ResourceManager.GetGameDataObject<TeamGameData>(teamA);
			// A missing team is logged with its guid and treated as no match, and the relationship
			// is never queried.
			if(t_A.IsEmpty())
			{
				Debug.LogError("IsTeamRelationship has an error. " + teamA + " does not exist. Make sure you match up the reference");
				return false;
			}

			TeamGameData t_B = ResourceManager.GetGameDataObject<TeamGameData>(teamB);
			if(t_B.IsEmpty())
			{
				Debug.LogError("IsTeamRelationship has an error. " + teamB + " does not exist. Make sure you match up the reference.");
				return false;
			}

			// Only an exact match counts: asking whether two teams are Neutral fails when they
			// have any other relationship.
			Relationship rel = TeamManager.Instance.GetRelationship(t_A, t_B);

			if(rel == testRelationship)
			{
				return true;
			}

			return false;
		}

		[ConditionalScript("Is Team Relationship To Player", "Conditionals\\Faction")]
		[ScriptParam0("Team", "The team to check", "", "d485bf0e-34dc-47d7-8e9e-f5788c14ac1f", Scripts.BrowserType.GameData)]
		[ScriptParam1("Relationship", "How team A and B will relate to each other", Relationship.Neutral)]
		public static bool IsTeamRelationshipToPlayer(Guid teamGuid, Relationship testRelationship)
		{
			TeamGameData team = ResourceManager.GetGameDataObject<TeamGameData>(teamGuid);
			if(team.IsEmpty())
			{
				Debug.LogError("IsTeamRelationshipToPlayer has an error. " + teamGuid + " does not exist. Make sure you match up the reference");
				return false;
			}
			// Reads the team's relationship towards the player and tests it for an exact match,
			// like the two-team check.
			Relationship rel = TeamManager.Instance.GetRelationshipToPlayer(team);

			if(rel == testRelationship)
			{
				return true;
			}

			return false;
		}

		[ConditionalScript("Is Reputation", "Conditionals\\Faction")]
		[FactionReputationRequirement("type", "comparisonOperator", "rankValue", "factionGuid")]
		[ScriptParam0("Faction", "Faction to modify.", "", "e7b2bb2a-99a8-41cb-b0f2-6f1fb973d5ac", Scripts.BrowserType.GameData)]
		[ScriptParam1("Rank Type", "The reputation rank type to check", RankType.Good)]
		[ScriptParam2("Rank", "The rank to check against.", 0)]
		[ScriptParam3("Operator", "Comparison operator", Operator.EqualTo)]
		public static bool IsReputation(Guid factionGuid, RankType type, int rankValue, Operator comparisonOperator)
		{
			FactionGameData faction = ResourceManager.GetGameDataObject<FactionGameData>(factionGuid);

			Reputation reputation = ReputationManager.Instance.GetReputation(faction);
			if (reputation != null)
			{
				ReputationRankGameData rank = reputation.GetRank();
				// The rank type must match before the number is compared: with type Good and the
				// current rank of another type, the result is false whatever the rank number is.
				if (rank.RankType == type)
				{
					// The current rank is the left operand: with GreaterThan and a rankValue of 1,
					// a Good rank of 2 passes.
					return CompareInt(rank.Rank, rankValue, comparisonOperator);
				}
			}
			else
			{
				// A faction with no reputation record is logged and the check falls through to
				// false.
				UnityEngine.Debug.LogError("Faction not found! (IsReputation failed)");
			}

			return false;
		}
		#endregion
	}
}
