/*
 * Holds static yes/no checks for ship crew, ship duels and combat targeting. Each method carries a
 * ConditionalScript name and category plus ScriptParam entries that give each parameter a label,
 * description and default value. Crew checks read the active player ship and ShipCrewManager. Duel
 * checks read ShipDuelManager.Instance, mostly its CurrentState, without testing them for null, so
 * those must exist when a check runs. Targeting filters resolve objects by GUID, often measuring
 * against SpecialCharacterInstanceID.ThisGuid, and return false when a needed component is
 * missing. Numeric checks hand the measured value, the threshold and the operator to CompareInt or
 * CompareFloat, and no method keeps state between calls.
 */
namespace Game
{
    public static partial class Conditionals
    {
		/// <summary>
		/// Totals the crew ranks for one job on the active player ship and compares that total with
		/// count. The outcome is computed first, and the same numbers are then sent to the UI
		/// notification before being returned.
		/// </summary>
		[StatRequirement("jobType", "comparisonOperator", "count", "", false, "")]
		[ConditionalScript("Is Crew Job Ranks", "Conditionals\\Ship Crew")]
		[ScriptParam0("Crew Job", "The job to total up the current crew ranks for.", GameData.ShipCrewJobType.None)]
		[ScriptParam1("Operator", "Comparison operator to use.", GameData.Operator.GreaterThan)]
		[ScriptParam2("Amount", "Number of ranks to check against.", 0)]
		public static bool IsCrewJobRanks(GameData.ShipCrewJobType jobType, GameData.Operator comparisonOperator, int count)
		{
			// The job's data object seeds the breakdown, so the reported figures are tied to that
			// job.
			var job					= CustomGameDataLookup.GetShipCrewJobDataObject(jobType);
			var jobRanks			= new StatBreakdown(job);

			// The ship's summed ranks become the breakdown's base value, and the returned total is
			// what gets compared; for example, 5 ranks with GreaterThan and count 3 gives true.
			jobRanks.Total			= StatBreakdown.SetBaseValue(jobRanks, ShipManager.Instance.GetActivePlayerShip().GetTotalJobRanks(jobType));
			var result				= CompareInt(jobRanks.Total, count, comparisonOperator);
			
			// Reporting happens whether the comparison passed or failed, and it receives the
			// operator so the notification can show the exact test.
			UI.UIScriptedInteractionSuccessNotification.ReportShipCrewRanksCheck(ShipManager.Instance.GetActivePlayerShip(), jobType, count, jobRanks, comparisonOperator);

			return result;
		}



