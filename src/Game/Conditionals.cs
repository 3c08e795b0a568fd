/*
 * Static yes/no checks that scripts and AI behaviors can call by name, each about one character.
 * The checks take the character's object Guid and resolve either its AIController with
 * Scripts.TryGetComponentByGuid or the params of its current AI behavior with
 * Scripts.GetCurrentAIParams. Each check then answers one question about targeting, actions,
 * schedules, item use, fleeing or grappling. Most checks return false when the lookup fails or the
 * params are of another type; IsCurrentActionNull, IsAllowedToMoveToTarget and
 * IsCurrentActionFinished return true in such cases instead. The Faction predicates near the top
 * take their comparison values from static fields read at match time, so callers must assign those
 * fields before each use.
 */
using UnityEngine;
using UnityEngine.AI;

using Onyx;
using Game;
using Game.GameData;
using System;
using System.Collections.Generic;
using System.Linq;
using Game.AI;
using Action = Game.AI.Action;


namespace Game
{
    /// <summary>
    /// Contains various common conditionals.
    /// </summary>
    public static partial class Conditionals
    {
        private static string[] s_CommandLineArgs;

        public static List<string> s_TestCommandLineArgs;

        /// <summary>
        /// Compares each faction's recent AI controller's hatred target with s_hasTargetTarget by
        /// reference. The field is read when the predicate runs, not when it is created, so assign
        /// it before passing the predicate to a search such as List.Find. Until it is first
        /// assigned it is null, and the predicate then matches factions whose hatred target
        /// compares equal to null.
        /// </summary>
        private static Predicate<Faction> s_hasTargetPredicate = delegate (Faction faction)
        {
            return faction.RecentAIController.HatredTarget == Conditionals.s_hasTargetTarget;
        };
        /// <summary>
        /// Comparison target for s_hasTargetPredicate. It lives in a static field because a
        /// Predicate&lt;Faction&gt; takes no extra argument, so every user of the predicate shares
        /// this one value.
        /// </summary>
        private static GameObject s_hasTargetTarget;

        /// <summary>
        /// Matches only factions whose controller's current action is a CastAction. No action, or
        /// any other action type, gives false before CompareFloat is reached. Otherwise the cast's
        /// CastingDuration is compared with s_hasCastingDurationAtLeastTime under
        /// s_hasCastingDurationAtLeastOperator, after both are converted to OnyxFloat.
        /// </summary>
        private static Predicate<Faction> s_hasCastingDurationAtLeastPredicate = delegate (Faction faction)
        {
            AIController recentAiController = faction.RecentAIController;
            CastAction castAction = recentAiController.GetCurrentAction() as CastAction;
            return castAction != null && CompareFloat((OnyxFloat)castAction.CastingDuration, (OnyxFloat)Conditionals.s_hasCastingDurationAtLeastTime, Conditionals.s_hasCastingDurationAtLeastOperator);
        };
        /// <summary>
        /// Operator and threshold for s_hasCastingDurationAtLeastPredicate; both are read on each
        /// match, so set both before the predicate runs.
        /// </summary>
        private static Operator s_hasCastingDurationAtLeastOperator;
        private static float s_hasCastingDurationAtLeastTime;

        /// <summary>
        /// Matches allies casting or attacking with the ability (IsAllyCastingAbility, which the
        /// static constructor also assigns).
        /// </summary>
        private static Predicate<Faction> s_isAllyCastingAbilityPredicate = IsAllyCastingAbility;
        private static GenericAbilityGameData s_isAllyCastingAbilityAbility;

        public static CharacterStats.CoreData ProgressionTableThis;
        

        /// <summary>
        /// Counts every auto-attack type except Passive as enabled. A Guid with no AIController
        /// gives false.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Auto Attack Enabled", "Conditionals\\AI")]
        public static bool IsAutoAttackEnabled(Guid objectGuid)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            if (aiController != null)
            {
                AutoAttackSettings settings = aiController.GetAutoAttackSettings();
                return settings.AutoAttackType != AutoAttackType.Passive;
            }
            return false;
        }

