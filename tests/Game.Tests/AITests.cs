/*
 * Tests for the AI layer: each test boots the test scene with TestScene.Boot, sets up characters,
 * behaviours or data, then steps the simulation with TestScene.Frames and checks the behaviour
 * stack, the Mover and positions. Behaviours come from the AIBehaviorManager pool and run once
 * pushed onto a controller's BehaviorStack, so a test pushes and then advances frames before
 * asserting. Several tests change static state that outlives them, such as Preferences fields,
 * team relationships, GameState.InCombat, the CustomAIBehaviorManager lists and the AI save folder
 * on disk. The tests that write files delete that folder themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Game.AI;
using Game.GameData;
using Game.UI;
using Newtonsoft.Json.Linq;
using Onyx;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Game.Tests
{
	public class AITests
	{
		/// <summary>
		/// The targeting filter and preference IDs that the preset's first action carries. Tests
		/// compare the action's TargetingFilter and TargetingPreference by these IDs rather than by
		/// reference.
		/// </summary>
		private static readonly Guid HostileFilterID = new Guid("00000000-0000-4000-8000-000000008203");
		private static readonly Guid AnyPreferenceID = new Guid("00000000-0000-4000-8000-000000008204");

		/// <summary>
		/// Distance on the ground plane only, dropping y, so a height gap between a character's
		/// transform and its goal doesn't count. Example: a=(3,5,4), b=(0,0,0) gives sqrt(9+16)=5,
		/// and the 5 in y is ignored.
		/// </summary>
		private static float Distance2D(Vector3 a, Vector3 b)
		{
			return new Vector2(a.x - b.x, a.z - b.z).magnitude;
		}

		[Fact]
		public void NpcPatrolsBetweenWaypointsEachFrame()
		{
			TestScene.Boot();
			AIController ai = Host.Start.Npc.GetComponent<AIController>();
			// Thirty frames are enough for the NPC to reach its first waypoint, which the two
			// asserts below check through the behaviour type and the state.
			TestScene.Frames(30);
			// It stands on the first waypoint: the move state finished and the use-waypoint state runs.
			Assert.Equal(AIBehaviorType.Patrol, ai.GetCurrentBehaviorType());
			Assert.IsType<UseWaypointState>(ai.BehaviorStack.CurrentBehavior.CurrentState);
			// After 120 more frames the NPC has left the waypoint and is moving again, and a z
			// above 1 shows it has gone along +z.
			TestScene.Frames(120);
			Assert.IsType<MoveToWaypointState>(ai.BehaviorStack.CurrentBehavior.CurrentState);
			Assert.True(Host.Start.Npc.transform.position.z > 1f);
			// The wait is capped at 400 frames so a stuck NPC fails the test instead of hanging
			// it, and it stops on the first frame the use-waypoint state is current.
			for (int i = 0; i < 400 && !(ai.BehaviorStack.CurrentBehavior.CurrentState is UseWaypointState); i++)
			{
				TestScene.Frames(1);
			}
			Assert.True(Distance2D(Host.Start.Npc.transform.position, Host.Start.NpcDestination) < 0.6f);
		}

		[Fact]
		public void BehaviourParamsArePooledAndReset()
		{
			TestScene.Boot();
			// Move behaviours are pooled: allocating one hands out a behaviour whose AIParams is a
			// MoveParams.
			AIBehavior move = AIBehaviorManager.AllocateBehavior(AIBehaviorType.Move);
			MoveParams moveParams = Assert.IsType<MoveParams>(move.AIParams);
			moveParams.SetPosition(new Vector3(1f, 0f, 2f));
			moveParams.SetRadius(3f);
			moveParams.MovementType = MovementType.Walk;
			// Freeing returns the behaviour to the pool. The next Move allocation hands back the
			// very same params object, so anyone still holding moveParams after freeing shares it
			// with the new user.
			AIManager.Instance.FreeAIBehavior(move);

			AIBehavior again = AIBehaviorManager.AllocateBehavior(AIBehaviorType.Move);
			Assert.Same(moveParams, again.AIParams);
			// The old reference is read after reallocation, which proves the reset happened in
			// place: position back to zero, radius to 0 and movement type to Run, whatever the
			// previous user set.
			Assert.Equal(Vector3.zero, moveParams.GetPosition());
			Assert.Equal(0f, moveParams.GetRadius());
			Assert.Equal(MovementType.Run, moveParams.MovementType);
		}

		[Fact]
		public void PushedMoveBehaviourRunsAndPopsBackToDefault()
		{
			Host.Start.Report report = TestScene.Boot();
			AIController ai = report.Player.GetComponent<AIController>();
			TestScene.Frames(2);
			AIBehavior move = AIBehaviorManager.AllocateBehavior(AIBehaviorType.Move);
			// Goal (0,0,-3) with an arrival radius of 0.2. The later check allows 0.5, which
			// leaves room beyond the radius.
			move.AIParams.SetPosition(new Vector3(0f, 0f, -3f));
			move.AIParams.SetRadius(0.2f);
			// The pushed Move sits on top of the stack and becomes the current behaviour within
			// two frames, putting the controller in a moving state.
			ai.BehaviorStack.PushBehavior(move);
			TestScene.Frames(2);
			Assert.Equal(AIBehaviorType.Move, ai.GetCurrentBehaviorType());
			Assert.True(ai.IsInMovingState());
			TestScene.Frames(150);
			Assert.True(Distance2D(report.Player.transform.position, new Vector3(0f, 0f, -3f)) < 0.5f);
			// Once the player arrives, Move is no longer the current behaviour, so the behaviour
			// below it on the stack has taken over.
			Assert.NotEqual(AIBehaviorType.Move, ai.GetCurrentBehaviorType());
		}

		[Fact]
		public void MoverPathsStopsAndIsPushed()
		{
			Host.Start.Report report = TestScene.Boot();
			Mover mover = report.Player.GetComponent<Mover>();
			TestScene.Frames(2);
			// PathToDestination returns true when it accepts the goal, and HasGoal stays set while
			// the mover walks.
			Assert.True(mover.PathToDestination(new Vector3(-4f, 0f, 0f), 0.1f, false));
			Assert.True(mover.HasGoal);
			TestScene.Frames(30);
			float x = report.Player.transform.position.x;
			Assert.True(x < -0.5f);
			// The x reached after 30 frames is recorded first. Ten frames after Stop it must match
			// to 3 decimal places, so stopping leaves no drift.
			mover.Stop();
			TestScene.Frames(10);
			Assert.Equal(x, report.Player.transform.position.x, 3);

			Vector3 start = report.Player.transform.position;
			// The push must carry the player exactly 2 units along +z (to 2 decimals) within 30
			// frames. Afterwards the controller is no longer in the PushedBack behaviour.
			mover.Push(null, Vector3.forward, 2f, 10f, true, false);
			TestScene.Frames(30);
			Assert.Equal(start.z + 2f, report.Player.transform.position.z, 2);
			Assert.NotEqual(AIBehaviorType.PushedBack, report.Player.GetComponent<AIController>().GetCurrentBehaviorType());
		}

		[Fact]
		public void DistancePreferencePicksNearestAndFarthest()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(1);
			Faction near = report.Player.GetComponent<Faction>();
			Faction far = Host.Start.Npc.GetComponent<Faction>();
			// Preferences holds its inputs in static fields. AttackingAIController is the NPC,
			// moved to (1,0,0), and distances are judged for it.
			Preferences.AttackingAIController = Host.Start.Npc.GetComponent<AIController>();
			Host.Start.Npc.transform.position = new Vector3(1f, 0f, 0f);
			// A second character at (20,0,0), 19 units from the NPC, is the far target, and it
			// replaces the NPC's own Faction in far.
			GameObject other = Host.Start.SpawnCharacter("Far", Host.Start.PlayerCharacterID, false);
			other.transform.position = new Vector3(20f, 0f, 0f);
			far = other.GetComponent<Faction>();
			// The far target is listed first, so picking the nearest can't pass just by taking the
			// list's first entry.
			Preferences.PotentialTargets = new List<Faction> { far, near };
			Preferences.PreferredTargetsContainer = new List<Faction>();

			// Each Find call adds its pick to PreferredTargetsContainer. The list is cleared
			// between calls so each assert sees exactly one entry.
			Preferences.FindTargetWhereDistanceIs(Targeting.FindType.Lowest);
			Assert.Equal(new List<Faction> { near }, Preferences.PreferredTargetsContainer);
			Preferences.PreferredTargetsContainer.Clear();
			Preferences.FindTargetWhereDistanceIs(Targeting.FindType.Highest);
			Assert.Equal(new List<Faction> { far }, Preferences.PreferredTargetsContainer);
		}

		[Fact]
		public void FormationsGivePositions()
		{
			TestScene.Boot();
			FormationManager formations = FormationManager.Instance;
			// The manager holds the standard formations plus two custom ones.
			Assert.Equal(FormationManager.StandardFormationCount + 2, formations.GetFormationCount());
			FormationManager.Formation line = formations.GetCurrentFormation();
			// The current formation puts index 0 on the origin, and indices 1 and 2 mirror each
			// other in x, behind the leader at negative z.
			Assert.Equal(Vector3.zero, line.GetPositionByIndex(0));
			Vector3 left = line.GetPositionByIndex(1);
			Vector3 right = line.GetPositionByIndex(2);
			Assert.Equal(-left.x, right.x);
			Assert.True(left.z < 0f);

			// The JSON save holds each custom formation's positions.
			Vector3 custom = formations.GetFormation(FormationManager.StandardFormationCount).GetPositionByIndex(1);
			JObject json = JObject.Parse(SaveLoadManager.SaveJson(formations));
			Assert.Equal(custom.z, (float)json["m_serializedCustomFormation1"][1]["z"]);
		}

		[Fact]
		public void CustomAIPresetsAndUserFilesLoadDuplicateGenerateAndSave()
		{
			TestScene.Boot();
			// The static package list is emptied before the reload, so the presets are rebuilt
			// from an empty list.
			CustomAIBehaviorManager.AllPreDefinedAbilityPackages.Clear();
			TestScene.ReloadPresetAIBehaviors();

			CustomAIBehavior preset = CustomAIBehaviorManager.GetBehavior(new Guid("00000000-0000-4000-8000-000000008205"));
			// Presets are read-only and limited to the Fighter class.
			Assert.False(preset.CanEdit);
			Assert.Equal(new List<CharacterClass> { CharacterClass.Fighter }, preset.SupportedClasses);
			// Root, the rule's conditional node, its action node and the action's targeting node.
			AIDecisionTreeData tree = preset.GeneratedDecisionTree;
			// The generated tree takes the behaviour's Guid as its ID. Node 1's first link points
			// at node 2, the action.
			Assert.Equal(preset.Guid, tree.ID);
			Assert.Equal(4, tree.Nodes.Count);
			Assert.IsType<AIActionData>(tree.Nodes[2]);
			Assert.Equal(2, tree.Nodes[1].Links[0].ToNodeID);

			// Duplicate makes an editable copy with a new Guid. Only the copy goes into
			// CustomAIBehaviors, so saving writes one file with the custom extension to
			// AISaveFolder.
			CustomAIBehavior copy = preset.Duplicate();
			Assert.True(copy.CanEdit);
			Assert.NotEqual(preset.Guid, copy.Guid);
			CustomAIBehaviorManager.CustomAIBehaviors.Add(copy);
			CustomAIBehaviorManager.SaveAllCustomBehaviors();
			Assert.Single(Directory.GetFiles(CustomAIBehaviorManager.AISaveFolder, "*" + CustomAIBehaviorManager.CustomBehaviorFileExtention));

			CustomAIBehaviorManager.CustomAIBehaviors.Clear();
			// Reloading from disk brings back the copy's name, its action's ability reference and
			// a four-node tree. The list ends with two entries, one more than the single file
			// written.
			CustomAIBehaviorManager.LoadAllCustomBehaviors();
			CustomAIBehavior loaded = CustomAIBehaviorManager.GetBehavior(copy.Guid);
			Assert.Equal(copy.Name, loaded.Name);
			Assert.Equal(preset.ConditionalActionSets[0].ActionSets[0].AbilityReference, loaded.ConditionalActionSets[0].ActionSets[0].AbilityReference);
			Assert.Equal(4, loaded.GeneratedDecisionTree.Nodes.Count);
			Assert.Equal(2, CustomAIBehaviorManager.CustomAIBehaviors.Count);
			// The save folder is shared on disk, so it is removed to keep saved files from
			// reaching later tests.
			Directory.Delete(CustomAIBehaviorManager.AISaveFolder, true);
		}

		[Fact]
		public void UserBehaviourLoadsWithoutTheRuleWhoseDataIsGone()
		{
			TestScene.Boot();
			TestScene.ReloadPresetAIBehaviors();
			CustomAIBehavior copy = CustomAIBehaviorManager.GetBehavior(new Guid("00000000-0000-4000-8000-000000008205")).Duplicate();
			// A rule whose two conditions and whose action no longer name any game data.
			AIConditionalActionSet gone = new AIConditionalActionSet();
			gone.ConditionalSets.Add(new AIConditionalSet());
			gone.ConditionalSets.Add(new AIConditionalSet());
			gone.ActionSets.Add(new AIActionSet());
			copy.ConditionalActionSets.Add(gone);
			CustomAIBehaviorManager.CustomAIBehaviors.Add(copy);
			CustomAIBehaviorManager.SaveAllCustomBehaviors();

			CustomAIBehaviorManager.CustomAIBehaviors.Clear();
			CustomAIBehaviorManager.LoadAllCustomBehaviors();
			// The folder is deleted before the asserts, so it goes away even when an assert fails.
			Directory.Delete(CustomAIBehaviorManager.AISaveFolder, true);
			CustomAIBehavior loaded = CustomAIBehaviorManager.GetBehavior(copy.Guid);
			Assert.NotNull(loaded);
			// Loading keeps the behaviour but drops the empty rule, leaving only the preset's one
			// rule.
			Assert.Single(loaded.ConditionalActionSets);
		}

		[Fact]
		public void PartyMemberGivenTheFighterPresetSwingsAndAttacksWhileItsActionCoolsDown()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(2);
			AIController member = report.Player.GetComponent<AIController>();
			Health health = Host.Start.Npc.GetComponent<Health>();
			// The member has learnt the preset's power strike and is given the preset in the AI customizer.
			member.CharacterStats.AddAbility(ResourceManager.GetGameDataObject<GenericAbilityGameData>(new Guid("00000000-0000-4000-8000-000000007021")), AbilitySource.Progression);
			UIAiCustomizerManager customizer = UIAiCustomizerManager.Instance;
			// The preset is assigned to the member's first behaviour slot between ShowWindow and
			// HideWindow, the way a player would do it in the customizer.
			customizer.ShowWindow();
			customizer.GetOrInitializePartyMemberBehaviorSettings(member.CharacterStats).Behaviors[0] = CustomAIBehaviorManager.GetBehavior(new Guid("00000000-0000-4000-8000-000000008205"));
			customizer.HideWindow();
			// The NPC is put 1.5 units away in x and made hostile to the member's team.
			Host.Start.Npc.transform.position = report.Player.transform.position + new Vector3(1.5f, 0f, 0f);
			TeamManager.Instance.SetRelationship(member.Faction.CurrentTeam, Host.Start.Npc.GetComponent<Faction>().CurrentTeam, Relationship.Hostile);
			// Pushing PreparingToAct makes the member choose an action on the next frame. One
			// frame later it is casting the preset's ability at the NPC.
			member.BehaviorStack.PushBehavior(AIBehaviorManager.AllocateBehavior(AIBehaviorType.PreparingToAct));
			TestScene.Frames(1);
			CastAction strike = Assert.IsType<CastAction>(member.GetCurrentAction());
			Assert.Equal("Ability_PowerStrike", strike.Ability.GenericAbilityData.DebugName);
			Assert.Same(Host.Start.Npc, member.CurrentTarget);
			// While the strike cools down for 2 s, the member swings its weapon.
			for (int i = 0; i < 60 && !(member.GetCurrentAction() is AttackAction); i++)
			{
				TestScene.Frames(1);
			}
			Assert.Same(Host.Start.Npc, Assert.IsType<AttackAction>(member.GetCurrentAction()).GetTarget());
			TestScene.Frames(60);
			// Sixty more frames of attacks must have lowered the NPC's health.
			Assert.True(health.CurrentHealth < health.MaxHealth);
		}

		[Fact]
		public void NpcIgnoresHostilesBeyondPerceptionAndStopsOnceItsTargetFalls()
		{
			Host.Start.Report report = TestScene.Boot();
			AIController npc = Host.Start.Npc.GetComponent<AIController>();
			Health health = report.Player.GetComponent<Health>();
			TestScene.Frames(2);
			TeamManager.Instance.SetRelationship(report.Player.GetComponent<Faction>().CurrentTeam, npc.Faction.CurrentTeam, Relationship.Hostile);
			// The NPC is placed one unit beyond its PerceptionDistance, and for 30 frames it keeps
			// patrolling and the player stays at full health.
			Host.Start.Npc.transform.position = report.Player.transform.position + new Vector3(npc.CharacterStats.PerceptionDistance + 1f, 0f, 0f);
			TestScene.Frames(30);
			Assert.Equal(AIBehaviorType.Patrol, npc.GetCurrentBehaviorType());
			Assert.Equal(health.MaxHealth, health.CurrentHealth);

			// Within it, the NPC turns on the player at once and fights it until it falls.
			Host.Start.Npc.transform.position = report.Player.transform.position + new Vector3(3f, 0f, 0f);
			TestScene.Frames(1);
			Assert.True(npc.IsFighting);
			Assert.Same(report.Player, npc.CurrentTarget);
			// The fight is capped at 1200 frames so a fight that never ends fails the test instead
			// of hanging it.
			for (int i = 0; i < 1200 && !health.IsDeadOrUnconscious; i++)
			{
				TestScene.Frames(1);
			}
			Assert.True(health.IsDeadOrUnconscious);
			// A fallen target is not attacked again: the NPC waits in combat with nothing to do.
			TestScene.Frames(60);
			// After the target falls, the NPC stays in PreparingToAct, in CombatWaitState, instead
			// of starting a new attack.
			Assert.Equal(AIBehaviorType.PreparingToAct, npc.GetCurrentBehaviorType());
			Assert.IsType<CombatWaitState>(npc.BehaviorStack.CurrentBehavior.CurrentState);
		}

		[Fact]
		public void CastOfAnAbilityWithoutAnAttackEndsInsteadOfHanging()
		{
			Host.Start.Report report = TestScene.Boot();
			AIController npc = Host.Start.Npc.GetComponent<AIController>();
			TestScene.Frames(2);
			// A copy of the preset uses a battle cry the NPC has learnt.
			GenericAbilityGameData cry = ResourceManager.GetGameDataObject<GenericAbilityGameData>(new Guid("00000000-0000-4000-8000-000000007003"));
			npc.CharacterStats.AddAbility(cry, AbilitySource.Progression);
			CustomAIBehavior copy = CustomAIBehaviorManager.GetBehavior(new Guid("00000000-0000-4000-8000-000000008205")).Duplicate();
			// The copy's action uses the battle cry instead, and its generated tree replaces the
			// NPC's decision trees, so the NPC's choices come only from that rule.
			copy.ConditionalActionSets[0].ActionSets[0].SetAbility(cry);
			npc.SetDecisionTrees(new[] { copy.GenerateDecisionTree() });
			Host.Start.Npc.transform.position = report.Player.transform.position + new Vector3(1.5f, 0f, 0f);
			TeamManager.Instance.SetRelationship(report.Player.GetComponent<Faction>().CurrentTeam, npc.Faction.CurrentTeam, Relationship.Hostile);
			// The battle cry has no attack to wind up or follow through: the cast is popped.
			bool cast = false, backToPreparing = false, followThrough = false;
			for (int i = 0; i < 20; i++)
			{
				TestScene.Frames(1);
				cast |= npc.GetCurrentBehaviorType() == AIBehaviorType.Cast;
				backToPreparing |= cast && npc.GetCurrentBehaviorType() == AIBehaviorType.PreparingToAct;
				followThrough |= npc.GetCurrentBehaviorType() == AIBehaviorType.Cast && npc.BehaviorStack.CurrentBehavior.CurrentState is AttackFollowThroughState;
			}
			Assert.True(cast && backToPreparing);
			Assert.False(followThrough);
		}

		[Fact]
		public void PresetShownInTheEditorStaysAsItIsAndItsCopyKeepsItsTargeting()
		{
			TestScene.Boot();
			TestScene.ReloadPresetAIBehaviors();
			TestScene.Frames(1);
			UIAIBehaviorEditor editor = UIAIBehaviorEditor.Instance;
			// The editor opens on the preset, whose first action carries the hostile filter and
			// the any preference.
			Assert.True(editor.ShowWindow());
			CustomAIBehavior preset = editor.GetCurrentBehavior();
			AIActionSet action = preset.ConditionalActionSets[0].ActionSets[0];
			Assert.Equal(HostileFilterID, action.TargetingFilter.ID);
			Assert.Equal(AnyPreferenceID, action.TargetingPreference.ID);

			// CopyBehavior makes the copy current. Its action refers to the same filter and
			// preference objects as the preset's, not clones.
			editor.CopyBehavior(preset);
			CustomAIBehavior copy = editor.GetCurrentBehavior();
			Assert.Same(action.TargetingFilter, copy.ConditionalActionSets[0].ActionSets[0].TargetingFilter);
			Assert.Same(action.TargetingPreference, copy.ConditionalActionSets[0].ActionSets[0].TargetingPreference);
			// Reloading from the folder finds the copy afterwards, so it has been written to disk
			// by the time the editor is hidden, with its targeting IDs intact.
			Assert.True(editor.HideWindow());
			CustomAIBehaviorManager.CustomAIBehaviors.Clear();
			CustomAIBehaviorManager.LoadAllCustomBehaviors();
			AIActionSet saved = CustomAIBehaviorManager.GetBehavior(copy.Guid).ConditionalActionSets[0].ActionSets[0];
			Assert.Equal(HostileFilterID, saved.TargetingFilter.ID);
			Assert.Equal(AnyPreferenceID, saved.TargetingPreference.ID);
			Directory.Delete(CustomAIBehaviorManager.AISaveFolder, true);
		}

		[Fact]
		public void ChoosingAnAbilityKeepsOnlyTheTargetingItSupports()
		{
			TestScene.Boot();
			CustomAIBehavior copy = CustomAIBehaviorManager.GetBehavior(new Guid("00000000-0000-4000-8000-000000008205")).Duplicate();
			AIActionSet action = copy.ConditionalActionSets[0].ActionSets[0];
			// An attack that may hit anyone may be aimed at hostiles: the hostile filter stays.
			action.SetAbility(ResourceManager.GetGameDataObject<GenericAbilityGameData>(new Guid("00000000-0000-4000-8000-000000007020")));
			Assert.Equal(HostileFilterID, action.TargetingFilter.ID);
			Assert.Equal(AnyPreferenceID, action.TargetingPreference.ID);
			// An ability without an attack is used on oneself.
			action.SetAbility(ResourceManager.GetGameDataObject<GenericAbilityGameData>(new Guid("00000000-0000-4000-8000-000000000051")));
			// For the ability without an attack, both are swapped for the self-targeting pair the
			// existing comment describes.
			Assert.Equal(new Guid("00000000-0000-4000-8000-000000013002"), action.TargetingFilter.ID);
			Assert.Equal(new Guid("00000000-0000-4000-8000-000000013003"), action.TargetingPreference.ID);
		}

		[Fact]
		public void MoveFollowsAMovingTarget()
		{
			Host.Start.Report report = TestScene.Boot();
			AIController ai = report.Player.GetComponent<AIController>();
			// A bare GameObject is enough as a Move target.
			GameObject marker = new GameObject("Marker");
			marker.transform.position = new Vector3(0f, 0f, 3f);
			TestScene.Frames(2);
			AIBehavior move = AIBehaviorManager.AllocateBehavior(AIBehaviorType.Move);
			move.AIParams.SetTargetObject(marker);
			move.AIParams.SetRadius(0.3f);
			ai.BehaviorStack.PushBehavior(move);
			TestScene.Frames(20);
			// The marker moves after 20 frames. Within 150 more the player must end within 0.6 of
			// its new spot with Move finished, so the goal follows the target object rather than
			// its first position.
			marker.transform.position = new Vector3(-3f, 0f, 3f);
			TestScene.Frames(150);
			Assert.True(Distance2D(report.Player.transform.position, marker.transform.position) < 0.6f);
			Assert.NotEqual(AIBehaviorType.Move, ai.GetCurrentBehaviorType());
		}

		[Fact]
		public void MoverSoftSteersAroundAStandingCharacter()
		{
			Host.Start.Report report = TestScene.Boot();
			GameObject blocker = Host.Start.SpawnCharacter("Blocker", Host.Start.PlayerCharacterID, false);
			// The blocker stands at (0,0,3) on the z axis, the line the goal (0,0,6) lies on.
			blocker.transform.position = new Vector3(0f, 0f, 3f);
			TestScene.Frames(2);
			AIBehavior move = AIBehaviorManager.AllocateBehavior(AIBehaviorType.Move);
			move.AIParams.SetPosition(new Vector3(0f, 0f, 6f));
			move.AIParams.SetRadius(0.2f);
			report.Player.GetComponent<AIController>().BehaviorStack.PushBehavior(move);
			// Walking straight it would pass through the blocker; it bends aside to one mover radius.
			float closest = float.MaxValue;
			for (int i = 0; i < 120; i++)
			{
				TestScene.Frames(1);
				closest = Mathf.Min(closest, Distance2D(report.Player.transform.position, blocker.transform.position));
			}
			Assert.True(closest > 0.45f);
			Assert.True(Distance2D(report.Player.transform.position, new Vector3(0f, 0f, 6f)) < 0.5f);
		}
		[Fact]
		public void MoverClusterSteersAroundAGroupOfEnemies()
		{
			Host.Start.Report report = TestScene.Boot();
			GameObject left = Host.Start.SpawnCharacter("Left", Host.Start.PlayerCharacterID, false);
			left.transform.position = new Vector3(-0.5f, 0f, 3f);
			GameObject right = Host.Start.SpawnCharacter("Right", Host.Start.PlayerCharacterID, false);
			right.transform.position = new Vector3(0.6f, 0f, 3f);
			// Only the left character is made hostile, and ForceCombatPathing makes the mover use
			// its combat pathing.
			TeamManager.Instance.SetRelationship(report.Player.GetComponent<Faction>().CurrentTeam, left.GetComponent<Faction>().CurrentTeam, Relationship.Hostile);
			TestScene.Frames(2);
			report.Player.GetComponent<Mover>().ForceCombatPathing = true;
			AIBehavior move = AIBehaviorManager.AllocateBehavior(AIBehaviorType.Move);
			move.AIParams.SetPosition(new Vector3(0f, 0f, 6f));
			move.AIParams.SetRadius(0.2f);
			report.Player.GetComponent<AIController>().BehaviorStack.PushBehavior(move);
			// The gap between the two is narrower than the mover: it walks around both, never touching one.
			float closest = float.MaxValue;
			for (int i = 0; i < 130; i++)
			{
				TestScene.Frames(1);
				Vector3 position = report.Player.transform.position;
				closest = Mathf.Min(closest, Mathf.Min(Distance2D(position, left.transform.position), Distance2D(position, right.transform.position)));
			}
			Assert.True(closest > 0.95f);
			Assert.True(Distance2D(report.Player.transform.position, new Vector3(0f, 0f, 6f)) < 0.5f);
		}

		[Fact]
		public void CombatPathIsFoundPastARingOfCharacters()
		{
			Host.Start.Report report = TestScene.Boot();
			// Sixteen characters stand in a ring around the way, each in sight of most others.
			for (int i = 0; i < 16; i++)
			{
				GameObject other = Host.Start.SpawnCharacter("Other " + i, Host.Start.PlayerCharacterID, false);
				// Spacing is π/8 (22.5°) with a half-step offset, so no character sits on the z
				// axis. Example: i=0 gives 11.25°, so x≈1.37 and z≈14.87. The ring has radius 7
				// around (0,0,8), and the goal (0,0,16) lies one unit outside it.
				float angle = (i + 0.5f) * Mathf.PI / 8f;
				other.transform.position = new Vector3(7f * Mathf.Sin(angle), 0f, 8f + 7f * Mathf.Cos(angle));
			}
			TestScene.Frames(2);
			Mover mover = report.Player.GetComponent<Mover>();
			// InCombat is on for the single frame in which the path is sought, then turned off.
			// The test passes only if that frame raised no exception and the mover has a goal.
			GameState.InCombat = true;
			AIBehavior move = AIBehaviorManager.AllocateBehavior(AIBehaviorType.Move);
			move.AIParams.SetPosition(new Vector3(0f, 0f, 16f));
			move.AIParams.SetRadius(0.2f);
			report.Player.GetComponent<AIController>().BehaviorStack.PushBehavior(move);
			int exceptions = EngineHost.ExceptionCount;
			TestScene.Frames(1);
			GameState.InCombat = false;
			Assert.Equal(exceptions, EngineHost.ExceptionCount);
			Assert.True(mover.HasGoal);
		}

		[Fact]
		public void MoveOpensTheClosedDoorThatBlocksItsPath()
		{
			TestScene.Boot();
			// Eighteen doors far away and one in the way: the door network holds them all.
			for (int i = 0; i < 18; i++)
			{
				// Eighteen doors spread from x=20 to x=71 along z=20, well off the walker's route.
				new GameObject("Far Door " + i).AddComponent<Door>().transform.position = new Vector3(20f + 3f * i, 0f, 20f);
			}
			GameObject doorObject = new GameObject("Door");
			// The object stays inactive while its obstacle and Door are set up. In Unity,
			// components added to an inactive object don't get Awake until it is activated, so
			// they start with the final settings.
			doorObject.SetActive(false);
			doorObject.transform.position = new Vector3(-6f, 0f, 3f);
			NavMeshObstacle obstacle = doorObject.AddComponent<NavMeshObstacle>();
			obstacle.carving = true;
			// A carving obstacle 2 wide at z=3 cuts the straight route from (-6,0,-4) to (-6,0,6).
			// The handle sits one unit in front of it, on the walker's side.
			obstacle.size = new Vector3(2f, 2f, 0.2f);
			Door door = doorObject.AddComponent<Door>();
			door.UseRadius = 2.5f;
			door.InteractionObject = new GameObject("Door Handle");
			door.InteractionObject.transform.position = new Vector3(-6f, 0f, 2f);
			doorObject.SetActive(true);
			GameObject walker = Host.Start.SpawnCharacter("Walker", Host.Start.PlayerCharacterID, false);
			walker.transform.position = new Vector3(-6f, 0f, -4f);
			TestScene.Frames(2);
			AIController ai = walker.GetComponent<AIController>();
			AIBehavior move = AIBehaviorManager.AllocateBehavior(AIBehaviorType.Move);
			move.AIParams.SetPosition(new Vector3(-6f, 0f, 6f));
			move.AIParams.SetRadius(0.2f);
			ai.BehaviorStack.PushBehavior(move);
			TestScene.Frames(1);
			// The closed door cuts the path: the walker heads for the door, opens it, waits for it and walks through.
			Assert.Same(door, walker.GetComponent<Mover>().BlockedByDoor);
			// The wait is capped at 100 frames, until the walker reaches WaitForClearPath. By then
			// the door is open and its obstacle disabled, while the walker is still short of it at
			// z < -1.
			for (int i = 0; i < 100 && ai.GetCurrentBehaviorType() != AIBehaviorType.WaitForClearPath; i++)
			{
				TestScene.Frames(1);
			}
			Assert.Equal(OCLState.Open, door.CurrentState);
			Assert.False(obstacle.enabled);
			Assert.True(walker.transform.position.z < -1f);
			TestScene.Frames(150);
			Assert.True(Distance2D(walker.transform.position, new Vector3(-6f, 0f, 6f)) < 0.5f);
		}

		[Fact]
		public void PhantomMoverHoldsASpotUntilFreed()
		{
			Host.Start.Report report = TestScene.Boot();
			Mover mover = report.Player.GetComponent<Mover>();
			Vector3 spot = new Vector3(3f, 0f, -3f);
			// A phantom of radius 0.5 holds the spot, and it is in place after one frame.
			GameObject phantom = PathFindingManager.Instance.PhantomMoverManager.Allocate(spot, 0.5f);
			TestScene.Frames(1);
			// A spot beside the phantom is pushed out of it, to the sum of the radii and the buffer.
			Vector3 beside = spot + new Vector3(0.2f, 0f, 0f);
			// Example: spot.x=3, so the point beside it at x=3.2 is pushed out to 4.05.
			Assert.Equal(spot.x + 1.05f, mover.GetUnoccupiedPosition(beside, false).x, 3);
			PathFindingManager.Instance.PhantomMoverManager.Free(phantom);
			TestScene.Frames(1);
			// Once the phantom is freed, the same point is returned unchanged.
			Assert.Equal(beside, mover.GetUnoccupiedPosition(beside, false));
		}
	}
}
