/*
 * Checks the core the game runs on: per-frame dispatch to OnyxBehavior subclasses in their set
 * execution order, object IDs that survive binary and JSON round trips, AI flowcharts run with
 * pooled states and behaviours, and the AI data registry. Each test starts with TestScene.Boot and
 * moves time on with TestScene.Frames, so results that depend on frames are read only after the
 * frames that produce them. The probe classes record what they receive in the static Calls list,
 * and each test clears it before the part it asserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Game.GameData;
using Newtonsoft.Json.Linq;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CoreTests
	{
		// Behaviours that note their Onyx calls, of two types with their own execution order.
		public static readonly List<string> Calls = new List<string>();

		/// <summary>
		/// Only this probe overrides OnyxAwake and OnyxStart, so awake and start entries in Calls
		/// can come only from it; Calls is static and shared by every probe and test.
		/// </summary>
		public class EarlyProbe : OnyxBehavior
		{
			protected override void OnyxAwake() { Calls.Add("early awake"); }
			protected override void OnyxStart() { Calls.Add("early start"); }
			protected override void OnyxUpdate() { Calls.Add("early update"); }
			protected override void OnyxLateUpdate() { Calls.Add("early late"); }
		}

		public class LateProbe : OnyxBehavior
		{
			protected override void OnyxUpdate() { Calls.Add("late update"); }
			protected override void OnyxLateUpdate() { Calls.Add("late late"); }
		}

		[Fact]
		public void OnyxBehaviorsGetTheirCallsEachFrameInExecutionOrder()
		{
			TestScene.Boot();
			Assert.NotNull(GameState.Instance);
			Assert.NotNull(RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.Temporary));
			// The set orders decide dispatch, not the order of AddComponent: LateProbe is added
			// first, yet its calls follow EarlyProbe's in every frame.
			ScriptExecutionOrder.SetOrder(typeof(EarlyProbe), -100);
			ScriptExecutionOrder.SetOrder(typeof(LateProbe), 100);
			Calls.Clear();
			GameObject go = new GameObject("Probe");
			go.AddComponent<LateProbe>();
			go.AddComponent<EarlyProbe>();
			// Awake has already run inside AddComponent, before any frame; start waits for the
			// first frame.
			Assert.Equal(new[] { "early awake" }, Calls);

			// Over two frames, start comes once, just before the first update, and each frame runs
			// every update before any late update.
			TestScene.Frames(2);
			Assert.Equal(new[] { "early awake", "early start", "early update", "late update", "early late", "late late",
				"early update", "late update", "early late", "late late" }, Calls);

			// A disabled behaviour leaves the dispatch.
			go.GetComponent<EarlyProbe>().enabled = false;
			// Cleared after disabling, so the list holds only the frame in which EarlyProbe is
			// out.
			Calls.Clear();
			TestScene.Frames(1);
			Assert.Equal(new[] { "late update", "late late" }, Calls);
		}

		// A behaviour that, on its first update, brings in another behaviour (as spawning code does).
		public class SpawningProbe : OnyxBehavior
		{
			protected override void OnyxUpdate()
			{
				Calls.Add("spawner update");
				// The check keeps the spawner from adding one more LateProbe on every later frame.
				if (GetComponent<LateProbe>() == null)
				{
					gameObject.AddComponent<LateProbe>();
				}
			}
		}

		[Fact]
		public void BehaviourJoiningDuringDispatchRunsFromTheNextFrame()
		{
			TestScene.Boot();
			ScriptExecutionOrder.SetOrder(typeof(SpawningProbe), -200);
			ScriptExecutionOrder.SetOrder(typeof(LateProbe), 100);
			GameObject go = new GameObject("Spawner");
			go.AddComponent<SpawningProbe>();
			// The frame in which LateProbe is added is dropped; only the next frame is asserted,
			// with the new probe after the spawner because of the orders set above.
			TestScene.Frames(1);
			Calls.Clear();
			TestScene.Frames(1);
			Assert.Equal(new[] { "spawner update", "late update", "late late" }, Calls);

			// A destroyed behaviour leaves the dispatch.
			UnityEngine.Object.Destroy(go.GetComponent<SpawningProbe>());
			// Destroy takes effect at the end of the frame, so one frame passes before the list is
			// cleared and the dispatch is checked.
			TestScene.Frames(1);
			Calls.Clear();
			TestScene.Frames(1);
			Assert.Equal(new[] { "late update", "late late" }, Calls);
		}

		[Fact]
		public void ObjectIdentityKeepsItsGuidAcrossSaveAndLoad()
		{
			TestScene.Boot();
			OnyxObject original = new OnyxObject();
			// The ID is read from the object's own save output.
			Guid id = FindID(original);
			Assert.Same(original, OnyxObject.FindObjectByID(id));

			string file = Path.Combine(Application.persistentDataPath, "coretests", "object.bin");
			// The loaded object is a new instance, yet it has the same GUID, and a lookup by that
			// ID now finds it rather than the original.
			SaveLoadManager.SaveAllPersistentDataForStructure(original, file);
			OnyxObject loaded = (OnyxObject)SaveLoadManager.LoadPersistentStructureFromFile(file);
			Assert.NotSame(original, loaded);
			Assert.True(loaded.IsUniqueID(id));
			Assert.Same(loaded, OnyxObject.FindObjectByID(id));

			// A reference to a scene object keeps the object's instance ID, in binary and JSON.
			GameObject target = new GameObject("Target");
			target.AddComponent<InstanceID>();
			Guid targetID = InstanceID.GetObjectID(target);
			Assert.NotEqual(Guid.Empty, targetID);
			// SavedGameObject holds the target through its InstanceID GUID; loading gives back the
			// very scene object, not a copy.
			SavedGameObject saved = new SavedGameObject(target);
			SaveLoadManager.SaveAllPersistentDataForStructure(saved, file);
			SavedGameObject restored = (SavedGameObject)SaveLoadManager.LoadPersistentStructureFromFile(file);
			Assert.Same(target, restored.GameObject);

			// The JSON form names the wrapper's kind by SavedGameObject.TypeID and the target by
			// its instance GUID.
			JObject json = JObject.Parse(SaveLoadManager.SaveJson(saved));
			Assert.Equal(SavedGameObject.TypeID, Guid.Parse((string)json["TypeID"]));
			Assert.Equal(targetID, Guid.Parse((string)json["InstanceID"]));

			// A version the object cannot read is refused.
			Assert.ThrowsAny<Exception>(() => new OnyxObject().Load(new BinaryReader(new MemoryStream(new byte[16])), 2));
		}

		/// <summary>
		/// Saves the object into memory, rewinds and reads the first GUID of the output, so it
		/// relies on Save writing the object's ID before anything else.
		/// </summary>
		private static Guid FindID(OnyxObject obj)
		{
			MemoryStream stream = new MemoryStream();
			obj.Save(new BinaryWriter(stream));
			stream.Position = 0;
			return PersistentUtils.ReadGuid(new BinaryReader(stream));
		}

		// Two AI state kinds of the test's own: a step that finishes on its first update, and an end.
		public class StepComponent : GameDataComponent { }
		public class EndComponent : GameDataComponent { }

		public class StepState : AIState
		{
			public override void OnEnter() { base.OnEnter(); Calls.Add("enter " + GetID()); }
			public override void Update() { Calls.Add("update " + GetID()); m_isStateFinished = true; }
			public override void OnExit() { Calls.Add("exit " + GetID()); }
		}

		public class EndState : StepState { }

		[Fact]
		public void AIBehaviorRunsItsFlowchartWithPooledStates()
		{
			TestScene.Boot();
			AIManager manager = AIManager.Instance;
			Assert.NotNull(manager);
			// Each component type is mapped to the state class built for nodes carrying it: the
			// root and the step get StepState, the end node EndState.
			manager.RegisterAIStateType(typeof(StepComponent), typeof(StepState));
			manager.RegisterAIStateType(typeof(EndComponent), typeof(EndState));

			// The root passes straight on to the step (its condition always holds); the step goes on to
			// the end once it has finished.
			AIBehaviorData data = new AIBehaviorData();
			data.DebugName = "TestFlow";
			AIStateData root = new AIStateData { NodeID = 0, Component = new StepComponent() };
			root.Links.Add(new FlowChartLink(0, 2));
			AIStateData step = new AIStateData { NodeID = 2, Component = new StepComponent() };
			step.Conditionals.Components.Add(new ConditionalExpression());
			step.Links.Add(new FlowChartLink(2, 3));
			data.Nodes.Add(root);
			data.Nodes.Add(step);
			data.Nodes.Add(new AIStateData { NodeID = 3, Component = new EndComponent() });

			GameObject owner = new GameObject("AIOwner");
			AIBehavior behavior = manager.AllocateAIBehavior(data);
			behavior.Init(owner);
			Calls.Clear();
			// In the list asserted below, the root enters and exits with no update entry, while
			// the step and the end each update once. The end node has no links, so it stays
			// current until OnExit clears it.
			behavior.OnEnter();
			behavior.Update(false);
			Assert.Equal(2, behavior.CurrentState.GetID());
			behavior.Update(false);
			Assert.IsType<EndState>(behavior.CurrentState);
			AIState end = behavior.CurrentState;
			behavior.Update(true);
			behavior.Update(false);
			behavior.OnExit();
			Assert.Null(behavior.CurrentState);
			Assert.Equal(new[] { "enter 0", "exit 0", "enter 2", "update 2", "exit 2", "enter 3", "update 3", "exit 3" }, Calls);

			// The exited state and the freed behaviour go back to the pools and are handed out again.
			Assert.Same(end, manager.AllocateAIState((AIStateData)data.GetNodeByID(3)));
			// The end state released by OnExit came back from AllocateAIState for node 3 above; a
			// freed behaviour is likewise handed out again on the next allocation.
			manager.FreeAIBehavior(behavior);
			AIBehavior again = manager.AllocateAIBehavior(data);
			// The reused behaviour comes back reset: no current state and not marked as executed.
			Assert.Same(behavior, again);
			Assert.Null(again.CurrentState);
			Assert.False(again.HasBeenExecuted);
		}

		[Fact]
		public void AIManagerRegistryKeepsTheFirstAddAndMergesOverrides()
		{
			TestScene.Boot();
			AIManager manager = AIManager.Instance;
			Guid id = Guid.NewGuid();
			AIBehaviorData first = new AIBehaviorData { ID = id, DebugName = "First" };
			AIBehaviorData second = new AIBehaviorData { ID = id, DebugName = "Second" };
			// Both entries share one ID; the registry keeps the first and passes over the later
			// duplicate.
			manager.AddAIBehaviorData(new List<OEIFormats.FlowCharts.AI.AIBehaviorData> { first, second });
			Assert.Same(first, manager.GetAIBehaviorData(id));

			// An override changes the entry that behaviours already hold.
			manager.OverrideAIBehaviorData(new List<OEIFormats.FlowCharts.AI.AIBehaviorData> { second });
			// The lookup still returns the same object after the override; only its fields change,
			// as DebugName shows.
			Assert.Same(first, manager.GetAIBehaviorData(id));
			Assert.Equal("Second", first.DebugName);

			// A lookup of an unknown ID gets the shared Empty record rather than null, while
			// allocating from null data gives null.
			Assert.Same(AIBehaviorData.Empty, manager.GetAIBehaviorData(Guid.NewGuid()));
			Assert.Null(manager.AllocateAIBehavior(null));
			// A state whose data names no registered kind is not handed out.
			Assert.Null(manager.AllocateAIState(new AIStateData { NodeID = 5, Component = new UnregisteredComponent() }));
		}

		public class UnregisteredComponent : GameDataComponent { }
	}
}
