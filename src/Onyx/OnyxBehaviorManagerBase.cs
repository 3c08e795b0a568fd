/*
 * Drives per-frame update, late-update and GUI calls for registered behaviors from one host
 * component. A static constructor scans all loaded assemblies once to learn which behavior types
 * override the update hooks. Register then files each instance into a set per type, held in lists
 * sorted by the execution-order comparer, and the three Unity callbacks walk flat snapshots of
 * those sets in that order. Register and Unregister calls made during a walk are queued and
 * applied right after it. An optional averaged frame-rate readout is drawn each Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Game;
using Game.UI;

namespace Onyx
{
    [ExecuteInEditMode]
    public class OnyxBehaviorManagerBase : MonoBehaviour
    {
        /// <summary>
        /// Shared by all managers and reused once set; it is looked up by name first, so an object
        /// already in the scene is not duplicated.
        /// </summary>
        protected static GameObject s_hostGameObject = null;
        
        [Tooltip("If set, will show a frame timer in the upper-right corner.")]
        public bool ShowFrameTime;

        /// <summary>
        /// Keyed by behavior type and kept in the order given by the execution-order comparer; the
        /// matching ForIteration list is a copy of its values that the callbacks index through.
        /// </summary>
        private SortedList<System.Type, HashSet<OnyxBehavior>> s_updateInstances = new SortedList<System.Type, HashSet<OnyxBehavior>>(ScriptExecutionOrder.Instance);
        private List<HashSet<OnyxBehavior>> s_updateInstancesForIteration = new List<HashSet<OnyxBehavior>>();
        private SortedList<System.Type, HashSet<OnyxBehavior>> s_lateUpdateInstances = new SortedList<System.Type, HashSet<OnyxBehavior>>(ScriptExecutionOrder.Instance);
        private List<HashSet<OnyxBehavior>> s_lateUpdateInstancesForIteration = new List<HashSet<OnyxBehavior>>();
        private SortedList<System.Type, HashSet<OnyxBehavior>> s_onGuiInstances = new SortedList<System.Type, HashSet<OnyxBehavior>>(ScriptExecutionOrder.Instance);
        private List<HashSet<OnyxBehavior>> s_onGuiInstancesForIteration = new List<HashSet<OnyxBehavior>>();

        private List<OnyxBehavior> s_registerList = new List<OnyxBehavior>();
        private List<OnyxBehavior> s_unregisterList = new List<OnyxBehavior>();

        /// <summary>
        /// True while a callback is walking the sets; Register and Unregister then queue their
        /// request instead of changing a set that a foreach is enumerating.
        /// </summary>
        private bool s_updateLocked = false;

        private static HashSet<System.Type> s_onyxUpdateList = new HashSet<System.Type>();
        private static HashSet<System.Type> s_onyxLateUpdateList = new HashSet<System.Type>();

        public static bool PseudoDeepProfile = false;
        public static bool DebugOnyxGUI = true;

        /// <summary>
        /// Ring buffer of the last 60 per-frame samples for the readout; slots holding zero are
        /// treated as empty.
        /// </summary>
        float[] s_samples = new float[60];
        int s_currentSample = 0;

        protected static GameObject GetHostGameObject()
        {
            if (s_hostGameObject == null)
            {
                // Try to find existing parent object, or create a new one
                s_hostGameObject = GameObject.Find("OnyxBehaviorManager");
                if (s_hostGameObject == null)
                {
                    s_hostGameObject = new GameObject("OnyxBehaviorManager");
                    // DontSave keeps it out of saved scenes, and it is kept across scene loads
                    // only in play mode, since the class also runs in edit mode.
                    s_hostGameObject.hideFlags = HideFlags.DontSave;
                    if (Application.isPlaying)
                    {
                        GameObject.DontDestroyOnLoad(s_hostGameObject);
                    }
                }
            }
            return s_hostGameObject;
        }

        /// <summary>
        /// Looks for the method declared on t itself; if it is found, it counts as an override when
        /// its base definition sits in another type. If t does not declare it, the search moves to
        /// the base type, so a type inherits an ancestor's override.
        /// </summary>
        static bool HasOverride(System.Type t, string methodName)
        {
            var bindingFlags = BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
            var methodInfo = t.GetMethod(methodName, bindingFlags);
            if (methodInfo != null)
            {
                var baseDefinition = methodInfo.GetBaseDefinition();
                return (baseDefinition.DeclaringType != methodInfo.DeclaringType);
            }

            return HasOverride(t.BaseType, methodName);
        }
        static void CacheAssemblies()
        {
            s_onyxUpdateList.Clear();
            s_onyxLateUpdateList.Clear();

            var t = typeof(OnyxBehavior);
            // Every type assignable to OnyxBehavior in all loaded assemblies is checked, once,
            // from the static constructor.
            IEnumerable<System.Type> derived = System.AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(s => s.GetTypes())
                .Where(p => t.IsAssignableFrom(p));

            foreach (var type in derived)
            {
                if (HasOverride(type, "OnyxUpdate"))
                {
                    s_onyxUpdateList.Add(type);
                }

                if (HasOverride(type, "OnyxLateUpdate"))
                {
                    s_onyxLateUpdateList.Add(type);
                }
            }
        }

        static OnyxBehaviorManagerBase()
        {
            CacheAssemblies();
        }

        void Update()
        {
            s_updateLocked = true;
            for (int i = 0; i < s_updateInstancesForIteration.Count; i++)
            {
                var typeInstances = s_updateInstancesForIteration[i];
                foreach (var instance in typeInstances)
                {
                    try
                    {
                        // Each call is wrapped on its own, so one throwing behavior is logged and
                        // the remaining behaviors still run this frame.
                        instance.DoUpdate();
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
            }
            s_updateLocked = false;
            // Runs after the lock is cleared, so the queued requests are applied directly rather
            // than being queued again.
            ProcessRegistrations();

            if (ShowFrameTime)
            {
                float deltaTime = Time.deltaTime > 0 ? Time.deltaTime : 0.033f; // In case the deltaTime is 0. Use low fps of magic number 30.
                                                                                 // An example: when we pause the game, fps will turn out as 0, which will cause the frame time to go haywire if we use 0. 
                float timing = 0f;
                int count = 0;

                // For example, timeScale 1 and deltaTime 0.02 store 50, while a paused game with
                // timeScale 0 stores 0, which the averaging skips.
                s_samples[s_currentSample] = Time.timeScale / deltaTime; // This must be put before the for loop.
                s_currentSample = (s_currentSample + 1) % s_samples.Length;

                for (int i = 0; i < s_samples.Length; i++)
                {
                    float sample = s_samples[i];

                    // Skipping zero slots means the average uses only filled samples while the
                    // buffer warms up; after 3 frames it divides by 3, not 60.
                    if (sample > 0)
                    {
                        timing += s_samples[i];
                        ++count;
                    }
                }

                if (count > 0)
                {
                    timing /= count;

                    UIDebug.Instance.SetText("realframetime", timing.ToString("F1") + "\n", Color.yellow);
                    UIDebug.Instance.SetTextPosition("realframetime", 0.95f, 0.95f, IUIWidgetPivot.TopRight);
                }
            }
        }

        void LateUpdate()
        {
            s_updateLocked = true;
            for (int i = 0; i < s_lateUpdateInstancesForIteration.Count; i++)
            {
                var typeInstances = s_lateUpdateInstancesForIteration[i];
                foreach (var instance in typeInstances)
                {
                    try
                    {
                        instance.DoLateUpdate();
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
            }
            s_updateLocked = false;
            ProcessRegistrations();
        }

        void OnGUI()
        {
            s_updateLocked = true;
            for (int i = 0; i < s_onGuiInstancesForIteration.Count; i++)
            {
                var typeInstances = s_onGuiInstancesForIteration[i];
                foreach (var instance in typeInstances)
                {
                    try
                    {
                        instance.DoOnGUI();
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
            }
            s_updateLocked = false;
            ProcessRegistrations();
        }

        /// <summary>
        /// The update and late-update lists depend on the type's override scan, while the GUI list
        /// depends on the instance's UsesOnyxGUI flag.
        /// </summary>
        public void Register(OnyxBehavior behavior)
        {
            if (s_updateLocked)
            {
                // Drops one pending unregister for the same behavior, so a register that follows
                // an unregister during the same walk cancels it out.
                s_unregisterList.Remove(behavior);
                s_registerList.Add(behavior);
                return;
            }

            var behaviorType = behavior.GetType();
            if (s_onyxUpdateList.Contains(behaviorType))
                RegisterBehavior(behavior, s_updateInstances, ref s_updateInstancesForIteration);

            if (s_onyxLateUpdateList.Contains(behaviorType))
                RegisterBehavior(behavior, s_lateUpdateInstances, ref s_lateUpdateInstancesForIteration);

            if (behavior.UsesOnyxGUI)
                RegisterBehavior(behavior, s_onGuiInstances, ref s_onGuiInstancesForIteration);
        }

        public void Unregister(OnyxBehavior behavior)
        {
            if (s_updateLocked)
            {
                s_registerList.Remove(behavior);
                s_unregisterList.Add(behavior);
                return;
            }

            // Removal from both type lists is attempted without the override check; a type or
            // instance that is not present is simply ignored.
            UnregisterBehavior(behavior, s_updateInstances);
            UnregisterBehavior(behavior, s_lateUpdateInstances);

            if (behavior.UsesOnyxGUI)
                UnregisterBehavior(behavior, s_onGuiInstances);
        }

        void RegisterBehavior(OnyxBehavior behavior, SortedList<System.Type, HashSet<OnyxBehavior>> list, ref List<HashSet<OnyxBehavior>> iterationList)
        {
            var behaviorType = behavior.GetType();
            HashSet<OnyxBehavior> instanceList = null;
            if (!list.TryGetValue(behaviorType, out instanceList))
            {
                list[behaviorType] = instanceList = new HashSet<OnyxBehavior>();
                // The snapshot is rebuilt only when a new type key appears, which keeps the sorted
                // order. Adding an instance to an existing set needs no rebuild, because the
                // snapshot holds the same set objects.
                iterationList = new List<HashSet<OnyxBehavior>>(list.Values);
            }

            if (!instanceList.Contains(behavior))
                instanceList.Add(behavior);
        }

        void UnregisterBehavior(OnyxBehavior behavior, SortedList<System.Type, HashSet<OnyxBehavior>> list)
        {
            var behaviorType = behavior.GetType();
            HashSet<OnyxBehavior> instanceList = null;
            // Empty sets and their type keys are left in place, so removal never requires
            // rebuilding the snapshot.
            if (list.TryGetValue(behaviorType, out instanceList))
                instanceList.Remove(behavior);
        }

        void ProcessRegistrations()
        {
            // All queued registrations are applied before any queued removals.
            for (int i = 0; i < s_registerList.Count; i++)
                Register(s_registerList[i]);
            for (int i = 0; i < s_unregisterList.Count; i++)
                Unregister(s_unregisterList[i]);

            s_registerList.Clear();
            s_unregisterList.Clear();
        }
    }
}
