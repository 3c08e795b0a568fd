/*
 * Runs xUnit checks of the world systems against a booted scene: level loading and switching, the
 * zone path graph, ship duels, usable objects, tutorials, analytics, save headers, world map fog
 * and encounters, legacy save import and ship spawning. Most tests call TestScene.Boot to reset
 * the engine host and start the game, then step frames with TestScene.Frames until a load or
 * switch settles. Scene-switch waits are capped at 200 frames, so a stalled switch ends in a
 * failed assertion rather than a hang. Private state is read by field name through the Field
 * helper. Shared static state such as options, static events, player prefs and global metadata is
 * changed inside try blocks and put back in finally, so it does not carry into later tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Game.GameData;
using Game.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class WorldTests
	{
		/// <summary>
		/// GUIDs of game data records looked up through ResourceManager; the tests need these
		/// records in the loaded data, with the town and harbor maps opening scenes named Town and
		/// Harbor.
		/// </summary>
		static readonly Guid TownID = new Guid("00000000-0000-4000-8000-000000000080");
		static readonly Guid HarborID = new Guid("00000000-0000-4000-8000-000000010001");
		static readonly Guid TutorialLevelUpID = new Guid("00000000-0000-4000-8000-000000010003");
		static readonly Guid TutorialEngagedID = new Guid("00000000-0000-4000-8000-000000010004");
		static readonly Guid SloopID = new Guid("00000000-0000-4000-8000-000000010006");

		/// <summary>
		/// Typed lookup so each test reads a record in one call; the constraint limits T to game
		/// data objects.
		/// </summary>
		static T Data<T>(Guid id) where T : Onyx.GameDataObject
		{
			return ResourceManager.GetGameDataObject<T>(id);
		}

		/// <summary>
		/// Reads a private instance field by name through reflection. Only fields declared on the
		/// object's runtime type are found this way, not private fields of its base classes. A
		/// wrong name makes GetField return null, and the GetValue call then throws
		/// NullReferenceException, which fails the test.
		/// </summary>
		static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		[Fact]
		public void FirstMapLoadsFromTheStartAndSwitchRunsTheStagesInOrder()
		{
			TestScene.Boot();
			// The start's own scene names no map.
			Assert.Equal(MapType.None, SceneLoadManager.Instance.GetActiveSceneType());
			// Records each level name the game reports as loaded, in order, so the sequence can be
			// compared after the first load and after the switch.
			List<string> loaded = new List<string>();
			Action<string> onLoaded = name => loaded.Add(name);
			// The handler is attached before any frame runs, so the first Town load is captured.
			// It is removed in finally because the event is static and would otherwise keep adding
			// names during later tests.
			GameState.OnLevelLoaded += onLoaded;
			try
			{
				// Three frames let the start load Town as the first map; Town must then be active,
				// set as the current map, and loading must be over.
				TestScene.Frames(3);
				MapGameData town = Data<MapGameData>(TownID);
				Assert.True(SceneLoadManager.Instance.IsSceneLoaded(town));
				Assert.Equal("Town", SceneManager.GetActiveScene().name);
				Assert.Equal(MapType.Town, SceneLoadManager.Instance.GetActiveSceneType());
				Assert.Same(town, GameState.Instance.CurrentMap);
				Assert.Equal(new[] { "Town" }, loaded.ToArray());
				Assert.False(GameState.IsLoading);

				// The levels' own scenes are unloaded on a switch.
				MapGameData harbor = Data<MapGameData>(HarborID);
				int preactivated = 0;
				// Counts preactivation notices during the switch; exactly one is expected.
				SceneLoadManager.Instance.OnScenesPreactivated.Subscribe(() => preactivated++);
				// Starts the switch; the load runs over later frames, so the Harbor entry's state
				// is sampled after each stepped frame.
				SceneLoadManager.Instance.AsyncLoadAndSwitchToScene(harbor, false);
				// The list object is read once; iterating it each frame sees the entries it holds
				// at that moment, including the Harbor entry once the switch adds it.
				IList scenes = (IList)Field(SceneLoadManager.Instance, "m_loadedScenes");
				List<SceneLoadManager.SceneLoadState> states = new List<SceneLoadManager.SceneLoadState>();
				for (int i = 0; i < 200 && SceneLoadManager.Instance.IsSwitchingScenes(); i++)
				{
					TestScene.Frames(1);
					foreach (SceneLoadManager.LoadedScene scene in scenes)
					{
						// Only the Harbor entry is tracked, and a state is appended only when it
						// differs from the last one stored. Repeated frames in one stage therefore
						// collapse: LoadingSceneFile, LoadingSceneFile, Active is recorded as
						// LoadingSceneFile, Active.
						if (scene.SceneMapData == harbor && (states.Count == 0 || states[states.Count - 1] != scene.CurrentLoadState))
						{
							states.Add(scene.CurrentLoadState);
						}
					}
				}
				Assert.False(SceneLoadManager.Instance.IsSwitchingScenes());
				// Checks that the sampling caught both the first stage and the final one.
				Assert.Equal(SceneLoadManager.SceneLoadState.LoadingSceneFile, states[0]);
				Assert.Equal(SceneLoadManager.SceneLoadState.Active, states[states.Count - 1]);
				for (int i = 1; i < states.Count; i++)
				{
					// Strictly rising enum values mean the stages came in declaration order, with
					// no repeats and no steps back. If the check fails, the message lists the
					// recorded states.
					Assert.True(states[i - 1] < states[i], string.Join(",", states));
				}
				Assert.Equal(1, preactivated);
				Assert.Equal(new[] { "Town", "Harbor" }, loaded.ToArray());
				Assert.Equal("Harbor", SceneManager.GetActiveScene().name);
				Assert.True(SceneLoadManager.Instance.IsSceneLoaded(harbor));
				Assert.False(SceneLoadManager.Instance.IsSceneLoaded(town));
				// An invalid handle from GetSceneByName means Town is no longer loaded in the
				// engine, not only dropped from the manager's list.
				Assert.False(SceneManager.GetSceneByName("Town").IsValid());

				// Two objects set up at the same time each get their own behaviours' defaults.
				FieldInfo defaultsSet = typeof(Onyx.OnyxBehavior).GetField("m_defaultValuesSet", BindingFlags.NonPublic | BindingFlags.Instance);
				// Both objects are made inactive before the component is added, and both routines
				// start before any frame runs, so the two setups overlap in time. After three
				// frames, the private m_defaultValuesSet flag of each component must be true.
				GameObject[] objects = { new GameObject("A"), new GameObject("B") };
				foreach (GameObject go in objects)
				{
					go.SetActive(false);
					go.AddComponent<Onyx.OnyxBehavior>();
					SceneLoadManager.Instance.StartCoroutine(SceneLoadManager.Instance.SetInitialOnyxBehaviorValuesForGameObjectRoutine(go));
				}
				TestScene.Frames(3);
				foreach (GameObject go in objects)
				{
					Assert.True((bool)defaultsSet.GetValue(go.GetComponent<Onyx.OnyxBehavior>()), go.name);
				}
			}
			finally
			{
				GameState.OnLevelLoaded -= onLoaded;
			}

			// A level open and active at startup beside the one in use: a switch to it ends.
			TestScene.Boot();
			SceneManager.LoadScene("Harbor", LoadSceneMode.Additive);
			TestScene.Frames(3);
			Assert.Equal("Harbor", SceneManager.GetActiveScene().name);
			// The switch to Town from that state must finish within 200 frames, clear the loading
			// flag, leave time scale at 1 and make Town active.
			SceneLoadManager.Instance.AsyncLoadAndSwitchToScene(Data<MapGameData>(TownID), false);
			for (int i = 0; i < 200 && SceneLoadManager.Instance.IsSwitchingScenes(); i++)
			{
				TestScene.Frames(1);
			}
			Assert.False(SceneLoadManager.Instance.IsSwitchingScenes());
			Assert.False(GameState.IsLoading);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal("Town", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void ZoneGraphRoutesThroughTheSolvedPathsAndFallsBackWhenUnreachable()
		{
			// Builds a graph by hand: nodes and solved paths go straight into its private lists,
			// so no solving step runs.
			ZoneGraph graph = new ZoneGraph();
			List<ZoneGraph.Node> nodes = (List<ZoneGraph.Node>)Field(graph, "m_graphNodes");
			List<ZoneGraph.ShortPathToNode> solved = (List<ZoneGraph.ShortPathToNode>)Field(graph, "m_solvedPathsGraph");
			Guid[] ids = { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };
			for (int i = 0; i < ids.Length; i++)
			{
				ZoneGraph.Node node = new ZoneGraph.Node();
				// Nodes lie on MapType.Map at x = 0, 10, 20 and 30 (A, B, C, D); the
				// closest-object lookups below rely on these positions.
				node.NodeZoneObject = new ZoneManager.ReferencedZoneObject { InstanceIDGuidString = ids[i].ToString(), MapLocation = MapType.Map, CachedDebugName = "N" + i, Position = new Vector3(i * 10, 0, 0) };
				nodes.Add(node);
			}
			// A - B - C in a line, D unlinked; the paths solved from A.
			nodes[0].CreateNodeLink(nodes[1], 10f);
			nodes[1].CreateNodeLink(nodes[0], 10f);
			nodes[1].CreateNodeLink(nodes[2], 12f);
			// A second A to B link is refused with null, so the first weight of 10 stays.
			Assert.Null(nodes[0].CreateNodeLink(nodes[1], 99f));
			ZoneGraph.ShortPathToNode fromA = new ZoneGraph.ShortPathToNode();
			// Entry i is node i's predecessor on the shortest route from A. A and B point to A, C
			// points to B, and D points to itself because nothing links to it.
			ZoneGraph.Node[] predecessors = { nodes[0], nodes[0], nodes[1], nodes[3] };
			foreach (ZoneGraph.Node predecessor in predecessors)
			{
				fromA.shortestPaths.Add(new ZoneGraph.SolvedGraphNode { FromNode = predecessor });
			}
			solved.Add(fromA);

			// Walking the predecessors back from C gives C, B, A, which come back in A, B, C
			// order.
			List<ZoneGraph.Node> path = graph.GetNodePath(ids[0], ids[2]);
			Assert.Equal(new[] { nodes[0], nodes[1], nodes[2] }, path.ToArray());
			Assert.Equal(ids[1], graph.GetNextPathObject(ids[0], ids[2]));
			// The expected 10 is the A–B link weight; the whole A–B–C route would weigh 22.
			Assert.Equal(10f, graph.GetDistanceBetweenPathObjects(ids[0], ids[2]));
			// D's predecessor is itself, and the next object returned is D, the target itself.
			Assert.Equal(ids[3], graph.GetNextPathObject(ids[0], ids[3]));
			// An ID with no node gives a null path and an empty next object.
			Assert.Null(graph.GetNodePath(ids[0], Guid.NewGuid()));
			Assert.Equal(Guid.Empty, graph.GetNextPathObject(ids[0], Guid.NewGuid()));
			// From x = 21, C at 20 is 1 away and B at 10 is 11 away, so C is returned. No node
			// lies on the world map, so that lookup gives Guid.Empty.
			Assert.Equal(ids[2], graph.GetClosestPathObject(MapType.Map, new Vector3(21, 0, 0)));
			Assert.Equal(Guid.Empty, graph.GetClosestPathObject(MapType.WorldMap, Vector3.zero));
		}

		[Fact]
		public void ShipDuelRunsTurnsAndRoundsToATerminalState()
		{
			TestScene.Boot();
			TestScene.Frames(2);
			ShipDuelManager manager = ShipDuelManager.Instance;
			List<ShipDuelParticipant> winners = new List<ShipDuelParticipant>();
			// Collects each winner the duel reports; exactly one is expected by the end.
			manager.OnDuelEnded.Subscribe(w => winners.Add(w));
			ShipGameData sloop = Data<ShipGameData>(SloopID);
			manager.StartDuel(new ShipConfiguration(sloop), new ShipConfiguration(sloop));
			ShipDuelState state = manager.CurrentState;
			Assert.False(state.IsTerminalState());
			Assert.Equal(1, state.RoundNumber);

			// The search from the opening state picks an action the mover may take.
			ShipDuelState probe = state.Clone(true);
			ShipDuelActionKey best;
			// Searches to depth 2, and the chosen key comes back through the out parameter.
			ShipDuelManager.Minimax(probe, 2, out best);
			Assert.True(probe.IsActionValid(probe.WhoseTurn, best.ActionType));

			int turns = 0;
			// The player side sails full when that is allowed and holds otherwise; the other side
			// is left to the manager. The loop stops at 200 frames if no winner is reported.
			while (winners.Count == 0 && turns < 200)
			{
				if (ShipDuelManager.IsWaitingForPlayer)
				{
					ShipDuelActionType action = state.IsActionValid(ShipDuelParticipant.Player, ShipDuelActionType.SailFull) ? ShipDuelActionType.SailFull : ShipDuelActionType.Hold;
					manager.DoPlayerAction(new ShipDuelActionKey(action));
				}
				TestScene.Frames(1);
				turns++;
			}
			// Once the duel ends there must be exactly one winner, a terminal state, a round past
			// the first and no pending player input.
			Assert.Single(winners);
			Assert.True(state.IsTerminalState());
			Assert.True(state.RoundNumber > 1);
			Assert.False(ShipDuelManager.IsWaitingForPlayer);
		}

		/// <summary>
		/// Concrete usable for the tests; both radii return the base class's own UseRadius and
		/// ArrivalDistance fields.
		/// </summary>
		class TestUsable : UsableWithExposedRadius
		{
			public override float UsableRadius { get { return UseRadius; } }
			public override float ArrivalRadius { get { return ArrivalDistance; } }
		}

		[Fact]
		public void UsableUseCountsAndMovesItsVisualState()
		{
			TestScene.Boot();
			GameObject go = new GameObject("Chest");
			// The object stays inactive while the components and visual states are set up, so
			// Unity runs their Awake and OnEnable only once it is activated below, with the full
			// configuration in place.
			go.SetActive(false);
			TestUsable usable = go.AddComponent<TestUsable>();
			OVS ovs = go.AddComponent<OVS>();
			GameObject closed = new GameObject("Closed");
			GameObject open = new GameObject("Open");
			closed.transform.SetParent(go.transform, false);
			open.transform.SetParent(go.transform, false);
			VisualStateNameGameData closedName = new VisualStateNameGameData { ID = Guid.NewGuid() };
			VisualStateNameGameData openName = new VisualStateNameGameData { ID = Guid.NewGuid() };
			ovs.States.Add(new OVS.VisualState { Name = closedName, ShownObjects = new[] { closed } });
			ovs.States.Add(new OVS.VisualState { Name = openName, ShownObjects = new[] { open } });
			// One transition: an OnUse event moves the closed state to the open one, and nothing
			// leads out of the open state.
			ovs.Transitions.Add(new OVS.StateTransition { Event = OVSEvent.OnUse, From = closedName, To = openName });
			go.SetActive(true);
			TestScene.Frames(2);
			// After two frames the first listed state, closed, is current.
			Assert.Same(closedName, ovs.CurrentStateName);

			// Both uses succeed and are counted. The second finds no transition out of open, so
			// the state stays open, with the open child shown and the closed one hidden.
			Assert.True(usable.Use(null));
			Assert.True(usable.Use(null));
			Assert.Equal(2, usable.OnUsedCount);
			Assert.Same(openName, ovs.CurrentStateName);
			Assert.True(open.activeSelf);
			Assert.False(closed.activeSelf);

			// The use count round-trips through the usable's binary save. The stream is rewound
			// before loading into a fresh object, and the save version is passed along so the load
			// reads the same layout.
			MemoryStream stream = new MemoryStream();
			usable.Save(new BinaryWriter(stream));
			TestUsable copy = new GameObject("Copy").AddComponent<TestUsable>();
			stream.Position = 0;
			copy.Load(new BinaryReader(stream), usable.GetSaveVersion());
			Assert.Equal(2, copy.OnUsedCount);
		}

		[Fact]
		public void TutorialsTriggerOnceHoldBackSpamAndSaveTheSeenList()
		{
			TestScene.Boot();
			// The player's tutorial option is read first and restored in finally, because options
			// persist across tests.
			bool showTutorials = GameState.Option.GetOption(GameOption.BoolOption.SHOW_TUTORIALS);
			GameState.Option.SetOption(GameOption.BoolOption.SHOW_TUTORIALS, true);
			try
			{
				TestScene.Frames(3);
				TutorialManager manager = TutorialManager.Instance;
				TutorialGameData levelUp = Data<TutorialGameData>(TutorialLevelUpID);
				TutorialGameData engaged = Data<TutorialGameData>(TutorialEngagedID);

				// Triggering by event type shows the level-up tutorial and marks it seen.
				manager.TriggerTutorialsOfType(TutorialEventType.LevelUpAvailable);
				Assert.True(manager.HasTutorialBeenSeen(levelUp));
				// Just shown: the next one is held back by the anti-spam timer, unless forced.
				Assert.False(manager.TriggerTutorial(engaged));
				Assert.False(manager.HasTutorialBeenSeen(engaged));
				Assert.True(manager.TriggerTutorial(engaged, true));
				// Seen ones are not shown again.
				Assert.False(manager.TriggerTutorial(levelUp, true));

				MemoryStream stream = new MemoryStream();
				manager.Save(new BinaryWriter(stream));
				// A second manager loads the saved stream, rewound to its start, and must report
				// both tutorials as seen.
				TutorialManager loaded = Host.Start.CreateManager<TutorialManager>("LoadedTutorials");
				stream.Position = 0;
				loaded.Load(new BinaryReader(stream), manager.GetSaveVersion());
				Assert.True(loaded.HasTutorialBeenSeen(levelUp));
				Assert.True(loaded.HasTutorialBeenSeen(engaged));
			}
			finally
			{
				GameState.Option.SetOption(GameOption.BoolOption.SHOW_TUTORIALS, showTutorials);
			}
		}

		[Fact]
		public void AnalyticsSendNothingWithoutConsentAndReachTheTransportWithIt()
		{
			TestScene.Boot();
			AnalyticsManager analytics = AnalyticsManager.Instance;
			// Sets the collector address, port, certificate and live table tag. The records below
			// must carry that tag and must not contain the collector host.
			analytics.IpAddress = "localhost";
			analytics.port = 24224;
			analytics.certificatePath = "analytics/telemetry.pem";
			analytics.tableTagLive = "game.live";
			// Finds a free loopback port by binding to port 0 and reading the port the system
			// assigned. The listener is then stopped so the HTTP listener can take that port.
			System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			System.Net.HttpListener addressService = new System.Net.HttpListener();
			addressService.Prefixes.Add("http://127.0.0.1:" + port + "/");
			addressService.Start();
			System.Threading.Tasks.Task.Run(() =>
			{
				while (addressService.IsListening)
				{
					System.Net.HttpListenerContext context;
					try
					{
						context = addressService.GetContext();
					}
					catch (System.Net.HttpListenerException)
					{
						return;
					}
					byte[] body = System.Text.Encoding.ASCII.GetBytes("127.0.0.9\n");
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			});
			// Points the manager's address lookup at this local service, so the session rows are
			// expected to carry 127.0.0.9.
			analytics.ExternalIpAddressUrl = "http://127.0.0.1:" + port + "/";
			bool enabled = GameState.Option.GetOption(GameOption.BoolOption.ANALYTICS_ENABLED);
			// With the consent key removed, and before the option is set, beginning a session must
			// send no record at all.
			PlayerPrefs.DeleteKey("AskedToEnableAnalytics");
			try
			{
				TestScene.Frames(2);
				// The connector is read from its private field after two frames; its Records list
				// is what the assertions inspect.
				FluentdNetIO.FluentdConnector connection = (FluentdNetIO.FluentdConnector)Field(analytics, "mConnection");
				Assert.NotNull(connection);
				analytics.ApplicationSessionBegin();
				Assert.Empty(connection.Records);

				// Consent is given through both the prefs key and the option. The session is then
				// ended and begun again, so the begin row is sent with consent in place.
				PlayerPrefs.SetInt("AskedToEnableAnalytics", 1);
				GameState.Option.SetOption(GameOption.BoolOption.ANALYTICS_ENABLED, true);
				analytics.ApplicationSessionEnd(AnalyticsManager.EApplicationEndType.EndTelemetryDisabled);
				analytics.ApplicationSessionBegin();
				Assert.Contains(connection.Records, r => r.Tag == "game.live" && r.Json.Contains("\"Name\":\"ApplicationSessionBegin\""));
				Assert.DoesNotContain(connection.Records, r => r.Json.Contains("localhost"));
				Assert.Contains(connection.Records, r => r.Json.Contains("127.0.0.9"));

				// A quest start sends its row, then a progression snapshot and a master row.
				QuestManager.Instance.StartQuest(new Guid("00000000-0000-4000-8000-000000011201"), 0);
				// The first loaded quest is reported as started, and a progression row marked
				// quest_start must follow.
				analytics.QuestUpdated(QuestManager.Instance.GetLoadedQuestList()[0], AnalyticsManager.EQuestState.QuestStart);
				Assert.Contains(connection.Records, r => r.Json.Contains("\"Name\":\"StateEvent_Progression\"") && r.Json.Contains("quest_start"));

				// A game session with a ship reports the ship and its crew's morale.
				ShipManager.Instance.AddPlayerShip(ResourceManager.GetGameDataObject<ShipGameData>(Host.Start.SloopID), true);
				analytics.GameSessionBegin(GameState.PlayerCharacter.GetComponent<Player>().SessionID, true, false, false);
				Assert.Contains(connection.Records, r => r.Json.Contains("\"Name\":\"StateEvent_Ship\"") && r.Json.Contains("Morale"));

				// An address lookup that cannot be reached does not stop the session.
				analytics.ApplicationSessionEnd(AnalyticsManager.EApplicationEndType.EndTelemetryDisabled);
				// Nothing is expected to answer on loopback port 1, so the lookup fails and the
				// begin row carries the error text in place of an address.
				analytics.ExternalIpAddressUrl = "http://127.0.0.1:1/";
				analytics.ApplicationSessionBegin();
				Assert.Contains(connection.Records, r => r.Json.Contains("\"Name\":\"ApplicationSessionBegin\"") && r.Json.Contains("error ip address"));
			}
			finally
			{
				// Stopping the local service ends its loop; the prefs key and the option are then
				// put back.
				addressService.Stop();
				PlayerPrefs.DeleteKey("AskedToEnableAnalytics");
				GameState.Option.SetOption(GameOption.BoolOption.ANALYTICS_ENABLED, enabled);
			}
		}

		[Fact]
		public void SaveHeaderIsWrittenAndReadWithItsImagesAndKeepsThePackageCheck()
		{
			TestScene.Boot();
			TestScene.Frames(3);
			// The old header file is deleted first, so the read below can only see the header
			// written by this call.
			string directory = SaveLoadUtils.WorkingSaveGamePath;
			Directory.CreateDirectory(directory);
			File.Delete(Path.Combine(directory, SaveGameMetadata.SaveHeaderFilename));

			// Writing the header also writes screenshot.png beside it. The full-size read returns
			// that image, and the ID, map name, user name and current save version must all match.
			SaveGameMetadata made = SaveGameMetadata.CreateSaveGameMetadata("Town quicksave.savegame", "Before the harbor", directory);
			Assert.True(File.Exists(Path.Combine(directory, "screenshot.png")));
			SaveGameMetadata read = SaveGameMetadata.ReadSaveGameMetadata(directory, SaveGameMetadata.SizeStyle.Full);
			Assert.Equal(made.SaveGameID, read.SaveGameID);
			Assert.Equal("Town", read.MapName);
			Assert.Equal("Before the harbor", read.UserSaveGameName);
			Assert.Equal(SaveGameMetadata.CurrentSaveVersion, read.SaveGameVersion);
			// The file name "Town quicksave.savegame" reads as a quick save.
			Assert.True(read.IsQuickSave());
			Assert.NotNull(read.Screenshot);
			// A directory with no header gives null.
			Assert.Null(SaveGameMetadata.ReadSaveGameMetadata(Path.Combine(directory, "none"), SaveGameMetadata.SizeStyle.DataOnly));

			// Only the base game is owned: a save that needs another package is refused.
			Assert.True(read.IsSaveValidForCurrentPackage());
			// Requiring LAX1 on top of the base game fails the check for the current package, but
			// passes for a package set that includes LAX1 and LAX2.
			read.ProductPackage = ProductPackage.BaseGame | ProductPackage.LAX1;
			Assert.False(read.IsSaveValidForCurrentPackage());
			Assert.True(read.IsSaveValidForPackage(ProductPackage.BaseGame | ProductPackage.LAX1 | ProductPackage.LAX2));
		}

		[Fact]
		public void WorldMapFogIsRevealedQueriedSavedAndLoaded()
		{
			TestScene.Boot();
			GameObject map = new GameObject("WorldMap");
			// The bounds are set while the object is inactive, so both components see them when
			// they start on activation: x and z run from -50 to 50.
			map.SetActive(false);
			WorldMapController controller = map.AddComponent<WorldMapController>();
			controller.Bounds = new Rect(-50f, -50f, 100f, 100f);
			WorldMapFogOfWar fog = map.AddComponent<WorldMapFogOfWar>();
			map.SetActive(true);
			// An 8 by 8 all-white mask, used as the reveal brush.
			Texture2D mask = new Texture2D(8, 8);
			Color[] white = new Color[64];
			for (int i = 0; i < white.Length; i++)
			{
				white[i] = Color.white;
			}
			mask.SetPixels(white);
			mask.Apply();
			Vector3 near = new Vector3(10f, 0f, 10f);
			Vector3 far = new Vector3(-30f, 0f, -30f);

			// Near, at (10, 10), starts hidden. After a reveal of radius 5 around it, near is
			// revealed while far, at (-30, -30), is not. A point at x = 500 lies outside the
			// bounds and reads as not revealed.
			Assert.False(fog.IsFogRevealed(near));
			fog.RevealFog(near.x, near.z, 5f, mask, false);
			Assert.True(fog.IsFogRevealed(near));
			Assert.False(fog.IsFogRevealed(far));
			Assert.False(fog.IsFogRevealed(new Vector3(500f, 0f, 0f)));
			Assert.True(fog.RevealedBounds.Contains(new Vector2(near.x, near.z)));

			// The save is taken before everything is revealed, so loading it brings back only the
			// revealed patch: near stays revealed and far is hidden again.
			fog.SaveFog("WorldMapTest");
			fog.RevealAllFog();
			Assert.True(fog.IsFogRevealed(far));
			fog.LoadFog("WorldMapTest");
			Assert.True(fog.IsFogRevealed(near));
			Assert.False(fog.IsFogRevealed(far));
		}

		[Fact]
		public void LegacySaveValuesAreImportedIntoTheGlobals()
		{
			TestScene.Boot();
			GlobalVariables globals = UnityEngine.Object.FindObjectOfType<GlobalVariables>();
			// Four of these names are written into the save below. n_Pillars1_Absent_Test is not,
			// so it must still read 0 after the import.
			string[] names = { "n_Pillars1_Gold_Test", "n_Pillars1_Absent_Test", "b_Legacy_Marksman", "n_Pillars1_Approval_Test", "n_Pillars1_Debt_Test" };
			foreach (string name in names)
			{
				// Each name gets an entry of 0 in the shared static metadata table for this test;
				// the entries are removed in finally.
				GlobalVariables.Metadata[name] = 0;
			}
			try
			{
				string directory = Path.Combine(Application.persistentDataPath, "LegacySaves");
				Directory.CreateDirectory(directory);
				string savePath = Path.Combine(directory, "finished.savegame");
				File.Delete(savePath);
				// The legacy save is a zip holding MobileObjects.save and saveinfo.xml. Any
				// previous file is deleted first because ZipArchiveMode.Create throws IOException
				// when the file already exists.
				using (System.IO.Compression.ZipArchive zip = System.IO.Compression.ZipFile.Open(savePath, System.IO.Compression.ZipArchiveMode.Create))
				{
					// Latin-1 writes each character as the one byte of its code: C8 00 00 00 is 200, FE FF FF FF is -2.
					using (StreamWriter writer = new StreamWriter(zip.CreateEntry("MobileObjects.save").Open(), System.Text.Encoding.Latin1))
					{
						// Each expected value equals the last four of the ten bytes after its
						// name, read as little-endian: 07 00 00 00 gives 7. The
						// Talent_Legacy_Marksman text goes with b_Legacy_Marksman reading 1.
						writer.Write("header n_Pillars1_Gold_Test\u0001\u0002\u0003\u0004\u0005\u0006\u0007\u0000\u0000\u0000 Talent_Legacy_Marksman end");
						writer.Write(" n_Pillars1_Approval_Test\u0001\u0002\u0003\u0004\u0005\u0006\u00C8\u0000\u0000\u0000");
						writer.Write(" n_Pillars1_Debt_Test\u0001\u0002\u0003\u0004\u0005\u0006\u00FE\u00FF\u00FF\u00FF end");
					}
					using (StreamWriter writer = new StreamWriter(zip.CreateEntry("saveinfo.xml").Open()))
					{
						writer.Write("<SaveGameInfo/>");
					}
				}

				// Extraction marks the values valid; copying them into the globals clears that
				// flag again, as the last assertion checks.
				LegacySaveGameImporter.ExtractValuesFromLegacySaveGame(new SaveGameInfo { FileName = "finished.savegame", FullPath = savePath });
				Assert.True(LegacySaveGameImporter.LegacyValuesValid);
				LegacySaveGameImporter.CopyImportedValuesToCurrentGame();
				Assert.Equal(7, globals.GetVariable("n_Pillars1_Gold_Test"));
				Assert.Equal(200, globals.GetVariable("n_Pillars1_Approval_Test"));
				Assert.Equal(-2, globals.GetVariable("n_Pillars1_Debt_Test"));
				Assert.Equal(1, globals.GetVariable("b_Legacy_Marksman"));
				Assert.Equal(0, globals.GetVariable("n_Pillars1_Absent_Test"));
				Assert.False(LegacySaveGameImporter.LegacyValuesValid);
			}
			finally
			{
				foreach (string name in names)
				{
					GlobalVariables.Metadata.Remove(name);
				}
			}
		}

		[Fact]
		public void WorldMapEncounterTriggerFiresAWeightedValidEncounterWhileThePlayerSailsInIt()
		{
			TestScene.Boot();
			RandomEncounterManager encounters = RandomEncounterManager.Instance;
			GameObject map = new GameObject("WorldMap");
			map.AddComponent<WorldMapController>();
			GameObject ship = new GameObject("WorldMapPlayer");
			ship.transform.SetParent(map.transform, false);
			WorldMapPlayer player = ship.AddComponent<WorldMapPlayer>();
			// The trigger's enter and exit callbacks receive this collider; they are called
			// through reflection below because no physics contact happens in the test.
			BoxCollider shipCollider = ship.AddComponent<BoxCollider>();
			player.CurrentTransitMode = WorldMapTransitMode.Sailing;

			WorldMapEncounterTrigger trigger = new GameObject("Waters").AddComponent<WorldMapEncounterTrigger>();
			// One encounter has weight 0 and the other weight 2; the zero-weight one is never
			// expected, so the storm is the only possible pick.
			RandomEncounterData never = new RandomEncounterData { Weight = 0f };
			never.GameData.ID = new Guid("00000000-0000-4000-8000-000000010007");
			RandomEncounterData storm = new RandomEncounterData { Weight = 2f };
			storm.GameData.ID = new Guid("00000000-0000-4000-8000-000000010008");
			trigger.Encounters = new[] { never, storm };
			// A minimum and maximum wait of 0 let an encounter fire within the two frames after
			// entry.
			trigger.MinTimeToEncounter = 0f;
			trigger.MaxTimeToEncounter = 0f;
			TestScene.Frames(2);
			// Before entry, nothing fires.
			Assert.Null(encounters.ActiveEncounter);

			MethodInfo enter = typeof(WorldMapEncounterTrigger).GetMethod("OnTriggerEnter", BindingFlags.NonPublic | BindingFlags.Instance);
			enter.Invoke(trigger, new object[] { shipCollider });
			TestScene.Frames(2);
			Assert.Equal(storm.GameData.ID, encounters.ActiveEncounter.ID);

			// Out of the trigger, no more encounters fire.
			encounters.EndEncounter();
			// After the encounter ends and the ship leaves, three frames pass without a new one.
			typeof(WorldMapEncounterTrigger).GetMethod("OnTriggerExit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(trigger, new object[] { shipCollider });
			TestScene.Frames(3);
			Assert.Null(encounters.ActiveEncounter);

			// A trigger for any transit mode fires for a walking party too.
			trigger.TransitMode = WorldMapTransitMode.Any;
			player.CurrentTransitMode = WorldMapTransitMode.Walking;
			enter.Invoke(trigger, new object[] { shipCollider });
			TestScene.Frames(2);
			Assert.Equal(storm.GameData.ID, encounters.ActiveEncounter.ID);
		}

		/// <summary>
		/// Starts a level change and steps up to 200 frames while the switch runs. It returns at
		/// the cap even if the switch is unfinished, leaving the assertions to catch that.
		/// </summary>
		static void Travel(Guid map)
		{
			GameState.ChangeLevel(Data<MapGameData>(map));
			for (int i = 0; i < 200 && SceneLoadManager.Instance.IsSwitchingScenes(); i++)
			{
				TestScene.Frames(1);
			}
		}

		[Fact]
		public void TheHarborsSloopSpawnsAtItsDockFromItsBundle()
		{
			TestScene.Boot();
			TestScene.Frames(3);
			Travel(HarborID);
			ShipSpawner spawner = UnityEngine.Object.FindObjectOfType<ShipSpawner>();
			Assert.Equal("Harbor", spawner.gameObject.scene.name);
			// The first spawn point's ship must be an instantiated sloop (Unity appends "(Clone)"
			// to instantiated names), placed on the spawn point and parented to the spawner.
			ShipSpawnPoint point = spawner.ShipSpawns[0];
			GameObject ship = point.SpawnedShip;
			Assert.NotNull(ship);
			Assert.Equal("Sloop(Clone)", ship.name);
			Assert.Equal(point.SpawnPoint.position, ship.transform.position);
			Assert.Same(spawner.transform, ship.transform.parent);
			// Spawned once: a second call keeps the ship.
			Assert.Same(ship, point.SpawnShip());
		}

		[Fact]
		public void AFiredEncounterLoadsItsMapSpawnsItsCreaturesAtTheScenarioPointsAndForcesTheAttack()
		{
			TestScene.Boot();
			TestScene.Frames(3);
			WorldMapEncounterGameData camp = Data<WorldMapEncounterGameData>(new Guid("00000000-0000-4000-8000-000000010009"));
			// Firing the encounter starts a switch to its map, which is waited on for at most 200
			// frames.
			WorldMapGlobal.Instance.FireEncounter(camp);
			for (int i = 0; i < 200 && SceneLoadManager.Instance.IsSwitchingScenes(); i++)
			{
				TestScene.Frames(1);
			}
			Assert.Equal("Encounter", SceneManager.GetActiveScene().name);
			Assert.Same(camp, RandomEncounterManager.Instance.ActiveEncounter);
			RandomEncounterSpawner spawner = UnityEngine.Object.FindObjectOfType<RandomEncounterSpawner>();
			// FindObjectsOfType with true includes inactive objects, which is needed to find the
			// hidden ambush scenario.
			RandomEncounterScenario standard = Array.Find(UnityEngine.Object.FindObjectsOfType<RandomEncounterScenario>(true), s => s.ScenarioType == EncounterScenarioType.Standard);
			RandomEncounterScenario ambush = Array.Find(UnityEngine.Object.FindObjectsOfType<RandomEncounterScenario>(true), s => s.ScenarioType == EncounterScenarioType.Ambush);

			// One creature: the second is not for this difficulty; the other scenario is hidden.
			List<AIController> spawned = (List<AIController>)Field(spawner, "m_spawnedEnemies");
			Assert.Single(spawned);
			Assert.Equal("Pirate", spawned[0].GetComponent<CharacterStats>().CharacterStatsData.Data.DebugName);
			// The creature stands on the standard scenario's first spawn point, and that point is
			// marked reserved.
			Assert.Equal(standard.EncounterSpawns[0].SpawnPoint.transform.position, spawned[0].transform.position);
			Assert.True(standard.EncounterSpawns[0].Reserved);
			Assert.False(ambush.gameObject.activeSelf);

			// No code here calls the attack (its callers, such as script commands, are not part of it).
			object before = spawned[0].BehaviorStack.CurrentBehavior;
			// Forcing the attack must replace the current behaviour; one frame later the creature
			// is preparing to act, with an attack action.
			spawner.ForceAttack();
			Assert.NotNull(spawned[0].BehaviorStack.CurrentBehavior);
			Assert.NotSame(before, spawned[0].BehaviorStack.CurrentBehavior);
			TestScene.Frames(1);
			Assert.Equal(AIBehaviorType.PreparingToAct, spawned[0].GetCurrentBehaviorType());
			Assert.IsType<Game.AI.AttackAction>(spawned[0].GetCurrentAction());

			// The creature's team is hostile to the player's: it fights on past the forced attack until the player falls.
			Health health = GameState.PlayerCharacter.GetComponent<Health>();
			// Allows at most 600 frames for the player to fall; the engine host must also have
			// counted no exceptions over the whole run.
			for (int i = 0; i < 600 && !health.IsDeadOrUnconscious; i++)
			{
				TestScene.Frames(1);
			}
			Assert.True(health.IsDeadOrUnconscious);
			Assert.Equal(0, EngineHost.ExceptionCount);
		}

		[Fact]
		public void ShipDuelEventAppliesItsEffectOnceARoundOnItsShipsTurn()
		{
			TestScene.Boot();
			TestScene.Frames(2);
			ShipGameData sloop = Data<ShipGameData>(SloopID);
			ShipDuelManager.Instance.StartDuel(new ShipConfiguration(sloop), new ShipConfiguration(sloop));
			ShipDuelState state = ShipDuelManager.Instance.CurrentState;
			// Adds the event to the player's ship; the hull and round are noted here to measure
			// against.
			state.Player.AddEvent(Data<ShipDuelEventGameData>(new Guid("00000000-0000-4000-8000-000000010010")));
			int hull = state.Player.CurrentHullHealth;
			int round = state.RoundNumber;

			// Both ships hold: nothing happens this round; the fire burns when the player's turn comes round.
			while (state.RoundNumber < round + 2)
			{
				// Each pass makes the side to move hold, then advances the turn. On the player's
				// turn in the next round the hull must read hull - 7, and at every other step it
				// must not be below that. By the time the round number reaches round + 2 a second
				// burn has landed, so the total loss is 14 = 2 × 7.
				if (state.RoundNumber == round + 1 && state.WhoseTurn == ShipDuelParticipant.Player)
				{
					Assert.Equal(hull - 7, state.Player.CurrentHullHealth);
				}
				else
				{
					Assert.True(state.Player.CurrentHullHealth >= hull - 7);
				}
				state.DoAction(state.WhoseTurn, new ShipDuelActionKey(ShipDuelActionType.Hold));
				state.AdvanceTurn();
			}
			Assert.Equal(hull - 14, state.Player.CurrentHullHealth);
			// The opponent has no event and only held, so its hull is unchanged; the event still
			// has rounds left after two burns.
			Assert.Equal(hull, state.Opponent.CurrentHullHealth);
			Assert.True(state.Player.GetTotalEventRoundsRemaining() > 0f);
			ShipDuelManager.Instance.EndDuel();
		}

		[Fact]
		public void ShipVolleyUsesTheAmmoOfTheBatterysCannonUpgrade()
		{
			TestScene.Boot();
			TestScene.Frames(2);
			// The upgrade is parsed from JSON with one cannon component that uses 3 ammunition.
			// reader.Read moves the Json.NET reader onto the opening brace before Parse reads from
			// it.
			ShipUpgradeGameData cannonData = new ShipUpgradeGameData();
			Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new StringReader("{\"Components\":[{\"$type\":\"Game.GameData.ShipUpgradeCannonComponent\",\"AmmoConsumption\":3}]}"));
			reader.Read();
			cannonData.Parse(reader);
			ShipConfiguration player = new ShipConfiguration(Data<ShipGameData>(SloopID));
			player.SetUpgradeInSlot(new ShipUpgradeSlotKey(ShipUpgradeSlotType.CannonsFore), new ShipUpgradeItem { ItemData = cannonData });
			ShipDuelManager.Instance.StartDuel(player, new ShipConfiguration(Data<ShipGameData>(SloopID)));
			ShipState ship = ShipDuelManager.Instance.CurrentState.Player;
			ShipManager supplies = ShipManager.Instance;

			// The fore battery faces the opponent: its cannon needs 3 shots of ammunition, and a volley takes them.
			supplies.AdjustSupplyCount(ShipSupplyType.Ammunition, 2 - supplies.GetCurrentSupplyCount(ShipSupplyType.Ammunition));
			Assert.Equal(CannonNotReadyReason.InsufficientAmmo, ship.GetMinimumCannonNotReadyReason());
			supplies.AdjustSupplyCount(ShipSupplyType.Ammunition, 3);
			Assert.Equal(CannonNotReadyReason.None, ship.GetMinimumCannonNotReadyReason());
			ship.DoAction(new ShipDuelActionKey(ShipDuelActionType.FireCannons));
			Assert.Equal(2, supplies.GetCurrentSupplyCount(ShipSupplyType.Ammunition));
			ShipDuelManager.Instance.EndDuel();
		}

		[Fact]
		public void ALevelChangeAndBackKeepsTheGlobalsAndTheLevelsObjectsState()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(3);
			// A chest as Town's scene file holds it: made again each time the engine loads Town.
			Func<TestUsable> chest = () =>
			{
				GameObject go = new GameObject("Chest");
				go.SetActive(false);
				// Every chest this makes gets the same fixed instance ID and sits under Town's
				// root container. The reloaded chest is expected to come back with the first one's
				// use count.
				go.AddComponent<InstanceID>().SetUniqueID(new Guid("00000000-0000-4000-8000-000000010011"));
				TestUsable usable = go.AddComponent<TestUsable>();
				RootObjectContainer.GetLocalSceneRootObjectContainerForScene("Town").ParentGameObjectToRootContainer(go);
				go.SetActive(true);
				return usable;
			};
			TestUsable used = chest();
			TestUsable reloaded = null;
			// On each sceneLoaded event, a Town load makes a new chest and keeps it, while other
			// scenes leave the last one in place; the handler is removed in finally.
			Action<Scene, LoadSceneMode> onLoaded = (scene, mode) => reloaded = scene.name == "Town" ? chest() : reloaded;
			SceneManager.sceneLoaded += onLoaded;
			GameState state = GameState.Instance;
			PartyManager party = PartyManager.Instance;
			try
			{
				used.Use(null);
				used.Use(null);
				used.Use(null);
				// Goes to Harbor and back to Town. Each switch is waited on for at most 200
				// frames, plus one more frame.
				foreach (Guid map in new[] { HarborID, TownID })
				{
					GameState.ChangeLevel(Data<MapGameData>(map));
					for (int i = 0; i < 200 && SceneLoadManager.Instance.IsSwitchingScenes(); i++)
					{
						TestScene.Frames(1);
					}
					TestScene.Frames(1);
				}
				// The harbor's music played while there.
				Assert.Equal("Music_Ambient_Port", AkSoundEngine.GetState("Music_State"));
				Assert.Equal("Town", SceneManager.GetActiveScene().name);
				Assert.False(GameState.IsLoading);
				Assert.Equal(1f, Time.timeScale);
				// The game state, party, player and UI roots must be the same ones as before the
				// trip, and the new chest must carry the three uses of the old one.
				Assert.Same(state, GameState.Instance);
				Assert.Same(party, PartyManager.Instance);
				Assert.Contains(report.Player.GetComponent<PartyMember>(), party.GetActivePartyMembers());
				Assert.True(Host.Start.UIWindowsRoot != null && Host.Start.HudRoot != null);
				Assert.NotNull(GameAudioManager.Instance);
				Assert.NotSame(used, reloaded);
				Assert.Equal(3, reloaded.OnUsedCount);
			}
			finally
			{
				SceneManager.sceneLoaded -= onLoaded;
			}
		}
	}
}
