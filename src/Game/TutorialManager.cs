/*
 * Tracks which tutorials the player has already been shown, decides whether a requested tutorial
 * may appear now, and saves that record. A request passes through TriggerTutorial's gates:
 * tutorial options, whether a cutscene or load is running, an anti-spam timer and the seen list.
 * An accepted tutorial is queued with the notification manager and added to the seen list, which
 * is the only state that is saved. Event-driven requests go through TriggerTutorialsOfType, which
 * scans Tutorials for one whose trigger and conditionals match. Instance is set on awake, so the
 * static S-prefixed entry points do nothing until an instance exists.
 */
namespace Game
{
    using Game.GameData;
    using Game.UI;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Onyx;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using UnityEngine;

    [Serializable]
    public class TutorialManager : OnyxBehavior, IPersistentData, IPersistentDataJson
    {
        [NonSerialized]
        private int m_loadVersion;
        [HideInInspector]
        private PersistentData m_persistentTutorialManager = new PersistentData();
        public const int SaveVersion = 2;

        public static readonly Guid TypeID = new Guid("921abe64-7881-406b-919f-69f660c32188");

        public float AutoCloseCPM = 900f;
        public float AutoCloseBuffer = 4f;
        private const float MinTimeBetweenTutorials = 15f;
        /// <summary>
        /// Counts seconds since the last accepted tutorial. It starts at the constant and is reset
        /// to it on every level load, but TriggerTutorial compares it against the global
        /// MinimumTimeBetweenTutorials setting, so whether a new level clears the gate depends on
        /// that setting.
        /// </summary>
        private float m_timeSinceLastTutorialShown = MinTimeBetweenTutorials;

        public List<TutorialGameData> Tutorials = new List<TutorialGameData>();

        #region IPersistentData
        public virtual Guid GetTypeID()
        {
            return TypeID;
        }

        public virtual int GetSaveVersion()
        {
            return SaveVersion;
        }

        /// <summary>
        /// Indirection to the list held in PersistentData; Save, SaveJson and LoadVersion2 also
        /// reach that list directly.
        /// </summary>
        private List<TutorialGameData> m_tutorialsSeen
        {
            get
            {
                return m_persistentTutorialManager.m_tutorialsSeen;
            }
            set
            {
                m_persistentTutorialManager.m_tutorialsSeen = value;
            }
        }

        public virtual void PreSave()
        {
            // No-op
        }

        public virtual void PostLoad()
        {
            // No-op
        }

        public virtual bool ShouldSave()
        {
            return true;
        }

        public virtual void Save(BinaryWriter writer)
        {
            // Binary layout is an int count followed by one GUID per seen tutorial, which is
            // exactly what LoadVersion2 reads back. An empty list writes just a count of 0.
            var tutorialsSeenCount = m_persistentTutorialManager.m_tutorialsSeen.Count;
            PersistentUtils.WriteInt(writer, tutorialsSeenCount);
            for (var i = 0; i < m_persistentTutorialManager.m_tutorialsSeen.Count; i++)
            {
                PersistentUtils.WriteGuid(writer, m_persistentTutorialManager.m_tutorialsSeen[i].ID);
            }
        }

        public virtual void SaveJson(StringBuilder writer)
        {
            PersistentUtils.WriteJsonArrayBegin(writer, "m_tutorialsSeen");
            for (var i = 0; i < m_persistentTutorialManager.m_tutorialsSeen.Count; i++)
            {
                // A comma is written before every element except the first, so N IDs produce N-1
                // separators.
                if (i != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }

                PersistentUtils.WriteJsonArrayValue(writer, m_persistentTutorialManager.m_tutorialsSeen[i].ID.ToString());
            }

            PersistentUtils.WriteJsonArrayEnd(writer);
        }

        public virtual void Load(BinaryReader reader, int version)
        {
            m_loadVersion = version;

            // Register to be called when all objects are loaded from disk.
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);

