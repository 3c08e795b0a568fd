/*
 * Tests the script system. Conditionals are named by signature strings, built into ConditionalCall
 * objects, grouped in a ConditionalExpression and evaluated by ScriptManager against an owner
 * GameObject. Call, Join and Eval build and run these; the string Eval overload uses the player
 * character as owner. Other tests load conversations, quests, chatter and global scripts through
 * their data managers. They check reference counting and override files, and run conversations,
 * quests, scripts and chatter to see the effects on global variables, played nodes and posted
 * sound events. Parameters are always passed as strings and parsed by the parameter types in the
 * signature.
 */
using System;
using System.IO;
using Game.GameData;
using Game.UI;
using LogicalOperator = OEIFormats.FlowCharts.LogicalOperator;
using OEIFormats.FlowCharts;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The script system: conditionals found by reflection and evaluated from data, the display tags of
	/// dialogue choices, and the conversation, chatter, quest and global-script data
	/// (data/exported/design/{globalscripts,conversations,quests,chatter}/script*, records ...011NNN).
	/// </summary>
	public class ScriptTests
	{
		/// <summary>
		/// Passed where a conditional takes a Guid, this value stands for the expression's owner.
		/// The same IsLevel call passes with the player as owner and fails with a null owner.
		/// </summary>
		const string This = "7d150000-0000-0000-0000-000000000000";
		/// <summary>
		/// FerryCanBoard is used both as a record id and, as a string, as the parameter of
		/// CallGlobalConditional.
		/// </summary>
		static readonly Guid FerryCanBoard = new Guid("00000000-0000-4000-8000-000000011001");
		static readonly Guid FalseOrNotFalse = new Guid("00000000-0000-4000-8000-000000011002");
		static readonly Guid Ferryman = new Guid("00000000-0000-4000-8000-000000011101");
		static readonly Guid HarbourBark = new Guid("00000000-0000-4000-8000-000000011102");
		static readonly Guid FerryQuest = new Guid("00000000-0000-4000-8000-000000011201");
		static readonly Guid FerrymanChatter = new Guid("00000000-0000-4000-8000-000000011301");
		static readonly Guid StartItem = new Guid("00000000-0000-4000-8000-000000000060");

		/// <summary>
		/// FullName must match a signature ScriptManager knows, for example "Boolean IsLevel(Guid,
		/// Operator, Int32)". Parameters stay strings until evaluation parses them, such as
		/// "EqualTo" or "1" for an Operator and "20" for an Int32.
		/// </summary>
		static ConditionalCall Call(string signature, params string[] parameters)
		{
			ConditionalCall call = new ConditionalCall();
			call.Data.FullName = signature;
			call.Data.Parameters.AddRange(parameters);
			return call;
		}

		/// <summary>
		/// Changes the given call in place and returns it, so it can be nested inside an Eval
		/// argument list. Not negates that call's result, and op joins it to the component before
		/// it.
		/// </summary>
		static ConditionalCall Join(LogicalOperator op, bool not, ConditionalCall call)
		{
			call.Operator = op;
			call.Not = not;
			return call;
		}

		/// <summary>
		/// Evaluates the components as one expression; with no components the result is true.
		/// </summary>
		static bool Eval(GameObject owner, params ExpressionComponent[] components)
		{
			ConditionalExpression expression = new ConditionalExpression();
			expression.Components.AddRange(components);
			return ScriptManager.EvaluateExpression(expression, owner);
		}

		static bool Eval(string signature, params string[] parameters)
		{
			// The owner is the player's GameObject when a player character exists and null
			// otherwise, so "This" parameters resolve to the player.
			return Eval(GameState.PlayerCharacter != null ? GameState.PlayerCharacter.gameObject : null, Call(signature, parameters));
		}

		[Fact]
		public void GlobalExpressionFromDataFollowsGlobalsNotAndOr()
		{
			TestScene.Boot();
			GlobalVariables globals = GlobalVariables.Instance;
			Assert.NotNull(ScriptManager.GetMethod("Boolean CallGlobalConditional(Guid)"));
			string call = "Boolean CallGlobalConditional(Guid)";

			// Paid == 1 AND (Fare <= Act OR NOT Act == 1)
			Assert.False(Eval(call, FerryCanBoard.ToString()));
			globals.SetVariable("n_Script_Ferry_Paid", 1);
			Assert.False(Eval(call, FerryCanBoard.ToString()));
			globals.SetVariable("n_Script_Ferry_Fare", 1);
			Assert.True(Eval(call, FerryCanBoard.ToString()));
			globals.SetVariable("n_Script_Ferry_Fare", 20);
			globals.SetVariable("n_Pillars2_Act", 2);
			// With Fare 20 and Act 2, Fare <= Act fails but Not Act == 1 holds, so the Or side
			// passes; clearing Paid next makes the And fail.
			Assert.True(Eval(call, FerryCanBoard.ToString()));
			globals.SetVariable("n_Script_Ferry_Paid", 0);
			Assert.False(Eval(call, FerryCanBoard.ToString()));

			// AlwaysFalse OR NOT AlwaysFalse; an unknown expression is false.
			Assert.True(Eval(call, FalseOrNotFalse.ToString()));
			// A random id names no global expression, and the call yields false rather than
			// throwing.
			Assert.False(Eval(call, Guid.NewGuid().ToString()));
		}
			[Fact]
		public void ConditionalsReadStatsPartyItemsTimeAndShipDuel()
		{
			TestScene.Boot();
			int level = GameState.PlayerCharacter.GetComponent<CharacterStats>().Level;
			Assert.True(Eval("Boolean IsLevel(Guid, Operator, Int32)", This, "EqualTo", level.ToString()));
			Assert.False(Eval("Boolean IsLevel(Guid, Operator, Int32)", This, "GreaterThan", level.ToString()));
			// With a null owner, the special player id still resolves to the player character,
			// unlike "This".
			Assert.True(Eval(null, Call("Boolean IsLevel(Guid, Operator, Int32)", SpecialCharacterInstanceID.PlayerGuid.ToString(), "EqualTo", level.ToString())));

			Assert.True(Eval("Boolean IsCompanionActiveInParty(Guid)", This));
			Assert.False(Eval("Boolean IsCompanionActiveInParty(Guid)", Guid.NewGuid().ToString()));

			// The starting item is held exactly once: at least one passes and more than one fails.
			Assert.True(Eval("Boolean ObjectHasItemCount(Guid, Guid, Operator, Int32)", This, StartItem.ToString(), "GreaterThanOrEqualTo", "1"));
			Assert.False(Eval("Boolean ObjectHasItemCount(Guid, Guid, Operator, Int32)", This, StartItem.ToString(), "GreaterThan", "1"));

			// The adventure starts in the morning.
			Assert.True(Eval("Boolean IsCurrentlyDaytime()"));
			Assert.False(Eval("Boolean IsCurrentlyNighttime()"));
			GameDateTime now = WorldTime.Instance.CurrentTime;
			Assert.True(Eval("Boolean IsMonthAndDay(Int32, Int32)", now.InternalMonth.ToString(), now.Day.ToString()));
			// Today's internal month and day match, and the next day fails, which shows the day
			// parameter is compared exactly.
			Assert.False(Eval("Boolean IsMonthAndDay(Int32, Int32)", now.InternalMonth.ToString(), (now.Day + 1).ToString()));

			Assert.False(Eval("Boolean IsInCombatEncounter()"));
			ShipDuelManager.Instance.StartDuel(new ShipConfiguration(), new ShipConfiguration());
			try
			{
				// Whichever side moves first, the turn check must pass for it and fail for the
				// other side.
				ShipDuelParticipant turn = ShipDuelManager.Instance.CurrentState.WhoseTurn;
				ShipDuelParticipant other = turn == ShipDuelParticipant.Player ? ShipDuelParticipant.Opponent : ShipDuelParticipant.Player;
				Assert.True(Eval("Boolean IsInCombatEncounter()"));
				Assert.True(Eval("Boolean ShipDuelIsTurn(ShipDuelParticipant)", turn.ToString()));
				Assert.False(Eval("Boolean ShipDuelIsTurn(ShipDuelParticipant)", other.ToString()));
			}
			finally
			{
				// The duel is always ended, so later tests do not find a combat encounter in
				// progress.
				ShipDuelManager.Instance.EndDuel();
			}
		}

		[Fact]
		public void DialogueChoicesShowTheirDisplayTags()
		{
			TestScene.Boot();
			Conversation conversation = ScriptableObject.CreateInstance<Conversation>();
			conversation.Load(Ferryman);
			FlowChartNode might = conversation.GetNode(1);
			FlowChartNode reactivity = conversation.GetNode(2);
			FlowChartNode plain = conversation.GetNode(3);

			// A stat check shows normalized to "at least" (Might > 14 -> Might 15), passing or not.
			Assert.Equal("[Might 15]", conversation.GetNodeQualifiers(might, null));
			Assert.Equal(Conversation.PlayerResponseDisplayStyle.WithQualifiersShowText, conversation.GetReponseNodeDisplayStyle(null, might));
			// The End tag style appends the qualifier after the line's text, separated by a space.
			Assert.Equal("I'll row. Hand me the oars. [Might 15]", conversation.GetNodeText(null, might, Conversation.TextTagStyle.End, true));
			Assert.Equal(string.Empty, conversation.GetNodeQualifiers(plain, null));
			Assert.Equal(Conversation.PlayerResponseDisplayStyle.Standard, conversation.GetReponseNodeDisplayStyle(null, plain));

			// A choice that calls a global expression shows the tags of the expression's calls; the stat
			// checks after a line name the character they check.
			Assert.Equal("[Resolve 12]", conversation.GetNodeQualifiers(conversation.GetNode(5), null));
			// Looking ahead from node 0, the first later stat check targets "This", so the id is
			// returned as it stands.
			Assert.Equal(new Guid(This), conversation.GetFutureStatCheckPrimaryTarget(conversation.GetNode(0), null));

			// An adventuring item shows as a count to have; a check for not having it shows nothing.
			ItemGameData rope = ResourceManager.GetGameDataObject<ItemGameData>(new Guid("00000000-0000-4000-8000-000000011401"));
			// The count 2 and the item's display name are taken from the check, giving "[2
			// <name>]".
			Assert.Equal("[2 " + rope.GetName() + "]", conversation.GetNodeQualifiers(conversation.GetNode(6), null));
			Assert.Equal(string.Empty, conversation.GetNodeQualifiers(conversation.GetNode(7), null));

			// A reactivity tag (a variable from the first game) shows only while the choice passes.
			Assert.Equal(string.Empty, conversation.GetNodeQualifiers(reactivity, null));
			GlobalVariables.Instance.SetVariable("n_Pillars1_Ferry_Crossed", 1);
			Assert.Contains("poe1_reactivity", conversation.GetNodeQualifiers(reactivity, null));
			// The conversation is unloaded at the end so its data reference is given back.
			conversation.Unload();
		}

		[Fact]
		public void ConversationQuestChatterAndGlobalScriptDataLoadByIdAndName()
		{
			TestScene.Boot();
			ConversationDataManager conversations = ResourceManager.ConversationDataManager;
			Assert.Equal(Ferryman, conversations.FindConversationIDByName("SCRIPT_FERRYMAN"));
			Assert.Equal(Guid.Empty, conversations.FindConversationIDByName("script_nobody"));
			// A random id finds no conversation, and null is returned instead of an exception.
			Assert.Null(conversations.LoadConversationData(Guid.NewGuid()));

			// Reference-counted: the data stays cached until every load is freed.
			OEIFormats.FlowCharts.Conversations.ConversationData bark = conversations.LoadConversationData(HarbourBark);
			// The loads and frees are counted: load, load, free, load, free, free takes the count
			// 1, 2, 1, 2, 1, 0. The same instance is returned while the count stays above zero.
			Assert.Same(bark, conversations.LoadConversationData(HarbourBark));
			conversations.FreeConversationData(HarbourBark);
			Assert.Same(bark, conversations.LoadConversationData(HarbourBark));
			conversations.FreeConversationData(HarbourBark);
			conversations.FreeConversationData(HarbourBark);

			// An override copy beside the data folder is read before the package folders.
			string overrideRoot = Path.GetDirectoryName(Application.dataPath) + "/override";
			bool hadOverrideRoot = Directory.Exists(overrideRoot);
			string overrideFile = overrideRoot + "/conversations/script/script_harbour_bark.conversationbundle";
			Directory.CreateDirectory(Path.GetDirectoryName(overrideFile));
			string bundle = File.ReadAllText(Application.dataPath + "/exported/design/conversations/script/script_harbour_bark.conversationbundle");
			// The copy renumbers node 1 to 7 in both NodeID and ToNodeID, so a node with ID 7
			// proves the override file was read. Because the earlier frees took the count to zero,
			// this load reads from disk again and returns a new instance.
			File.WriteAllText(overrideFile, bundle.Replace("\"NodeID\": 1", "\"NodeID\": 7").Replace("\"ToNodeID\": 1", "\"ToNodeID\": 7"));
			try
			{
				OEIFormats.FlowCharts.Conversations.ConversationData overridden = conversations.LoadConversationData(HarbourBark);
				Assert.NotSame(bark, overridden);
				Assert.NotNull(overridden.GetNodeByID(7));
				conversations.FreeConversationData(HarbourBark);
			}
			finally
			{
				File.Delete(overrideFile);
				// The override root is deleted only if this test created it, so an existing
				// override folder is kept.
				if (!hadOverrideRoot)
				{
					Directory.Delete(overrideRoot, true);
				}
			}

			OEIFormats.FlowCharts.Quests.QuestData quest = ResourceManager.QuestDataManager.GetQuestData(FerryQuest);
			Assert.NotNull(quest);
			// Looking a quest up by id and by name returns the same cached data, and so does a
			// QuestReference given that id.
			Assert.Same(quest, ResourceManager.QuestDataManager.GetQuestData("script_ferry_crossing"));
			QuestReference reference = new QuestReference();
			reference.ID = FerryQuest;
			Assert.Same(quest, reference.Data);

			OEIFormats.FlowCharts.Chatter.ChatterData chatter = ResourceManager.ChatterDataManager.GetChatterData(FerrymanChatter);
			Assert.NotNull(chatter);
			Assert.Same(chatter, ResourceManager.ChatterDataManager.GetChatterData("script_ferryman_idle"));

			GlobalScriptDataManager globalScripts = ResourceManager.GlobalScriptDataManager;
			Assert.Equal("GE_Ferry_Can_Board", globalScripts.GetGlobalExpressionData(FerryCanBoard).Name);
			// A global script found by name is the same instance as the one found by its id.
			Assert.Same(globalScripts.GetGlobalScriptData(new Guid("00000000-0000-4000-8000-000000011003")), globalScripts.FindGlobalScriptDataByName("gs_ferry_depart"));
		}
			[Fact]
		public void ExpressionRulesParametersOwnerAndFaults()
		{
			TestScene.Boot();
			string t = "Boolean AlwaysTrue()", f = "Boolean AlwaysFalse()";

			// And binds tighter than Or; an empty or missing expression passes.
			Assert.False(Eval(null, Call(f), Join(LogicalOperator.Or, false, Call(t)), Join(LogicalOperator.And, false, Call(f))));
			Assert.True(Eval(null, Call(t), Join(LogicalOperator.And, false, Call(f)), Join(LogicalOperator.Or, false, Call(t))));
			// A single negated AlwaysFalse gives true; its And has no left side to join.
			Assert.True(Eval(null, Join(LogicalOperator.And, true, Call(f))));
			Assert.True(Eval((GameObject)null));
			// A null expression with no owner passes, like an expression with no components.
			Assert.True(ScriptManager.EvaluateExpression(null));

			// An enum parameter may be written by number (1 = GreaterThan).
			Assert.True(Eval("Boolean IsGlobalValue(String, Operator, Int32)", "n_Script_Ferry_Fare", "EqualTo", "20"));
			Assert.True(Eval("Boolean IsGlobalValue(String, Operator, Int32)", "n_Script_Ferry_Fare", ((int)Operator.GreaterThan).ToString(), "19"));

			// An unknown script, an undefined variable or a bad parameter counts as false.
			Assert.False(Eval("Boolean NoSuchConditional(Int32)", "1"));
			// An undefined variable fails even against -1, so it is not read as a default value.
			Assert.False(Eval("Boolean IsGlobalValue(String, Operator, Int32)", "n_Undefined", "EqualTo", "-1"));
			Assert.False(Eval("Boolean CompareGlobals(String, Operator, String)", "n_Script_Ferry_Fare", "EqualTo", "n_Undefined"));
			// A parameter that does not parse as Int32 makes the call false instead of throwing.
			Assert.False(Eval("Boolean IsGlobalValue(String, Operator, Int32)", "n_Script_Ferry_Fare", "EqualTo", "twenty"));

			// "This" is the owner only while its expression runs.
			GameObject player = GameState.PlayerCharacter.gameObject;
			string level = player.GetComponent<CharacterStats>().Level.ToString();
			Assert.True(Eval(player, Call("Boolean IsLevel(Guid, Operator, Int32)", This, "EqualTo", level)));
			Assert.False(Eval(null, Call("Boolean IsLevel(Guid, Operator, Int32)", This, "EqualTo", level)));
		}

		[Fact]
		public void ConversationRunMarksNodesPlayedAndFreesItsData()
		{
			TestScene.Boot();
			ConversationManager manager = ConversationManager.Instance;
			GameObject player = GameState.PlayerCharacter.gameObject;
			// An unknown conversation id returns no player.
			Assert.Null(manager.StartConversation(Guid.NewGuid(), 0, player));
			Assert.False(Eval("Boolean IsConversationPlaying()"));

			// A bark runs but is not a conversation in progress.
			FlowChartPlayer bark = manager.StartConversation(HarbourBark, player, true);
			Assert.NotNull(bark);
			Assert.False(Eval("Boolean IsConversationPlaying()"));

			FlowChartPlayer talk = manager.StartConversation(Ferryman, 0, player);
			Conversation conversation = (Conversation)talk.CurrentFlowChart;
			Assert.True(Eval("Boolean IsConversationPlaying()"));
			// Starting the conversation plays node 0 at once, so it counts as played before any
			// move.
			Assert.True(Eval("Boolean HasConversationNodeBeenPlayed(Guid, Int32)", Ferryman.ToString(), "0"));
			Assert.False(Eval("Boolean HasConversationNodeBeenPlayed(Guid, Int32)", Ferryman.ToString(), "1"));
			manager.MoveToNode(talk, 1);
			Assert.True(Eval("Boolean HasConversationNodeBeenPlayed(Guid, Int32)", Ferryman.ToString(), "1"));
			Assert.False(manager.GetSubtreeRead(conversation, 1));
			manager.MoveToNode(talk, 4);
			// Node 1's subtree counts as read only once a node past it (4) has been visited; node
			// 0's subtree still has unvisited parts.
			Assert.True(manager.GetSubtreeRead(conversation, 1));
			Assert.False(manager.GetSubtreeRead(conversation, 0));
			// Stepping back from node 4 returns to node 1, the node it was reached from.
			conversation.MoveToPreviousNode(talk);
			Assert.Equal(1, talk.CurrentNodeID);

			// Ending it gives its reference on the data back: the next load reads the file again.
			OEIFormats.FlowCharts.FlowChart data = conversation.Data;
			manager.EndConversation(talk);
			manager.EndConversation(bark);
			Assert.False(Eval("Boolean IsConversationPlaying()"));
			// After both ends, the reference count is back to zero, so a new load returns a new
			// instance; the free that follows keeps the count balanced.
			Assert.NotSame(data, ResourceManager.ConversationDataManager.LoadConversationData(Ferryman));
			ResourceManager.ConversationDataManager.FreeConversationData(Ferryman);
		}

		[Fact]
		public void QuestProgressAnswersQuestConditionals()
		{
			TestScene.Boot();
			QuestManager quests = QuestManager.Instance;
			string id = FerryQuest.ToString();
			Assert.False(Eval("Boolean HasQuestStarted(Guid)", id));
			// Node 0 is the start node, and AdvanceQuest moves from node 0 to node 1.
			quests.StartQuest(FerryQuest, 0);
			Assert.True(Eval("Boolean IsQuestActive(Guid)", id));
			Assert.True(Eval("Boolean IsQuestOnNode(Guid, Int32)", id, "0"));
			quests.AdvanceQuest(FerryQuest, 0, 1);
			Assert.False(Eval("Boolean IsQuestOnNode(Guid, Int32)", id, "0"));
			Assert.True(Eval("Boolean IsQuestOnNode(Guid, Int32)", id, "1"));
			// Triggering end state 1 completes the quest and makes it inactive.
			quests.TriggerEndState(FerryQuest, 1);
			Assert.True(Eval("Boolean IsQuestEndStateTriggered(Guid, Int32)", id, "1"));
			Assert.True(Eval("Boolean IsQuestCompleted(Guid)", id));
			Assert.False(Eval("Boolean IsQuestActive(Guid)", id));
			// Exactly one quest is loaded, and it shares the cached data from QuestDataManager.
			Quest quest = Assert.Single(quests.GetLoadedQuestList());
			Assert.Same(ResourceManager.QuestDataManager.GetQuestData(FerryQuest), quest.Data);
			Assert.True(quest.IsComplete());
		}

		[Fact]
		public void ConversationNodeAndGlobalScriptSetGlobals()
		{
			Host.Start.Report report = TestScene.Boot();
			GlobalVariables globals = GlobalVariables.Instance;
			FlowChartPlayer flow = ConversationManager.Instance.StartConversation(Ferryman, report.Player, false);

			// The player has no rope, so the last response passes: its node's script sets the fare, and the
			// ferryman's answer calls the global script that marks the crossing paid.
			UIConversationResponses responses = UIConversationManager.Instance.PlayerBox.Responses;
			// The last active response clone is the one picked; selecting it advances the
			// conversation the same way a click would.
			responses.GetClone(responses.ActiveChildCount - 1).GetComponent<UIConversationResponse>().SelectResponse();
			Assert.True(ConversationManager.Instance.HasConversationNodeBeenPlayed(Ferryman, 7));
			Assert.Equal(0, globals.GetVariable("n_Script_Ferry_Fare"));
			Assert.Equal(1, globals.GetVariable("n_Script_Ferry_Paid"));
			// After the response, the conversation waits on node 4; Continue then ends it.
			Assert.Equal(4, flow.CurrentNodeID);
			UIConversationManager.Instance.Continue();
			Assert.False(ConversationManager.Instance.IsConversationActive(flow));
		}

		[Fact]
		public void ScriptsRunWhenTheirConditionPassesAndUnknownGlobalScriptsRunNothing()
		{
			TestScene.Boot();
			ScriptCall set = new ScriptCall();
			set.Data.FullName = "Void SetGlobalValue(String, Int32)";
			set.Data.Parameters.AddRange(new[] { "n_Script_Ferry_Fare", "5" });
			set.Conditional.Components.Add(Call("Boolean AlwaysFalse()"));
			ScriptCall unknown = new ScriptCall();
			unknown.Data.FullName = "Void CallGlobalScript(Guid)";
			unknown.Data.Parameters.Add(Guid.NewGuid().ToString());
			// The owner is null. The AlwaysFalse conditional stops the first call, and the unknown
			// global script runs nothing without throwing, so the fare keeps its value of 20.
			ScriptManager.ExecuteScripts(new System.Collections.Generic.List<ScriptCall> { set, unknown }, null);
			Assert.Equal(20, GlobalVariables.Instance.GetVariable("n_Script_Ferry_Fare"));
			// With its components cleared the conditional is empty and passes, so ExecuteScript
			// writes 5.
			set.Conditional.Components.Clear();
			ScriptManager.ExecuteScript(set);
			Assert.Equal(5, GlobalVariables.Instance.GetVariable("n_Script_Ferry_Fare"));
		}

		[Fact]
		public void ChatterSaysTheLineItsConditionalsPickFromTheAbilityCast()
		{
			TestScene.Boot();
			GameObject player = GameState.PlayerCharacter.gameObject;

			// The battle cry (a fighter ability) vocalizes as its cast begins: the fighter line plays, not the wizard's.
			GenericAbility cry = player.GetComponent<AbilityList>().AddAbility(ResourceManager.GetGameDataObject<GenericAbilityGameData>(new Guid("00000000-0000-4000-8000-000000007003")), AbilitySource.Native);
			cry.PlayVocalization();
			Assert.Equal(CharacterClass.Fighter, ChatterManager.Instance.GetChatterVariable(ChatterEventType.AbilityCast));
			Assert.True(Eval("Boolean ChatterIsCharacterClass(CharacterClass)", "Fighter"));
			Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "Play_VO_Script_Player_Cast_Fighter" && e.GameObject == player);
			// The search covers every event posted since the process started, so no earlier test
			// may post the wizard line either.
			Assert.DoesNotContain(AkSoundEngine.PostedEvents, e => e.EventName == "Play_VO_Script_Player_Cast_Wizard");
		}

		[Fact]
		public void ChatterWaitsForItsSpeakerAndNeedsALine()
		{
			TestScene.Boot();
			ChatterManager chatter = ChatterManager.Instance;
			GameObject player = GameState.PlayerCharacter.gameObject;
			// A 0.1 s line fits inside the 10 frames stepped below (about 0.167 s at 1/60 s a
			// frame), so the queued line gets its turn.
			chatter.LineDuration = 0.1f;
			int played = chatter.PlayedChatter.Count;

			// The player's chatter file has no line for resting: nothing is said and the speaker stays free.
			chatter.StartSoundSetChatter(ChatterEventType.Rest, player);
			Assert.False(chatter.IsSpeaking(player));
			// Selected plays at once. Confirm, asked with false while the player speaks, is never
			// played. InventoryFull, asked with true, waits and plays once the first line ends.
			// That is why the count rises by one now and by two after the frames.
			chatter.StartSoundSetChatter(ChatterEventType.Selected, player);
			chatter.StartSoundSetChatter(ChatterEventType.Confirm, player, false);
			chatter.StartSoundSetChatter(ChatterEventType.InventoryFull, player, true);
			Assert.Equal(played + 1, chatter.PlayedChatter.Count);
			TestScene.Frames(10);
			Assert.Equal(played + 2, chatter.PlayedChatter.Count);
			Assert.Equal(ChatterEventType.InventoryFull, chatter.PlayedChatter[played + 1].EventType);
			Assert.Equal("Play_VO_Script_Player_Inventory_Full", AkSoundEngine.PostedEvents[AkSoundEngine.PostedEvents.Count - 1].EventName);
		}
	}
}