        /// <summary>
        /// The forced action is read only from PreparingToActParams, so in any other behavior state
        /// this returns false even if a forced action exists elsewhere.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Has Forced Action", "Conditionals\\AI")]
        public static bool HasForcedAction(Guid objectGuid)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            return preparingToActParams != null && preparingToActParams.ForcedAction != null;
        }

        /// <summary>
        /// Combines the controller's weapon preference with its reevaluation flag. UsePrimary never
        /// reevaluates. PrefersMelee reevaluates only while the primary attack is ranged, since a
        /// melee primary already fits. PrefersRanged reevaluates whenever the flag is set.
        /// PrefersRangedIfWeaponLoaded reevaluates only when the first ranged weapon set holds a
        /// firearm that needs no reload. Other preferences and a missing controller return false.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Time To Reevaluate Primary Attack", "Conditionals\\AI")]
        public static bool IsTimeToReevaluatePrimaryAttack(Guid objectGuid)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            if (aiController != null)
            {
                WeaponPreferenceType preferenceType = aiController.WeaponPreference;
                switch (preferenceType)
                {
                    case WeaponPreferenceType.UsePrimary:
                        return false;
                    case WeaponPreferenceType.PrefersMelee:
                        return aiController.GetPrimaryAttack() is AttackRanged && aiController.IsTimeToReevaluatePrimaryAttack;
                    case WeaponPreferenceType.PrefersRanged:
                        return aiController.IsTimeToReevaluatePrimaryAttack;
                    case WeaponPreferenceType.PrefersRangedIfWeaponLoaded:
                        AttackBase attack;
                        // The returned set index is discarded; only the out attack is used. A null
                        // or non-firearm attack fails the cast below and falls through to false.
                        aiController.Equipment.CurrentItems.GetFirstRangedWeaponSetIndex(out attack);
                        AttackFirearm firearmAttack = attack as AttackFirearm;
                        if (firearmAttack != null)
                        {
                            return !firearmAttack.RequiresReload && aiController.IsTimeToReevaluatePrimaryAttack;
                        }
                        return false;
                    default:
                        return false;
                }
            }
            return false;
        }


        /// <summary>
        /// Reads the give-up flag kept on PreparingToActParams; in any other behavior state the
        /// answer is false.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Time To Give Up On Search", "Conditionals\\AI\\PreparingToAct")]
        public static bool IsTimeToGiveUpOnSearch(Guid objectGuid)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            return preparingToActParams != null && preparingToActParams.IsTimeToGiveUpOnSearch;
        }

        /// <summary>
        /// Same pattern as the search check: the reevaluation flag is read from
        /// PreparingToActParams, and other behavior states give false.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Time To Reevaluate Action", "Conditionals\\AI\\PreparingToAct")]
        public static bool IsTimeToReevaluateAction(Guid objectGuid)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            return preparingToActParams != null && preparingToActParams.IsTimeToReevaluateAction;
        }

        /// <summary>
        /// The null checks run before IsValid, so a character with no current action counts as
        /// invalid instead of causing a null call.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Current Action Valid", "Conditionals\\AI")]
        public static bool IsCurrentActionValid(Guid objectGuid)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            return preparingToActParams != null && preparingToActParams.CurrentAction != null && preparingToActParams.CurrentAction.IsValid();
        }

        /// <summary>
        /// This is not the negation of the other action checks. When the current behavior isn't
        /// preparing to act, there is no current action to see, so the result is true.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Current Action Null", "Conditionals\\AI\\PreparingToAct")]
        public static bool IsCurrentActionNull(Guid objectGuid)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            return preparingToActParams == null || preparingToActParams.CurrentAction == null;
        }

        /// <summary>
        /// Only the presence of the params is checked here. The owner and current action go to
        /// AIActionSelection.IsActionTargetingConditionsMet as they are, so that method decides the
        /// result for every case past the first test.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Current Action Targeting Conditions Met", "Conditionals\\AI\\PreparingToAct")]
        public static bool IsCurrentActionTargetingConditionsMet(Guid objectGuid)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            return preparingToActParams != null && AIActionSelection.IsActionTargetingConditionsMet(preparingToActParams.Owner, preparingToActParams.CurrentAction);
        }

        /// <summary>
        /// Defaults to allowing movement: missing params, a missing action or a movement type not
        /// listed below all return true. WillNotMove blocks movement. BreakEngagement allows it
        /// even while engaged. IfNotEngaged allows it when the owner is free. When the owner is
        /// engaged, IfNotEngaged allows movement only if the action's target is one of the
        /// characters engaging it, so the owner can close on that enemy but not leave for another.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Allowed To Move To Target", "Conditionals\\AI\\PreparingToAct")]
        public static bool IsAllowedToMoveToTarget(Guid objectGuid)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            if (preparingToActParams != null && preparingToActParams.CurrentAction != null)
            {
                switch (preparingToActParams.CurrentAction.AllowedMovementType)
                {
                    case AllowedMovementToTargetType.WillNotMove:
                        {
                            return false;
                        }
                    case AllowedMovementToTargetType.BreakEngagement:
                        {
                            return true;
                        }
                    case AllowedMovementToTargetType.IfNotEngaged:
                        {
                            if (preparingToActParams.Owner.IsEngaged())
                            {
                                // The target's AIController is looked up from the target object,
                                // and the engagement test is made against that controller.
                                AIController targetController = ComponentUtils.GetComponent<AIController>(preparingToActParams.GetTargetObject());
                                return preparingToActParams.Owner.IsEngagedBy(targetController);
                            }
                            return true;
                        }
                }
            }
            return true;
        }

        /// <summary>
        /// Same shape as IsCurrentActionValid but for the forced action: the null checks come
        /// first, so an absent forced action counts as invalid.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Forced Action Valid", "Conditionals\\AI")]
        public static bool IsForcedActionValid(Guid objectGuid)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            return preparingToActParams != null && preparingToActParams.ForcedAction != null && preparingToActParams.ForcedAction.IsValid();
        }

        /// <summary>
        /// Hostility is judged from the checking character's own Faction toward the forced action's
        /// target. A missing target, a missing Faction or a non-preparing behavior gives false.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Forced Action Targeting Hostile", "Conditionals\\AI")]
        public static bool IsForcedActionTargetingHostile(Guid objectGuid)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            if (preparingToActParams != null && preparingToActParams.ForcedAction != null)
            {
                GameObject target = preparingToActParams.ForcedAction.GetTarget();
                if (target != null)
                {
                    Faction faction = Scripts.TryGetComponentByGuid<Faction>(objectGuid);
                    if (faction != null)
                    {
                        return faction.IsHostile(target);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the continue-attack flag from PreparingToActParams; other behavior states give
        /// false.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Should Continue Attack On Forced Hostile Target", "Conditionals\\AI\\PreparingToAct")]
        public static bool ShouldContinueAttackOnForcedHostileTarget(Guid objectGuid)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            return preparingToActParams != null && preparingToActParams.ShouldContinueAttackOnForcedHostileTarget;
        }

        /// <summary>
        /// Readiness is asked of the current action only after both null checks pass; no params or
        /// no action gives false.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Current Action Ready", "Conditionals\\AI")]
        public static bool IsCurrentActionReady(Guid objectGuid)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            return preparingToActParams != null && preparingToActParams.CurrentAction != null && preparingToActParams.CurrentAction.IsReady();
        }

        /// <summary>
        /// Exact match on the action's reported type. Attack in ScriptParam1 is only the editor
        /// default for the parameter.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid),
         ScriptParam1(
         "Action Type",
         "Check if the current action is this type.",
         Action.ActionType.Attack), ConditionalScript("Is Current Action Type", "Conditionals\\AI")]
        public static bool IsCurrentActionType(Guid objectGuid, Action.ActionType actionType)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            return preparingToActParams != null && preparingToActParams.CurrentAction != null && preparingToActParams.CurrentAction.GetActionType() == actionType;
        }

        /// <summary>
        /// Works across two behavior states, and the preparing branch is tested first. In either
        /// state, finished means a current action exists and reports IsActionFinished. Params of
        /// any other type, or none, count as finished (true), so this check never holds a character
        /// that is neither preparing nor acting.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Current Action Finished", "Conditionals\\AI")]
        public static bool IsCurrentActionFinished(Guid objectGuid)
        {
            AIParams currentParams = Scripts.GetCurrentAIParams(objectGuid);
            PreparingToActParams preparingToActParams = currentParams as PreparingToActParams;
            ActionParams actionParams = currentParams as ActionParams;
            if (preparingToActParams != null)
            {
                return preparingToActParams.CurrentAction != null && preparingToActParams.CurrentAction.IsActionFinished;
            }
            else
            {
                return actionParams == null || (actionParams.CurrentAction != null && actionParams.CurrentAction.IsActionFinished);
            }
        }

        /// <summary>
        /// Only ActionParams are consulted, and IsMidAction is read for any action type, not only
        /// casts.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Current Action Mid Cast", "Conditionals\\AI")]
        public static bool IsCurrentActionMidCast(Guid objectGuid)
        {
            ActionParams actionParams = Scripts.GetCurrentAIParams(objectGuid) as ActionParams;
            return actionParams != null && actionParams.CurrentAction != null && actionParams.CurrentAction.IsMidAction;
        }

        /// <summary>
        /// The action is converted with as only after it reports the Cast type. The call below
        /// therefore relies on every action that reports Cast being a CastAction.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Casting With Primary Attack", "Conditionals\\AI")]
        public static bool IsCastingWithPrimaryAttack(Guid objectGuid)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            if (preparingToActParams != null && preparingToActParams.CurrentAction != null)
            {
                Action action = preparingToActParams.CurrentAction;
                if (action.GetActionType() == Action.ActionType.Cast)
                {
                    return (action as CastAction).IsCastingWithPrimaryAttack();
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the desired firearm needs a reload and its IsBaseReady check also passes.
        /// A missing controller or a non-firearm desired attack gives false.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Reload Required", "Conditionals\\AI")]
        public static bool IsReloadRequired(Guid objectGuid)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            if (aiController != null)
            {
                AttackFirearm firearm = aiController.GetDesiredFirearmAttack();
                if (firearm != null)
                {
                    return firearm.RequiresReload && firearm.IsBaseReady();
                }
            }
            return false;
        }

        /// <summary>
        /// Position and radius come from the params of whatever behavior is current, not from one
        /// specific params type. Example: radius 4 with the destination 3 units across, 2 deep and
        /// 10 up gives 9 + 4 = 13, which is within 16, so the check goes on to line of sight
        /// despite the height gap. Line of sight is asked only once the range test passes.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Within Range and LOS", "Conditionals\\AI")]
        public static bool IsWithInRangeAndLOS(Guid objectGuid)
        {
            AIController owner = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            if (owner != null && owner.BehaviorStack.CurrentBehavior != null)
            {
                AIParams aiParams = owner.BehaviorStack.CurrentBehavior.AIParams;
                if (aiParams != null)
                {
                    Vector3 destination = aiParams.GetPosition();
                    float radius = aiParams.GetRadius();

                    //withinRange: 2D distance should be compared (don't incorporate height)
                    if (Onyx.Math.Distance2DSquared(destination, owner.transform.position) <= radius * radius)
                    {
                        //clearShot: use 3D distance
                        return GameUtilities.LineofSight(owner.transform.position, destination, 1f);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Delegates to the controller; a Guid with no AIController gives false.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Being Kited", "Conditionals\\AI\\PreparingToAct")]
        public static bool IsBeingKited(Guid objectGuid)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            return aiController != null && aiController.IsBeingKited();
        }

        /// <summary>
        /// A character counts as a party member when its controller holds a PartyMember reference.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Party Member", "Conditionals\\AI\\PreparingToAct")]
        public static bool IsPartyMember(Guid objectGuid)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            return aiController != null && aiController.PartyMember != null;
        }

        /// <summary>
        /// A shout response is recognized by the preparing params holding a RequestHelpOrigin;
        /// other behavior states give false.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Responding To Shout", "Conditionals\\AI\\PreparingToAct")]
        public static bool IsRespondingToShout(Guid objectGuid)
        {
            PreparingToActParams preparingToActParams = Scripts.GetCurrentAIParams(objectGuid) as PreparingToActParams;
            return preparingToActParams != null && preparingToActParams.RequestHelpOrigin != null;
        }

        /// <summary>
        /// Counts any destination object guid set on the schedule as valid, without looking the
        /// object up.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Has Valid Interaction Object", "Conditionals\\AI")]
        public static bool HasValidInteractionObject(Guid objectGuid)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            if (aiController != null)
            {
                if (aiController.AISchedule.DesiredDestinationObjectGuid != Guid.Empty)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only applies while no scripted behavior is running. It is true when the schedule's
        /// desired destination object is the interaction object stored at timeSliceIndex. That
        /// index goes straight into InteractionObjects, so it must lie within that collection's
        /// range. The controller test uses Unity's bool conversion, which treats a destroyed
        /// component as missing.
        /// </summary>
        [ScriptParam0("Object",
             "Object to check.",
             "7d150000-0000-0000-0000-000000000000",
             Scripts.BrowserType.ObjectGuid),
             ScriptParam1("Time Slice Index",
             "Index of the AI schedule time slice to compare.", 0), ConditionalScript("Is Schedule Interacting With Time Slice Object", "Conditionals\\AI")]
        public static bool IsScheduleInteractingWithTimeSliceObject(Guid objectGuid, int timeSliceIndex)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            if (aiController && aiController.ScriptedBehavior == ScriptedBehaviorType.None)
            {
                if (aiController.AISchedule.DesiredDestinationObjectGuid != Guid.Empty &&
                    aiController.AISchedule.DesiredDestinationObjectGuid == aiController.ScheduleInteractionObjects.InteractionObjects[timeSliceIndex].InteractionObjectGuid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Asks the controller for a behavior of type QueuedAction; any non-null result counts as a
        /// queued action.
        /// </summary>
        [ScriptParam0(
             "Object",
             "Object to check.",
             "7d150000-0000-0000-0000-000000000000",
             Scripts.BrowserType.ObjectGuid), ConditionalScript("Has Queued Action", "Conditionals\\AI")]
        public static bool HasQueuedAction(Guid objectGuid)
        {
            AIController ai = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            if (ai)
            {
                AIBehavior behavior = ai.GetBehavior(AIBehaviorType.QueuedAction);
                if (behavior != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares squared full 3D distance so no square root is needed. The default 36 stands for
        /// 6 units: a follow object 6 units away is not far, because the test is strictly greater,
        /// while one at 6.1 units (37.21 squared) is. No follow object gives false.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid),
         ScriptParam1(
         "Distance Squared",
         "Check if follow object is further than specified distance.", 36), ConditionalScript("Is Far From Follow Object", "Conditionals\\AI")]
        public static bool IsFarFromFollowObject(Guid objectGuid, float distanceSquared)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            if (aiController != null)
            {
                GameObject followObject = aiController.GetFollowObject();
                if (followObject != null)
                {
                    return (followObject.transform.position - aiController.transform.position).sqrMagnitude > distanceSquared;
                }
            }
            return false;
        }

        /// <summary>
        /// True only while the current behavior's params are TimerParams and their timer reports
        /// that it has elapsed.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Time To", "Conditionals\\AI")]
        public static bool IsTimeTo(Guid objectGuid)
        {
            TimerParams timerParams = Scripts.GetCurrentAIParams(objectGuid) as TimerParams;
            return timerParams != null && timerParams.IsTime();
        }

        /// <summary>
        /// Needs both the controller and UseObjectParams, and measures horizontal distance squared,
        /// strictly below the usable radius squared. Example: radius 2 with offsets 1.5 and 1.2
        /// gives 2.25 + 1.44 = 3.69, under 4, so the character is in range.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid), ConditionalScript("Is In Range To Use", "Conditionals\\AI\\UseObject")]
        public static bool IsInRangeToUse(Guid objectGuid)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            UseObjectParams useObjectParams = Scripts.GetCurrentAIParams(objectGuid) as UseObjectParams;
            if (aiController != null && useObjectParams != null)
            {
                float distSq = Onyx.Math.Distance2DSquared(aiController.transform.position, useObjectParams.GetPosition());
                return distSq < useObjectParams.UsableRadius * useObjectParams.UsableRadius;
            }
            return false;
        }

        /// <summary>
        /// Compares AttemptsToGetInRange with attemptCount using the given operator. The editor
        /// defaults are GreaterThan and 1; non-use behaviors give false.
        /// </summary>
        [ScriptParam0(
         "Character",
         "Character to check.",
         "7d150000-0000-0000-0000-000000000000",
         Scripts.BrowserType.ObjectGuid),
         ScriptParam1(
         "Operator",
         "Comparison operator.", Operator.GreaterThan),
         ScriptParam2(
         "Attempt Count",
         "Attempt count to compare to.", 1), ConditionalScript("Is Attempt Count", "Conditionals\\AI\\UseObject")]
        public static bool IsAttemptCount(Guid objectGuid, Operator comparisonOperator, int attemptCount)
        {
            UseObjectParams useObjectParams = Scripts.GetCurrentAIParams(objectGuid) as UseObjectParams;
            if (useObjectParams != null)
            {
                return CompareInt(useObjectParams.AttemptsToGetInRange, attemptCount, comparisonOperator);
            }
            return false;
        }

        /// <summary>
        /// Has a side effect. Each refusal for an unusable object or a blocked door starts CannotDo
        /// chatter on the character, so calling this repeatedly can repeat the chatter. Missing
        /// controller or params return false without chatter.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Allowed To Use", "Conditionals\\AI\\UseObject")]
        public static bool IsAllowedToUse(Guid objectGuid)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            UseObjectParams useObjectParams = Scripts.GetCurrentAIParams(objectGuid) as UseObjectParams;
            if (aiController != null && useObjectParams != null)
            {
                Usable usableObject = useObjectParams.Usable;

                //bail if the object we want to use isn't usable
                if (usableObject == null || !usableObject.IsUsable)
                {
                    ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.CannotDo, aiController.gameObject, false);
                    return false;
                }

                //can't use doors that are in the process of opening/closing
                Door doorObject = usableObject as Door;
                // The mover intersection test runs only for doors in the Open state. Any other
                // door state, or a usable that isn't a door, reaches the true return.
                if (doorObject != null && doorObject.CurrentState == OCLState.Open)
                {
                    if (doorObject.IsAnyMoverIntersectingNavMeshObstacle())
                    {
                        ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.CannotDo, aiController.gameObject, false);
                        return false;
                    }
                }

                return true;
            }
            return false;
        }


        /// <summary>
        /// Reads the prerequisite flag from UseObjectParams; any other behavior state gives false,
        /// like the two decision checks that follow.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Requires Prerequisite Action", "Conditionals\\AI\\UseObject")]
        public static bool RequiresPrerequisiteAction(Guid objectGuid)
        {
            UseObjectParams useObjectParams = Scripts.GetCurrentAIParams(objectGuid) as UseObjectParams;
            return useObjectParams != null && useObjectParams.RequiresPrerequisiteAction;
        }

        /// <summary>
        /// Reads whether a prerequisite decision has been made, from UseObjectParams only.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Has User Decided Prerequisite Action", "Conditionals\\AI\\UseObject")]
        public static bool HasUserDecidedPrerequisiteAction(Guid objectGuid)
        {
            UseObjectParams useObjectParams = Scripts.GetCurrentAIParams(objectGuid) as UseObjectParams;
            return useObjectParams != null && useObjectParams.HasUserDecidedPrerequisiteAction;
        }


        /// <summary>
        /// Returns the stored prerequisite decision, so it is meaningful only after
        /// HasUserDecidedPrerequisiteAction is true. Other behavior states give false.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Returned Prerequisite Action Decision", "Conditionals\\AI\\UseObject")]
        public static bool ReturnedPrerequisiteActionDecision(Guid objectGuid)
        {
            UseObjectParams useObjectParams = Scripts.GetCurrentAIParams(objectGuid) as UseObjectParams;
            return useObjectParams != null && useObjectParams.ReturnedPrerequisiteActionDecision;
        }

        /// <summary>
        /// The null-conditional chain makes missing params, or a current action that isn't a
        /// ConsumeItemAction, end in false.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Potion Triggered", "Conditionals\\AI\\ConsumePotion")]
        public static bool IsPotionTriggered(Guid objectGuid)
        {
            ActionParams aip = Scripts.GetCurrentAIParams(objectGuid) as ActionParams;
            ConsumeItemAction action = aip?.CurrentAction as ConsumeItemAction;
            return action?.IsAbilityTriggered ?? false;
        }

        /// <summary>
        /// Fleeing counts as toward a guard when the flee params hold a Guard reference.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Fleeing To Guard", "Conditionals\\AI\\Flee")]
        public static bool IsFleeingToGuard(Guid objectGuid)
        {
            FleeParams fleeParams = Scripts.GetCurrentAIParams(objectGuid) as FleeParams;
            return fleeParams != null && fleeParams.Guard != null;
        }

        /// <summary>
        /// Only GrabbedParams carry the interrupt flag, so other behavior states give false.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Grapple Interrupted", "Conditionals\\AI")]
        public static bool IsGrappleInterrupted(Guid objectGuid)
        {
            GrabbedParams grabbedParams = Scripts.GetCurrentAIParams(objectGuid) as GrabbedParams;
            return grabbedParams != null && grabbedParams.Interrupted == true;
        }

        /// <summary>
        /// IsMiss is read from ActionParams, so this answers for whatever action is current, not
        /// only grapples.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Grapple Missed", "Conditionals\\AI")]
        public static bool IsGrappleMissed(Guid objectGuid)
        {
            ActionParams actionParams = Scripts.GetCurrentAIParams(objectGuid) as ActionParams;
            return actionParams != null && actionParams.IsMiss == true;
        }

        /// <summary>
        /// A cast counts as a full attack when it carries a secondary attack; a non-cast action or
        /// non-action params give false.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Full Attack", "Conditionals\\AI")]
        public static bool IsFullAttack(Guid objectGuid)
        {
            ActionParams actionParams = Scripts.GetCurrentAIParams(objectGuid) as ActionParams;

            if (actionParams != null)
            {
                CastAction currAtion = actionParams.CurrentAction as CastAction;

                if (currAtion != null)
                {
                    return currAtion.SecondaryAttack != null;
                }

            }
            return false;
        }

        /// <summary>
        /// A cast is instant when it has no attack, or when its attack data has no attack variation
        /// (null or empty per Onyx.DataObject.IsNullOrEmpty). Non-cast actions give false.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Instant Cast", "Conditionals\\AI")]
        public static bool IsInstantCast(Guid objectGuid)
        {
            ActionParams actionParams = Scripts.GetCurrentAIParams(objectGuid) as ActionParams;

            if (actionParams != null)
            {
                CastAction currAtion = actionParams.CurrentAction as CastAction;

                if (currAtion != null)
                {
                    return currAtion.Attack == null || Onyx.DataObject.IsNullOrEmpty(currAtion.Attack.AttackData.AttackVariation);
                }

            }
            return false;
        }


        /// <summary>
        /// A waypoint is usable only when one is set and it is neither reserved nor occupied. A
        /// controller without a townie schedule gives false.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Current Waypoint Valid", "Conditionals\\AI\\TownieSchedule")]
        public static bool IsCurrentWaypointValid(Guid objectGuid)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            if (aiController != null && aiController.AITownieSchedule != null)
            {
                return aiController.AITownieSchedule.CurrentWaypoint != null && !aiController.AITownieSchedule.CurrentWaypoint.IsReservedOrOccupied;
            }
            return false;
        }

        /// <summary>
        /// A positive CurrentWaypointTime is taken as standing on the waypoint; zero or less means
        /// not yet there.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Is On Current Waypoint", "Conditionals\\AI\\TownieSchedule")]
        public static bool IsOnCurrentWaypoint(Guid objectGuid)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            return aiController != null && aiController.AITownieSchedule != null && aiController.AITownieSchedule.CurrentWaypointTime > 0;
        }

        /// <summary>
        /// Reads the townie schedule's completion flag; a missing controller or schedule gives
        /// false.
        /// </summary>
        [ScriptParam0(
        "Character",
        "Character to check.",
        "7d150000-0000-0000-0000-000000000000",
        Scripts.BrowserType.ObjectGuid), ConditionalScript("Is Townie Schedule Complete", "Conditionals\\AI\\TownieSchedule")]
        public static bool IsTownieScheduleComplete(Guid objectGuid)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            return aiController != null && aiController.AITownieSchedule != null && aiController.AITownieSchedule.IsComplete;
        }
    }
}
