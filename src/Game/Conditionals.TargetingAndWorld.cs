/*
 * Boolean tests that scripts call, grouped into targeting filters, time, weather and world-map
 * checks. Each public method takes plain values such as object GUIDs, enums and thresholds, as its
 * attributes describe. It then resolves the live objects itself through Scripts, InstanceID,
 * ResourceManager or a SingletonBehavior instance. Most object-based checks answer false when the
 * object or component they need cannot be found. Numeric checks pass the measured value first and
 * the script's threshold second to CompareFloat or CompareInt with the chosen Operator. Both
 * schedule checks share one private helper that also handles time slices wrapping past the end of
 * the day.
 */
using UnityEngine;
using System.Collections.Generic;
using Onyx;
using Game.GameData;
using Game;
using System;
using Game.AI;

namespace Game
{
    // All available conditionals are here:
    // 1. They should be named in as a sentence
    // 		a. So they should be >HasEnemyWithinRange< instead of IsEnemyCount
    // 2. They should be grouped
    //      Status
    //          We'll want to have status conditionals all there
    //      Action
    //          Attack
    //      NearbyCreatures
    //      BadgeEquipped
    //      Rumors
    //      Diplomacy
    //      (and so forth)

    public static partial class Conditionals
    {
        /// <summary>
        /// Runs once before the class is first used. It starts the test argument list empty and
        /// converts each of the three method groups into a delegate a single time, so code reading
        /// these fields reuses the same delegate instances instead of converting the method group
        /// again.
        /// </summary>
        static Conditionals()
        {
            s_TestCommandLineArgs = new List<string>();
            s_hasTargetPredicate = HasTarget;
            s_hasCastingDurationAtLeastPredicate = HasCastingDurationAtLeast;
            s_isAllyCastingAbilityPredicate = IsAllyCastingAbility;
        }

