/*
 * Keeps a list of LoadedScene entries for the level scenes the game has open or wants open. It
 * loads them as coroutines hosted on the single SceneLoadManager and switches which level is
 * active. A switch request runs LoadAndSwitchToSceneWhenReadyRoutine, which fades in a loading
 * screen, removes scenes outside the target's zone, loads the target and then its zone scene, and
 * activates both. Each entry loads in fixed phases: the Unity scene file, OnyxBehavior default
 * values, an optional persistence restore, preactivation, and finally its additive layers; the
 * middle phases are spread over frames by a per-frame time budget. Each Update, when nothing is
 * loading, the manager either adopts the scenes already open at startup or starts the next queued
 * entry if streaming allows it. Every entry reads the halt flag, the streaming mode and the shared
 * component buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Diagnostics;
using Onyx;

namespace Game
{
    public class SceneLoadManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so every LoadedScene reads it. While it is on, the sweeps record the name of the
        /// object being processed and Update writes the debug text each frame.
        /// </summary>
        private static bool s_showDebugInfo = false;

        /// <summary>
        /// Phases a LoadedScene passes through in order during SceneLoadRoutine. NotLoaded is the
        /// state before StartSceneLoad, and LoadFailure is set when any phase throws.
        /// </summary>
        public enum SceneLoadState
        {
            NotLoaded,
            LoadingSceneFile,
            InitializingGameObjectDefaultValues,
            /// <summary>
            /// Skipped when no saved game was loaded and the map does not ask for a restore on
            /// transition.
            /// </summary>
            RestoringPersistence,
            PreActivatingGameObjectData,
            LoadingAdditiveSceneLayers,
            /// <summary>
            /// Loaded but with its root still inactive. DeactivateScene also returns an entry to
            /// this state.
            /// </summary>
            ReadyForActivation,
            Active,
            LoadFailure,
        }

        public enum SceneStreamingMode
        {
            /// <summary>
            /// Neither queues nor keeps the other maps of a zone; a switch keeps only the target
            /// map and its zone map.
            /// </summary>
            Disabled,
            /// <summary>
            /// Queues and keeps the maps of the current zone, but ProcessSceneLoadStarting never
            /// starts their loads.
            /// </summary>
            LeaveVisitedScenesInMemory,
            /// <summary>
            /// Also lets ProcessSceneLoadStarting start queued entries, one at a time.
            /// </summary>
            StreamInAdjacentScenes,
        }

        /// <summary>
        /// One level scene with its own load state, root container and child entries for its
        /// additive layers. Entries form a tree: state queries, activation, stopping and deletion
        /// all recurse into the layers.
        /// </summary>
        public class LoadedScene
        {
            public GameData.MapGameData SceneMapData;
            public SceneLoadState CurrentLoadState;
            public RootObjectContainer SceneRoot;
            /// <summary>
            /// Found by name once the file has loaded; deletion unloads it by build index.
            /// </summary>
            public Scene UnityScene;
            /// <summary>
            /// Set only when the map has a native assets scene. Otherwise it keeps the default
            /// Scene value, which IsValid rejects, so the unload checks skip it.
            /// </summary>
            public Scene NativeAssetsScene;
            /// <summary>
            /// Additive by default so that loading one entry does not close the scenes already
            /// open.
            /// </summary>
            public SceneLoadMode SceneLoadMode = SceneLoadMode.Additive;
            /// <summary>
            /// Filled by the constructor. The layers load after this entry's own phases, one after
            /// another.
            /// </summary>
            public List<LoadedScene> AdditiveScenes = new List<LoadedScene>();
            /// <summary>
            /// Incremented each time the time budget forces a yield; shown in the debug string.
            /// </summary>
            public int NumberOfFramesYieldedDuringLoad { get; private set; }

            /// <summary>
            /// Kept so LoadSceneFileRoutine can poll its progress across frames.
            /// </summary>
            private AsyncOperation m_asyncSceneLoadOperation;
            /// <summary>
            /// The Unity coroutine running SceneLoadRoutine on the manager. It is non-null while a
            /// load runs, and a parent yields on it to wait for an additive layer.
            /// </summary>
            private Coroutine m_loadingCoroutine;
            /// <summary>
            /// Measures wall-clock time since its last restart, not since the current frame began.
            /// It is started lazily at the first budget check.
            /// </summary>
            private System.Diagnostics.Stopwatch m_loadingStopwatch = new System.Diagnostics.Stopwatch();
            /// <summary>
            /// Every behavior this entry set defaults on, so DeleteSceneRoutine can destroy them
            /// before the scene is unloaded. 512 is only the initial capacity.
            /// </summary>
            private List<OnyxBehavior> m_initializedOnyxBehaviors = new List<OnyxBehavior>(512);

            /// <summary>
            /// Filled only while debug info is on, and cleared when a sweep ends.
            /// </summary>
            private string m_objectNameBeingProcessed = string.Empty;

            /// <summary>
            /// Recursive: each non-empty additive layer becomes a child entry, which builds entries
            /// for its own layers in turn. A null map gives an entry with no layers, which
            /// GetDebugString labels as the starting scene.
            /// </summary>
            public LoadedScene(GameData.MapGameData mapData)
            {
                SceneMapData = mapData;

                for (int i = 0; mapData != null && i < mapData.AdditiveSceneLayers.Count; ++i)
                {
                    if (!Onyx.DataObject.IsNullOrEmpty(mapData.AdditiveSceneLayers[i]))
                    {
                        AdditiveScenes.Add(new LoadedScene(mapData.AdditiveSceneLayers[i]));
                    }
                }
            }

            /// <summary>
            /// Yielding the returned Coroutine from another coroutine waits until SceneLoadRoutine
            /// ends.
            /// </summary>
            public Coroutine GetLoadingRoutine()
            {
                return m_loadingCoroutine;
            }

            public string GetDebugString()
            {
                // Fields are separated by spaces: the map (or "Starting Scene" with no map data),
                // the state, the forced-yield count and the object being processed.
                return (SceneMapData != null ? SceneMapData.ToString() : "Starting Scene")
                    + " " + CurrentLoadState.ToString()
                    + " " + NumberOfFramesYieldedDuringLoad.ToString()
                    + " " + m_objectNameBeingProcessed;
            }

            public bool IsLoading()
            {
                // True while this entry is in a phase other than NotLoaded, ReadyForActivation or
                // Active, or while any layer at any depth is. LoadFailure is not among those
                // three, so a failed entry keeps reporting true.
                bool sceneLoading = (CurrentLoadState != SceneLoadState.NotLoaded
                                    && CurrentLoadState != SceneLoadState.Active
                                    && CurrentLoadState != SceneLoadState.ReadyForActivation);

                if (sceneLoading)
                {
                    return true;
                }

                for (int i = 0; i < AdditiveScenes.Count; ++i)
                {
                    if (AdditiveScenes[i].IsLoading())
                    {
                        return true;
                    }
                }
                return false;
            }

            public bool IsLoaded()
            {
                // Layers are checked first. The entry counts as loaded only when it and every
                // layer are ReadyForActivation or Active; with no layers only its own state
                // matters.
                for (int i = 0; i < AdditiveScenes.Count; ++i)
                {
                    if (!AdditiveScenes[i].IsLoaded())
                    {
                        return false;
                    }
                }

                bool isLoaded = CurrentLoadState == SceneLoadState.Active || CurrentLoadState == SceneLoadState.ReadyForActivation;

                return isLoaded;
            }

            public bool IsZoneScene()
            {
                // False until LoadSceneFileRoutine has found the root.
                return SceneRoot != null && SceneRoot.Type == RootObjectContainer.ContainerType.Zone;
            }

            public void StartSceneLoad()
            {
                // LoadedScene is not a MonoBehaviour, so the routine is hosted on the manager
                // instance and ends if that object is destroyed or deactivated. The handle is kept
                // so callers can wait on it and StopSceneLoadProcess can stop it.
                m_loadingCoroutine = Instance.StartCoroutine(SceneLoadRoutine());
            }

            public bool HasNativeAssetsScene()
            {
                // Needs map data; the check uses the map's path joined with its scene name.
                return SceneMapData != null
                    && SceneUtility.HasNativeAssetsScene(FileUtility.CombinePath(SceneMapData.Path, SceneMapData.SceneName));
            }

            public void ActivateScene()
            {
                // Does nothing unless the entry is ReadyForActivation. An entry that is Active or
                // still loading is left alone, and its layers are then not visited either.
                if (CurrentLoadState == SceneLoadState.ReadyForActivation)
                {
                    SceneRoot.ActivateRootObject();
                    CurrentLoadState = SceneLoadState.Active;

                    for (int i = 0; i < AdditiveScenes.Count; ++i)
                    {
                        AdditiveScenes[i].ActivateScene();
                    }
                }
            }

            public void DeactivateScene()
            {
                // Unlike activation, this runs in any state. With a root present, the root is
                // hidden, the state goes back to ReadyForActivation and an open native assets
                // scene is unloaded; the layers are visited in every case.
                if (SceneRoot != null)
                {
                    SceneRoot.gameObject.SetActive(false);
                    CurrentLoadState = SceneLoadState.ReadyForActivation;

                    if (NativeAssetsScene.IsValid() && NativeAssetsScene.isLoaded)
                    {
                        SceneManager.UnloadScene(NativeAssetsScene);
                    }
                }

                for (int i = 0; i < AdditiveScenes.Count; ++i)
                {
                    AdditiveScenes[i].DeactivateScene();
                }
            }

            public void StopSceneLoadProcess()
            {
                // Stops the work without undoing it, so the state stays at whatever phase was
                // reached. Recurses into layers.
                if (m_loadingCoroutine != null)
                {
                    Instance.StopCoroutine(m_loadingCoroutine);
                    m_loadingCoroutine = null;
                }
                for (int i = 0; i < AdditiveScenes.Count; ++i)
                {
                    AdditiveScenes[i].StopSceneLoadProcess();
                }
            }

            public void RegisterInitializedOnyxBehavior(OnyxBehavior onyxBehavior)
            {
                // Duplicates are not filtered; the same behavior can be added more than once.
                m_initializedOnyxBehaviors.Add(onyxBehavior);
            }

            public IEnumerator DeleteSceneRoutine()
            {
                // Steps run in a fixed order: wait out the file load, stop loading, unload the
                // native assets scene, destroy registered behaviors, unload the Unity scene, then
                // delete each layer. Callers that need the unload finished must step through this
                // routine, as the switch routine does, rather than only starting it.
                if (m_loadingCoroutine != null)
                {
                    // Cannot unload assets during scene load, because the assets may get added to a scene load routine that yields each frame
                    // and never reads the deleted assets yet still expects the dependceny to be there. Not existing causes a scene load hang
                    // and generally causes problems when trying to delete streams while a scene is loading.
                    while (CurrentLoadState == SceneLoadState.LoadingSceneFile)
                    {
                        yield return null;
                    }
                    // Reached only once the state has left LoadingSceneFile, so what gets
                    // interrupted is a later phase.
                    StopSceneLoadProcess();
                }

                if (NativeAssetsScene.IsValid() && NativeAssetsScene.isLoaded)
                {
                    SceneManager.UnloadScene(NativeAssetsScene);
                }
                

                // An entry that never loaded has no Unity scene to unload, so the unload loop is
                // skipped for it.
                bool unloaded = (CurrentLoadState == SceneLoadState.NotLoaded);

                // Make sure to destroy all objects before unloading the scene, since they destroy OnyxBehaviors.
                for (int i = 0; i < m_initializedOnyxBehaviors.Count; ++i)
                {
                    // Each destruction is guarded separately, so a failing behavior is logged and
                    // the rest are still destroyed.
                    try
                    {
                        OnyxBehavior behaviorToDestroy = m_initializedOnyxBehaviors[i];
                        if (behaviorToDestroy != null)
                        {
                            behaviorToDestroy.EnsureProperDestruction();
                        }
                    }
                    catch (System.Exception exception)
                    {
                        UnityEngine.Debug.LogException(exception);
                    }
                }

                if (UnityScene.IsValid())
                {
                    // Always try to unload the scene. The scene must be unloaded before any others that will replace it.
                    while (!unloaded)
                    {
                        // Unity cannot unload the last open scene. In that case the unload is
                        // handed to DeleteSceneWhenCapable and this routine ends here, without
                        // deleting the layers or clearing the list.
                        if (SceneManager.sceneCount > 1)
                        {
                            // Retries once per frame until the unload call reports success.
                            unloaded = SceneManager.UnloadScene(UnityScene.buildIndex);
                            yield return null;
                        }
                        else
                        {
                            Instance.StartCoroutine(DeleteSceneWhenCapable());
                            yield break;
                        }
                    }
                }

                for (int i = 0; i < AdditiveScenes.Count; ++i)
                {
                    yield return AdditiveScenes[i].DeleteSceneRoutine();
                }

                // A deleted entry keeps no layers.
                AdditiveScenes.Clear();
            }

            public IEnumerator DeleteSceneWhenCapable()
            {
                // Waits until another scene is open, then retries the unload by build index once
                // per frame until it succeeds.
                while (SceneManager.sceneCount <= 1)
                {
                    yield return null; // loop while trying.
                }

                bool unloaded = false;

                while (!unloaded)
                {
                    if (SceneManager.sceneCount > 1)
                    {
                        unloaded = SceneManager.UnloadScene(UnityScene.buildIndex);
                    }
                    yield return null;
                }
            }

            public string GetNativeAssetsSceneName()
            {
                // Requires map data. The name comes from SceneUtility with an empty second
                // argument.
                string levelSceneName = SceneMapData.SceneName;
                return SceneUtility.GetNativeAssetsSceneName(levelSceneName, string.Empty);
            }

            private IEnumerator SceneLoadRoutine()
            {
                // Each phase is stepped by hand with MoveNext inside try/catch, because C# forbids
                // yield return inside a try block that has a catch. A thrown exception sets
                // LoadFailure, sends the game back to the main menu and ends the routine. The
                // finally block clears the handle on every exit path.
                try
                {
                    bool routineRunning = true;
                    CurrentLoadState = SceneLoadState.LoadingSceneFile;

                    // While streaming is halted the load waits here; the state already reads
                    // LoadingSceneFile.
                    while (Instance.m_haltSceneStreaming)
                    {
                        yield return null;
                    }

                    IEnumerator routine = LoadSceneFileRoutine();
                    while (routineRunning)
                    {
                        try
                        {
                            routineRunning = routine.MoveNext();
                        }
                        catch (System.Exception exception)
                        {
                            UnityEngine.Debug.LogException(exception);
                            CurrentLoadState = SceneLoadState.LoadFailure;
                            GameState.ReturnToMainMenuFromError();
                            yield break;
                        }
                        // Yields from the file phase are passed straight out, one frame each,
                        // without the time budget.
                        yield return routine.Current;
                    }

                    // Yield before starting to process the scene and setup data, because the scene load is much more laggy on the main thread.
                    // By waiting a frame, it will be more likely to start the process during a frame with lower lag.
                    {
                        CurrentLoadState = SceneLoadState.InitializingGameObjectDefaultValues;
                        yield return null;
                        routine = InitializeOnyxBehaviorDefaultValuesRoutine();

                        routineRunning = true;
                        while (routineRunning)
                        {
                            try
                            {
                                routineRunning = routine.MoveNext();
                            }
                            catch (System.Exception exception)
                            {
                                UnityEngine.Debug.LogException(exception);
                                CurrentLoadState = SceneLoadState.LoadFailure;
                                GameState.ReturnToMainMenuFromError();
                                yield break;
                            }

                            // From here on, phases are time-sliced: the inner routine's yields are
                            // only checkpoints, and a frame is given up only when the budget is
                            // spent. Example: with a 9.98 ms budget and 2 ms of work between
                            // checkpoints, the fifth checkpoint crosses the budget and only then
                            // is a frame yielded.
                            if (ShouldYieldOnMaxTimePerFrameUsed())
                            {
                                yield return routine.Current;

                                // A halt requested mid-phase holds the routine at this checkpoint
                                // until it is lifted.
                                while (Instance.m_haltSceneStreaming)
                                {
                                    yield return routine.Current;
                                }
                            }
                        }
                    }

                    {
                        // Runs when a saved game was loaded or the map asks for restore on
                        // transition; otherwise the routine goes straight to preactivation.
                        if (GameState.LoadedGame || SceneMapData.ShouldRestorePersistentDataOnTransition())
                        {
                            CurrentLoadState = SceneLoadState.RestoringPersistence;
                            routine = RestorePersistenceDataRoutine();

                            routineRunning = true;
                            while (routineRunning)
                            {
                                try
                                {
                                    routineRunning = routine.MoveNext();
                                }
                                catch (System.Exception exception)
                                {
                                    UnityEngine.Debug.LogException(exception);
                                    CurrentLoadState = SceneLoadState.LoadFailure;
                                    GameState.ReturnToMainMenuFromError();
                                    yield break;
                                }
                                
                                if (ShouldYieldOnMaxTimePerFrameUsed())
                                {
                                    yield return routine.Current;

                                    while (Instance.m_haltSceneStreaming)
                                    {
                                        yield return routine.Current;
                                    }
                                }
                            }
                        }

                        {
                            CurrentLoadState = SceneLoadState.PreActivatingGameObjectData;
                            routine = PreActivateOnyxBehaviorRoutine();

                            routineRunning = true;
                            while (routineRunning)
                            {
                                try
                                {
                                    routineRunning = routine.MoveNext();
                                }
                                catch (System.Exception exception)
                                {
                                    UnityEngine.Debug.LogException(exception);
                                    CurrentLoadState = SceneLoadState.LoadFailure;
                                    GameState.ReturnToMainMenuFromError();
                                    yield break;
                                }
                                
                                if (ShouldYieldOnMaxTimePerFrameUsed())
                                {
                                    yield return routine.Current;

                                    while (Instance.m_haltSceneStreaming)
                                    {
                                        yield return routine.Current;
                                    }
                                }
                            }
                        }

                        // Layers load strictly one at a time: each is started and waited on by
                        // yielding its Coroutine before the next begins. A halt is honoured only
                        // between layers.
                        if (AdditiveScenes.Count > 0)
                        {
                            CurrentLoadState = SceneLoadState.LoadingAdditiveSceneLayers;
                            for (int i = 0; i < AdditiveScenes.Count; ++i)
                            {
                                while (Instance.m_haltSceneStreaming)
                                {
                                    // The routine here has already finished preactivation, so this
                                    // only repeats its last value each frame.
                                    yield return routine.Current;
                                }

                                AdditiveScenes[i].StartSceneLoad();
                                yield return AdditiveScenes[i].GetLoadingRoutine();
                            }
                        }
                    }

                    // Reached only when no phase threw. ActivateScene requires this state.
                    CurrentLoadState = SceneLoadState.ReadyForActivation;
                }
                finally
                {
                    m_loadingCoroutine = null;
                }
            }

            private IEnumerator LoadSceneFileRoutine()
            {
                // Loads the scene by name in this entry's mode, waits until it is complete, then
                // looks up the Unity scene and its root container.
                m_asyncSceneLoadOperation = SceneLoadManager.LoadSceneAsync(SceneMapData.SceneName, SceneLoadMode);
                m_asyncSceneLoadOperation.allowSceneActivation = true;
                CurrentLoadState = SceneLoadState.LoadingSceneFile;

                // With activation allowed, progress reaches 1 only once the scene is fully loaded.
                while (m_asyncSceneLoadOperation.progress != 1)
                {
                    yield return null;
                }
                // After scene load completion, give it some additionally frames to settle so Awake can run.
                for (int i = 0; i < 10; ++i)
                {
                    yield return null;
                }

                UnityScene = SceneManager.GetSceneByName(SceneMapData.SceneName);
                SceneRoot = RootObjectContainer.GetLocalSceneRootObjectContainerForScene(SceneMapData.SceneName);

                // When no local-scene root is registered under the name, the Unity scene's own
                // container is used and RegisterType is called on it.
                if (SceneRoot == null)
                {
                    SceneRoot = RootObjectContainer.GetRootObjectContainerForScene(UnityScene);
                    SceneRoot.RegisterType();
                }
            }

            public IEnumerator InitializeOnyxBehaviorDefaultValuesRoutine()
            {
                // Sets default values on the OnyxBehaviors reachable through active objects. Early
                // types are found anywhere under the root, inactive objects included, and handled
                // first with a yield after each. The rest are gathered breadth-first, skipping
                // disabled components, then sorted by ScriptExecutionOrder and handled with a
                // yield after each. A behavior of an early type that is also enabled on a reached
                // object is handled and registered a second time.
                Queue<GameObject> activeObjectsToProcess = new Queue<GameObject>();
                List<OnyxBehavior> activeBehaviorsToProcess = new List<OnyxBehavior>();
                GameObject currentActiveObjectRoot = SceneRoot.gameObject;

                // Early initializers get their values set first
                List<Type> earlyInitializationComponentTypes = SceneLoadManager.Instance.m_earlyInitializationComponentTypes;
                for (int iTypes = 0; iTypes < earlyInitializationComponentTypes.Count; ++iTypes)
                {
                    Type type = earlyInitializationComponentTypes[iTypes];
                    Component[] onyxBehaviors = SceneRoot.GetComponentsInChildren(type, true);

                    for (int i = 0; onyxBehaviors != null && i < onyxBehaviors.Length; ++i)
                    {
                        OnyxBehavior onyxBehavior = onyxBehaviors[i] as OnyxBehavior;

                        if (onyxBehavior)
                        {
                            onyxBehavior.EnsureDefaultValuesSet();
                            RegisterInitializedOnyxBehavior(onyxBehavior);

                            yield return null;
                        }
                    }
                }

                while (currentActiveObjectRoot != null)
                {
                    if (s_showDebugInfo)
                    {
                        m_objectNameBeingProcessed = currentActiveObjectRoot.name;
                    }

                    // The static buffer is shared by the routines of every entry, which can run
                    // interleaved. It is therefore cleared before filling and emptied again before
                    // the yield, after its enabled members are copied to the local list.
                    s_onyxBehaviorComponents.Clear();
                    currentActiveObjectRoot.GetComponents<OnyxBehavior>(s_onyxBehaviorComponents);

                    for (int i = 0; i < s_onyxBehaviorComponents.Count; ++i)
                    {
                        if (s_onyxBehaviorComponents[i].enabled)
                        {
                            activeBehaviorsToProcess.Add(s_onyxBehaviorComponents[i]);
                        }
                    }
                    
                    s_onyxBehaviorComponents.Clear();

                    // One yield per object visited.
                    yield return null;

                    for (int i = 0; i < currentActiveObjectRoot.transform.childCount; ++i)
                    {
                        Transform childTransform = currentActiveObjectRoot.transform.GetChild(i);
                        // The whole subtree of an inactive child is skipped unless, in a Zone
                        // container, the child is a zone root.
                        if (childTransform && childTransform.gameObject.activeSelf)
                        {
                            activeObjectsToProcess.Enqueue(childTransform.gameObject);
                        }
                        else if (SceneRoot.Type == RootObjectContainer.ContainerType.Zone
                            && childTransform && Onyx.SingletonBehavior<ZoneManager>.Instance 
                            && Onyx.SingletonBehavior<ZoneManager>.Instance.IsZoneRoot(childTransform.gameObject))
                        {
                            // Zones start inactive always until they are loaded, so add those extra to the processing list.
                            activeObjectsToProcess.Enqueue(childTransform.gameObject);
                        }
                    }

                    // The sweep ends when the queue is empty; queued children are visited in
                    // breadth-first order.
                    currentActiveObjectRoot = null;
                    if (activeObjectsToProcess.Count > 0)
                    {
                        currentActiveObjectRoot = activeObjectsToProcess.Dequeue();
                    }
                }

                // Sorting after gathering makes the call order follow ScriptExecutionOrder rather
                // than position in the hierarchy.
                activeBehaviorsToProcess.Sort(ScriptExecutionOrder.Instance);

                for (int i = 0; i < activeBehaviorsToProcess.Count; ++i)
                {
                    activeBehaviorsToProcess[i].EnsureDefaultValuesSet();
                    RegisterInitializedOnyxBehavior(activeBehaviorsToProcess[i]);

                    yield return null;
                }

                m_objectNameBeingProcessed = string.Empty;
            }

            private IEnumerator RestorePersistenceDataRoutine()
            {
                // The third argument is true only for a LocalScene or UI root when a saved game
                // was loaded.
                return SaveLoadManager.RestorePersistenceData(SceneMapData.SceneName, SceneRoot, (SceneRoot.Type == RootObjectContainer.ContainerType.LocalScene
                                                                                                 || SceneRoot.Type == RootObjectContainer.ContainerType.UI) && GameState.LoadedGame);
            }

            public IEnumerator PreActivateOnyxBehaviorRoutine()
            {
                // Uses the same traversal as default-value initialization. Each behavior's
                // preactivation runs to completion, passing every inner yield out to
                // SceneLoadRoutine's budget. Early types come first, then the others sorted, with
                // an extra yield after each. Nothing is registered here.
                Queue<GameObject> activeObjectsToProcess = new Queue<GameObject>();
                List<OnyxBehavior> activeBehaviorsToProcess = new List<OnyxBehavior>();
                GameObject currentActiveObjectRoot = SceneRoot.gameObject;
                IEnumerator preactivateRoutine = null;

                // Early initializers get their values set first
                List<Type> earlyInitializationComponentTypes = SceneLoadManager.Instance.m_earlyInitializationComponentTypes;
                for (int iTypes = 0; iTypes < earlyInitializationComponentTypes.Count; ++iTypes)
                {
                    Type type = earlyInitializationComponentTypes[iTypes];
                    Component[] onyxBehaviors = SceneRoot.GetComponentsInChildren(type, true);

                    for (int i = 0; onyxBehaviors != null && i < onyxBehaviors.Length; ++i)
                    {
                        OnyxBehavior onyxBehavior = onyxBehaviors[i] as OnyxBehavior;
                        if (onyxBehavior)
                        {
                            preactivateRoutine = onyxBehavior.PreactivateAllRoutine();
                            while (preactivateRoutine.MoveNext())
                            {
                                yield return preactivateRoutine.Current;
                            }
                        }
                    }
                }
                preactivateRoutine = null;

                while (currentActiveObjectRoot != null)
                {
                    if (s_showDebugInfo)
                    {
                        m_objectNameBeingProcessed = currentActiveObjectRoot.name;
                    }

                    s_onyxBehaviorComponents.Clear();
                    currentActiveObjectRoot.GetComponents<OnyxBehavior>(s_onyxBehaviorComponents);

                    for (int i = 0; i < s_onyxBehaviorComponents.Count; ++i)
                    {
                        if (s_onyxBehaviorComponents[i].enabled)
                        {
                            activeBehaviorsToProcess.Add(s_onyxBehaviorComponents[i]);
                        }
                    }

                    s_onyxBehaviorComponents.Clear();

                    yield return null;

                    for (int i = 0; i < currentActiveObjectRoot.transform.childCount; ++i)
                    {
                        Transform childTransform = currentActiveObjectRoot.transform.GetChild(i);
                        if (childTransform && childTransform.gameObject.activeSelf)
                        {
                            activeObjectsToProcess.Enqueue(childTransform.gameObject);
                        }
                        else if (SceneRoot.Type == RootObjectContainer.ContainerType.Zone
                            && childTransform && Onyx.SingletonBehavior<ZoneManager>.Instance
                            && Onyx.SingletonBehavior<ZoneManager>.Instance.IsZoneRoot(childTransform.gameObject))
                        {
                            // Zones start inactive always until they are loaded, so add those extra to the processing list.
                            activeObjectsToProcess.Enqueue(childTransform.gameObject);
                        }
                    }
                    
                    currentActiveObjectRoot = null;
                    if (activeObjectsToProcess.Count > 0)
                    {
                        currentActiveObjectRoot = activeObjectsToProcess.Dequeue();
                    }
                }

                // Sort by execution order.
                activeBehaviorsToProcess.Sort(ScriptExecutionOrder.Instance);

                for (int i = 0; i < activeBehaviorsToProcess.Count; ++i)
                {
                    // Goes through the manager's method, which returns the behavior's own
                    // PreactivateAllRoutine.
                    preactivateRoutine = SceneLoadManager.Instance.PreactivateOnyxBehaviorRoutine(activeBehaviorsToProcess[i]);
                    while (preactivateRoutine.MoveNext())
                    {
                        yield return preactivateRoutine.Current;
                    }
                    yield return null;
                }

                m_objectNameBeingProcessed = string.Empty;
            }

            #region Helpers
            private float GetTimerValueInMilliseconds(Stopwatch stopwatch)
            {
                return (float)stopwatch.Elapsed.TotalMilliseconds;
            }

            #region Yield Logic
            private bool ShouldYieldOnMaxTimePerFrameUsed()
            {
                // Once the time since the last restart reaches the budget, this counts a forced
                // yield, restarts the stopwatch and returns true. Example: while a loading screen
                // is up the budget is 100 ms, so a phase can run up to that long before giving up
                // a frame.
                if (!m_loadingStopwatch.IsRunning)
                {
                    m_loadingStopwatch.Start();
                }

                float newTotalTime = GetTimerValueInMilliseconds(m_loadingStopwatch);

                if (newTotalTime >= MaxLoadMillisecondsPerFrame)
                {
                    NumberOfFramesYieldedDuringLoad += 1;
                    m_loadingStopwatch.Reset();
                    m_loadingStopwatch.Start();
                    return true;
                }
                return false;
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// Set by LoadScene on a Single load of mainmenu in any letter case. While it is true,
        /// IsAnySceneLoading reports true, which holds back ProcessSceneLoadStarting.
        /// </summary>
        public static bool HardLoadingToMainMenu = false;

        #region Variables
        /// <summary>
        /// Entries in the order they were added. Order matters: ProcessSceneLoadStarting starts the
        /// first unloaded entry, and lookups return the first match.
        /// </summary>
        [System.NonSerialized]
        private List<LoadedScene> m_loadedScenes = new List<LoadedScene>();

        /// <summary>
        /// Static, so it outlives any manager instance.
        /// </summary>
        private static SceneStreamingMode s_sceneStreamingMode = SceneStreamingMode.LeaveVisitedScenesInMemory;
        private LoadedScene m_activeScene;
        /// <summary>
        /// The switch routine in flight. While it is non-null a second switch is refused and the
        /// manager counts as loading; every exit path of the routine sets it back to null.
        /// </summary>
        private IEnumerator m_asyncLoadAndSwitchToSceneCoroutine;
        /// <summary>
        /// Shared scratch buffer for GetComponents during the hierarchy sweeps.
        /// </summary>
        private static List<OnyxBehavior> s_onyxBehaviorComponents = new List<OnyxBehavior>(32);

        /// <summary>
        /// Every entry's load routine waits at its start and at its checkpoints while this is true.
        /// </summary>
        private bool m_haltSceneStreaming = false;

        /// <summary>
        /// Raised by SignalScenesFullyPreactivated after the target finishes preactivation and
        /// before it is activated.
        /// </summary>
        public OnyxEvent OnScenesPreactivated = new OnyxEvent();
        /// <summary>
        /// Components of these types get defaults and preactivation before all others, in this list
        /// order, and are found even on inactive objects.
        /// </summary>
        public List<Type> m_earlyInitializationComponentTypes = new List<Type>
        {
            typeof(PartySpawner),
            typeof(InstanceID),
            typeof(ZoneManager)
        };
        #endregion

        #region Properties
        public static SceneLoadManager Instance
        {
            get
            {
                // The cached instance is looked up among the loaded objects when empty; Start
                // replaces it with the running manager.
                if (s_instance == null)
                {
                    s_instance = ResourceManager.FindObjectOfType<SceneLoadManager>();
                }
                return s_instance;
            }
        }

        private static SceneLoadManager s_instance;

        public static SceneStreamingMode EnableSceneStreaming
        {
            get { return s_sceneStreamingMode; }
            set { s_sceneStreamingMode = value; }
        }

        private static float MaxLoadMillisecondsPerFrame
        {
            // Per-frame load budget in milliseconds. Outside a loading screen it is 10 minus
            // Time.deltaTime, never below 1.5; for example, a deltaTime of 0.016 gives 9.984.
            get
            {
                if (GameState.IsLoading)
                {
                    // Try to finish stream loads as fast as possible without too much hitching
                    return 100;
                }
                else
                {
                    // Leave higher buffer room for other update happenings.
                    return Mathf.Max(1.5f, 10 - (Time.deltaTime));
                }
            }
        }

        private LoadedScene ActiveScene
        {
            get
            {
                return m_activeScene;
            }
            set
            {
                // A non-null entry also becomes Unity's active scene. Setting null leaves Unity's
                // active scene unchanged.
                m_activeScene = value;
                if (m_activeScene != null)
                {
                    SceneManager.SetActiveScene(m_activeScene.UnityScene);
                }
            }
        }
        #endregion

        #region MonoBehaviour
        private void Start()
        {
            // Registers this object as the instance before any entry starts a coroutine on it,
            // then adopts or starts scenes without waiting for the first Update.
            s_instance = this;

            ProcessSceneLoadStarting();
        }

        private void Update()
        {
            // Polled every frame to adopt startup scenes or start the next queued load.
            ProcessSceneLoadStarting();

            // Scene load debug
            if (s_showDebugInfo && UIDebug.Instance)
            {
                UIDebug.Instance.SetText("SceneLoadDebug", GetSceneLoadDebugString(), Color.green);
            }
        }

        private void OnDestroy()
        {
            // Clears the cache only if it points at this object, so destroying another manager
            // leaves the cached one in place.
            if (s_instance == this)
            {
                s_instance = null;
            }
        }
        #endregion

        public void ToggleDebugInfo()
        {
            // Turning it off also removes the debug text.
            s_showDebugInfo = !s_showDebugInfo;

            if (!s_showDebugInfo)
            {
                UIDebug.Instance.RemoveText("SceneLoadDebug");
            }
        }

        public void HaltSceneStreaming(bool halt)
        {
            // Applies to every entry's routine at its next start or checkpoint.
            m_haltSceneStreaming = halt;
        }

        public string GetSceneLoadDebugString()
        {
            // Lists the active entry, the current budget and every entry's state, for the
            // on-screen debug text.
            string text = "-- Scene Load Debug --\n";

            if (ActiveScene != null)
            {
                if (ActiveScene.SceneMapData != null)
                {
                    text += "ActiveScene = " + ActiveScene.SceneMapData.SceneName + "\n\n";
                }
                else
                {
                    text += "ActiveScene = " + ActiveScene.ToString() + "\n\n";
                }
            }
            else
            {
                text += "ActiveScene = Null\n\n";
            }

            text += "Scene Load Frame Time: " + MaxLoadMillisecondsPerFrame + "\n\n";

            text += "Scene Load States:\n";
            for (int i = 0; i < m_loadedScenes.Count; ++i)
            {
                text += m_loadedScenes[i].GetDebugString() + "\n";
            }

            return text;
        }

        public void ResetGameState()
        {
            // Starts a deletion coroutine for each entry, last first, and drops the entry from the
            // list at once without waiting for its unload.
            for (int i = m_loadedScenes.Count - 1; i >= 0; --i)
            {
                Instance.StartCoroutine(m_loadedScenes[i].DeleteSceneRoutine());
                m_loadedScenes.RemoveAt(i);
            }

            ActiveScene = null;
        }

        // Legacy Load Support
        public void LoadScene(string sceneName, SceneLoadMode sceneLoadMode)
        {
            // A synchronous Unity load outside entry tracking. Any switch in flight is stopped. A
            // Single load also stops every entry's loading and forgets all entries, since Unity
            // closes the other scenes.
            if (m_asyncLoadAndSwitchToSceneCoroutine != null)
            {
                Instance.StopCoroutine(m_asyncLoadAndSwitchToSceneCoroutine);
                m_asyncLoadAndSwitchToSceneCoroutine = null;
            }

            if (sceneLoadMode == SceneLoadMode.Single)
            {
                for (int i = 0; i < m_loadedScenes.Count; ++i)
                {
                    m_loadedScenes[i].StopSceneLoadProcess();
                }
                m_loadedScenes.Clear();
                ActiveScene = null;
            }

            // Compared in lower case, so "MainMenu" sets the flag too.
            HardLoadingToMainMenu = sceneLoadMode == SceneLoadMode.Single && sceneName.ToLowerInvariant() == "mainmenu";

            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, sceneLoadMode == SceneLoadMode.Single ? LoadSceneMode.Single : LoadSceneMode.Additive);
        }

        // Legacy Load Support
        public static AsyncOperation LoadSceneAsync(string sceneName, SceneLoadMode sceneLoadMode)
        {
            // Single maps to Unity's Single mode; every other value loads additively.
            AsyncOperation routine = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, sceneLoadMode == SceneLoadMode.Single ? LoadSceneMode.Single : LoadSceneMode.Additive);
            return routine;
        }

        public string GetActiveSceneName()
        {
            // ActiveScene's setter keeps this in step with the active entry.
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        }

        public GameData.MapType GetActiveSceneType()
        {
            // Returns None for an empty name, a name matching no MapType member, or a name that
            // parses to None.
            string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            if (!string.IsNullOrEmpty(sceneName))
            {
                // Enum.TryParse ignores case here and fails when the active scene name matches no
                // MapType member.
                GameData.MapType mapType;
                if (Enum.TryParse(sceneName, true, out mapType) && mapType != GameData.MapType.None)
                {
                    return mapType;
                }
            }

            return GameData.MapType.None;
        }

        public void AsyncLoadAndSwitchToScene(GameData.MapGameData mapData, bool forceUnloadAllScenes)
        {
            // Only one switch may run. A second request while one is in flight is refused with an
            // on-screen warning, not queued.
            if (m_asyncLoadAndSwitchToSceneCoroutine != null)
            {
                UIDebug.LogOnScreenWarning("Already Async loading and switching to scene: "+mapData.GetDisplayName()+". Do not call this twice!", UIDebug.Department.Programming, 10f);
                return;
            }

            m_asyncLoadAndSwitchToSceneCoroutine = LoadAndSwitchToSceneWhenReadyRoutine(mapData, forceUnloadAllScenes);
            Instance.StartCoroutine(m_asyncLoadAndSwitchToSceneCoroutine);
        }

        public bool IsSceneLoaded(GameData.MapGameData mapData)
        {
            // Matches by scene name and answers for the first matching entry, layers included;
            // entries without map data are skipped. A map with no entry counts as not loaded.
            for (int i = 0; i < m_loadedScenes.Count; ++i)
            {
                if (m_loadedScenes[i].SceneMapData != null 
                    && m_loadedScenes[i].SceneMapData.SceneName == mapData.SceneName)
                {
                    return m_loadedScenes[i].IsLoaded();
                }
            }

            return false;
        }

        public bool IsSceneLoading(GameData.MapGameData mapData)
        {
            // Uses the same name lookup as IsSceneLoaded but reports IsLoading for the first
            // match.
            for (int i = 0; i < m_loadedScenes.Count; ++i)
            {
                if (m_loadedScenes[i].SceneMapData != null && m_loadedScenes[i].SceneMapData.SceneName == mapData.SceneName)
                {
                    return m_loadedScenes[i].IsLoading();
                }
            }

            return false;
        }

        public bool IsZoneForMapLoaded(GameData.MapGameData mapData)
        {
            // Finds the map's zone map and reports whether its entry is loaded. Unlike the two
            // lookups above, this compares map data with == rather than scene names. A map with no
            // zone, or an empty zone map, gives false.
            GameData.MapGameData scene = null;
            GameData.ZoneGameData newZoneData = ZoneManager.GetZoneDataForMap(mapData);
            if (newZoneData != null && !newZoneData.ZoneMap.IsEmpty())
            {
                scene = newZoneData.ZoneMap;
            }

            if (scene == null)
            {
                return false;
            }

            for (int i = 0; i < m_loadedScenes.Count; ++i)
            {
                if (m_loadedScenes[i].SceneMapData != null && m_loadedScenes[i].SceneMapData == scene)
                {
                    return m_loadedScenes[i].IsLoaded();
                }
            }

            return false;
        }

        public IEnumerator SetInitialOnyxBehaviorValuesForGameObjectRoutine(GameObject gameObject, RootObjectContainer rootObjectContainer = null)
        {
            // Sets defaults only on this object's own OnyxBehaviors, not its children's. It waits
            // one frame, then goes in ScriptExecutionOrder with a yield after each. With a root
            // container given, each behavior is registered on the entry owning that root, so it is
            // destroyed with that scene; otherwise nothing is registered.
            List<OnyxBehavior> onyxBehaviorComponents = new List<OnyxBehavior>();
            gameObject.GetComponents<OnyxBehavior>(onyxBehaviorComponents);

            // Give one frame to finish assigning initial values.
            yield return null;

            // Handle Setting Values based on ExecutionOrder programming requirements.
            onyxBehaviorComponents.Sort(ScriptExecutionOrder.Instance);
            for (int i = 0; i < onyxBehaviorComponents.Count; ++i)
            {
                onyxBehaviorComponents[i].EnsureDefaultValuesSet();

                if (rootObjectContainer != null)
                {
                    LoadedScene belongingScene = GetLoadedSceneForRootObjectContainer(rootObjectContainer);

                    if (belongingScene != null)
                    {
                        belongingScene.RegisterInitializedOnyxBehavior(onyxBehaviorComponents[i]);
                    }
                }

                yield return null;
            }
        }

        public IEnumerator PreactivateOnyxBehaviorRoutine(OnyxBehavior behavior)
        {
            // Used by PreActivateOnyxBehaviorRoutine for each behavior outside the early types.
            return behavior.PreactivateAllRoutine();
        }

        #region Inner Workings
        #region Scene Loading State
        private void SetupStartingScenes()
        {
            // Rebuilds the list from the root containers already open, so scenes present at
            // startup are tracked without loading them again. An active container's entry starts
            // Active and an inactive one ReadyForActivation. An active LocalScene container
            // becomes ActiveScene, the last one if there are several.
            m_loadedScenes.Clear();

            List<RootObjectContainer> rootObjectContainers = RootObjectContainer.GetAllLoadedRootObjectContainers();

            for (int i = 0; i < rootObjectContainers.Count; ++i)
            {
                RootObjectContainer rootContainer = rootObjectContainers[i];

                if (rootContainer)
                {
                    var loadedScene = new LoadedScene(WorldMap.GetMapData(rootContainer.SceneName));
                    loadedScene.CurrentLoadState = rootContainer.gameObject.activeInHierarchy ? SceneLoadState.Active : SceneLoadState.ReadyForActivation;
                    loadedScene.SceneRoot = rootContainer;
                    loadedScene.UnityScene = SceneManager.GetSceneByName(rootContainer.SceneName);
                    if (loadedScene.HasNativeAssetsScene())
                    {
                        loadedScene.NativeAssetsScene = SceneManager.GetSceneByName(loadedScene.GetNativeAssetsSceneName());
                    }

                    m_loadedScenes.Add(loadedScene);

                    if (rootContainer.Type == RootObjectContainer.ContainerType.LocalScene && rootContainer.gameObject.activeInHierarchy)
                    {
                        ActiveScene = loadedScene;
                    }
                }
            }

            // Then finishes setting up the running local scene within this same frame.
            AddCurrentUnitySceneToLoadedScenesList();
        }

        private IEnumerator LoadNativeAssetsScene(LoadedScene activeScene)
        {
            // Loads the native assets scene additively and records it on the entry. If starting
            // the load throws, the error is ignored, the progress wait is skipped and nothing is
            // recorded, but the ten settling frames still pass.
            string levelSceneName = activeScene.GetNativeAssetsSceneName();
            AsyncOperation asyncSceneLoadOperation = null;

            try
            {
                asyncSceneLoadOperation = LoadSceneAsync(levelSceneName, SceneLoadMode.Additive);
                asyncSceneLoadOperation.allowSceneActivation = true;
            }
            catch
            {
            }

            while (asyncSceneLoadOperation != null && asyncSceneLoadOperation.progress != 1)
            {
                yield return null;
            }

            // After scene load completion, give it some additionally frames to settle so Awake can run.
            for (int i = 0; i < 10; ++i)
            {
                yield return null;
            }

            if (asyncSceneLoadOperation != null)
            {
                activeScene.NativeAssetsScene = SceneManager.GetSceneByName(activeScene.GetNativeAssetsSceneName());
            }
        }

        private void ActivateScene(LoadedScene loadedScene, LoadedScene zoneScene)
        {
            // A null target does nothing. Otherwise the current entry is deactivated, and a
            // LocalScene target gets MarkAsInstance on its LevelInfo, fresh ConditionalToggle
            // checks in it and the zone, and the cross-scene root shown. The target then becomes
            // the active entry, it and the zone are activated, and the scenes around it are queued
            // for preloading.
            if (loadedScene != null)
            {
                if (ActiveScene != null)
                {
                    ActiveScene.DeactivateScene();
                }

                if (loadedScene.SceneRoot.Type == RootObjectContainer.ContainerType.LocalScene)
                {
                    LevelInfo levelInfo = loadedScene.SceneRoot.GetComponentInChildren<LevelInfo>(true);
                    if (levelInfo)
                    {
                        levelInfo.MarkAsInstance();
                    }

                    ConditionalToggle[] conditionalToggles = loadedScene.SceneRoot.GetComponentsInChildren<ConditionalToggle>(true);
                    for (int i = 0; i < conditionalToggles.Length; ++i)
                    {
                        conditionalToggles[i].RunEnabledCheck();
                    }

                    if (zoneScene != null)
                    {
                        ConditionalToggle[] zoneConditionalToggles = zoneScene.SceneRoot.GetComponentsInChildren<ConditionalToggle>(true);
                        for (int i = 0; i < zoneConditionalToggles.Length; ++i)
                        {
                            zoneConditionalToggles[i].RunEnabledCheck();
                        }
                    }

                    // The cross-scene root is also shown when the entry has no map data; only a
                    // world map keeps it hidden.
                    if (loadedScene == null || Onyx.DataObject.IsNullOrEmpty(loadedScene.SceneMapData) || !loadedScene.SceneMapData.IsWorldMap())
                    {
                        RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.CrossScene).ActivateRootObject();
                    }
                }

                ActiveScene = loadedScene;
                // Takes effect only if the entry is ReadyForActivation; an entry already Active
                // stays as it is.
                ActiveScene.ActivateScene();

                if (zoneScene != null)
                {
                    zoneScene.ActivateScene();
                }

                if (ActiveScene != null)
                {
                    AddScenesToPreloadToLoadList(ActiveScene.SceneMapData);
                }
            }
        }

        private IEnumerator LoadDesignGlobalObjectsRoutine()
        {
            // Loaded additively and waited on until done; this scene is not tracked as an entry.
            AsyncOperation designGlobalLoad = LoadSceneAsync("DesignGlobal", SceneLoadMode.Additive);

            yield return new WaitUntil(() => designGlobalLoad.isDone);
        }

        private IEnumerator LoadAndSwitchToSceneWhenReadyRoutine(GameData.MapGameData mapData, bool forceUnloadAllScenes)
        {
            // Work that can throw sits in try/catch blocks between the yields, since yield return
            // is not allowed inside a try with a catch. Each catch clears the in-flight field so
            // later switches are not refused, returns to the main menu and ends the switch. The
            // yielding steps in between are not guarded.
            LoadedScene sceneToActivate = null;
            LoadedScene zoneSceneToActivate = null;
            GameData.MapGameData zoneMapData = null;

            // Game time is paused for the switch. The routine's own yields still advance every
            // frame, because they do not wait on scaled time.
            UnityEngine.Time.timeScale = 0f;

            try
            {
                GameState.Instance.HandleBeginLevelSwitch(mapData);
                
                // Turn off cross scene root container
                RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.CrossScene).gameObject.SetActive(false);
                // Hides the current zone root alongside the cross-scene root before the loading
                // screen comes up.
                if (SingletonBehavior<ZoneManager>.Instance)
                {
                    SingletonBehavior<ZoneManager>.Instance.DeactivateCurrentZoneRoot();
                }

                // If we're trying to load the current scene again, just unload everything so it can reload from scratch again.
                if (ActiveScene != null && mapData == ActiveScene.SceneMapData)
                {
                    forceUnloadAllScenes = true;
                }
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.LogException(exception);
                m_asyncLoadAndSwitchToSceneCoroutine = null;
                GameState.ReturnToMainMenuFromError();
                yield break;
            }

            yield return null;

            // The loading screen is faded fully on before any unloading starts.
            IEnumerator FadeLoadScreenRoutine = SingletonBehavior< Game.UI.UILoadingScreen>.Instance.FadeOnLoadScreen(mapData);
            while (FadeLoadScreenRoutine.MoveNext())
            {
                yield return FadeLoadScreenRoutine.Current;
            }

            // Design global has all the general scripts, prefabs, and other gameobjects used by all levels.
            if (GameState.IsFirstSceneLoad)
            {
                // Load required objects into the scene.
                yield return LoadDesignGlobalObjectsRoutine();
            }

            // Remove other scenes if forceUnloadAllScenes is true
            if (forceUnloadAllScenes)
            {
                // Deletes last to first and waits for each deletion before removing the entry, so
                // the indices of unvisited entries stay valid.
                for (int i = m_loadedScenes.Count - 1; i >= 0; --i)
                {
                    // Wait for unloads
                    IEnumerator unloadRoutine = m_loadedScenes[i].DeleteSceneRoutine();
                    while (unloadRoutine.MoveNext())
                    {
                        yield return unloadRoutine.Current;
                    }

                    m_loadedScenes.RemoveAt(i);
                }
            }

            try
            {
                // See if this scene is a zone. If it is, the zone levelInfo needs to be loaded too that it belongs to.
                GameData.ZoneGameData newZoneData = ZoneManager.GetZoneDataForMap(mapData);
                if (newZoneData != null && !newZoneData.ZoneMap.IsEmpty())
                {
                    zoneMapData = newZoneData.ZoneMap;
                }

                // See if this mapData is already loaded
                for (int i = 0; i < m_loadedScenes.Count; ++i)
                {
                    // Entries are matched by GetHashCode equality; with several matches, the last
                    // one wins.
                    if (m_loadedScenes[i].SceneMapData != null 
                        && m_loadedScenes[i].SceneMapData.GetHashCode() == mapData.GetHashCode())
                    {
                        sceneToActivate = m_loadedScenes[i];
                    }

                    if (newZoneData != null && m_loadedScenes[i].SceneMapData != null && m_loadedScenes[i].SceneMapData.GetHashCode() == newZoneData.ZoneMap.GetHashCode())
                    {
                        zoneSceneToActivate = m_loadedScenes[i];
                    }
                }
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.LogException(exception);
                m_asyncLoadAndSwitchToSceneCoroutine = null;
                GameState.ReturnToMainMenuFromError();
                yield break;
            }

            // When the target is already Active, the scenes around it are left alone. Otherwise
            // every entry other than the target, its zone map and, with streaming on, the maps of
            // its zone is deleted.
            if (sceneToActivate == null || sceneToActivate.CurrentLoadState != SceneLoadState.Active)
            {
                // Remove any scenes loaded that aren't the one we're switching to
                IEnumerator removeNonZoneScenesRoutine = RemoveLoadedScenesNotInActiveZoneList(mapData);
                while (removeNonZoneScenesRoutine.MoveNext())
                {
                    yield return removeNonZoneScenesRoutine.Current;
                }
            }

            try
            {
                if (ActiveScene != null)
                {
                    ActiveScene.DeactivateScene();
                }

                GameState.Instance.SetActiveScene(mapData.SceneName);

                // If we need to load this levelInfo still, add it to the list of loaded scenes to be loaded
                if (sceneToActivate == null)
                {
                    // A new entry starts NotLoaded and is loaded below.
                    var loadedScene = new LoadedScene(mapData);
                    m_loadedScenes.Add(loadedScene);
                    sceneToActivate = loadedScene;
                }
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.LogException(exception);
                m_asyncLoadAndSwitchToSceneCoroutine = null;
                GameState.ReturnToMainMenuFromError();
                yield break;
            }

            // Start unload any previously loaded assets that aren't referenced anymore.
            ResourceManager.RemoveNullEntriesFromAssetCache();
            // Unity releases unreferenced assets after the asset cache drops its null entries; the
            // switch waits for this to finish.
            AsyncOperation asyncUnloadOperation = Resources.UnloadUnusedAssets();
            while (!asyncUnloadOperation.isDone)
            {
                yield return null;
            }

            // The native assets scene finishes loading before the level's own load starts.
            if (sceneToActivate.HasNativeAssetsScene())
            {
                IEnumerator nativeAssetsSceneLoadRoutine = LoadNativeAssetsScene(sceneToActivate);
                while (nativeAssetsSceneLoadRoutine.MoveNext())
                {
                    yield return nativeAssetsSceneLoadRoutine.Current;
                }
            }

            try
            {
                // Only call this once. Don't call different load calls on it, because that can mess up load state.
                // A level that is already Active needs no load; the switch goes on to activate it.
                if (sceneToActivate.CurrentLoadState == SceneLoadState.NotLoaded)
                {
                    // An entry already partway through loading, such as one being streamed in, is
                    // not restarted; it is only waited on below.
                    sceneToActivate.StartSceneLoad();
                }

                // If zone is different, start loading the zone.
                if (zoneMapData != null && zoneSceneToActivate == null)
                {
                    var loadedScene = new LoadedScene(zoneMapData);
                    m_loadedScenes.Add(loadedScene);
                    zoneSceneToActivate = loadedScene;
                }
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.LogException(exception);
                m_asyncLoadAndSwitchToSceneCoroutine = null;
                GameState.ReturnToMainMenuFromError();
                yield break;
            }

            // Waits with no timeout until the target is ready or already active.
            while (sceneToActivate.CurrentLoadState != SceneLoadState.ReadyForActivation
                                        && sceneToActivate.CurrentLoadState != SceneLoadState.Active)
            {
                yield return null;
            }

            // The zone loads only after the main map is ready, not alongside it.
            if (zoneSceneToActivate != null)
            {
                // Only call this once. Don't call different load calls on it, because that can mess up load state
                if (zoneSceneToActivate.CurrentLoadState == SceneLoadState.NotLoaded)
                {
                    zoneSceneToActivate.StartSceneLoad();
                }

                while (zoneSceneToActivate.CurrentLoadState != SceneLoadState.ReadyForActivation 
                        && zoneSceneToActivate.CurrentLoadState != SceneLoadState.Active)
                {
                    yield return null;
                }
            }

            // Preactivation is signalled before the loading screen fades and before anything is
            // activated.
            SignalScenesFullyPreactivated(sceneToActivate);
            yield return null;

            ResourceManager.RemoveNullEntriesFromAssetCache();
            // A second pass frees assets left unreferenced by the load itself.
            asyncUnloadOperation = Resources.UnloadUnusedAssets();
            while (!asyncUnloadOperation.isDone)
            {
                yield return null;
            }

            yield return null;

            IEnumerator FadeOffLoadScreenRoutine = SingletonBehavior<Game.UI.UILoadingScreen>.Instance.FadeOffLoadScreen();
            while (FadeOffLoadScreenRoutine.MoveNext())
            {
                yield return FadeOffLoadScreenRoutine.Current;
            }

            yield return null;
            
            try
            {
                if (SingletonBehavior<ZoneManager>.Instance)
                {
                    // The zone manager learns the active map before activation.
                    SingletonBehavior<ZoneManager>.Instance.SetActiveMap(mapData.MapType);
                }

                ActivateScene(sceneToActivate, zoneSceneToActivate);

                // A non-UI scene with no active FogOfWar and no WorldMapController gets an
                // on-screen warning; the switch continues either way.
                if (sceneToActivate.SceneRoot.Type != RootObjectContainer.ContainerType.UI)
                {
                    // Make sure there is a FogOfWar in the scene.
                    if (FogOfWar.Instance && FogOfWar.Instance.gameObject.activeInHierarchy)
                    {
                        // No Problem
                    }
                    else if (sceneToActivate.SceneRoot.GetComponentInChildren<WorldMapController>(true) != null)
                    {
                        // World Map is a rare exception that doesn't need this.
                    }
                    else
                    {
                        UIDebug.LogOnScreenWarning("Scene " + sceneToActivate.SceneMapData.DebugName + " does not have a FogOfWar object. This is needed in each scene!", UIDebug.Department.Design, 10.0f);
                    }
                }
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.LogException(exception);
                m_asyncLoadAndSwitchToSceneCoroutine = null;
                GameState.ReturnToMainMenuFromError();
                yield break;
            }

            // GameState.FinalizeLevelLoad runs one frame after activation, and only then is the
            // in-flight field cleared so the next switch can start.
            IEnumerator finalizeLevelLoadRoutine = GameFinalizeLevelLoad();
            while (finalizeLevelLoadRoutine.MoveNext())
            {
                yield return finalizeLevelLoadRoutine.Current;
            }

            m_asyncLoadAndSwitchToSceneCoroutine = null;
        }

        private void SignalScenesFullyPreactivated(LoadedScene sceneToActivate)
        {
            // Instance level has finished preactivating, can mark instance values now.
            LevelInfo levelInfo = sceneToActivate.SceneRoot.GetComponentInChildren<LevelInfo>(true);
            if (levelInfo)
            {
                levelInfo.MarkAsInstance();
            }

            StreamTileManager streamTileManager = sceneToActivate.SceneRoot.GetComponentInChildren<StreamTileManager>(true);
            if (streamTileManager)
            {
                streamTileManager.MarkAsInstance();
            }

            OnScenesPreactivated.Trigger();
        }

        public void AddScenesToPreloadToLoadList(GameData.MapGameData mapData)
        {
            // Queues entries for the map, its zone map and, unless streaming is disabled, every
            // map in its zone, adding only those not already tracked. New entries start NotLoaded
            // and are loaded by ProcessSceneLoadStarting only in StreamInAdjacentScenes mode. A
            // null map queues nothing.
            if (mapData == null)
            {
                return;
            }

            List<GameData.MapGameData> desiredScenes = new List<GameData.MapGameData>();

            desiredScenes.Add(mapData);

            // See if this scene is a zone. If it is, the zone scene needs to be loaded too that it belongs to.
            GameData.ZoneGameData newZoneData = ZoneManager.GetZoneDataForMap(mapData);
            if (newZoneData != null)
            {
                if (EnableSceneStreaming != SceneStreamingMode.Disabled)
                {
                    desiredScenes.AddRange(newZoneData.MapsInZone);
                }
                desiredScenes.Add(newZoneData.ZoneMap);
            }

            for (int iDesired = 0; iDesired < desiredScenes.Count; ++iDesired)
            {
                bool found = false;
                GameData.MapGameData desiredScene = desiredScenes[iDesired];

                for (int iLoaded = 0; iLoaded < m_loadedScenes.Count; ++iLoaded)
                {
                    try
                    {
                        // An entry without map data throws on the null reference here; the
                        // exception is logged and the search continues.
                        if (m_loadedScenes[iLoaded].SceneMapData.GetHashCode() == desiredScene.GetHashCode())
                        {
                            found = true;
                            break;
                        }
                    }
                    catch (System.Exception exception)
                    {
                        UnityEngine.Debug.Log(exception);
                    }
                }

                // New entries join the list at once, so a map that appears twice in the desired
                // list is added only once.
                if (!found)
                {
                    var loadedScene = new LoadedScene(desiredScene);
                    m_loadedScenes.Add(loadedScene);
                }
            }
        }

        private IEnumerator RemoveLoadedScenesNotInActiveZoneList(GameData.MapGameData newScene)
        {
            // Walks the list last to first so RemoveAt leaves unvisited indices unchanged. Each
            // entry that is not the new map, its zone map or, with streaming on, a map in its zone
            // is deleted, and the routine waits for each deletion. Entries with no map data never
            // match and are deleted too; a null new map removes nothing.
            if (newScene != null)
            {
                // Unload all the other scenes in the sceneLoadedInstances list.
                for (int i = m_loadedScenes.Count - 1; i >= 0; --i)
                {
                    bool mapFoundInLoadList = (m_loadedScenes[i].SceneMapData != null 
                                                && m_loadedScenes[i].SceneMapData.GetHashCode() == newScene.GetHashCode());

                    // See if this scene is a zone. If it is, the zone levelInfo needs to be loaded too that it belongs to.
                    GameData.ZoneGameData newZoneData = ZoneManager.GetZoneDataForMap(newScene);

                    if (newZoneData != null)
                    {
                        if (EnableSceneStreaming != SceneStreamingMode.Disabled)
                        {
                            for (int iMapInZone = 0; iMapInZone < newZoneData.MapsInZone.Count && !mapFoundInLoadList; ++iMapInZone)
                            {
                                GameData.MapGameData mapInZone = newZoneData.MapsInZone[iMapInZone];
                                if (m_loadedScenes[i].SceneMapData != null
                                    && m_loadedScenes[i].SceneMapData.GetHashCode() == mapInZone.GetHashCode())
                                {
                                    mapFoundInLoadList = true;
                                }
                            }
                        }

                        if (m_loadedScenes[i].SceneMapData != null
                            && m_loadedScenes[i].SceneMapData.GetHashCode() == newZoneData.ZoneMap.GetHashCode())
                        {
                            mapFoundInLoadList = true;
                        }
                    }
                    
                    if (!mapFoundInLoadList)
                    {
                        // Wait for unloads
                        IEnumerator unloadRoutine = m_loadedScenes[i].DeleteSceneRoutine();
                        while (unloadRoutine.MoveNext())
                        {
                            yield return unloadRoutine.Current;
                        }

                        m_loadedScenes.RemoveAt(i);
                    }
                }
            }
        }

        private void AddCurrentUnitySceneToLoadedScenesList()
        {
            // Finishes setup of the local scene that is already running. It sets defaults and
            // preactivates that scene and the zone scene by draining each routine in this frame,
            // ignoring their yields. It then signals preactivation, activates both and finalizes
            // one frame later. Without a LocalScene root or a matching entry nothing happens.
            RootObjectContainer currentRunningLocalSceneRootObjectContainer = RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.LocalScene);
            if (currentRunningLocalSceneRootObjectContainer)
            {
                // While set, load phases use the 100 ms budget.
                GameState.IsLoading = true;

                LoadedScene loadedScene = null;

                for (int i = 0; i < m_loadedScenes.Count; ++i)
                {
                    if (m_loadedScenes[i].SceneRoot == currentRunningLocalSceneRootObjectContainer)
                    {
                        loadedScene = m_loadedScenes[i];
                        break;
                    }
                }

                if (loadedScene != null)
                {
                    GameState.Instance.SetActiveScene(loadedScene.UnityScene.name);

                    // Turn off cross scene root container
                    RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.CrossScene).gameObject.SetActive(false);

                    // Set the values in each OnyxBehavior since the initial value is serialized.
                    IEnumerator routine = loadedScene.InitializeOnyxBehaviorDefaultValuesRoutine();
                    while (routine.MoveNext())
                    {
                        // Hack, don't let it use a lot of cpu time, but get out of chain.
                    }

                    // The first entry whose root is a Zone container, if any.
                    LoadedScene zoneScene = GetCurrentLoadedZoneScene();
                    if (zoneScene != null)
                    {
                        routine = zoneScene.InitializeOnyxBehaviorDefaultValuesRoutine();
                        while (routine.MoveNext())
                        {
                            // Hack, don't let it use a lot of cpu time, but get out of chain.
                        }
                    }

                    // Setup prefab type object references before activation
                    routine = loadedScene.PreActivateOnyxBehaviorRoutine();
                    while (routine.MoveNext())
                    {
                        // Hack, don't let it use a lot of cpu time, but get out of chain.
                    }

                    if (zoneScene != null)
                    {
                        routine = zoneScene.PreActivateOnyxBehaviorRoutine();
                        while (routine.MoveNext())
                        {
                            // Hack, don't let it use a lot of cpu time, but get out of chain.
                        }
                    }

                    SignalScenesFullyPreactivated(loadedScene);

                    // Only call activate since we're already running in the current scene
                    ActivateScene(loadedScene, GetCurrentLoadedZoneScene());

                    // Hosted on this manager, like the switch routine's own finalize step.
                    StartCoroutine(GameFinalizeLevelLoad());
                }
            }
        }

        private IEnumerator GameFinalizeLevelLoad()
        {
            // Defers GameState.FinalizeLevelLoad by one frame.
            yield return null;
            GameState.Instance.FinalizeLevelLoad();
        }
        #endregion

        #region Helpers
        private LoadedScene GetCurrentLoadedZoneScene()
        {
            // Returns the first entry whose root is a Zone container, or null. Entries whose load
            // has not yet found a root are skipped.
            for (int i = 0; i < m_loadedScenes.Count; ++i)
            {
                if (m_loadedScenes[i].SceneRoot != null && m_loadedScenes[i].SceneRoot.Type == RootObjectContainer.ContainerType.Zone)
                {
                    return m_loadedScenes[i];
                }
            }

            return null;
        }

        private LoadedScene GetLoadedSceneForRootObjectContainer(RootObjectContainer rootObjectContainer)
        {
            // Matches by root container reference; returns null when no entry owns the container.
            for (int i = 0; i < m_loadedScenes.Count; ++i)
            {
                if (m_loadedScenes[i].SceneRoot == rootObjectContainer)
                {
                    return m_loadedScenes[i];
                }
            }

            return null;
        }

        public bool IsSwitchingScenes()
        {
            // True only while LoadAndSwitchToSceneWhenReadyRoutine is in flight.
            return m_asyncLoadAndSwitchToSceneCoroutine != null;
        }

        public bool IsAnySceneLoading()
        {
            // True while a switch runs, while any entry or layer is in a loading phase, or while a
            // hard load to the main menu is flagged.
            if (m_asyncLoadAndSwitchToSceneCoroutine != null)
            {
                return true;
            }

            for (int i = 0; i < m_loadedScenes.Count; ++i)
            {
                if (m_loadedScenes[i].IsLoading())
                {
                    return true;
                }
            }

            if (HardLoadingToMainMenu)
            {
                return true;
            }

            return false;
        }

        private void ProcessSceneLoadStarting()
        {
            // Does nothing while any load is in progress. With no entries it adopts the scenes
            // already open. Otherwise it finds the first entry not fully loaded and starts it only
            // in StreamInAdjacentScenes mode. The search stops at that entry either way, so at
            // most one load starts per call and later entries wait their turn.
            if (!IsAnySceneLoading())
            {
                if (m_loadedScenes.Count == 0)
                {
                    SetupStartingScenes();
                }
                else
                {
                    // Start Loading queued levels.
                    for (int i = 0; i < m_loadedScenes.Count; ++i)
                    {
                        if (!m_loadedScenes[i].IsLoaded())
                        {
                            if (EnableSceneStreaming == SceneStreamingMode.StreamInAdjacentScenes)
                            {
                                // The started entry then reports loading, so no further starts
                                // happen until it finishes.
                                m_loadedScenes[i].StartSceneLoad();
                            }
                            break;
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