            switch (version)
            {
                case 2:
                    LoadVersion2(reader);
                    break;
                case 1:
                    LoadVersion1(reader);
                    break;
                default:
                    throw new Exception("Invalid version number " + version.ToString() + " passed into TutorialManager.");
            }
        }

        public virtual void LoadJson(JsonTextReader jsonReader)
        {
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
        }

        /// <summary>
        /// Clear runs first so that index i of the list lines up with the i-th GUID read. An ID
        /// that no longer resolves to a TutorialGameData is stored as TutorialGameData.Empty rather
        /// than null, keeping the list length equal to the saved count.
        /// </summary>
        private void LoadVersion2(BinaryReader reader)
        {
            m_tutorialsSeen.Clear();
            var tutorialsSeenCount = PersistentUtils.ReadInt(reader);
            for (var i = 0; i < tutorialsSeenCount; i++)
            {
                m_persistentTutorialManager.m_tutorialsSeen.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as TutorialGameData);
                if (m_persistentTutorialManager.m_tutorialsSeen[i] == null)
                {
                    m_persistentTutorialManager.m_tutorialsSeen[i] = TutorialGameData.Empty;
                }
            }
        }

        /// <summary>
        /// Version 1 data is read only to consume its fields (a bool, then a count of bools) and
        /// discards them. The seen list is left as it was, so after such a load every tutorial
        /// counts as unseen.
        /// </summary>
        private void LoadVersion1(BinaryReader reader)
        {
            PersistentUtils.ReadBool(reader);

            var tutorialCount = PersistentUtils.ReadInt(reader);
            for (var i = 0; i < tutorialCount; i++)
            {
                PersistentUtils.ReadBool(reader);
            }
        }

        #endregion

        public static TutorialManager Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// AutoCloseCPM is characters per minute, so dividing by 60 gives characters per second.
        /// With the defaults, 900/60 = 15 chars/s, and a 60-character string gives 4 + 60/15 = 8
        /// seconds.
        /// </summary>
        public float GetAutoCloseTime(string str)
        {
            return AutoCloseBuffer + (str.Length / (AutoCloseCPM / 60f));
        }

        public bool HasTutorialBeenSeen(TutorialGameData tutorial)
        {
            return m_tutorialsSeen.Contains(tutorial);
        }

        public static bool AllowTutorialsNow
        {
            get
            {
                return !Cutscene.CutsceneActive && !GameState.IsLoading;
            }
        }

        #region OnyxBehavior

        protected override void InitializeDefaultValues()
        {
            base.InitializeDefaultValues();

            // Tutorials is handed to ResourceManager.GetGameDataObjects, and the trigger searches
            // below iterate whatever this list holds.
            ResourceManager.GetGameDataObjects(Tutorials);
        }

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            // Awake makes this component the shared instance, overwriting any earlier one.
            Instance = this;

            GameState.OnLevelLoaded += OnLevelLoaded;
        }

        protected override void OnyxDestroy()
        {
            base.OnyxDestroy();

            // The instance is cleared only if it still points here, so destroying an older copy
            // does not clear a newer instance.
            if (Instance == this)
            {
                Instance = null;
            }

            GameState.OnLevelLoaded -= OnLevelLoaded;
        }

        private void OnLevelLoaded(string levelName)
        {
            m_timeSinceLastTutorialShown = MinTimeBetweenTutorials;
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            m_timeSinceLastTutorialShown += Time.deltaTime;
        }
        #endregion

        public static bool STriggerTutorial(TutorialGameData tutorial, bool force = false)
        {
            // Returns false when no instance is set.
            return Instance && Instance.TriggerTutorial(tutorial, force);
        }

        /// <summary>
        /// If in the middle of a tutorial, queue this one to be executed.
        /// 
        /// EX: You can't easily hard-stop the end of a dialog, so let's queue it to trigger after.
        /// Currently supports a list of tutorial notifications.
        /// </summary>
        public void QueueTutorialNotification(TutorialGameData tutorial)
        {
            UITutorialNotificationManager.Instance.AddTutorialNotification(tutorial);
        }

        public bool TriggerTutorial(TutorialGameData tutorial, bool force = false)
        {
            // Order of gates: invalid data, BackerBetaMode, the tutorials option (bypassed by
            // ShowEvenIfDisabled), a Soft tutorial while the box is visible, and cutscene or
            // loading. Force does not bypass any of these; it only skips the timer gate below.
            if (DataObject.IsNullOrEmpty(tutorial))
            {
                return false;
            }
            if (GameState.BackerBetaMode)
            {
                return false;
            }
            if (!GameState.Option.GetOption(GameOption.BoolOption.SHOW_TUTORIALS) && !tutorial.ShowEvenIfDisabled)
            {
                return false;
            }
            if (UISingletonHudWindow<UITutorialBox>.Instance && UISingletonHudWindow<UITutorialBox>.Instance.Visible && tutorial.Soft)
            {
                return false;
            }
            if (!AllowTutorialsNow)
            {
                return false;
            }

            // The anti-spam gate is skipped by force, by ShowEvenIfDisabled or by
            // IgnoreAntiSpamTimer. For example, with a 20-second setting and 12 seconds elapsed,
            // an ordinary tutorial is rejected.
            if (!force && m_timeSinceLastTutorialShown < GlobalGameSettingsGameData.Instance.MinimumTimeBetweenTutorials && !tutorial.ShowEvenIfDisabled && !tutorial.IgnoreAntiSpamTimer)
            {
                return false;
            }

            // A tutorial is accepted at most once. Marking it seen at queue time, not at display
            // time, means a second request before it appears still returns false.
            if (!HasTutorialBeenSeen(tutorial))
            {
                if (UISingletonHudWindow<UITutorialBox>.Instance)
                {
                    QueueTutorialNotification(tutorial);
                    m_tutorialsSeen.Add(tutorial);

                    // Only an accepted tutorial restarts the anti-spam clock.
                    m_timeSinceLastTutorialShown = 0f;

                    return true;
                }
                else
                {
                    Debug.LogError("Could not find UITutorialBox element.");
                }
            }

            return false;
        }

        public static void ShowTutorialOnScreen(TutorialGameData tutorial)
        {
            // Shows the tutorial directly, bypassing every gate in TriggerTutorial and leaving the
            // seen list untouched.
            UISingletonHudWindow<UITutorialBox>.Instance.ShowTutorial(tutorial);
        }

        public static void STriggerTutorialsOfType(TutorialEventType type)
        {
            if (Instance)
            {
                Instance.TriggerTutorialsOfType(type);
            }
        }

        public static void STriggerTutorialsOfType(TutorialTrigger trigger)
        {
            if (Instance)
            {
                Instance.TriggerTutorialsOfType(trigger);
            }
        }

        /// <summary>
        /// Conditionals are evaluated once per matching trigger. A second match, even a second
        /// matching trigger on the same tutorial, logs an error and stops the scan. By then the
        /// first match has already been passed to TriggerTutorial, so at most one tutorial is
        /// requested per call.
        /// </summary>
        public void TriggerTutorialsOfType(TutorialEventType type)
        {
            var foundOne = false;
            for (var i = 0; i < Tutorials.Count; i++)
            {
                var tutorial = Tutorials[i];

                if (tutorial.Triggers == null)
                {
                    continue;
                }
                for (var j = 0; j < tutorial.Triggers.Length; j++)
                {
                    if (tutorial.Triggers[j].EventType != type || !ScriptManager.EvaluateExpression(tutorial.Conditionals))
                    {
                        continue;
                    }
                    if (foundOne)
                    {
                        Debug.LogError("Tutorial Trigger matched multiple items: " + type);
                        return;
                    }
                    TriggerTutorial(tutorial);
                    foundOne = true;
                }
            }
        }

        /// <summary>
        /// Same scan as the event-type overload, but each stored trigger is tested with
        /// TutorialTrigger.Match, so map, item or window details also have to agree.
        /// </summary>
        public void TriggerTutorialsOfType(TutorialTrigger trigger)
        {
            var foundOne = false;
            for (var i = 0; i < Tutorials.Count; i++)
            {
                var tutorial = Tutorials[i];

                if (tutorial.Triggers == null)
                {
                    continue;
                }
                for (var j = 0; j < tutorial.Triggers.Length; j++)
                {
                    if (!trigger.Match(tutorial.Triggers[j]) || !ScriptManager.EvaluateExpression(tutorial.Conditionals))
                    {
                        continue;
                    }
                    if (foundOne)
                    {
                        Debug.LogError("Tutorial Trigger matched multiple items: " + trigger);
                        return;
                    }
                    TriggerTutorial(tutorial);
                    foundOne = true;
                }
            }
        }

        /// <summary>
        /// A description of an event that has just happened, compared against the triggers a
        /// tutorial declares. Which of the extra fields matters depends on Type.
        /// </summary>
        [Serializable]
        public struct TutorialTrigger
        {
            public TutorialEventType Type;
            [Tooltip("If the TriggerType requires a map, the map to check against.")]
            public MapGameData Map;
            [Tooltip("If the TriggerType requires an item, the item's prefab name.")]
            public ItemGameData Item;
            public WindowType WindowType;

            /// <summary>
            /// Map and Item default to Empty, so ToString and Match have values to work with when
            /// only the event type is known.
            /// </summary>
            public TutorialTrigger(TutorialEventType type)
            {
                Type = type;
                Map = MapGameData.Empty;
                Item = ItemGameData.Empty;
                WindowType = WindowType.AreaMap;
            }

            public override string ToString()
            {
                // Only the field relevant to Type is appended, giving for example "{EnteredMap,
                // <map>}", or just "{<type>}" for other types.
                var ret = "{" + Type.ToString();
                if (Type == TutorialEventType.EnteredMap)
                {
                    ret += ", " + Map;
                }
                else if (Type == TutorialEventType.ItemCollected)
                {
                    ret += ", " + Item;
                }
                else if (Type == TutorialEventType.UIWindowClose || Type == TutorialEventType.UIWindowOpen)
                {
                    ret += ", " + WindowType;
                }

                return ret + "}";
            }

            /// <summary>
            /// The event types must agree first. EnteredMap then compares maps, and UI window open
            /// or close compares window types. Any other event type matches on type alone.
            /// </summary>
            public bool Match(Game.GameData.TutorialTrigger other)
            {
                if (Type != other.EventType)
                {
                    return false;
                }
                if (Type == TutorialEventType.EnteredMap)
                {
                    return Map.Equals(other.Map);
                }
                else if (Type == TutorialEventType.ItemCollected)
                {
                    // An item-collected trigger matches if any of its category flags fits the
                    // collected item: grimoire component, consumable data or ingredient filter.
                    // With no flags set, it never matches.
                    if (other.IsGrimoire && Item.GetComponent<GrimoireComponent>() != null)
                    {
                        return true;
                    }
                    if (other.IsConsumable && Item is ConsumableGameData)
                    {
                        return true;
                    }
                    if (other.IsIngredient && Item.FilterType == ItemFilter.Ingredients)
                    {
                        return true;
                    }
                    return false;
                }
                else if (Type == TutorialEventType.UIWindowClose || Type == TutorialEventType.UIWindowOpen)
                {
                    return WindowType == other.WindowType;
                }

                return true;
            }
        }

        [Serializable]
        private class PersistentData
        {
            /// <summary>
            /// NonSerialized keeps the list out of field serialization; its contents are written
            /// and read by Save, SaveJson and LoadVersion2 instead.
            /// </summary>
            [NonSerialized]
            public List<TutorialGameData> m_tutorialsSeen = new List<TutorialGameData>();
        }
    }
}
