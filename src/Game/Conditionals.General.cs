using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// ConditionalScript Documentation:
	/// conditional scripts are static methods that return true or false based on the state of the world.
	/// Good examples would be a method that says whether the player has a high enough strength score or if quest dialog has been played
	/// conditional scripts must return a bool. To create a new game specific conditional just add it to this library
	/// It is required that the method be marked with attributes
	/// </summary>
	public static partial class Conditionals
	{
		/// <summary>
		/// Are the supplied object and disposition ID the same.
		/// </summary>
		[ConditionalScript("Is Disposition", "Conditionals\\Faction")]
		[ScriptParam0("Disposition", "The disposition type to check", "", "29083072-1d46-41ca-bff8-57857846fe81", Scripts.BrowserType.GameData)]
		[ScriptParam1("Rank", "The rank to check against.", Disposition.Rank.None)]
		[ScriptParam2("Operator", "Comparison operator", Game.GameData.Operator.EqualTo)]
		[StatRequirement("dispositionGuid", "comparisonOperator", "rank")]
		public static bool IsDisposition(Guid dispositionGuid, Disposition.Rank rank, Game.GameData.Operator comparisonOperator)
		{
			// The current rank is compared as the left operand, so GreaterThan means the current
			// rank is above the given rank.
			int currentDispositionRank = GetDispositionRank(dispositionGuid);

			return CompareInt(currentDispositionRank, (int)rank, comparisonOperator);
		}

		/// <summary>
		/// Test for faction relationship.
		/// </summary>
		[ConditionalScript("Is Team Type", "Conditionals\\Faction")]
		[ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Team Type", "Team type to check.", Game.GameData.TeamType.None)]
		public static bool IsTeamRelationshipToPlayer(Guid objectGuid, Game.GameData.TeamType teamType)
		{
			Faction faction = Scripts.GetComponentByGuid<Faction>(objectGuid);
			if (faction != null)
			{
				// A missing Faction answers false for every team type, including None.
				return faction.CurrentTeam.TeamType == teamType;
			}
			return false;
		}

		/// <summary>
		/// Test for hostile relationship with the player.
		/// </summary>
		[ConditionalScript("Is Hostile to Player", "Conditionals\\Faction")]
		[ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
		public static bool IsHostileToPlayer(Guid objectGuid)
		{
			Faction faction = Scripts.GetComponentByGuid<Faction>(objectGuid);
			if (faction != null)
			{
				return faction.GetRelationshipToPlayer() == Game.GameData.Relationship.Hostile;
			}
			return false;
		}

		private static QuestManager QuestManagerInstance
		{
			get { return QuestManager.Instance; }
		}

		/// <summary>
		/// Always false.
		/// </summary>
		[ConditionalScript("Always False", "Conditionals\\General")]
		public static bool AlwaysFalse()
		{
			return false;
		}

		/// <summary>
		/// Always true.
		/// </summary>
		[ConditionalScript("Always True", "Conditionals\\General")]
		public static bool AlwaysTrue()
		{
			return true;
		}

		/// <summary>
		/// Has the detectable been detected?
		/// </summary>
		[ConditionalScript("Has Been Detected", "Conditionals\\Detectable")]
		[ScriptParam0("Object", "The detectable", "", Scripts.BrowserType.ObjectGuid)]
		public static bool HasBeenDetected(Guid objectGuid)
		{
			Detectable detectable = Scripts.TryGetComponentByGuid<Detectable>(objectGuid);
			// TryGetComponentByGuid lets an unknown guid report undetected instead of failing.
			return (detectable != null && detectable.IsDetected == true);
		}
		
		/// <summary>
		/// Checks if a character is in stealth mode.
		/// </summary>
		[ConditionalScript("Is Character Stealthed", "Conditionals\\General")]
		[ScriptParam0("Character", "The character to check", "", Scripts.BrowserType.ObjectGuid)]
		public static bool IsCharacterStealthed(Guid character)
		{
			GameObject obj = InstanceID.GetObjectByID(character);
			return Stealth.IsInStealthMode(obj, false);
		}

		/// <summary>
		/// Determine if the two Guids represent the same game object.
		/// </summary>
		[ConditionalScript("Are Guids Same Object", "Conditionals\\General")]
		[ScriptParam0("Object 1", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Object 2", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
		public static bool AreGuidsSameObject(Guid guid1, Guid guid2)
		{
			GameObject obj1 = InstanceID.GetObjectByID(guid1);
			GameObject obj2 = InstanceID.GetObjectByID(guid2);
			// Two guids that both fail to resolve give null for each and compare as equal, so this
			// returns true.
			return (obj1 == obj2);
		}

		/// <summary>
		/// Determine if the two Guids represent the same game data.
		/// </summary>
		[ConditionalScript("Are Guids Same Game Data", "Conditionals\\General")]
		[ScriptParam0("Game Data 1", "Game Data to check.", "", Scripts.BrowserType.GameData)]
		[ScriptParam1("Game Data 2", "Game Data to check.", "", Scripts.BrowserType.GameData)]
		[SameGameDataRequirement("guid1", "guid2")]
		public static bool AreGuidsSameGameData(Guid guid1, Guid guid2)
		{
			GameDataObject obj1 = SpecialGameDataID.GetGameDataObject<GameDataObject>(guid1);
			GameDataObject obj2 = SpecialGameDataID.GetGameDataObject<GameDataObject>(guid2);
			// As with objects, two unresolved game data guids both come back null and compare
			// equal.
			return (obj1 == obj2);
		}

		/// <summary>
		/// Is the object marked as Active in the scene.
		/// </summary>
		[ConditionalScript("Is Active", "Conditionals\\General")]
		[ScriptParam0("Object", "Object to check.", "", Scripts.BrowserType.ObjectGuid)]
		public static bool IsActive(Guid objectGuid)
		{
			GameObject gameObject = InstanceID.GetObjectByID(objectGuid);
			// Unity's implicit bool on GameObject is false for missing or destroyed objects, so
			// those read as inactive; activeInHierarchy also requires every parent to be active.
			return (gameObject && gameObject.activeInHierarchy);
		}

		/// <summary>
		/// Are we in combat?
		/// </summary>
		[ConditionalScript("Is In Combat", "Conditionals\\General")]
		public static bool IsInCombat()
		{
			return GameState.InCombat;
		}

		/// <summary>
		/// Have cheats been enabled.
		/// </summary>
		[ConditionalScript("Are Cheats Enabled", "Conditionals\\General")]
		public static bool AreCheatsEnabled()
		{
			return GameState.Instance.CheatsEnabled;
		}

		/// <summary>
		/// Check if this character is standing away from all other party members.
		/// </summary>
		[ConditionalScript("Is Away From Party", "Conditionals\\General")]
		[ScriptParam0("Character", "Character to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Distance", "The distance away from each party member the character must be.", 14.0f)]
		public static bool IsAwayFromParty(Guid objectGuid, float distance)
		{
			GameObject obj = InstanceID.GetObjectByID(objectGuid);
			// Squaring once here lets every comparison avoid a square root.
			float distanceSquared = distance * distance;
			
			// When the character cannot be found, the loop is skipped and the result is true, as
			// if it stood away from everyone.
			if (obj != null)
			{
				// The active party list includes the checked character when it is a party member,
				// so that entry is skipped rather than measured against itself.
				List<PartyMember> list = PartyManager.Instance.GetActivePartyMembers();
				for (int i = 0; i < list.Count; ++i)
				{
					if (list[i].gameObject == obj)
					{
						continue;
					}
					// Distance is measured in 2D and compared squared, so height differences are
					// ignored; with the default 14, any party member closer than 196 squared units
					// makes this false.
					if (Onyx.Math.Distance2DSquared(obj.transform.position, list[i].transform.position) < distanceSquared)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Check if the elapsed combat time is greater than or equal to the threshold.
		/// </summary>
		[ConditionalScript("Has Combat Time Elapsed", "Conditionals\\General")]
		[ScriptParam0("Seconds", "The length of time in seconds to compare against combat duration.", 1.0f)]
		public static bool HasCombatTimeElapsed(float seconds)
		{
			// Equal duration counts as elapsed, so a threshold of zero is met as soon as combat
			// time starts counting.
			return GameState.InCombatDuration >= seconds;
		}

		/// <summary>
		/// Check if the "user" object is being perceived by a GameObject that "user" can perceive.
		/// </summary>
		[ConditionalScript("Is User Being Perceived By", "Conditionals\\General")]
		[ScriptParam0("Perceiver Object", "The object that needs to perceive the user", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Check For Any Party Member", "If false, only checks the \"User\" object. If true, any party member being perceived will return true.", false)]
		public static bool IsUserBeingPerceivedBy(Guid peceiverGuid, bool checkAnyPartyMember)
		{
			GameObject perceiver = InstanceID.GetObjectByID(peceiverGuid);
			// The user lookup runs even when any party member may satisfy the check; in that mode
			// only primary party members are tested and null entries are skipped.
			GameObject user = InstanceID.GetObjectByID(SpecialCharacterInstanceID.GetSpecialGUID(SpecialCharacterInstanceID.SpecialCharacterInstance.User));

			if (checkAnyPartyMember)
			{
				List<PartyMember> members = Onyx.SingletonBehavior<PartyManager>.Instance.GetActivePrimaryPartyMembers();
				for (int i = 0; i < members.Count; i++)
				{
					if (members[i] == null)
					{
						continue;
					}
					if (GameUtilities.IsPartyMemberBeingPerceivedBy(perceiver, members[i].gameObject))
					{
						return true;
					}
				}
				return false;
			}
			return GameUtilities.IsPartyMemberBeingPerceivedBy(perceiver, user);
		}

		/// <summary>
		/// Checks to see if one object is in another Volume
		/// use AxisAlignedBoundsTrigger if possible as it is faster
		/// </summary>
		[ConditionalScript("Is In Volume", "Conditionals\\General")]
		[ScriptParam0("Object", "The object to check", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Collider", "The object with a collider to check against", "", Scripts.BrowserType.ObjectGuid)]
		public static bool IsInVolume(Guid objectGuid, Guid colliderGuid)
		{
			GameObject obj = InstanceID.GetObjectByID(objectGuid);
			// The volume is required to carry a Collider; no null check is made on it before use.
			Collider colliderTrigger = Scripts.GetComponentByGuid<Collider>(colliderGuid);
			if (obj == null)
			{
				//early out if the game object doesn't exist
				return false;
			}
			// Without a collider on the object, only its pivot point is tested: the closest point
			// on the trigger equals the position only when that point lies on or inside the
			// volume.
			Collider solid = obj.GetComponent<Collider>();
			if (solid == null)
			{
				// no collider, check the position
				Vector3 position = obj.transform.position;
				// if the point is not the same as the closest point, then it is not in the volume
				return colliderTrigger.ClosestPoint(position) == position;
			}
			// With a collider, any penetration between the two shapes counts as inside, so partial
			// overlap is enough.
			Vector3 dir;
			float dist;
			return Physics.ComputePenetration(colliderTrigger, colliderTrigger.transform.position, colliderTrigger.transform.rotation,
											  solid, solid.transform.position, solid.transform.rotation, out dir, out dist);
		}
		
		/// <summary>
		/// Tests the existance of a command line argument during test play.
		/// </summary>
		public static bool TestCommandLineArgExists(string arg)
		{
			return s_TestCommandLineArgs.Contains(arg);
		}
		/// <summary>
		/// Adds a command line argument during test play.
		/// </summary>
		public static void AddTestCommandLineArg(string arg)
		{
			// The argument is added only once, and the version display refreshes only when the set
			// actually changes.
			if (s_TestCommandLineArgs.Contains(arg) == false)
			{
				s_TestCommandLineArgs.Add(arg);
				Game.UI.UIVersionNumber.UpdateAll();
			}
		}
		/// <summary>
		/// Removes a command line argument during test play.
		/// </summary>
		public static void RemoveTestCommandLineArg(string arg)
		{
			// Removal refreshes the version display even when the argument was not present.
			s_TestCommandLineArgs.Remove(arg);
			Game.UI.UIVersionNumber.UpdateAll();
		}

		/// <summary>
		/// Check to see if a specific argument was used at runtime.
		/// </summary>
		/// <returns>True if the argument was detected.</returns>
		[ConditionalScript("Is Command Line Arg Set", "Conditionals\\General")]
		[ScriptParam0("Arg", "The arg to check to see if it was set.", "")]
		public static bool CommandLineArg(string argName)
		{
			// The process arguments are read once and cached with dashes removed; later calls
			// reuse the cached array, so arguments are never re-read after the first query.
			if (s_CommandLineArgs == null)
			{
				s_CommandLineArgs = Environment.GetCommandLineArgs();
				for (int i = 0; i < s_CommandLineArgs.Length; ++i)
				{
					// Dashes are stripped anywhere in each argument, not only as a prefix, so
					// "-foo-bar" is stored as "foobar" and a query must use the dash-free form.
					s_CommandLineArgs[i] = s_CommandLineArgs[i].Replace("-", string.Empty);
				}
			}

			for (int i = 0; i < s_CommandLineArgs.Length; ++i)
			{
				if (StringUtility.EqualOrdinal(s_CommandLineArgs[i], argName, true))
				{
					return true;
				}
			}

			// Test arguments added at runtime are checked after the real command line, so either
			// source can satisfy the query; both comparisons are ordinal and case-insensitive.
			for (int i = 0; i < s_TestCommandLineArgs.Count; ++i)
			{
				if (StringUtility.EqualOrdinal(s_TestCommandLineArgs[i], argName, true))
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Check to see if the backer beta flag is set or not..
		/// </summary>
		/// <returns>True if the application has the backer beta flag set.</returns>
		[ConditionalScript("Is Backer Beta", "Conditionals\\General")]
		public static bool IsBackerBeta()
		{
			return GameState.BackerBetaMode;
		}
		
		[ConditionalScript("Has Any LAX", "Conditionals\\General")]
		public static bool HasAnyLAX()
		{
			return GameUtilities.HasAnyLAX();
		}
		
		[ConditionalScript("Has LAX1", "Conditionals\\General")]
		public static bool HasLAX1()
		{
			return HasPackage(GameData.ProductPackage.LAX1);
		}

		[ConditionalScript("Has LAX2", "Conditionals\\General")]
		public static bool HasLAX2()
		{
			return HasPackage(GameData.ProductPackage.LAX2);
		}

		[ConditionalScript("Has LAX3", "Conditionals\\General")]
		public static bool HasLAX3()
		{
			return HasPackage(GameData.ProductPackage.LAX3);
		}
		
		[ConditionalScript("Has LAX4", "Conditionals\\General")]
		public static bool HasLAX4()
		{
			return HasPackage(GameData.ProductPackage.LAX4);
		}

		/// <summary>
		/// Check to see if the given product package is available.
		/// </summary>
		/// <returns>True if the package is available.</returns>
		[ConditionalScript("Has Package", "Conditionals\\General")]
		[ScriptParam0("Package", "The package to check for.", Game.GameData.ProductPackage.LAX1)]
		public static bool HasPackage(Game.GameData.ProductPackage package)
		{
			return GameUtilities.HasPackage(package);
		}

		[ConditionalScript("Roll", "Conditionals\\General")]
		[ScriptParam0("Probability", "Probability the roll is a success.", 0.5)]
		public static bool Roll(float probability)
		{
			// The probability is a fraction, so 0.5 succeeds about half the time.
			return OEIRandom.Chance(probability);
		}

		/// <summary>
		/// Has the defined distance between objects been met? 
		/// </summary>
		[ConditionalScript("Is Distance", "Conditionals\\Misc")]
		[ScriptParam0("Object A", "Object A to test.", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Object B", "Object B to test.", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam2("Operator", "Comparison operator.", Game.GameData.Operator.EqualTo)]
		[ScriptParam3("Value", "Compare the distance between A and B against this value.", 0)]
		public static bool IsDistance(Guid objectGuidA, Guid objectGuidB, Game.GameData.Operator comparisonOperator, float distValue)
		{
			GameObject gameObjectA = InstanceID.GetObjectByID(objectGuidA);
			GameObject gameObjectB = InstanceID.GetObjectByID(objectGuidB);

			// If either object is missing, false is returned for every operator, including
			// not-equal.
			if (gameObjectA && gameObjectB)
			{
				// Compute the vector between the two points and compare its length to a value.
				float distance = Vector3.Distance(gameObjectA.transform.position, gameObjectB.transform.position);
				return CompareFloat(distance, distValue, comparisonOperator);
			}
			return false;
		}

		/// <summary>
		/// Get the value on a global conditional.
		/// </summary>
		[ConditionalScript("Call Global Conditional", "Conditionals\\Global")]
		[ScriptParam0("Global Conditional", "Name of the global conditional.", "", Scripts.BrowserType.GlobalConditional)]
		public static bool CallGlobalConditional(Guid id)
		{
			OEIFormats.GlobalScripts.GlobalExpressionData data = ResourceManager.GlobalScriptDataManager.GetGlobalExpressionData(id);
			// A missing global expression evaluates as false rather than throwing;
			// InteractionSelectPartyMemberAbility relies on this for each ability test.
			return data != null && ScriptManager.EvaluateExpression(data.Expression);
		}

		/// <summary>
		/// Get the value on a global variable.
		/// </summary>
		[ConditionalScript("Is Global Value", "Conditionals\\Global Vars")]
		[ScriptParam0("Tag", "Tag of the global variable to query.", "GlobalTag", Scripts.BrowserType.GlobalVariable)]
		[ScriptParam1("Operator", "Comparison operator.", Game.GameData.Operator.EqualTo)]
		[ScriptParam2("Value", "Compare the global variable against this value.", 0)]
		[ScriptSyncInfo(Scripts.ScriptSyncType.GlobalVariables, 0, 2)]
		[GlobalVariableRequirement("name")]
		public static bool IsGlobalValue(string name, Game.GameData.Operator comparisonOperator, int globalValue)
		{
			// Before the global variable store exists, the check answers false instead of reading.
			if (GlobalVariables.Instance == null) return false;

			// Rethrow mode lets a missing or bad variable tag raise an exception to the caller
			// instead of quietly comparing a default value.
			int globalData = GlobalVariables.Instance.GetVariable(name, ExceptionMode.Rethrow);
			bool result = CompareInt(globalData, globalValue, comparisonOperator);
			return result;
		}

		/// <summary>
		/// Compare two globals.
		/// </summary>
		[ConditionalScript("Compare Globals", "Conditionals\\Global Vars")]
		[ScriptParam0("Global 1", "Tag of the first global variable to query.", "GlobalTag1", Scripts.BrowserType.GlobalVariable)]
		[ScriptParam1("Operator", "Comparison operator.", Game.GameData.Operator.EqualTo)]
		[ScriptParam2("Global 2", "Tag of the second global variable to query.", "GlobalTag2", Scripts.BrowserType.GlobalVariable)]
		[GlobalVariableRequirement("globalTag1"), GlobalVariableRequirement("globalTag2")]
		public static bool CompareGlobals(string globalTag1, Game.GameData.Operator comparisonOperator, string globalTag2)
		{
			if (GlobalVariables.Instance == null) return false;

			// Both tags are looked up before comparing, so a bad second tag fails even when the
			// first one is valid.
			int globalData1 = GlobalVariables.Instance.GetVariable(globalTag1, ExceptionMode.Rethrow);
			int globalData2 = GlobalVariables.Instance.GetVariable(globalTag2, ExceptionMode.Rethrow);
			return CompareInt(globalData1, globalData2, comparisonOperator);
		}

		/// <summary>
		/// Has the conversation node been played?
		/// </summary>
		[ConditionalScript("Has Conversation Node Been Played", "Conditionals\\Conversation")]
		[ScriptParam0("Conversation", "Name of the conversation.", "", Scripts.BrowserType.Conversation)]
		[ScriptParam1("Conversation Node ID", "Conversation node ID.", 0)]
		public static bool HasConversationNodeBeenPlayed(Guid conversationID, int nodeID)
		{
			return ConversationManager.Instance.HasConversationNodeBeenPlayed(conversationID, nodeID);
		}

		/// <summary>
		/// Checks if the party member is busy in a scripted interaction.
		/// </summary>
		[ConditionalScript("Character Is Busy (in Scripted Interaction)", "Conditionals\\Interaction")]
		[ScriptParam0("Character", "The character to check", "", Scripts.BrowserType.ObjectGuid)]
		public static bool CharacterIsBusyInInteration(Guid characterId)
		{
			PartyMember partyMember = Scripts.TryGetComponentByGuid<PartyMember>(characterId);
			// Unity's implicit bool on the component makes an unknown guid or destroyed member
			// return false.
			return partyMember && partyMember.IsBusyInScriptedInteraction;
		}

		/// <summary>
		/// Checks if the party member is in the region of a scripted interaction.
		/// </summary>
		[ConditionalScript("Character Is In Range for Scripted Interaction", "Conditionals\\Interaction")]
		[ScriptParam0("Character", "The character to check", "", Scripts.BrowserType.ObjectGuid)]
		public static bool CharacterIsInRangeForInteraction(Guid characterId)
		{
			PartyMember partyMember = Scripts.TryGetComponentByGuid<PartyMember>(characterId);
			// A character is in range only while a scripted interaction is active and that
			// interaction accepts the member.
			return partyMember && ScriptedInteraction.ActiveInteraction && ScriptedInteraction.ActiveInteraction.IsPartyMemberInRange(partyMember);
		}

		/// <summary>
		/// Checks if the party member is able to be spoken to.
		/// </summary>
		[ConditionalScript("Character Is Free for Scripted Interaction", "Conditionals\\Interaction")]
		[ScriptParam0("Character", "The character to check", "", Scripts.BrowserType.ObjectGuid)]
		public static bool CharacterIsFreeForInteraction(Guid characterId)
		{
			PartyMember partyMember = Scripts.TryGetComponentByGuid<PartyMember>(characterId);
			// The active interaction may be null here; whether that makes the member available is
			// decided by IsPartyMemberAvailable.
			return partyMember && ScriptedInteraction.IsPartyMemberAvailable(ScriptedInteraction.ActiveInteraction, partyMember);
		}
		
		/// <summary>
		/// Evaluate whether the available party members have an ability that passes the given conditional.
		/// </summary>
		[ConditionalScript("Interaction Select Party Member and Ability", "Conditionals\\Interaction")]
		[ScriptParam0("Specify Index", "The index of the oei_specified GUID to store the selected character in.", 0)]
		[ScriptParam1("Ability Conditional", "A filter on the abilities to display.", "", Scripts.BrowserType.GlobalConditional)]
		[GlobalExpression("globalExpressionId")]
		public static bool InteractionSelectPartyMemberAbility(int specifyIndex, Guid globalExpressionId)
		{
			// The first available member with a passing ability ends the search, so member and
			// ability order decides which one is left selected.
			foreach (PartyMember member in PartyManager.Instance.GetActivePartyMembers())
			{
				if (ScriptedInteraction.IsPartyMemberAvailable(ScriptedInteraction.ActiveInteraction, member))
				{
					AbilityList abilityList = member.GetComponent<AbilityList>();
					// Each ability is published as the interaction-selected game data before the
					// global conditional runs, so that expression reads the ability currently
					// under test; the last one tried stays set after the loop.
					foreach (GenericAbility ability in abilityList)
					{
						// Set the oei data reference to the current ability
						SpecialGameDataID.Add(ability.GenericAbilityData, SpecialGameDataID.SpecialGameDataType.InteractionSelected);

						// verify if the ability passes the predicate test
						if (CallGlobalConditional(globalExpressionId) == true)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Evaluate whether the available party members have a specified class.
		/// </summary>
		[ConditionalScript("Interaction Select Party Member Class", "Conditionals\\Interaction")]
		[ScriptParam0("Specify Index", "The index of the oei_specified GUID to store the selected character in.", 0)]
		[ScriptParam1("Class", "Class to select.", Game.GameData.CharacterClass.Fighter)]
		[StatRequirement("characterClass")]
		public static bool InteractionSelectPartyMemberClass(int specifyIndex, Game.GameData.CharacterClass characterClass)
		{
			// Only members available to the active scripted interaction count; a member without
			// CharacterStats is skipped rather than failing the check.
			foreach (PartyMember member in PartyManager.Instance.GetActivePartyMembers())
			{
				if (ScriptedInteraction.IsPartyMemberAvailable(ScriptedInteraction.ActiveInteraction, member))
				{
					CharacterStats stats = member.GetComponent<CharacterStats>();
					if (stats != null && stats.HasClass(characterClass))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Check if a conversation is playing.
		/// </summary>
		[ConditionalScript("Is Conversation Playing", "Conditionals\\Conversation")]
		public static bool IsConversationPlaying()
		{
			return ConversationManager.Instance != null && ConversationManager.Instance.IsConversationOrSIRunning();
		}
		
		/// <summary>
		/// Return true if one does not want a branching condition to play either portion of the condition.
		/// </summary>
		[ConditionalScript("Should Not Play", "Conditionals\\Conversation")]
		public static bool ShouldNotPlay()
		{
			// Returns false so that a branch guarded by it is never taken.
			return false;
		}

		/// <summary>
		/// Is the difficulty setting easy?
		/// </summary>
		[ConditionalScript("Is Easy", "Conditionals\\Difficulty")]
		public static bool IsEasy()
		{
			// Without a game state there is no difficulty to read, so every difficulty check
			// answers false.
			if(GameState.Instance == null)
			{
				return false;
			}

			return GetDifficulty() == Game.GameData.GameDifficulty.Easy;
		}

		/// <summary>
		/// Is the difficulty setting normal?
		/// </summary>
		[ConditionalScript("Is Normal", "Conditionals\\Difficulty")]
		public static bool IsNormal()
		{
			if(GameState.Instance == null)
			{
				return false;
			}

			return GetDifficulty() == Game.GameData.GameDifficulty.Normal;
		}

		/// <summary>
		/// Is the difficulty setting hard?
		/// </summary>
		[ConditionalScript("Is Hard", "Conditionals\\Difficulty")]
		public static bool IsHard()
		{
			if(GameState.Instance == null)
			{
				return false;
			}

			return GetDifficulty() == Game.GameData.GameDifficulty.Hard;
		}

		/// <summary>
		/// Is the difficulty setting Story Time?
		/// </summary>
		[ConditionalScript("Is Story Time", "Conditionals\\Difficulty")]
		public static bool IsStoryTime()
		{
			if(GameState.Instance == null)
			{
				return false;
			}

			return GetDifficulty() == Game.GameData.GameDifficulty.StoryTime;
		}

		/// <summary>
		/// Is the difficulty setting PotD?
		/// </summary>
		[ConditionalScript("Is Path of the Damned", "Conditionals\\Difficulty")]
		public static bool IsPathOfTheDamned()
		{
			if(GameState.Instance == null)
			{
				return false;
			}

			return GetDifficulty() == Game.GameData.GameDifficulty.PathOfTheDamned;
		}

		/// <summary>
		/// Is the difficulty setting Hard or PotD?
		/// </summary>
		[ConditionalScript("Is Hard or Path", "Conditionals\\Difficulty")]
		public static bool IsHardOrPath()
		{
			if(GameState.Instance == null)
			{
				return false;
			}

			// Difficulty is read twice here; both reads come from the same game state within one
			// call.
			return GetDifficulty() == Game.GameData.GameDifficulty.Hard || GetDifficulty()==Game.GameData.GameDifficulty.PathOfTheDamned;
		}

		/// <summary>
		///Is the difficulty Easy or Story?
		/// </summary>
		[ConditionalScript("Is Easy or Story", "Conditionals\\Difficulty")]
		public static bool IsEasyOrStory()
		{
			if(GameState.Instance == null)
			{
				return false;
			}

			return GetDifficulty()== Game.GameData.GameDifficulty.Easy || GetDifficulty() == Game.GameData.GameDifficulty.StoryTime;
		}

		/// <summary>
		/// Is the object's shot index set to "index"?
		/// </summary>
		[ConditionalScript("Is Shot Number", "Conditionals\\Cutscenes")]
		[ScriptParam0("Object", "The object to check", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Index", "The shot index to check", 0)]
		public static bool IsShotNumber(Guid objectGuid, int index)
		{
			GameObject obj = InstanceID.GetObjectByID(objectGuid);
			if (obj!=null)
			{
				Cutscene c = obj.GetComponent<Cutscene>();
				
				if (c!=null)
				{
					// The shot index is compared directly with the value given, with no range
					// check.
					return c.ActiveShotIndex==index;
				}
			}
			return false;
		}

		/// <summary>
		/// Is the cutscene active?
		/// </summary>
		[ConditionalScript("Is Cutscene Active", "Conditionals\\Cutscenes")]
		public static bool IsCutsceneActive()
		{
			return Cutscene.CutsceneActive;
		}

		/// <summary>
		/// Allows the level of the scene to be compared to a value.
		/// </summary>
		[ConditionalScript("Is Scene Level", "Conditionals\\General")]
		[ScriptParam1("Level", "The value to compare against. Will be compared as 'Expected Player Level' from Map compared to 'Level'", 0)]
		[ScriptParam0("Operator", "Comparison operator.", Game.GameData.Operator.EqualTo)]
		public static bool IsSceneLevel(Game.GameData.Operator comparisonOperator, int value)
		{
			// This reads the current map through GameState.Instance without a null check, unlike
			// the difficulty checks.
			int level = GameState.Instance.CurrentMap.ExpectedPlayerLevel;
			// A map reporting -1 as its expected level is treated as having no level, so every
			// comparison fails rather than comparing against -1.
			if(level == -1)
			{
				return false;
			}
			
			return CompareInt(level, value, comparisonOperator);
		}

		[ConditionalScript("Is In Scene", "Conditionals\\General")]
		[ScriptParam0("Object", "The object to check", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Scene", "The scene to check", "", "c9be807c-96ed-40f6-bb0d-30ede3b0d75c", Scripts.BrowserType.GameData)]
		public static bool IsInScene(Guid objectGuid, Guid mapGuid)
		{
			Game.GameData.MapGameData obj = ResourceManager.GetGameDataObject<Game.GameData.MapGameData>(mapGuid);
			// A scene guid that resolves to no map data is a data error and throws instead of
			// returning false.
			if (DataObject.IsNullOrEmpty(obj))
			{
				throw new GameDataNotFoundException(mapGuid, typeof(Game.GameData.MapGameData));
			}

			Game.GameData.MapType mapType = RootObjectContainer.GetCurrentScene(InstanceID.GetObjectByID(objectGuid));
			// An object outside every known scene reports MapType.None, which never matches, even
			// if the map data also uses None.
			return ((mapType != GameData.MapType.None) && (mapType==obj.MapType));
		}

		/// <summary>
		/// Is the object in the currently loaded scene?
		/// </summary>
		[ConditionalScript("Is In Active Scene", "Conditionals\\General")]
		[ScriptParam0("Object", "The object to check", "", Scripts.BrowserType.ObjectGuid)]
		public static bool IsInActiveScene(Guid objectGuid)
		{
			Game.GameData.MapType activeScene = SceneLoadManager.Instance.GetActiveSceneType();

			Game.GameData.MapType mapType = RootObjectContainer.GetCurrentScene(InstanceID.GetObjectByID(objectGuid));
			// An unresolved object yields MapType.None, so it is never reported as in the active
			// scene.
			return ((mapType != GameData.MapType.None) && (activeScene==mapType));
		}

		/// <summary>
		/// Are the two objects in the same scene?
		/// </summary>
		[ConditionalScript("Is In Same Scene", "Conditionals\\General")]
		[ScriptParam0("Object A", "The first object to check", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Object B", "The second object to check", "", Scripts.BrowserType.ObjectGuid)]
		public static bool IsInSameScene(Guid objectGuidA, Guid objectGuidB)
		{
			Game.GameData.MapType mapTypeA = RootObjectContainer.GetCurrentScene(InstanceID.GetObjectByID(objectGuidA));
			Game.GameData.MapType mapTypeB = RootObjectContainer.GetCurrentScene(InstanceID.GetObjectByID(objectGuidB));

			// Two objects that are both outside any scene share MapType.None, so the None check
			// keeps that case from counting as the same scene.
			return ((mapTypeA != GameData.MapType.None) && (mapTypeA == mapTypeB));
		}
		
		/// <summary>
		/// Is the camera in place on the frontend scene to start the game? 
		/// </summary>
		[ConditionalScript("Main Menu Scene New Game Started", "Conditionals\\General")]
		public static bool MainMenuSceneNewGameStarted()
		{
			return Game.UI.FrontEndTitleIntroductionManager.HasStarted();
		}

		/// <summary>
		/// Checks whether an object's OnUsed count : Operator : Count holds true.
		/// </summary>
		[ConditionalScript("Is OnUsed Count", "Conditionals\\Misc")]
		[ScriptParam0("Usable", "Usable to test.", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Count", "Count to check against.", 0)]
		[ScriptParam2("Operator", "Comparison operator.", GameData.Operator.EqualTo)]
		public static bool IsOnUsedCount(Guid gameObject, int count, Game.GameData.Operator comparisonOperator)
		{
			Usable usable = Scripts.GetComponentByGuid<Usable>(gameObject);
			if(usable != null)
			{
				// The object's count is the left operand, so LessThan means it has been used fewer
				// times than the given count.
				return CompareInt(usable.OnUsedCount, count, comparisonOperator);
			}
			return false;
		}

		/// <summary>
		/// Checks whether the NPC Interactions Caught Party Pickpocketing Count : Operator : Count holds true.
		/// </summary>
		[ConditionalScript("Is Caught Party Pickpocketing Count", "Conditionals\\Misc")]
		[ScriptParam0("NPC", "NPC to test.", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Count", "Count to check against.", 0)]
		[ScriptParam2("Operator", "Comparison operator.", GameData.Operator.EqualTo)]
		public static bool IsCaughtPartyPickpocketingCount(Guid gameObject, int count, Game.GameData.Operator comparisonOperator)
		{
			NPCInteraction npc = Scripts.GetComponentByGuid<NPCInteraction>(gameObject);
			if(npc != null)
			{
				return CompareInt(npc.CaughtPartyPickpocketingCount, count, comparisonOperator);
			}
			return false;
		}

		/// <summary>
		/// Checks whether the NPC Interactions Caught Party Stealing Count : Operator : Count holds true.
		/// </summary>
		[ConditionalScript("Is Caught Party Stealing Count", "Conditionals\\Misc")]
		[ScriptParam0("NPC", "NPC to test.", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Count", "Count to check against.", 0)]
		[ScriptParam2("Operator", "Comparison operator.", GameData.Operator.EqualTo)]
		public static bool IsCaughtPartyStealingCount(Guid gameObject, int count, Game.GameData.Operator comparisonOperator)
		{
			NPCInteraction npc = Scripts.GetComponentByGuid<NPCInteraction>(gameObject);
			if(npc != null)
			{
				return CompareInt(npc.CaughtPartyStealingCount, count, comparisonOperator);
			}
			return false;
		}

		/// <summary>
		/// Checks whether the NPC Interactions Perceived Party count : Operator : Count holds true.
		/// </summary>
		[ConditionalScript("Is Perceived Party Count", "Conditionals\\Misc")]
		[ScriptParam0("NPC", "NPC to test.", "", Scripts.BrowserType.ObjectGuid)]
		[ScriptParam1("Count", "Count to check against.", 0)]
		[ScriptParam2("Operator", "Comparison operator.", GameData.Operator.EqualTo)]
		public static bool IsPerceivedPartyCount(Guid gameObject, int count, Game.GameData.Operator comparisonOperator)
		{
			NPCInteraction npc = Scripts.GetComponentByGuid<NPCInteraction>(gameObject);
			if(npc != null)
			{
				return CompareInt(npc.PerceivedPartyTotalCount, count, comparisonOperator);
			}
			return false;
		}
	}
}