		[ConditionalScript("Crew Member Has Personality", "Conditionals\\Ship Crew")]
		[ScriptParam0("Crew Member", "Crew member to check", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Personality", "Personality to test for", "", "4ae4504a-78c7-4fa0-b5b4-c2575cc7c58d", Scripts.BrowserType.GameData)]
		public static bool CrewMemberHasPersonality(System.Guid crewMemberID, System.Guid personalityID)
		{
			// The manager is tested before use, so without a ShipCrewManager instance this check
			// is false instead of throwing.
			if(!ShipCrewManager.Instance) return false;
					
			// The crew member is resolved as a live object by instance ID, while the personality
			// is resolved as game data.
			var crewMember		= InstanceID.GetObjectByID(crewMemberID);
			var personality		= ResourceManager.GetGameDataObject<GameData.ShipCrewPersonalityGameData>(personalityID);			
			return ShipCrewManager.Instance.CrewMemberHasPersonality(crewMember, personality);
		}

		[ConditionalScript("Is Crew Member Active (on player ship)", "Conditionals\\Ship Crew")]
		[ScriptParam0("Crew Member", "Crew member to check", "", "f79da832-1b78-4847-8fea-f83c43c2f206", Scripts.BrowserType.GameData)]
		public static bool IsPlayerCrewMemberActive(System.Guid crewMemberID)
		{
			// Here the crew member is looked up as game data by GUID, unlike
			// CrewMemberHasPersonality, which resolves a live object.
			var crewMember		= Scripts.GetGameDataByGuid<GameData.ShipCrewMemberData>(crewMemberID);
			return ShipManager.Instance.GetActivePlayerShip().HasActiveCrewmember(crewMember);
		}



		[ConditionalScript("Is In Combat Encounter", "Conditionals\\Ship Duel")]
		public static bool IsInCombatEncounter()
        {
			return ShipDuelManager.IsInCombatEncounter();
        }

		[ConditionalScript("Whose Turn", "Conditionals\\Ship Duel")]
		[ScriptParam0("Target", "The ship to test", ShipDuelParticipant.Player)]
		public static bool ShipDuelIsTurn(ShipDuelParticipant participant)
        {
			// True only when the current duel state names this participant as the one whose turn
			// it is.
			return ShipDuelManager.Instance.CurrentState.WhoseTurn == participant;
        }

		[ConditionalScript("Is First Turn", "Conditionals\\Ship Duel")]
		public static bool ShipDuelIsFirstTurn()
        {
			return ShipDuelManager.Instance.CurrentState.IsFirstTurnOfRound;
        }

		[ConditionalScript("Is Relative Bearing", "Conditionals\\Ship Duel")]
		[ScriptParam0("From", "The ship to look from.", ShipDuelParticipant.Player)]
		[ScriptParam1("Bearing", "The bearing to the opponent to check for.", GameData.ShipCombatRelativeBearing.Fore)]
		public static bool ShipDuelIsRelativeBearing(ShipDuelParticipant fromPerspective, GameData.ShipCombatRelativeBearing bearing)
        {
			// Bearing is read from the chosen participant's own ship state, so Player and Opponent
			// can give different bearings in the same state.
			return ShipDuelManager.Instance.CurrentState.GetShip(fromPerspective).BearingToOther == bearing;
		}

		[ConditionalScript("Opponent Has Captain Personality", "Conditionals\\Ship Duel")]
		[ScriptParam0("Personality", "Personality to test for", "", "4ae4504a-78c7-4fa0-b5b4-c2575cc7c58d", Scripts.BrowserType.GameData)]
		public static bool HasCaptainPersonality(System.Guid personalityID)
        {
			// The personality comes from the script data lookup, and the test always targets the
			// opponent's captain; there is no participant parameter.
			var personality		= Scripts.GetGameDataByGuid<GameData.ShipCrewPersonalityGameData>(personalityID);			
			return ShipDuelManager.Instance.HasPersonality(ShipDuelParticipant.Opponent, personality);
		}

		[ConditionalScript("Is Ship Distance", "Conditionals\\Ship Duel")]
		[ScriptParam0("Operator", "Comparison operator.", GameData.Operator.GreaterThanOrEqualTo)]
		[ScriptParam1("Value", "Distance being tested between the ships involved in the duel.", 0)]
		public static bool IsShipDistance(GameData.Operator comparisonOperator, int distance)
        {
			// Compares the shared duel distance between the two ships, so the result does not
			// depend on which side asks.
			return CompareInt(ShipDuelManager.Instance.CurrentState.Distance, distance, comparisonOperator);
        }

		[ConditionalScript("Full Sail Will Ram", "Conditionals\\Ship Duel")]
		[ScriptParam0("Actor", "The ship that will move.", ShipDuelParticipant.Player)]
		public static bool FullSailWillRam(ShipDuelParticipant actor)
		{
			// Ramming needs the target to lie Fore and the full-sail movement, with scale 1f, to
			// reach it; for example, distance 3 and move distance 4 gives true.
			var currentDistance = ShipDuelManager.Instance.CurrentState.Distance;
			var moveDistance = ShipDuelManager.Instance.CurrentState.GetShip(actor).GetMovementDistance(1f);

			// The comparison uses <=, so a move that exactly covers the distance also counts as a
			// ram.
			return (ShipDuelManager.Instance.CurrentState.GetShip(actor).BearingToOther == GameData.ShipCombatRelativeBearing.Fore) && (currentDistance <= moveDistance);
		}

		[ConditionalScript("Half Sail Will Ram", "Conditionals\\Ship Duel")]
		[ScriptParam0("Actor", "The ship that will move.", ShipDuelParticipant.Player)]
		public static bool HalfSailWillRam(ShipDuelParticipant actor)
		{
			var currentDistance = ShipDuelManager.Instance.CurrentState.Distance;
			// Same test as FullSailWillRam except that the movement distance is taken with a scale
			// of 0.5f.
			var moveDistance = ShipDuelManager.Instance.CurrentState.GetShip(actor).GetMovementDistance(0.5f);

			return (ShipDuelManager.Instance.CurrentState.GetShip(actor).BearingToOther == GameData.ShipCombatRelativeBearing.Fore) && (currentDistance <= moveDistance);
		}

		[ConditionalScript("Is At Ship Retreat Distance", "Conditionals\\Ship Duel")]
		public static bool IsAtShipRetreatDistance()
        {
			// Uses >=, so reaching the retreat distance exactly from the duel settings already
			// counts.
			return ShipDuelManager.Instance.CurrentState.Distance >= GameData.ShipDuelSettingsGameData.Instance.RetreatDistance;
		}



		[ConditionalScript("Is Ship Type", "Conditionals\\Ship Duel")]
		[ScriptParam0("Target", "The ship to test", ShipDuelParticipant.Player)]
		[ScriptParam1("Type", "The ship type to test against.", GameData.ShipType.None)]
		public static bool IsShipType(ShipDuelParticipant target, GameData.ShipType shipType)
		{
			// The ship type comes from the manager for the participant, not from the current
			// state.
			return ShipDuelManager.Instance.GetShipType(target) == shipType;
		}



		[ConditionalScript("Is Ship Death Type", "Conditionals\\Ship Duel")]
		[ScriptParam0("Target", "Which ship to test.", ShipDuelParticipant.Player)]
		[ScriptParam1("Type", "Status to test for.", ShipDeathType.Exploded)]
		public static bool IsShipDeathType(ShipDuelParticipant target, ShipDeathType deathType)
		{
			// Compares the death type stored on the participant's ship in the current state;
			// IsShipExploded reuses this.
			return ShipDuelManager.Instance.CurrentState.GetShip(target).DeathType == deathType;
		}



		[ConditionalScript("Is Current Hull Health Value", "Conditionals\\Ship Duel")]
		[ScriptParam0("Target", "Which ship to test the hull health of.", ShipDuelParticipant.Player)]
		[ScriptParam1("Operator", "Comparison operator.", GameData.Operator.GreaterThanOrEqualTo)]
		[ScriptParam2("Value", "Value to test the health against.", 0)]
		public static bool IsCurrentHullHealthValue(ShipDuelParticipant target, GameData.Operator comparisonOperator, int value)
        {
			// Raw hull health from the ship configuration is compared as an integer; the ratio
			// variant below reads the ship state instead.
			var health = ShipDuelManager.Instance.GetShipConfiguration(target).CurrentHullHealth;
			return CompareInt(health, value, comparisonOperator);
        }

		[ConditionalScript("Is Current Sail Health Value", "Conditionals\\Ship Duel")]
		[ScriptParam0("Target", "Which ship to test the sail health of.", ShipDuelParticipant.Player)]
		[ScriptParam1("Operator", "Comparison operator.", GameData.Operator.GreaterThanOrEqualTo)]
		[ScriptParam2("Value", "Value to test the health against.", 0)]
		public static bool IsCurrentSailHealthValue(ShipDuelParticipant target, GameData.Operator comparisonOperator, int value)
        {
			// Raw sail health, compared as an integer in the same way as hull health.
			var health = ShipDuelManager.Instance.GetShipConfiguration(target).CurrentSailHealth;
			return CompareInt(health, value, comparisonOperator);
		}


		[ConditionalScript("Is Current Hull Health Ratio", "Conditionals\\Ships")]
		[ScriptParam0("Ship", "The ship to test.", ShipDuelParticipant.Player)]
		[ScriptParam1("Operator", "Comparison operator.", GameData.Operator.LessThan)]
		[ScriptParam2("Value", "Compare the ship's current health ratio against this value.", 1)]
		public static bool IsShipHullHealthRatio(ShipDuelParticipant ship, GameData.Operator comparisonOperator, float ratio)
		{
			// Ratios come from the ship state and are compared as floats; the default threshold 1
			// with LessThan is true whenever the ship has taken any hull damage that lowers the
			// ratio below 1.
			var shipState = ShipDuelManager.Instance.GetShipState(ship);
			return CompareFloat(shipState.CurrentHullHealthRatio, ratio, comparisonOperator);
		}
		
		[ConditionalScript("Is Current Sail Health Ratio", "Conditionals\\Ships")]
		[ScriptParam0("Ship", "The ship to test.", ShipDuelParticipant.Player)]
		[ScriptParam1("Operator", "Comparison operator.", GameData.Operator.LessThan)]
		[ScriptParam2("Value", "Compare the ship's current health ratio against this value.", 1)]
		public static bool IsShipSailHealthRatio(ShipDuelParticipant ship, GameData.Operator comparisonOperator, float ratio)
		{
			// Same as the hull ratio check but for sail health.
			var shipState = ShipDuelManager.Instance.GetShipState(ship);
			return CompareFloat(shipState.CurrentSailHealthRatio, ratio, comparisonOperator);
		}

		[ConditionalScript("Is Injured Crew Ratio", "Conditionals\\Ships")]
		[ScriptParam0("Ship", "The ship to test.", ShipDuelParticipant.Player)]
		[ScriptParam1("Operator", "Comparison operator.", GameData.Operator.GreaterThan)]
		[ScriptParam2("Value", "Compare the ship's current health ratio against this value.", 0)]
		public static bool IsShipInjuredCrewRatio(ShipDuelParticipant ship, GameData.Operator comparisonOperator, float ratio)
		{
			// Default GreaterThan 0 makes this true as soon as any crew on that ship is injured.
			var shipState = ShipDuelManager.Instance.GetShipState(ship);
			return CompareFloat(shipState.CurrentInjuredCrewRatio, ratio, comparisonOperator);
		}



		[ConditionalScript("Has Ship Duel Advantage", "Conditionals\\Ship Duel")]
		[ScriptParam0("Target", "Participant to check for advantage", ShipDuelParticipant.Player)]
		public static bool HasShipDuelAdvantage(ShipDuelParticipant target)
		{
			// Advantage is resolved by the manager for the given participant.
			return ShipDuelManager.Instance.HasAdvantage(target);
		}



		[ConditionalScript("Has Ongoing Action", "Conditionals\\Ship Duel")]
		[ScriptParam0("Target", "Participant who will act.", ShipDuelParticipant.Player)]
		public static bool HasOngoingAction(ShipDuelParticipant target)
        {
			// Asks the current state whether the participant has any ongoing action, of any type.
			return ShipDuelManager.Instance.CurrentState.HasOngoingAction(target);
        }

		[ConditionalScript("Has Ongoing Action Of Type", "Conditionals\\Ship Duel")]
		[ScriptParam0("Target", "Participant who will act.", ShipDuelParticipant.Player)]
		[ScriptParam1("Action", "The action to check for.", GameData.ShipDuelActionType.FireCannons)]
		public static bool HasOngoingActionOfType(ShipDuelParticipant target, GameData.ShipDuelActionType action)
		{
			// Narrows the ongoing action test to a single action type.
			return ShipDuelManager.Instance.CurrentState.HasOngoingAction(target, action);
		}



		[ConditionalScript("Is Action Valid", "Conditionals\\Ship Duel")]
		[ShipDuelAction("target", "action")]
		[ScriptParam0("Target", "Participant who will act.", ShipDuelParticipant.Player)]
		[ScriptParam1("Action", "The action being attempted.", GameData.ShipDuelActionType.FireCannons)]
		public static bool IsActionValid(ShipDuelParticipant target, GameData.ShipDuelActionType action)
        {
			// The validity rule for the action lives in the current duel state; this only forwards
			// the participant and action.
			return ShipDuelManager.Instance.CurrentState.IsActionValid(target, action);
		}



		[ConditionalScript("Is Last Volley Hit Count", "Conditionals\\Ship Duel")]
		[ScriptParam0("Target", "Which ship was firing.", ShipDuelParticipant.Player)]
		[ScriptParam1("Operator", "Comparison operator.", GameData.Operator.GreaterThanOrEqualTo)]
		[ScriptParam2("Value", "Value to test against.", 0)]
		public static bool IsLastVolleyHitCount(ShipDuelParticipant participant, GameData.Operator op, int count)
		{
			// LastResult is indexed by the participant's integer enum value, so the index order
			// must match the enum.
			var info = ShipDuelManager.Instance.LastResult[(int)participant];
			return CompareInt(info.GetDamageInfoHitCount(), count, op);
		}

		[ConditionalScript("Is Last Volley Miss Count", "Conditionals\\Ship Duel")]
		[ScriptParam0("Target", "Which ship was firing.", ShipDuelParticipant.Player)]
		[ScriptParam1("Operator", "Comparison operator.", GameData.Operator.GreaterThanOrEqualTo)]
		[ScriptParam2("Value", "Value to test against.", 0)]
		public static bool IsLastVolleyMissCount(ShipDuelParticipant participant, GameData.Operator op, int count)
		{
			var info = ShipDuelManager.Instance.LastResult[(int)participant];
			// Misses are counted by the last result for the firing participant.
			return CompareInt(info.GetDamageInfoMissCount(), count, op);
		}

		[ConditionalScript("Is Last Volley Shot Count", "Conditionals\\Ship Duel")]
		[ScriptParam0("Target", "Which ship was firing.", ShipDuelParticipant.Player)]
		[ScriptParam1("Operator", "Comparison operator.", GameData.Operator.GreaterThanOrEqualTo)]
		[ScriptParam2("Value", "Value to test against.", 0)]
		public static bool IsLastVolleyShotCount(ShipDuelParticipant participant, GameData.Operator op, int count)
		{
			var info = ShipDuelManager.Instance.LastResult[(int)participant];
			// Counts every damage entry in the last volley, hits and misses together, as opposed
			// to the hit and miss checks above.
			return CompareInt(info.GetDamageInfoCount(), count, op);
		}

		[ConditionalScript("Is Last Volley Damage Amount", "Conditionals\\Ship Duel")]
		[ScriptParam0("Target", "Which ship was firing.", ShipDuelParticipant.Player)]
		[ScriptParam1("Type", "The damage type to test.", GameData.ShipDuelDamageType.Hull)]
		[ScriptParam2("Operator", "Comparison operator.", GameData.Operator.GreaterThanOrEqualTo)]
		[ScriptParam3("Value", "Value to test against.", 0)]
		public static bool IsLastVolleyDamageAmount(ShipDuelParticipant participant, GameData.ShipDuelDamageType type, GameData.Operator op, int count)
		{
			var info = ShipDuelManager.Instance.LastResult[(int)participant];
			// Sums the last volley's damage for one damage type, such as Hull, before comparing.
			return CompareInt(info.GetDamageInfoDamageByType(type), count, op);
		}



		[ConditionalScript("Is Ship Exploded", "Conditionals\\Ship Duel")]
		[ScriptParam0("Target", "The target ship to check.", ShipDuelParticipant.Player)]
		public static bool IsShipExploded(ShipDuelParticipant target)
		{
			// Shortcut for IsShipDeathType with Exploded.
			return IsShipDeathType(target, ShipDeathType.Exploded);
		}



		[ConditionalScript("AI Action Is", "Conditionals\\Ship Duel")]
		[ScriptParam0("Action", "The action to check for.", GameData.ShipDuelActionType.Hold)]
		public static bool ShipDuelAIActionIs(GameData.ShipDuelActionType action)
		{
			// Delegates to the manager's static AI check, so it does not go through Instance or
			// CurrentState.
			return ShipDuelManager.AIActionIs(action);
		}



		[ConditionalScript("Is Engaged By Anyone", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool IsEngagedByAnyone(System.Guid objectGuid)
		{
			// When no AIController is found for the GUID the check is false; otherwise it is true
			// if at least one entry is in EngagedBy.
			var m						= Scripts.TryGetComponentByGuid<AIController>(objectGuid);
			return m ? m.EngagedBy.Count > 0 : false;
		}



		[ConditionalScript("Is Engaged By Count", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Operator", "Comparison operator.", GameData.Operator.EqualTo)]
		[ScriptParam2("Count", "Compare engaged by count with this value.", 1)]
		public static bool IsEngagedByCount(System.Guid objectGuid, GameData.Operator compareOperator, int count)
		{
			var m						= Scripts.TryGetComponentByGuid<AIController>(objectGuid);
			// A missing controller gives false for every operator, including EqualTo 0, so an
			// object without an AI never counts as engaged by zero.
			return m ? CompareInt(m.EngagedBy.Count, count, compareOperator) : false;
		}



		[ConditionalScript("Is Engaging Anyone", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool IsEngagingAnyone(System.Guid objectGuid)
        {
			var m						= Scripts.TryGetComponentByGuid<AIController>(objectGuid);
			// Reads the enemies this object engages, the opposite direction of EngagedBy.
			return m ? m.EngagedEnemies.Count > 0 : false;
		}

		[ConditionalScript("Is Engaging Count", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Operator", "Comparison operator.", GameData.Operator.EqualTo)]
		[ScriptParam2("Count", "Compare engaging count with this value.", 1)]
		public static bool IsEngagingCount(System.Guid objectGuid, GameData.Operator compareOperator, int count)
        {
			var m					= Scripts.TryGetComponentByGuid<AIController>(objectGuid);
			// As with the other count checks, no controller means false rather than a count of
			// zero.
			return m ? CompareInt(m.EngagedEnemies.Count, count, compareOperator) : false;
		}



		[ConditionalScript("Is Threatened By Anyone", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool IsThreatenedByAnyone(System.Guid objectGuid)
		{
			var m						= Scripts.TryGetComponentByGuid<AIController>(objectGuid);
			// ThreatenedBy holds those threatening this object; ThreatenedEnemies, used below,
			// holds those it threatens.
			return m ? m.ThreatenedBy.Count > 0 : false;
		}



		[ConditionalScript("Is Threatened By Count", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Operator", "Comparison operator.", GameData.Operator.EqualTo)]
		[ScriptParam2("Count", "Compare threatened by count with this value.", 1)]
		public static bool IsThreatenedByCount(System.Guid objectGuid, GameData.Operator compareOperator, int count)
		{
			var m						= Scripts.TryGetComponentByGuid<AIController>(objectGuid);
			// A missing controller gives false regardless of operator and count.
			return m ? CompareInt(m.ThreatenedBy.Count, count, compareOperator) : false;
		}



		[ConditionalScript("Is Threatening Anyone", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool IsThreateningAnyone(System.Guid objectGuid)
		{
			var m						= Scripts.TryGetComponentByGuid<AIController>(objectGuid);
			// True when this object threatens at least one enemy.
			return m ? m.ThreatenedEnemies.Count > 0 : false;
		}

		[ConditionalScript("Is Threatening Count", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Operator", "Comparison operator.", GameData.Operator.EqualTo)]
		[ScriptParam2("Count", "Compare threatening count with this value.", 1)]
		public static bool IsThreateningCount(System.Guid objectGuid, GameData.Operator compareOperator, int count)
        {
			var m					= Scripts.TryGetComponentByGuid<AIController>(objectGuid);
			return m ? CompareInt(m.ThreatenedEnemies.Count, count, compareOperator) : false;
		}



		[ConditionalScript("Has Summoned Weapon", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool HasSummonedWeapon(System.Guid objectGuid)
		{
			var equipment = Scripts.TryGetComponentByGuid<Equipment>(objectGuid);
			// Without an Equipment component the answer is false.
			return equipment ? equipment.HasSummonedWeapon : false;
		}



		[ConditionalScript("Is Targeted By Attacker's Animal Companion", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool IsEngagedByAttackersAnimalCompanion(System.Guid objectGuid)
		{
			// obj is the candidate target; the attacker is the special "this" character.
			var obj = InstanceID.GetObjectByID(objectGuid);
			var attacker = InstanceID.GetObjectByID(SpecialCharacterInstanceID.ThisGuid);
			
			// Both objects must resolve before the companion lookup, so a missing target or
			// attacker gives false.
			if (obj != null && attacker != null)
			{
				// Finds the attacker's animal companion and takes its AI controller.
				var ai = ComponentUtils.GetComponent<AIController>(GameUtilities.FindAnimalCompanion(attacker));
				// Compares the companion's current target with obj by reference, so the companion
				// must be targeting exactly this object.
				if (ai != null && ai.CurrentTarget == obj)
				{
					return true;
				}
			}
			return false;
		}

		[ConditionalScript("Is Distance To Target", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Target", "Target to check distance to.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Operator", "Operator to use.", GameData.Operator.LessThan)]
		[ScriptParam2("Distance", "The distance to compare against.", 1.0f)]
		public static bool IsDistanceToTarget(System.Guid objectGuid, GameData.Operator op, float distanceCompare)
		{
			// Distance is measured from the special "this" character to the given object, and both
			// Transforms must exist or the result is false.
			var thisTransform	= Scripts.TryGetComponentByGuid<UnityEngine.Transform>(SpecialCharacterInstanceID.ThisGuid);
			var otherTransform	= Scripts.TryGetComponentByGuid<UnityEngine.Transform>(objectGuid);

			if ((thisTransform != null) && (otherTransform != null))
			{
				// Distance2D ignores one axis; for example, a distance of 0.6 with the default
				// LessThan 1.0 gives true.
				var distance	= Onyx.Math.Distance2D(thisTransform.position, otherTransform.position);
				return CompareFloat(distance, distanceCompare, op);
			}
			
			return false;
		}

		[ConditionalScript("Is In Attack Range", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		public static bool IsInAttackRange(System.Guid objectGuid)
		{
			var otherTransform	= Scripts.TryGetComponentByGuid<UnityEngine.Transform>(objectGuid);
			// The attack is taken from the "this" character's AI, not from the object being
			// checked.
			var ai				= Scripts.TryGetComponentByGuid<AIController>(SpecialCharacterInstanceID.ThisGuid);

			if (!ai) return false;
			
			// Prefers the attack currently in use and falls back to the Equipment's primary
			// attack; with neither available the check is false.
			var attack			= ai.GetCurrentAttack();
			if (attack == null) attack = ai.GetComponent<Equipment>().PrimaryAttack;
			if (attack == null) return false;
			
			// The range test is run against the other object's game object with the chosen attack.
			return attack.IsInRange(otherTransform.gameObject);
		}

		[ConditionalScript("Has Active Ability", "Conditionals\\Targeting Filter")]
		[ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Ability", "The ability to check for.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", Scripts.BrowserType.GameData)]
		public static bool HasActiveAbility(System.Guid objectGuid, System.Guid abilityGuid)
		{
			// The ability data is resolved before the stats lookup; an object without
			// CharacterStats is false.
			var genericAbilityData	= Scripts.GetGameDataByGuid<GameData.GenericAbilityGameData>(abilityGuid);
			var characterStats		= Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
			if (!characterStats) return false;
			var list				= characterStats.AbilityList.FindAbilityInstances(genericAbilityData);
			
			// Several instances of the same ability can exist, and any one being active is enough;
			// an empty list gives false.
			return System.Linq.Enumerable.Any(list, ability => ability.IsActive);
		}

		[ScriptParam0("Object", "Object to check.", "1a26e100-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Affliction Type", "The affliction type to check.", "", "7e2ef43a-1bbc-4ed1-baf6-6c69412b2132", Scripts.BrowserType.GameData)]
		[ConditionalScript("Has Affliction Of Type", "Conditionals\\Targeting Filter")]
		public static bool HasAfflictionOfType(System.Guid objectGuid, System.Guid afflictionTypeDataGuid)
		{
			// The affliction type data is loaded first, but the check returns false when the
			// object has no StatusEffectManager.
			var statusEffectManager = Scripts.TryGetComponentByGuid<StatusEffectManager>(objectGuid);
			var afflictionTypeData	= ResourceManager.GetGameDataObject<GameData.AfflictionTypeGameData>(afflictionTypeDataGuid);
			
			if (statusEffectManager == null) return false;
			
			// True when any status effect on the object carries the given affliction type.
			return statusEffectManager.HasStatusEffectWithAfflictionType(afflictionTypeData);
		}
    }
}