        #region Targeting Filter
        /// <summary>
        /// The ScriptParamN attribute at position N describes the method parameter at that
        /// position, with its label, description and a default value or browser type.
        /// </summary>
        [ConditionalScript("Has Affliction Of Type with Duration", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Affliction Type", "The affliction type to check.", "", "7e2ef43a-1bbc-4ed1-baf6-6c69412b2132", Scripts.BrowserType.GameData)]
        [ScriptParam2("Operator", "Comparison operator.", Operator.EqualTo)]
        [ScriptParam3("Duration Value", "Compare the duration of the affliction against this value.", 0f)]
        public static bool HasAfflictionOfTypeWithDuration(Guid objectGuid, Guid afflictionTypeDataGuid, Operator op, float duration)
        {
            // The affliction data is looked up before the manager check. With no
            // StatusEffectManager on the object, the answer is false whatever type was requested.
            StatusEffectManager statusEffectManager = Scripts.TryGetComponentByGuid<StatusEffectManager>(objectGuid);
            AfflictionTypeGameData afflictionType = ResourceManager.GetGameDataObject<AfflictionTypeGameData>(afflictionTypeDataGuid);
            if (statusEffectManager == null)
            {
                return false;
            }

            // Only effects of the requested affliction type are visited, and their remaining
            // LocalDurationLeft is compared, not their total length. The loop returns true at the
            // first effect that passes; no matching effect, or none passing, gives false.
            foreach (StatusEffectInstance effect in statusEffectManager.FindStatusEffects(StatusEffectUtility.GetStatusEffectAfflictionTypePredicate(afflictionType)))
            {
                if (CompareFloat(effect.LocalDurationLeft, duration, op))
                {
                    return true;
                }
            }
            return false;
        }

        [ConditionalScript("Has Status Effect", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Status Effect", "The status effect to check", "", "48ec8dff-635c-4f9b-9fbc-7bd373ff7e2c", Scripts.BrowserType.GameData)]
        public static bool HasStatusEffect(Guid objectGuid, Guid statusEffectDataGuid)
        {
            // The object must carry a StatusEffectManager, or the answer is false.
            StatusEffectManager statusEffectManager = Scripts.TryGetComponentByGuid<StatusEffectManager>(objectGuid);
            StatusEffectGameData statusEffect = ResourceManager.GetGameDataObject<StatusEffectGameData>(statusEffectDataGuid);
            if (statusEffectManager == null)
            {
                return false;
            }
            // The match is decided by the manager's HasSimilarEffect against the looked-up data
            // object.
            return statusEffectManager.HasSimilarEffect(statusEffect);
        }

        [ConditionalScript("Has Status Effect From Source", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Status Effect", "The status effect to check", "", "48ec8dff-635c-4f9b-9fbc-7bd373ff7e2c", Scripts.BrowserType.GameData)]
        [ScriptParam2("Object", "Object to check for status effect source.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        public static bool HasStatusEffectFromSource(Guid objectGuid, Guid statusEffectDataGuid, Guid sourceGuid)
        {
            StatusEffectManager statusEffectManager = Scripts.TryGetComponentByGuid<StatusEffectManager>(objectGuid);
            StatusEffectGameData statusEffect = ResourceManager.GetGameDataObject<StatusEffectGameData>(statusEffectDataGuid);
            // The source GUID is resolved to a GameObject before the manager check, and both it
            // and the effect data are handed to HasSimilarEffectFromSource.
            GameObject source = Scripts.GetObjectByGuid(sourceGuid);
            if (statusEffectManager == null)
            {
                return false;
            }
            return statusEffectManager.HasSimilarEffectFromSource(statusEffect, source);
        }

        [ConditionalScript("Has Status Effect Type", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Status Effect Type", "The status effect to check", StatusEffectType.None)]
        public static bool HasStatusEffectType(Guid objectGuid, StatusEffectType type)
        {
            StatusEffectManager statusEffectManager = Scripts.TryGetComponentByGuid<StatusEffectManager>(objectGuid);
            if (statusEffectManager == null)
            {
                return false;
            }
            // Matches by StatusEffectType through the manager rather than by a specific data
            // object.
            return statusEffectManager.HasStatusEffectByType(type);
        }

        [ConditionalScript("Has Status Effect Type From Source", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Status Effect Type", "The status effect to check", StatusEffectType.None)]
        [ScriptParam2("Object", "Object to check for status effect source.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        public static bool HasStatusEffectTypeFromSource(Guid objectGuid, StatusEffectType type, Guid sourceGuid)
        {
            StatusEffectManager statusEffectManager = Scripts.TryGetComponentByGuid<StatusEffectManager>(objectGuid);
            // Like HasStatusEffectFromSource, this resolves the source object here and passes it
            // with the type to the manager.
            GameObject source = Scripts.GetObjectByGuid(sourceGuid);
            if (statusEffectManager == null)
            {
                return false;
            }
            return statusEffectManager.HasStatusEffectByTypeFromSource(type, source);
        }

        [ConditionalScript("Has Hostile Effect", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        public static bool HasHostileEffect(Guid objectGuid)
        {
            StatusEffectManager statusEffectManager = Scripts.TryGetComponentByGuid<StatusEffectManager>(objectGuid);
            if (statusEffectManager == null)
            {
                return false;
            }
            // Effects are counted with the hostile predicate, and any count above zero means at
            // least one hostile effect is present.
            return statusEffectManager.CountStatusEffects(StatusEffectUtility.IsStatusEffectHostile) > 0;
        }

        [ConditionalScript("Has Hostile Effect With Duration", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Operator", "Operator to use.", Operator.GreaterThan)]
        [ScriptParam2("Duration", "The duration to compare against.", 1f)]
        public static bool HasHostileEffectWithDuration(Guid objectGuid, Operator op, float durationCompare)
        {
            StatusEffectManager statusEffectManager = Scripts.TryGetComponentByGuid<StatusEffectManager>(objectGuid);
            if (statusEffectManager == null)
            {
                return false;
            }

            // Unlike the affliction check, this compares each hostile effect's TotalDuration
            // rather than LocalDurationLeft. The first effect that passes returns true.
            foreach (StatusEffectInstance effect in statusEffectManager.FindStatusEffects(StatusEffectUtility.IsStatusEffectHostile))
            {
                if (CompareFloat(effect.TotalDuration, durationCompare, op))
                {
                    return true;
                }
            }
            return false;
        }

        [ConditionalScript("Has Beneficial Effect With Duration", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Operator", "Operator to use.", Operator.GreaterThan)]
        [ScriptParam2("Duration", "The duration to compare against.", 1f)]
        public static bool HasBeneficialEffectWithDuration(Guid objectGuid, Operator op, float durationCompare)
        {
            StatusEffectManager statusEffectManager = Scripts.TryGetComponentByGuid<StatusEffectManager>(objectGuid);
            if (statusEffectManager == null)
            {
                return false;
            }

            // Same loop as the hostile version, but over effects accepted by the beneficial
            // predicate, again using TotalDuration.
            foreach (StatusEffectInstance effect in statusEffectManager.FindStatusEffects(StatusEffectUtility.IsStatusEffectBeneficial))
            {
                if (CompareFloat(effect.TotalDuration, durationCompare, op))
                {
                    return true;
                }
            }
            return false;
        }

        [ConditionalScript("Is Stunned", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        public static bool IsStunned(Guid objectGuid)
        {
            CharacterStats characterStats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
            if (characterStats == null)
            {
                return false;
            }
            return false;
        }

        [ConditionalScript("(TODO) Has Move Rate Effect With Value", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Operator", "Operator to use.", Operator.GreaterThan)]
        [ScriptParam2("Move Rate", "The move rate to compare against.", 1f)]
        public static bool HasMoveRateEffectWithValue(Guid objectGuid, Operator op, float moveRateCompare)
        {
            CharacterStats characterStats = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
            if (characterStats == null)
            {
                return false;
            }
            float moveRate = 0f;
            return CompareFloat(moveRate, moveRateCompare, op);
        }

        [ConditionalScript("Is Ally Count", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Range", "The range to check.", 10f)]
        [ScriptParam2("Operator", "Operator to use.", Operator.GreaterThan)]
        [ScriptParam3("Ally Count", "The ally count to compare against.", 1)]
        public static bool IsAllyCount(Guid objectGuid, float range, Operator op, int allyCountCompare)
        {
            // The object is looked up by instance ID rather than by component, so a missing object
            // gives false before any range query is built.
            GameObject obj = InstanceID.GetObjectByID(objectGuid);
            if (obj == null)
            {
                return false;
            }
            // FriendliesInRange builds the query around obj with the given radius. The resulting
            // creature count is then compared against the script's threshold.
            CreaturesInRangeParams rangeParams = CreaturesInRangeParams.FriendliesInRange(obj, range);
            int allyCount = GameUtilities.CountCreaturesInRange(rangeParams);
            return CompareInt(allyCount, allyCountCompare, op);
        }

        [ConditionalScript("Is Enemy Count", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Range", "The range to check.", 10f)]
        [ScriptParam2("Operator", "Operator to use.", Operator.GreaterThan)]
        [ScriptParam3("Enemy Count", "The enemy count to compare against.", 1)]
        public static bool IsEnemyCount(Guid objectGuid, float range, Operator op, int enemyCountCompare)
        {
            GameObject obj = InstanceID.GetObjectByID(objectGuid);
            if (obj == null)
            {
                return false;
            }
            // Same shape as IsAllyCount, but the query comes from HostilesInRange, so only hostile
            // creatures around obj are counted.
            CreaturesInRangeParams rangeParams = CreaturesInRangeParams.HostilesInRange(obj, range);
            int enemyCount = GameUtilities.CountCreaturesInRange(rangeParams);
            return CompareInt(enemyCount, enemyCountCompare, op);
        }

        [ScriptRequiresPotentialTargetCache]
        [ConditionalScript("Is Number Of Targets In AOE (TARGETING ONLY)", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Target Type", "Target type.", AutoTargetingType.Hostile)]
        [ScriptParam2("Operator", "Comparison type to test number of targets in AOE against.", Operator.GreaterThanOrEqualTo)]
        [ScriptParam3("Count", "Compare the number of targets in AOE against this count.", 2)]
        public static bool IsNumberOfTargetsInAOE(Guid objectGuid, AutoTargetingType targetType, Operator op, int count)
        {
            // The owner always comes from the special This character ID, not from objectGuid. The
            // parameter only names the target whose area of effect is measured.
            GameObject owner = InstanceID.GetObjectByID(SpecialCharacterInstanceID.ThisGuid);
            GameObject target = InstanceID.GetObjectByID(objectGuid);
            // Preferences can return no count. That case reads as false rather than as zero
            // targets, so even an EqualTo zero test fails.
            int? targetCount = Preferences.GetNumberOfTargetsInAOE(owner, target, targetType);
            if (!targetCount.HasValue)
            {
                return false;
            }
            return CompareInt(targetCount.Value, count, op);
        }

        [ConditionalScript("Is Cast Time Remaining", "Conditionals\\Targeting Filter")]
        [ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Operator", "Operator to use.", Operator.GreaterThan)]
        [ScriptParam2("Time Remaining", "The cast time remaining.", 1f)]
        public static bool IsCastTimeRemaining(Guid objectGuid, Operator op, float timeRemaining)
        {
            AIController aiController = Scripts.TryGetComponentByGuid<AIController>(objectGuid);
            // Uses Unity's object truth test, so a missing or destroyed controller gives false.
            if (aiController)
            {
                // Only an AI whose current behavior state is an AttackIntroState has a remaining
                // time to compare; any other state gives false.
                AttackIntroState attackIntroState = aiController.BehaviorStack.CurrentBehavior.CurrentState as AttackIntroState;
                return attackIntroState != null && CompareFloat(attackIntroState.GetRemainingTime(), timeRemaining, op);
            }
            return false;
        }
        #endregion

        #region Time
        /// <summary>
        /// A slice whose StartTime is below its EndTime is a same-day window; any other slice wraps
        /// past the end of the day. Both bounds are exclusive. For example, 8 to 17 accepts 12 but
        /// not 8 or 17, while 22 to 6 accepts 23 and 3 but not 12. A slice whose start equals its
        /// end accepts every time except that exact value.
        /// </summary>
        private static bool IsTimeWithinTimeSlice(float time, TimeSliceStructure timeSlice)
        {
            if (timeSlice.StartTime < timeSlice.EndTime)
            {
                if (time > timeSlice.StartTime && time < timeSlice.EndTime)
                {
                    return true;
                }
            }
            else if (time > timeSlice.StartTime || time < timeSlice.EndTime)
            {
                return true;
            }
            return false;
        }

        [ConditionalScript("Is Currently Daytime", "Conditionals\\Time")]
        public static bool IsCurrentlyDaytime()
        {
            // Exposes the IsDaytime helper to scripts under the Time category.
            return IsDaytime();
        }

        [ConditionalScript("Is Currently Nighttime", "Conditionals\\Time")]
        public static bool IsCurrentlyNighttime()
        {
            // Exposes the IsNighttime helper to scripts under the Time category.
            return IsNighttime();
        }

        [ConditionalScript("Is Month and Day", "Conditionals\\Time")]
        [ScriptParam0("Month", "Zero based, including special sub-months", 0)]
        [ScriptParam1("Day", "One based", 1)]
        public static bool IsMonthAndDay(int month, int day)
        {
            // Without a WorldTime instance, the date cannot be read and the answer is false.
            if (SingletonBehavior<WorldTime>.Instance != null)
            {
                GameDateTime currentTime = SingletonBehavior<WorldTime>.Instance.CurrentTime;
                // Day is one-based and is compared with Day, while month is zero-based and is
                // compared with InternalMonth. Per the parameter description, that numbering
                // includes the special sub-months, so month values do not follow a plain calendar
                // count.
                if (currentTime.Day == day && SingletonBehavior<WorldTime>.Instance.CurrentTime.InternalMonth == month)
                {
                    return true;
                }
            }
            return false;
        }

        [ConditionalScript("Is Current Time of Day", "Conditionals\\Time")]
        [ScriptParam0("Operator", "Comparison operator.", Operator.GreaterThan)]
        [ScriptParam1("Time (Hours)", "Time to compare to.", 0f)]
        public static bool IsCurrentTime(Operator comparisonOperator, float hours)
        {
            // Compares WorldTime's HourOneIndexed as the left value against the script's hours.
            return CompareFloat(SingletonBehavior<WorldTime>.Instance.CurrentTime.HourOneIndexed, hours, comparisonOperator);
        }

        [ConditionalScript("Is Schedule Time", "Conditionals\\Time")]
        [ScriptParam0("Schedule", "Schedule to check.", "", "d2ecd5f8-861c-4bf4-8a18-b48d86948459", Scripts.BrowserType.GameData)]
        [ScriptParam1("Time Slice Index", "Time slice index to check against.", 0)]
        public static bool IsScheudleTime(Guid scheduleGuid, int timeSliceIndex)
        {
            ScheduleGameData schedule = ResourceManager.GetGameDataObject<ScheduleGameData>(scheduleGuid);
            // An unresolved or empty schedule gives false.
            if (!DataObject.IsNullOrEmpty(schedule))
            {
                // GetTimeAsHours gives the value the helper tests against each slice's StartTime
                // and EndTime.
                float currentHours = SingletonBehavior<WorldTime>.Instance.CurrentTime.GetTimeAsHours();
                // An index at or past the end of TimeSlices gives false.
                if (timeSliceIndex < schedule.TimeSlices.Length)
                {
                    TimeSliceStructure timeSlice = schedule.TimeSlices[timeSliceIndex];
                    return IsTimeWithinTimeSlice(currentHours, timeSlice);
                }
            }
            return false;
        }

        [ConditionalScript("Is Character Schedule Time", "Conditionals\\Time")]
        [ScriptParam0("Schedule Character", "Character whose schedule we should check", "", Scripts.BrowserType.ObjectGuid)]
        [ScriptParam1("Time Slice Name", "Name of the time slice to check against.", "")]
        public static bool IsCharacterScheduleTime(Guid scheduleCharacter, string timeSliceName)
        {
            AIController aiController = Scripts.GetComponentByGuid<AIController>(scheduleCharacter);
            if (aiController != null)
            {
                // The schedule comes from the character's AIController. With no controller or no
                // ScheduleComponent, the answer is false.
                ScheduleComponent schedule = aiController.ScheduleReference.ScheduleComponent;
                if (schedule != null)
                {
                    for (int i = 0; i < schedule.TimeSlices.Length; i++)
                    {
                        TimeSliceStructure timeSlice = schedule.TimeSlices[i];
                        // Only the first slice whose DisplayName matches the requested name is
                        // considered.
                        if (StringUtility.EqualOrdinal(timeSliceName, timeSlice.DisplayName, false))
                        {
                            // A slice with no Conditional always applies. Otherwise the expression
                            // is evaluated with the character's GameObject as context. If it
                            // fails, the loop breaks, so a later slice with the same name is never
                            // tried and the result is false.
                            if (timeSlice.Conditional == null || ScriptManager.EvaluateExpression(timeSlice.Conditional, aiController.gameObject))
                            {
                                float currentHours = SingletonBehavior<WorldTime>.Instance.CurrentTime.GetTimeAsHours();
                                return IsTimeWithinTimeSlice(currentHours, timeSlice);
                            }
                            break;
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        #region Weather
        [ConditionalScript("Is Sunny", "Conditionals\\Weather")]
        public static bool IsSunny()
        {
            // Sunny means a precipitation system exists and is inactive. With no Precipitation
            // object, this returns false rather than true.
            if (SingletonBehavior<WeatherManager>.Instance.Precipitation != null && !SingletonBehavior<WeatherManager>.Instance.Precipitation.IsActive)
            {
                return true;
            }
            return false;
        }

        [ConditionalScript("Is Raining", "Conditionals\\Weather")]
        public static bool IsRaining()
        {
            // Requires active precipitation of type Rain. Any other active precipitation type
            // makes both this test and IsSunny false.
            if (SingletonBehavior<WeatherManager>.Instance.Precipitation != null
                && SingletonBehavior<WeatherManager>.Instance.Precipitation.IsActive
                && SingletonBehavior<WeatherManager>.Instance.Precipitation.Type == PrecipitationType.Rain)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region World Map
        [ConditionalScript("Is Uncharted Discoveries", "Conditionals\\World Map")]
        [ScriptParam0("Count", "Count to check against.", 0)]
        [ScriptParam1("Operator", "Comparison operator.", Operator.EqualTo)]
        public static bool IsUnchartedDiscoveries(int count, Operator comparisonOperator)
        {
            // The discovered-location count is passed first and the script's count second. The
            // script parameters list Count before Operator, the reverse of the other comparison
            // tests.
            return CompareInt(SingletonBehavior<WorldMapGlobal>.Instance.UnchartedLocationsDiscovered, count, comparisonOperator);
        }

        [ConditionalScript("Is Map Visibility", "Conditionals\\World Map")]
        [ScriptParam0("MapType", "Count to check against.", MapType.None)]
        [ScriptParam1("Visibility", "Comparison operator.", MapVisibilityType.Unlocked)]
        public static bool IsMapVisibility(MapType map, MapVisibilityType visibility)
        {
            // Tests for an exact match of the map's visibility against the requested value; the
            // enum is not treated as ordered.
            return SingletonBehavior<WorldMap>.Instance.GetVisibility(map) == visibility;
        }

        [ConditionalScript("Is Embark Enabled", "Conditionals\\World Map")]
        public static bool IsEmbarkEnabled()
        {
            return SingletonBehavior<WorldMap>.Instance.EmbarkEnabled;
        }

        [ConditionalScript("Is World Map Transit Mode", "Conditionals\\World Map")]
        [ScriptParam0("Mode", "The mode to check for.", WorldMapTransitMode.Walking)]
        public static bool IsWorldMapTransitMode(WorldMapTransitMode mode)
        {
            // Each link uses Unity's object truth test, so a missing controller or player gives
            // false before CurrentTransitMode is read.
            return SingletonBehavior<WorldMapController>.Instance
                && SingletonBehavior<WorldMapController>.Instance.Player
                && SingletonBehavior<WorldMapController>.Instance.Player.CurrentTransitMode == mode;
        }

        [ConditionalScript("Is Sea Shanties Enabled", "Conditionals\\World Map")]
        public static bool IsSeaShantiesEnabled()
        {
            // Reads the SEA_SHANTIES bool option from the game state's options instead of from any
            // world-map object.
            return GameState.Option.GetOption(GameOption.BoolOption.SEA_SHANTIES);
        }
        #endregion
    }

}
