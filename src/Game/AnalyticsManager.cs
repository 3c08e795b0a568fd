/*
 * Collects gameplay telemetry and sends it over a Fluentd connection as flat messages of named
 * string, integer and double fields. Each event method takes the single shared TeleMsg from
 * GetNodeFromPool, fills in its ID, version, name and fields in a fixed order, and passes it to
 * SendMessage. SendMessage drops the message unless the player was asked and opted in, with
 * session-end messages excepted, and clears it afterwards. An application session wraps game
 * sessions: GameSessionBegin needs an application GUID and emits initial state snapshots, and
 * GameSessionEnd resets every per-session counter. Per-session counters link rows to each other;
 * for example, the attack ID recorded per attacker reappears as SourceId on damage and kill rows,
 * and global state IDs chain weapon, armor, pet and character snapshots into member, party and
 * master snapshots.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Onyx;
using UnityEngine;
using Steamworks;
using System.Net.NetworkInformation;
using System.Globalization;
using Game.GameData;
using Newtonsoft.Json;
using System.Net;
using System.Text.RegularExpressions;
using System.Linq;
using Game.UI;
using FluentdNetIO;

namespace Game
{
    /// <summary>
    /// Unity component that other code reaches through Instance. Start wires up the option-reload
    /// and level-unload handlers and builds the connector, and OnDestroy removes both handlers, so
    /// those callbacks are live only while this object exists.
    /// </summary>
    public class AnalyticsManager : MonoBehaviour
    {
        /// <summary>
        /// Squared-distance threshold for PlayerMoved. A move whose squared distance from the last
        /// reported position is below 25 is not sent, so a squared distance of 24 is dropped and 25
        /// is sent. Comparing squares avoids taking a square root.
        /// </summary>
        private const float MinMovementDistSq = 25;

        /// <summary>
        /// Upper bound for the equipment-slot loops, which step the EquipmentSlot enum from Head
        /// while its integer value stays below 19. Slots whose value is 19 or more are never
        /// visited by CachePartyEquipment or by the weapon, armor and pet state events.
        /// </summary>
        private const int EquipmentSlotCount = 19;

        // -- Begin serializable fields set in Unity editor --
        public int port;
        public string tableTagDev;
        /// <summary>
        /// Passed to the connector as its TableTag, so it names the table that rows are written to.
        /// </summary>
        public string tableTagLive;
        /// <summary>
        /// Passed to the connector as its DataKeyTableTag.
        /// </summary>
        public string tableTagKey;
        /// <summary>
        /// Relative to the streaming-assets folder. CreateConnector combines the two and builds no
        /// connector when the combined path is not an existing file.
        /// </summary>
        public string certificatePath; // certificate file
        // -- End serializable fields set in Unity editor --

        private static uint VERSION = 74;  // Update this number any time a change is made to either the ID, Name, or serialized columns

        // Save some session state to use in case the player is on the options menu
        // and we need to enable telemetry during a game session.
        private bool m_gameSessionNewGame = false;
        /// <summary>
        /// GameSessionBegin overwrites both flags on every call, even a call that then returns
        /// early, so OnOptionsReloaded replays the most recently requested new/loaded state.
        /// </summary>
        private bool m_gameSessionLoadedGame = false;
      
        // The underlying connection layer
        private FluentdConnector mConnection = null;

        /// <summary>
        /// Cached by Instance on first lookup; nothing in this class clears it.
        /// </summary>
        private static AnalyticsManager s_instance;

        // Tracking for per-session ID events
        private bool m_inCombat = false;
        /// <summary>
        /// Last pause state reported. CombatPauseChanged ignores a repeat of this value, so the
        /// pause IDs only move on real transitions.
        /// </summary>
        private bool m_inCombatPause = false;
        private bool m_inConversation = false;
        /// <summary>
        /// Seconds since the current conversation started, and seconds since the last response.
        /// Update adds frame time to both while m_inConversation is true. ConversationStateChanged
        /// reads the first at the end, and ConversationResponse reads the second and then zeroes
        /// it.
        /// </summary>
        private float m_conversationTimeElapsed = 0f;
        private float m_conversationNodeElapsed = 0f;
        /// <summary>
        /// Shared by CharacterAttack and CombatAbilityUsed, so attacks and ability uses draw from
        /// one sequence, and either can become the SourceId of later damage rows.
        /// </summary>
        private int m_characterAttackId = 0;
        private int m_characterDamageId = 0;
        /// <summary>
        /// Rises on each combat start and is stamped on combat-related rows. It is not reset when
        /// combat ends, so rows sent after a fight still carry that fight's number.
        /// </summary>
        private int m_combatEventId = 0;
        private int m_abilityUseId = 0;
        private int m_combatPauseId = 0;
        /// <summary>
        /// Shared by CharacterUnconscious and CharacterDeath, which both pre-increment it.
        /// </summary>
        private int m_unconsciousId = 0;
        private int m_enemyKilledId = 0;
        private int m_itemAcquiredId = 0;
        private int m_itemUsedId = 0;
        private int m_partyChangeId = 0;
        private int m_hudInteractionId = 0;
        private int m_hudOpenId = 0;
        private int m_playerRestId = 0;
        private int m_conversationId = 0;
        private int m_convResponseStepId = 0;
        /// <summary>
        /// Global state IDs. A category's counter rises when a new snapshot of that category is
        /// recorded, and higher-level snapshots refer to lower ones by these numbers: master refers
        /// to party, ship, options and progression; party refers to members; members refer to
        /// weapon, armor, pet and character.
        /// </summary>
        private int m_global_MasterStateId = 0;
        private int m_global_PartyStateId = 0;
        private int m_global_ShipStateId = 0;
        private int m_global_MemberStateId = 0;
        private int m_global_WeaponStateId = 0;
        private int m_global_ArmorStateId = 0;
        private int m_global_PetStateId = 0;
        private int m_global_CharacterStateId = 0;
        private int m_global_OptionsStateId = 0;
        private int m_global_ProgressionStateId = 0;
        /// <summary>
        /// Gate for Update's frame sampling. MapEnter opens it after resetting the totals;
        /// OnLevelUnload and ResetFPSTracking close it.
        /// </summary>
        private bool m_FPSAllowCapture = false;
        /// <summary>
        /// Sums of per-frame rates and their sample counts, split by m_inCombat. GetFPSStats
        /// divides each sum by its count.
        /// </summary>
        private float m_FPSAccumulatedTime = 0;
        private float m_FPSCombatAccumulatedTime = 0;
        private int m_FPSNumCaptures = 0;
        private int m_FPSCombatNumCaptures = 0;

        /// <summary>
        /// True once the PlayerPrefs key exists. The stored value is never read, so the key's
        /// presence alone means the opt-in prompt has been through its flow.
        /// </summary>
        private bool m_askedToEnableAnalytics
        {
            get
            {
                return PlayerPrefs.HasKey("AskedToEnableAnalytics");
            }
        }

        /// <summary>
        /// Read from the live options on every access, so a change applies to the next message
        /// without any cached copy.
        /// </summary>
        private bool m_analyticsEnabled
        {
            get
            {
                return  GameState.Option.GetOption(GameOption.BoolOption.ANALYTICS_ENABLED);
            }
        }

        /// <summary>
        /// Empty means no application session. ApplicationSessionBegin sets it once and
        /// ApplicationSessionEnd clears it.
        /// </summary>
        private Guid m_applicationSessionGuid = Guid.Empty;

        /// <summary>
        /// Empty means no game session. Some event methods check it before building a row; the
        /// others send with whatever GUID is current, empty or not.
        /// </summary>
        private Guid m_gameSessionGuid = Guid.Empty;

        /// <summary>
        /// Player GUID of the running game session. ResetTracking shifts it into
        /// m_previousPlayerGuid so the next GameSessionBegin can detect a reload.
        /// </summary>
        private Guid m_currentPlayerGuid = Guid.Empty;

        /// <summary>
        /// Compared with the incoming player GUID in GameSessionBegin. ApplicationSessionEnd clears
        /// it, so the first game of a new application session is never flagged as a reload.
        /// </summary>
        private Guid m_previousPlayerGuid = Guid.Empty;

        /// <summary>
        /// Set by SetLoadGameData, sent by GameSessionBegin, and cleared by ResetTracking.
        /// </summary>
        private Guid m_saveGuid = Guid.Empty;

        private string m_saveName = string.Empty;

        /// <summary>
        /// Name of the current map, set by MapEnter. It becomes OldMapName on the next MapEnter and
        /// is stamped on most rows.
        /// </summary>
        private string m_mapName = string.Empty;

        /// <summary>
        /// Name of the last opened HUD window, or "0" after any close. ItemAcquired sends it with
        /// each pickup.
        /// </summary>
        private string m_windowName = "0";

        /// <summary>
        /// Last position sent by PlayerMoved, starting at the origin. The distance threshold is
        /// measured from this point, not from the previous frame's position.
        /// </summary>
        private Vector3 m_previousPlayerPosition = Vector3.zero;

        /// <summary>
        /// The one message object that every event reuses. GetNodeFromPool clears and returns it,
        /// and SendMessage clears it again. A method that calls other event methods must therefore
        /// add its own fields only after those nested calls have sent their rows.
        /// </summary>
        private TeleMsg m_message = new TeleMsg();

        /// <summary>
        /// Latest attack or ability ID per attacker GUID. GetAttackSourceId reads it to fill
        /// SourceId.
        /// </summary>
        private Dictionary<Guid, int> m_attackIdTracker = new Dictionary<Guid, int>();

        /// <summary>
        /// Latest open ID per window type name, so a close row can name the open it ends.
        /// </summary>
        private Dictionary<string, int> m_hudOpenIdTracker = new Dictionary<string, int>();

        /// <summary>
        /// Equipment snapshots keyed by member GUID. The saved one is taken when the inventory
        /// opens and the current one when it closes, and HandleEquipmentChanges compares the two.
        /// </summary>
        private Dictionary<Guid, List<EquipmentNode>> m_savedPartyEquipment = new Dictionary<Guid, List<EquipmentNode>>();

        private Dictionary<Guid, List<EquipmentNode>> m_currPartyEquipment = new Dictionary<Guid, List<EquipmentNode>>();

        /// <summary>
        /// Latest sub-state IDs per party member. The weapon, armor, pet, character and member
        /// state events fill it, and PartyStateEvent reads it for its member slots.
        /// </summary>
        private Dictionary<Guid, StateTracker> m_partyMemberTracker = new Dictionary<Guid, StateTracker>();

        /// <summary>
        /// Used as the connector Host. CreateConnector builds no connector while this is empty.
        /// </summary>
        public string IpAddress = String.Empty;

        /// <summary>
        /// Passed to the connector as HostName.
        /// </summary>
        public string HostName = String.Empty;

        public bool InCombatPause
        {
            get { return m_inCombatPause; }
        }

        /// <summary>
        /// Looks the component up through ResourceManager on first use and caches the result for
        /// later calls.
        /// </summary>
        public static AnalyticsManager Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = ResourceManager.FindObjectOfType<AnalyticsManager>();

                return s_instance;
            }
        }

        // Set up event handlers
        private void OnOptionsReloaded(GameMode options)
        {
            // big logic block for enabling telemetry (spans a few functions)
            if (m_askedToEnableAnalytics) // only enable if we have been through flow
            {
                // Turning analytics on starts an application session if none exists. It then
                // starts a game session if none exists and a player character is present, reusing
                // the new/loaded flags saved by the last GameSessionBegin call.
                if (m_analyticsEnabled) // check the option
                {
                    if (m_applicationSessionGuid == Guid.Empty)
                    {
                        Instance.ApplicationSessionBegin();
                    }
                    // GameState.PlayerCharacter is tested through its implicit boolean, so a
                    // missing player skips the game session.
                    if (m_gameSessionGuid == Guid.Empty && GameState.PlayerCharacter)
                    {
                        Guid playerGuid = GameState.PlayerCharacter.GetComponent<Player>().SessionID;
                        // Passes true for onTelemetryEnabled, so the row shows that the session
                        // began mid-game from the options.
                        Instance.GameSessionBegin(playerGuid, m_gameSessionNewGame, m_gameSessionLoadedGame, true);
                    }
                }
                else // turning off analytics
                {
                    // When analytics is turned off, both sessions end only if a game session is
                    // open; with only an application session open, nothing is sent and the
                    // application GUID stays set. The game row goes first because it writes the
                    // application GUID, which ApplicationSessionEnd clears. Both end rows still
                    // pass SendMessage although the option is now off.
                    if (m_gameSessionGuid != Guid.Empty)
                    {
                        Instance.GameSessionEnd(EGameEndType.EndTelemetryDisabled);
                        Instance.ApplicationSessionEnd(EApplicationEndType.EndTelemetryDisabled);
                    }
                }
            }
        }

        /// <summary>
        /// Closes sampling so load frames are not counted. Only MapEnter reopens it.
        /// </summary>
        private void OnLevelUnload(MapGameData nextMap)
        {
            // don't sample during any level load
            m_FPSAllowCapture = false;
        }

        /// <summary>
        /// These increment methods let outside callers advance a global state ID without sending
        /// anything.
        /// </summary>
        public void IncrementMasterStateId()
        {
            m_global_MasterStateId++;
        }

        public void IncrementPartyStateId()
        {
            m_global_PartyStateId++;
        }

        public void IncrementMemberStateId()
        {
            m_global_MemberStateId++;
        }

        /// <summary>
        /// Order matters here: the connector must exist before ApplicationSessionBegin can send its
        /// row. If CreateConnector returned early, the row is still built, and SendMessage then
        /// drops it.
        /// </summary>
        public void Start()
        {
            GameState.Option.OptionsReloaded += OnOptionsReloaded;

            GameState.OnLevelUnload.Subscribe(OnLevelUnload);

            CreateConnector();
            if (m_askedToEnableAnalytics && m_analyticsEnabled)
            {
                ApplicationSessionBegin();
            }

        }

        public void Update()
        {
            // note: framerate capture.
            // should be a generic framerate capture in frame driver,
            // but capture via framedriver measures FPS during high CPU load when
            // the main thread is being impacted.  
            // we wanna track framerate during load so go a little old school
            float dt = Time.deltaTime <= 0.0f ? 0.033f : Time.deltaTime;
            // The conversation timers also use the substituted dt, so a frame with a zero delta
            // still adds 0.033 seconds.
            if (m_inConversation)
            {
                m_conversationTimeElapsed += dt;
                m_conversationNodeElapsed += dt;
            }

            if (m_FPSAllowCapture)
            {
                // Samples only inside a game session and outside loading, split below by combat
                // state.
                if (!GameState.IsLoading &&
                    GameState.IsInGameSession &&
                    dt > 0.0f)
                {
                    if (m_inCombat)
                    {
                        // Time.deltaTime is scaled by Time.timeScale, so timeScale / dt gives the
                        // unscaled rate. With timeScale 0.5 and a real 16 ms frame, dt is 0.008
                        // and the sample is 62.5. When timeScale is 0, deltaTime is 0, dt becomes
                        // 0.033, and the sample added is 0.
                        m_FPSCombatAccumulatedTime += (Time.timeScale / dt);
                        m_FPSCombatNumCaptures++;
                    }
                    else
                    {
                        m_FPSAccumulatedTime += (Time.timeScale / dt);
                        m_FPSNumCaptures++;
                    }
                }
            }
        }

        /// <summary>
        /// Averages the per-frame rates collected by Update. A category with zero or one sample
        /// reports 0 rather than an average: samples of 60, 58 and 62 give 60, while a single
        /// sample of 60 gives 0.
        /// </summary>
        private void GetFPSStats(out float avgFPS, out float avgCombatFPS)
        {
            // do not allow first captured framerate to be counted
            // always a large outlier in the data
            avgFPS = 0.0f;
            avgCombatFPS = 0.0f;
            if (m_FPSNumCaptures > 1.0f)
            {
                avgFPS = m_FPSAccumulatedTime / m_FPSNumCaptures;
            }
            if (m_FPSCombatNumCaptures > 1.0f)
            {
                avgCombatFPS = m_FPSCombatAccumulatedTime / m_FPSCombatNumCaptures;
            }
           
        }

        # region FluentD Connector Management

        /// <summary>
        /// Called from Start().
        /// </summary>
        private void CreateConnector()
        {
            // Any missing piece (an empty address, a zero port or an absent certificate file)
            // leaves mConnection null, and SendMessage then drops every message.
            string certificatePath2 = FileUtility.CombinePath(Application.streamingAssetsPath, this.certificatePath);

            if ((IpAddress.Length == 0) ||
                (port == 0) ||
                !File.Exists(certificatePath2))
            {
                return;
            }

            ConnectorConfig config = new ConnectorConfig();

            config.SendDataKeys = false; //change to true the first time to populate the key table
            // Rows always go to the live table tag here.
            config.TableTag = tableTagLive;
            config.DataKeyTableTag = tableTagKey;
            config.Host = IpAddress;
            config.Port = port;
            config.HostName = HostName;
            config.CertificatePath = certificatePath2;

            mConnection = new FluentdConnector(config);
        }

        private void Log(string s)
        {
        }

        private void LogOnScreen(string s)
        {
        }

        /// <summary>
        /// Undoes the two subscriptions made in Start. The connection is closed only in Shutdown,
        /// not here.
        /// </summary>
        void OnDestroy()
        {
            GameState.Option.OptionsReloaded -= OnOptionsReloaded;

            GameState.OnLevelUnload.UnsubscribeSafe(OnLevelUnload);
        }

        /// <summary>
        /// Closes the connection only while analytics is enabled, but drops the reference either
        /// way. After this, no message can be sent, and a second call returns at once.
        /// </summary>
        public void Shutdown()
        {
            if (mConnection == null)
                return;

            if (m_analyticsEnabled)
            {
                mConnection.Shutdown();
            }
            mConnection = null;
            
        }

        #endregion

        /// <summary>
        /// Returns the physical address of the first network interface whose address text is
        /// non-empty, in the hex form PhysicalAddress.ToString produces without separators.
        /// Interfaces are checked in the order GetAllNetworkInterfaces returns them, and a fixed
        /// error text is returned when none qualifies.
        /// </summary>
        private string GetMacAddress()
        {
            string macAddress = string.Empty;
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in nics)
            {
                System.Net.NetworkInformation.PhysicalAddress address = adapter.GetPhysicalAddress();
                if (address.ToString() != string.Empty)
                {
                    macAddress = address.ToString();
                    return macAddress;
                }
            }

            return "error mac address";
        }

        /// <summary>
        /// The service that answers this machine's external address.
        /// </summary>
        public string ExternalIpAddressUrl = "http://icanhazip.com";

        /// <summary>
        /// Fetches the machine's public address as text from ExternalIpAddressUrl with a blocking
        /// download on the calling thread, so ApplicationSessionBegin waits for it. A WebException
        /// yields a fixed error text; other exception types are not caught here.
        /// </summary>
        private string GetExternalIpAddress()
        {
            using (WebClient client = new WebClient())
            {
                string externalIP;
                try
                {
                    externalIP = client.DownloadString(ExternalIpAddressUrl);
                }
                catch (WebException)
                {
                    return "error ip address";
                }
                // get rid of any [ \n \r ]
                externalIP = Regex.Replace(externalIP, @"[\u000A\u000B\u000C\u000D\u2028\u2029\u0085]+", string.Empty);
                return externalIP;
            }

        }

        #region General Private Functions

        /// <summary>
        /// Despite the name, there is only one message. It is cleared and returned, so calling this
        /// while another event is mid-build discards every field that event has added so far.
        /// </summary>
        private TeleMsg GetNodeFromPool()
        {
            m_message.Clear();
            return m_message;
        }

        /// <summary>
        /// Returns true only when the message reached the connector. Without opt-in, every ID
        /// except GameSessionEnd and ApplicationSessionEnd is dropped, which lets the session-end
        /// rows sent on opt-out still go out. The message is cleared on every path, so the shared
        /// object starts empty for the next event.
        /// </summary>
        private bool SendMessage(TeleMsg msg)
        {
            // if analytics is disabled, don't collect anything besides a few cases
            if (!m_askedToEnableAnalytics || !m_analyticsEnabled)
            {
                if (msg.ID != (uint) ETelemetry.GameSessionEnd && 
                    msg.ID != (uint) ETelemetry.ApplicationSessionEnd)
                {
                    msg.Clear();
                    return false;
                }
            }

            if (mConnection != null)
            {
                mConnection.SendMessage(msg);
                msg.Clear();
                return true;
            }

            msg.Clear();
            return false;
        }

        // These routinues add individual fields to a TeleMsg.  Field ordinals are determined
        // by the order that these functions are called for a particular message.  However,
        // the ordinals they MUST agree with the serialization ordering in the config json
        // file.  If for instance this function was called number 1 for an event but in the
        // json file it was the 3rd field, it would be stored in the wrong column in the
        // corresponding fluend table.
        //
        private void AddGuid(ref TeleMsg msg, string name, Guid theGuid)
        {
            // Sends the GUID as its standard hyphenated text in a string field.
            AddString(ref msg, name, theGuid.ToString());
        }

        /// <summary>
        /// Appends to the message's string list; nothing checks for a repeated field name.
        /// </summary>
        private void AddString(ref TeleMsg msg, string name, string theString)
        {
            TeleMsg.FIELDstr field;

            field = new TeleMsg.FIELDstr();
            field.Name = name;
            field.Str = theString;
            msg.Strs.Add(field);
        }

        /// <summary>
        /// Takes a long, so int counters and 0/1 flags widen without loss.
        /// </summary>
        private void AddInt(ref TeleMsg msg, string name, long theInt)
        {
            TeleMsg.FIELDint field;

            field = new TeleMsg.FIELDint();
            field.Name = name;
            field.Int = theInt;
            msg.Ints.Add(field);
        }

        /// <summary>
        /// Float positions and frame rates widen to double here.
        /// </summary>
        private void AddDouble(ref TeleMsg msg, string name, double theDouble)
        {
            TeleMsg.FIELDdbl field;

            field = new TeleMsg.FIELDdbl();
            field.Name = name;
            field.Dbl = theDouble;
            msg.Dbls.Add(field);
        }

        #endregion

        /// <summary>
        /// One occupied slot in an equipment snapshot: the slot, the item's unique ID and its debug
        /// name. CompareItemsChanged matches on slot and ID only.
        /// </summary>
        public class EquipmentNode
        {
            public EquipmentSlot slot;

            public Guid id = Guid.Empty;

            public string name = String.Empty;

            public EquipmentNode()
            {
            }
        }

        /// <summary>
        /// Latest sub-state IDs for one party member, each copied from the matching global counter
        /// when that member's snapshot is taken. Fields never set stay 0, and MemberStateEvent
        /// sends them as 0.
        /// </summary>
        public class StateTracker
        {
            public int m_memberStateId;
            public int m_weaponStateId;
            public int m_armorStateId;
            public int m_petStateId;
            public int m_characterStateId;

            public StateTracker()
            {
            }
        }

        /// <summary>
        /// Reason sent as CharacterState on character snapshots. CharacterStateEventInternal maps
        /// each member to text of the same spelling.
        /// </summary>
        public enum ECharacterUpdateType
        {
            NewPlayer,
            NewCompanion,
            LevelUp,
            InitialState,
            EndGame,
            PartyDeath,
            Respec
        };

        public enum EConversationState
        {
            /// <summary>
            /// ConversationStateChanged treats only ConversationStart as a start; any other value
            /// is handled as an end.
            /// </summary>
            ConversationStart,
            ConversationEnd,
        };

        public enum ECombatStatus
        {
            CombatStart,
            CombatEnd,
        };

        /// <summary>
        /// QuestStart, QuestComplete and QuestFailed also trigger a progression snapshot in
        /// QuestUpdated; the other states only send the quest row.
        /// </summary>
        public enum EQuestState
        {
            QuestStart,
            QuestUpdate,
            QuestUpdateNoLog,
            QuestComplete,
            QuestFailed,
            QuestAddendum,
        };

        public enum EShipCombatResult
        {
            /// <summary>
            /// ShipCombatResult sends one of these by name in its Result field.
            /// </summary>
            EnemySunk,
            EnemyFlee,
            PlayerSunk,
            PlayerFlee,
            DeckVictory,
            DeckDefeat,
            Error
        };

        public enum ESlotType
        {
            /// <summary>
            /// Category filter used by SlotIsType and CompareItemsChanged.
            /// </summary>
            SlotWeapon,
            SlotArmor,
            SlotPet
        };

        /// <summary>
        /// Each member's numeric value is sent as the message ID, starting at 1 and counting up in
        /// declaration order. Inserting or reordering members therefore changes the ID of every
        /// later member. The member name is sent alongside as the message name.
        /// </summary>
        public enum ETelemetry
        {
            SessionBegin = 1,
            SessionEnd,
            MapEnter,
            SavedGame,
            StateEvent_CharacterUpdate,
            CheatsEnabled,
            CharacterUnconscious,
            StateEvent_Ship,
            CharacterDeath,
            ShipCombatResult,
            KillCreature,
            WorldMapShipState,
            WorldMapEncounter,
            WorldMapMovement,
            PartyDeath,
            GameSessionBegin,
            GameSessionEnd,
            CharacterAttack,
            ApplicationSessionBegin,
            ApplicationSessionEnd,
            QuestUpdated,
            CharacterDamaged,
            CharacterReceiveInjury,
            CombatAbilityUsed,
            CombatStatusChanged,
            CombatPauseChanged,
            PlayerMoved,
            ItemAcquired,
            ItemUsed,
            PartyChange,
            ConversationState,
            ConversationResponse,
            UIHudInteraction,
            StateEvent_Progression,
            EmpowerClassResources,
            StateEvent_Options,
            PlayerResting,
            StateEvent_Member,
            StateEvent_Armor,
            StateEvent_Weapon,
            StateEvent_Party,
            StateEvent_Master,
            StateEvent_Pet,
            ShipChange,
        };

        // Application Session Timer Events

        public enum EApplicationEndType
        {
            /// <summary>
            /// ApplicationSessionEnd maps these to EndCode text; an unknown value becomes "invalid
            /// exit".
            /// </summary>
            EndFrontend,
            EndIngame,
            EndTelemetryDisabled,
        };

        /// <summary>
        /// Does nothing if an application session is already open, so repeated calls from Start and
        /// OnOptionsReloaded send at most one row per session. The GUID is assigned before sending,
        /// so it stays set even when the row is dropped for lack of a connection or opt-in.
        /// </summary>
        public void ApplicationSessionBegin()
        {
            if (m_applicationSessionGuid != Guid.Empty)
                return;

            m_applicationSessionGuid = Guid.NewGuid();

            Debug.Log("ApplicationSessionGuid: " + m_applicationSessionGuid);

            // Stays 0 unless the app uses Steam and reports a valid ID, so 0 in the SteamId column
            // means no Steam identity was available.
            ulong steamId = 0;

            if (SteamManager.AppUsesSteam)
            {
                CSteamID steamIdObject = SteamManager.GetSteamID();
                if (steamIdObject.IsValid())
                {
                    steamId = steamIdObject.m_SteamID;
                }
            }


            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            string platform = string.Empty;
            
            // Platform and build type are fixed here: every row reports "WIN" and build type 1.
            platform = "WIN";

            const int standardBuildType = 1;
            int buildType = 0;
    
            buildType = standardBuildType;

            msg.ID = (uint)ETelemetry.ApplicationSessionBegin;
            msg.Version = VERSION;
            msg.Name = ETelemetry.ApplicationSessionBegin.ToString();
            AddGuid(ref msg, "ApplicationSessionGuid", m_applicationSessionGuid);
            AddString(ref msg, "SteamId", steamId.ToString());
            // The external-address lookup blocks here until the download finishes or fails.
            AddString(ref msg, "IpAddress", GetExternalIpAddress());
            AddString(ref msg, "MACAddress", GetMacAddress());
            AddString(ref msg, "BuildVersion", ProductConfiguration.GetVersion());
            // ThreeLetterISOLanguageName of the current culture, for example "eng" for an English
            // culture.
            AddString(ref msg, "SystemLocale", CultureInfo.CurrentCulture.ThreeLetterISOLanguageName);
            AddString(ref msg, "Language", GameState.Option.LanguageName);
            AddString(ref msg, "Platform", platform);
            // TimeZone.CurrentTimeZone.StandardName gives the standard-time name even while
            // daylight saving time is in effect.
            AddString(ref msg, "TimeZone", TimeZone.CurrentTimeZone.StandardName);

            // hardware json string
            var hardwareData = new Dictionary<string, string>();
            // The hardware values are gathered into one JSON object string because the row has a
            // single Hardware column.
            hardwareData.Add("OS", SystemInfo.operatingSystem.ToString());
            hardwareData.Add("CPUType", SystemInfo.processorType.ToString());
            hardwareData.Add("CPUCount", SystemInfo.processorCount.ToString());
            hardwareData.Add("SystemMemory", SystemInfo.systemMemorySize.ToString());
            hardwareData.Add("GPUDevice", SystemInfo.graphicsDeviceName.ToString());
            hardwareData.Add("GPUVersion", SystemInfo.graphicsDeviceVersion.ToString());
            hardwareData.Add("GPUMemory", SystemInfo.graphicsMemorySize.ToString());
            string hardwareString = JsonConvert.SerializeObject(hardwareData);

            AddString(ref msg, "Hardware", hardwareString);
            AddInt(ref msg, "BuildType", buildType);

            if (SendMessage(msg))
            {
                Log("Analytics: Application Session Begin");
            }
            
        }

        /// <summary>
        /// Refuses when no application session is open. After sending, it clears the application
        /// GUID and both player GUIDs. The game session GUID is not touched, so callers end the
        /// game session first, as OnOptionsReloaded does.
        /// </summary>
        public void ApplicationSessionEnd(EApplicationEndType endType)
        {
            if (m_applicationSessionGuid == Guid.Empty)
            {
                LogOnScreen("Analytics: ApplicationSessionEnd: no application session!");
                return;
            }

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            string endCode = string.Empty;
            switch (endType)
            {
                case EApplicationEndType.EndFrontend:
                    endCode = "frontend exit";
                    break;
                case EApplicationEndType.EndIngame:
                    endCode = "ingame exit";
                    break;
                case EApplicationEndType.EndTelemetryDisabled:
                    endCode = "telemetry exit";
                    break;
                default:
                    endCode = "invalid exit";
                    break;
            }

            msg.ID = (uint)ETelemetry.ApplicationSessionEnd;
            msg.Version = VERSION;
            msg.Name = ETelemetry.ApplicationSessionEnd.ToString();
            AddGuid(ref msg, "ApplicationSessionGuid", m_applicationSessionGuid);
            AddString(ref msg, "EndCode", endCode);

            if (SendMessage(msg))
            {
                Log("Analytics: Application Session End");
            }

            m_applicationSessionGuid = Guid.Empty;
            m_currentPlayerGuid = Guid.Empty;
            m_previousPlayerGuid = Guid.Empty;
        }


        // Game Session Timer Events
        private void ResetTracking()
        {
            // Called only from GameSessionEnd, and clears all per-session state.
            // m_currentPlayerGuid moves into m_previousPlayerGuid first, so a following
            // GameSessionBegin for the same player is reported as a reload.
            m_gameSessionGuid = Guid.Empty;

            m_previousPlayerGuid = m_currentPlayerGuid;
            m_currentPlayerGuid = Guid.Empty;

            m_saveGuid = Guid.Empty;
            m_saveName = string.Empty;
            m_mapName = string.Empty;
            m_windowName = "0";
            m_inCombat = false;
            m_inCombatPause = false;
            m_inConversation = false;
            m_conversationTimeElapsed = 0f;
            m_conversationNodeElapsed = 0f;
            m_characterAttackId = 0;
            m_characterDamageId = 0;
            m_combatEventId = 0;
            m_abilityUseId = 0;
            m_combatPauseId = 0;
            m_enemyKilledId = 0;
            m_itemAcquiredId = 0;
            m_itemUsedId = 0;
            m_partyChangeId = 0;
            m_hudInteractionId = 0;
            m_hudOpenId = 0;
            m_playerRestId = 0;
            m_conversationId = 0;
            m_convResponseStepId = 0;
            // After these are cleared, SourceId, OpenId and the party member slots cannot link to
            // anything from the previous session.
            m_hudOpenIdTracker.Clear();
            m_attackIdTracker.Clear();
            m_partyMemberTracker.Clear();

            // state IDs
            m_global_MasterStateId = 0;
            m_global_PartyStateId = 0; 
            m_global_ShipStateId = 0;
            m_global_MemberStateId = 0;
            m_global_WeaponStateId = 0;
            m_global_ArmorStateId = 0;
            m_global_PetStateId = 0;
            m_global_CharacterStateId = 0;
            m_global_OptionsStateId = 0;
            m_global_ProgressionStateId = 0;

            ResetFPSTracking();
        }

        /// <summary>
        /// Also closes sampling; MapEnter reopens it right after calling this.
        /// </summary>
        private void ResetFPSTracking()
        {
            m_FPSAllowCapture = false;
            m_FPSAccumulatedTime = 0;
            m_FPSCombatAccumulatedTime = 0;
            m_FPSNumCaptures = 0;
            m_FPSCombatNumCaptures = 0;
        }

        /// <summary>
        /// -1 means no known attack: either an empty GUID, as with a missing killer, or an attacker
        /// with no attack or ability use this session.
        /// </summary>
        private int GetAttackSourceId(Guid sourceGuid)
        {
            if (sourceGuid != Guid.Empty && m_attackIdTracker.ContainsKey(sourceGuid))
                return m_attackIdTracker[sourceGuid];

            return -1;
        }

        /// <summary>
        /// -1 when a close arrives for a window type that has not been opened this session.
        /// </summary>
        private int GetHudOpenId(string windowName)
        {
            if (m_hudOpenIdTracker.ContainsKey(windowName))
                return m_hudOpenIdTracker[windowName];

            return -1;
        }

        public enum EGameEndType
        {
            /// <summary>
            /// GameSessionEnd maps these to EndCode text; "loadgame exit" marks a session ended by
            /// loading.
            /// </summary>
            EndFrontend,
            EndReload,
            EndTelemetryDisabled,
        };

        /// <summary>
        /// The new/loaded flags are saved before any check, so a call refused for lack of an
        /// application session still leaves them for OnOptionsReloaded to replay once telemetry is
        /// enabled. A call made while a session is already open is refused; it does not replace
        /// that session.
        /// </summary>
        public void GameSessionBegin(Guid playerGuid, bool newGame, bool loadedGame, bool onTelemetryEnabled)
        {
            // save this incase we need to start a game session later
            m_gameSessionNewGame = newGame;
            m_gameSessionLoadedGame = loadedGame;

            if (m_applicationSessionGuid == Guid.Empty)
            {
                if (m_analyticsEnabled)
                    LogOnScreen("Analytics: GameSessionBegin: invalid application session!");

                return;
            }

            if (m_gameSessionGuid != Guid.Empty)
            {

                    LogOnScreen("Analytics: GameSessionBegin: stomping previous game session!");

                return;
            }

            m_currentPlayerGuid = playerGuid;
            m_gameSessionGuid = Guid.NewGuid();

            Debug.Log("GameSessionGuid: " + m_gameSessionGuid);

            // successive real session detector (non reload)
            // The only case where m_previousPlayerGuid will ever equal m_currentPlayerGuid is when a reload has 
            // occured (or your replaying the opening sequence).  Or when the game session starts from the options menu.
            bool reloading = false;
            // Example: a session for player P ends, and GameSessionEnd moves P into
            // m_previousPlayerGuid; beginning with P again then gives ReloadGame 1. A different
            // player, or the first session after ApplicationSessionEnd cleared the previous GUID,
            // gives 0.
            if (m_currentPlayerGuid == m_previousPlayerGuid)
                reloading = true;

            m_previousPlayerGuid = m_currentPlayerGuid;

            // The message is taken before the initial snapshots, and each of those snapshots takes
            // and clears this same object. None of this row's fields may therefore be added until
            // PartyStateEvent has returned.
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            // Master and party IDs advance once, so the initial snapshots and this row share the
            // new numbers. Each active member also advances the member ID before its own
            // snapshots.
            m_global_MasterStateId++;
            m_global_PartyStateId++;
            
            // initial state stuff
            OptionsStateEvent(false);
            ProgressionStateEvent("initial_state", "0", false);
            ShipStateEvent(false);

            if (PartyManager.Instance != null)
            {
                List<PartyMember> members = PartyManager.Instance.GetActivePrimaryPartyMembers();
                for (int i = 0; i < members.Count; i++)
                {
                    PartyMember partyMember = members[i];
                    if (partyMember == null)
                        continue;

                    m_global_MemberStateId++;
                    WeaponStateEvent(partyMember, false);
                    ArmorStateEvent(partyMember, false);
                    // Only the player object gets a pet snapshot here.
                    if (partyMember.GetComponent<Player>())
                    {
                        PetStateEvent(partyMember, false);
                    }
                    CharacterStateEvent(partyMember.gameObject, ECharacterUpdateType.InitialState, false);
                    MemberStateEvent(InstanceID.GetObjectID(partyMember.gameObject), false);
                }
            }
            
            PartyStateEvent();

            msg.ID = (uint)ETelemetry.GameSessionBegin;
            msg.Version = VERSION;
            msg.Name = ETelemetry.GameSessionBegin.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "ApplicationSessionGuid", m_applicationSessionGuid);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "Difficulty", GameState.Option.Difficulty.ToString());
            AddInt(ref msg, "NewGame", newGame ? 1 : 0);
            AddInt(ref msg, "LoadGame", loadedGame ? 1 : 0);
            AddInt(ref msg, "ReloadGame", reloading ? 1 : 0);
            AddInt(ref msg, "OnTelemetryEnabled", onTelemetryEnabled ? 1 : 0);
            AddInt(ref msg, "TrialOfIron", GameState.Option.TrialOfIron ? 1 : 0);
            AddInt(ref msg, "ExpertMode", GameState.Option.Expert ? 1 : 0);
            AddInt(ref msg, "Cheats", GameState.Instance.CheatsEnabled ? 1 : 0);
            // SaveGuid and SaveName come from SetLoadGameData and are empty for a session that did
            // not start from a load.
            AddGuid(ref msg, "SaveGuid", m_saveGuid);
            AddString(ref msg, "SaveName", m_saveName);


            if (SendMessage(msg))
            {
                Log("Analytics: Game Session Begin");
            }
        }

        /// <summary>
        /// Needs both a game session and a player GUID. The row goes out even when analytics is
        /// off, because SendMessage lets GameSessionEnd through, and tracking is reset afterwards
        /// whether or not the row was sent.
        /// </summary>
        public void GameSessionEnd(EGameEndType endType)
        {

            if (m_gameSessionGuid == Guid.Empty)
            {
                return;
            }

            if (m_currentPlayerGuid == Guid.Empty)
            {
                return;
            }

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            string endCode = string.Empty;
            switch (endType)
            {
                case EGameEndType.EndFrontend:
                    endCode = "frontend exit";
                    break;
                case EGameEndType.EndReload:
                    endCode = "loadgame exit";
                    break;
                case EGameEndType.EndTelemetryDisabled:
                    endCode = "telemetry exit";
                    break;
                default:
                    endCode = "invalid exit";
                    break;
            }

            msg.ID = (uint)ETelemetry.GameSessionEnd;
            msg.Version = VERSION;
            msg.Name = ETelemetry.GameSessionEnd.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "ApplicationSessionGuid", m_applicationSessionGuid);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "EndCode", endCode);

            if (SendMessage(msg))
            {
                Log("Analytics: Game Session End");
            }

            ResetTracking();
        }

        // Other Game Session Events

        public void MapEnter(MapGameData map)
        {
            // Without a game session nothing happens here, not even the FPS reset, so sampling
            // stays in whatever state it was in.
            if (m_gameSessionGuid == Guid.Empty)
            {
                if (m_analyticsEnabled)
                    LogOnScreen("Analytics: MapEnter: invalid game session!");

                return;
            }

            Guid mapGuid = map.ID;
            // The previous map name is kept for OldMapName before m_mapName is replaced; the new
            // name comes from map.ToString().
            string oldMapName = m_mapName;
            m_mapName = map.ToString();

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            // get average frame rates of completed map
            float avgFPS = 0.0f;
            float avgCombatFPS = 0.0f;
            // The averages are read before the reset below, so they cover the frames sampled since
            // the last MapEnter, which means the map being left. On the first map of a session
            // they are 0, because ResetTracking cleared the totals.
            GetFPSStats(out avgFPS, out avgCombatFPS);

            msg.ID = (uint)ETelemetry.MapEnter;
            msg.Version = VERSION;
            msg.Name = ETelemetry.MapEnter.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "NewMapName", m_mapName);
            AddString(ref msg, "OldMapName", oldMapName);
            AddDouble(ref msg, "OldMapAverageFPS", avgFPS);
            AddDouble(ref msg, "OldMapAverageCombatFPS", avgCombatFPS);


            SendMessage(msg);

            // Totals are reset and sampling opens only now, so this row never includes frames of
            // the new map. OnLevelUnload closes sampling again before the next load.
            ResetFPSTracking();

            m_FPSAllowCapture = true;
        }

        /// <summary>
        /// Must be called after GameSessionEnd, whose ResetTracking clears these values, and before
        /// the GameSessionBegin that should report them.
        /// </summary>
        public void SetLoadGameData(Guid saveGuid, string saveName)
        {
            m_saveGuid = saveGuid;
            m_saveName = saveName;
        }

        /// <summary>
        /// There is no session check here, so a save made outside a game session sends empty
        /// session and player GUIDs. The save type is sent by its enum name.
        /// </summary>
        public void SavedGame(Guid saveGuid, string saveName, SaveLoadManager.SaveGameType saveType)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.SavedGame;
            msg.Version = VERSION;
            msg.Name = ETelemetry.SavedGame.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddGuid(ref msg, "SaveGuid", saveGuid);
            AddString(ref msg, "SaveName", saveName);
            AddString(ref msg, "SaveType", saveType.ToString());

            SendMessage(msg);
        }


        #region CharacterState
        /// <summary>
        /// Records this attack's ID against the attacker, so later damage, injury, unconscious,
        /// death and kill rows from the same attacker carry it as SourceId. Example: A attacks (ID
        /// 7), B attacks (ID 8), then A's hit lands, and the damage row shows SourceId 7. A newer
        /// attack by A replaces the 7.
        /// </summary>
        public void CharacterAttack(GameObject attacker, AttackBase attack)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            Guid attackerGuid = InstanceID.GetObjectID(attacker);
            // Unity appends "(Clone)" to instantiated objects' names; stripping it lets rows group
            // by the base name.
            string attackerName = attacker.name.Replace("(Clone)", String.Empty);
            Vector3 attackerPosition = attacker.transform.position;
            string attackDataName = attack.GetAnalyticName();
            string attackDebugName = attack.AttackData.DebugName;

            m_characterAttackId++;
            // The indexer adds the attacker the first time and overwrites its entry afterwards.
            m_attackIdTracker[attackerGuid] = m_characterAttackId;

            msg.ID = (uint)ETelemetry.CharacterAttack;
            msg.Version = VERSION;
            msg.Name = ETelemetry.CharacterAttack.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "AttackId", m_characterAttackId);
            AddInt(ref msg, "CombatEventId", m_combatEventId);
            AddGuid(ref msg, "AttackerGuid", attackerGuid);
            AddString(ref msg, "AttackerName", attackerName);
            AddString(ref msg, "AttackType", attackDataName);
            AddDouble(ref msg, "AttackerPosX", attackerPosition.x);
            AddDouble(ref msg, "AttackerPosY", attackerPosition.y);
            AddDouble(ref msg, "AttackerPosZ", attackerPosition.z);
            AddString(ref msg, "AttackDataName", attackDebugName);

            SendMessage(msg);
        }

        /// <summary>
        /// Each damage row takes a new DamageId. A missing DamageInfo or attacker leaves the source
        /// GUID empty, so SourceId is -1.
        /// </summary>
        public void CharacterReceiveDamage(GameObject target, float damage, DamageInfo damageInfo)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            Guid targetGuid = InstanceID.GetObjectID(target);
            string targetName = target.name.Replace("(Clone)", String.Empty);
            Vector3 targetPosition = target.transform.position;

            Guid sourceGuid = Guid.Empty;
            if (damageInfo != null && damageInfo.Attacker != null)
                sourceGuid = InstanceID.GetObjectID(damageInfo.Attacker);

            int sourceId = GetAttackSourceId(sourceGuid);

            msg.ID = (uint)ETelemetry.CharacterDamaged;
            msg.Version = VERSION;
            msg.Name = ETelemetry.CharacterDamaged.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            // Pre-incremented, so the first damage row of a session has DamageId 1.
            AddInt(ref msg, "DamageId", ++m_characterDamageId);
            AddInt(ref msg, "SourceId", sourceId);
            AddInt(ref msg, "CombatEventId", m_combatEventId);
            AddGuid(ref msg, "TargetGuid", targetGuid);
            AddString(ref msg, "TargetName", targetName);
            // Sent as text from float.ToString(), which uses the current culture's decimal
            // separator.
            AddString(ref msg, "DamageAmount", damage.ToString());
            AddDouble(ref msg, "TargetPosX", targetPosition.x);
            AddDouble(ref msg, "TargetPosY", targetPosition.y);
            AddDouble(ref msg, "TargetPosZ", targetPosition.z);

            SendMessage(msg);
        }

        /// <summary>
        /// DamageId is read without incrementing, so an injury carries the ID of the most recent
        /// damage row: damage rows 11 and 12 followed by an injury give DamageId 12. sourceName
        /// must not be null, because Replace is called on it.
        /// </summary>
        public void CharacterReceiveInjury(GameObject target, Guid sourceGuid, string sourceName, int injuryCount, bool fatalInjury)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            Guid targetGuid = InstanceID.GetObjectID(target);
            string targetName = target.name.Replace("(Clone)", String.Empty);
            string sourceDebugName = sourceName.Replace("(Clone)", String.Empty);
            Vector3 targetPosition = target.transform.position;

            int sourceId = GetAttackSourceId(sourceGuid);

            msg.ID = (uint)ETelemetry.CharacterReceiveInjury;
            msg.Version = VERSION;
            msg.Name = ETelemetry.CharacterReceiveInjury.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "DamageId", m_characterDamageId);
            AddInt(ref msg, "SourceId", sourceId);
            AddInt(ref msg, "CombatEventId", m_combatEventId);
            AddGuid(ref msg, "TargetGuid", targetGuid);
            AddString(ref msg, "TargetName", targetName);
            AddDouble(ref msg, "TargetPosX", targetPosition.x);
            AddDouble(ref msg, "TargetPosY", targetPosition.y);
            AddDouble(ref msg, "TargetPosZ", targetPosition.z);
            AddInt(ref msg, "InjuryCount", injuryCount);
            AddInt(ref msg, "FatalInjury", fatalInjury ? 1 : 0);
            AddGuid(ref msg, "SourceGuid", sourceGuid);
            AddString(ref msg, "SourceName", sourceDebugName);

            SendMessage(msg);
        }

        /// <summary>
        /// Filters before touching any counter. Passive or modal abilities are not reported. For
        /// party members, only abilities shown on the UI and not triggered automatically are
        /// reported; for anyone else, only uses during combat. A reported use advances the shared
        /// attack ID, so damage from the ability links back to it through SourceId.
        /// </summary>
        public void CombatAbilityUsed(GameObject abilityUser, bool isPartyMember, GenericAbility ability, GameObject target, Vector3 targetPosition)
        {
            if (ability.IsPassiveOrModal)
                return;

            if (isPartyMember)
            {
                if (!ability.IsVisibleOnUI || ability.TriggeredAutomatically)
                    return;
            }
            else
            {
                if (!m_inCombat)
                    return;
            }
                
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            Guid abilityUserGuid = InstanceID.GetObjectID(abilityUser);
            string abilityUserName = abilityUser.name.Replace("(Clone)", String.Empty);

            // target may be absent, in which case its GUID and name are empty, but the given
            // targetPosition is still sent.
            Guid targetGuid = !target ? Guid.Empty : InstanceID.GetObjectID(target);
            string targetName = !target ? string.Empty : target.name.Replace("(Clone)", String.Empty);

            m_characterAttackId++;
            m_attackIdTracker[abilityUserGuid] = m_characterAttackId;
            int empowered = ability.Empowered ? 1 : 0;

            msg.ID = (uint)ETelemetry.CombatAbilityUsed;
            msg.Version = VERSION;
            msg.Name = ETelemetry.CombatAbilityUsed.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            // AbilityUseId restarts at 1 after each combat start, because CombatStatusChanged
            // zeroes it.
            AddInt(ref msg, "AbilityUseId", ++m_abilityUseId);
            AddInt(ref msg, "Empowered", empowered);
            AddInt(ref msg, "AttackId", m_characterAttackId);
            AddInt(ref msg, "CombatEventId", m_combatEventId);
            AddGuid(ref msg, "AbilityUserGuid", abilityUserGuid);
            AddString(ref msg, "AbilityUserName", abilityUserName);
            AddString(ref msg, "AbilityName", ability.DebugName);
            AddGuid(ref msg, "TargetGuid", targetGuid);
            AddString(ref msg, "TargetName", targetName);
            AddDouble(ref msg, "TargetPosX", targetPosition.x);
            AddDouble(ref msg, "TargetPosY", targetPosition.y);
            AddDouble(ref msg, "TargetPosZ", targetPosition.z);

            SendMessage(msg);
        }

        /// <summary>
        /// A start opens a new combat number and restarts the per-combat ability and pause
        /// counters. An end only clears the flag, so later rows still carry the finished combat's
        /// number. Repeated starts each open a new number. GameState.PlayerCharacter is needed for
        /// the position.
        /// </summary>
        public void CombatStatusChanged(ECombatStatus combatStatus)
        {
            if (combatStatus == ECombatStatus.CombatStart)
            {
                m_inCombat = true;
                m_combatEventId++;
                m_abilityUseId = 0;
                m_combatPauseId = 0;
            }
            else
            {
                m_inCombat = false;
            }
                
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            Vector3 playerPosition = GameState.PlayerCharacter.transform.position;

            msg.ID = (uint)ETelemetry.CombatStatusChanged;
            msg.Version = VERSION;
            msg.Name = ETelemetry.CombatStatusChanged.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddString(ref msg, "CombatStatus", combatStatus.ToString());
            AddInt(ref msg, "CombatEventId", m_combatEventId);
            AddDouble(ref msg, "PlayerPosX", playerPosition.x);
            AddDouble(ref msg, "PlayerPosY", playerPosition.y);
            AddDouble(ref msg, "PlayerPosZ", playerPosition.z);

            SendMessage(msg);
        }

        /// <summary>
        /// A repeat of the current state is ignored. Only pausing advances the ID, so a pause and
        /// the unpause after it share one: pause gives ID 1 with ChangeType 1, unpause gives ID 1
        /// with ChangeType 0, and the next pause gives ID 2.
        /// </summary>
        public void CombatPauseChanged(bool pause)
        {
            if (pause == m_inCombatPause)
                return;

            m_inCombatPause = pause;

            if (pause)
                m_combatPauseId++;

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            int changeType = pause ? 1 : 0;

            msg.ID = (uint)ETelemetry.CombatPauseChanged;
            msg.Version = VERSION;
            msg.Name = ETelemetry.CombatPauseChanged.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "CombatPauseId", m_combatPauseId);
            AddInt(ref msg, "CombatEventId", m_combatEventId);
            AddInt(ref msg, "ChangeType", changeType);

            SendMessage(msg);
        }

        /// <summary>
        /// The reference point moves only when a row is sent, so small steps add up. A point at
        /// squared distance 9 from the last sent position is dropped; a later point at 36 from that
        /// same position is sent and becomes the new reference.
        /// </summary>
        public void PlayerMoved(Vector3 playerPosition)
        {
            if (playerPosition == m_previousPlayerPosition)
                return;

            float distSq = Onyx.Math.Distance2DSquared(playerPosition, m_previousPlayerPosition);
            if (distSq < MinMovementDistSq)
                return;

            m_previousPlayerPosition = playerPosition;

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.PlayerMoved;
            msg.Version = VERSION;
            msg.Name = ETelemetry.PlayerMoved.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddDouble(ref msg, "PlayerPosX", playerPosition.x);
            AddDouble(ref msg, "PlayerPosY", playerPosition.y);
            AddDouble(ref msg, "PlayerPosZ", playerPosition.z);

            SendMessage(msg);
        }

        #endregion

        #region Cheats

        /// <summary>
        /// Null stats give "None" for all four outputs. Otherwise the classes come from the stats,
        /// and each subclass defaults to "None" and is replaced by the subclass data's text only
        /// when that data is neither null nor empty.
        /// </summary>
        private void GetPrimarySecondaryClassesHelper(CharacterStats stats,
                                                      out string primaryString,
                                                      out string primarySubString,
                                                      out string secondaryString,
                                                      out string secondarySubString)
        {
            if (stats == null)
            {
                primaryString = CharacterClass.None.ToString();
                primarySubString = CharacterClass.None.ToString();
                secondaryString = CharacterClass.None.ToString();
                secondarySubString = CharacterClass.None.ToString();
                Log("Analytics ERROR: Null Stats Object");
                return;
            }

            // Get primary/secondary classes
            CharacterClass primaryClassType = CharacterClass.None;
            CharacterClass secondaryClassType = CharacterClass.None;
            stats.GetPrimarySecondaryClasses(out primaryClassType, out secondaryClassType);

            primaryString = primaryClassType.ToString();
            secondaryString = secondaryClassType.ToString();

            // Get primary/secondary sub classes

            // PRIMARY SUBCLASS
            CharacterClass primarySubClassEnumType = CharacterClass.None;
            primarySubString = primarySubClassEnumType.ToString();

            CharacterSubClassGameData primarySubClassData = stats.GetSubClass(primaryClassType);
            if (DataObject.IsNullOrEmpty(primarySubClassData) == false)
            {
                primarySubString = primarySubClassData.ToString();
            }

            // SECONDARY SUBCLASS
            CharacterClass secondarySubClassEnumType = CharacterClass.None;
            secondarySubString = secondarySubClassEnumType.ToString();

            CharacterSubClassGameData secondarySubClassData = stats.GetSubClass(secondaryClassType);
            if (DataObject.IsNullOrEmpty(secondarySubClassData) == false)
            {
                secondarySubString = secondarySubClassData.ToString();
            }
        }

        /// <summary>
        /// Sent on each toggle; GameSessionBegin reports the cheat state current at its start
        /// separately.
        /// </summary>
        public void CheatsEnabled(bool enabled)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.CheatsEnabled;
            msg.Version = VERSION;
            msg.Name = ETelemetry.CheatsEnabled.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "Enabled", enabled ? 1 : 0);

            SendMessage(msg);
        }

        #endregion

        /// <summary>
        /// Player objects are labelled PlayerUnconscious and any other character
        /// PartyMemberUnconscious. A missing killer gives an empty GUID, an empty name, a zero
        /// position and SourceId -1. The ID counter is shared with CharacterDeath.
        /// </summary>
        public void CharacterUnconscious(GameObject character, GameObject killer)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            string characterState = string.Empty;
            if (character.GetComponent<Player>() != null)
            {
                characterState = "PlayerUnconscious";
            }
            else
            {
                characterState = "PartyMemberUnconscious";
            }

            Guid characterGuid = InstanceID.GetObjectID(character);
            string characterName = character.name.Replace("(Clone)", String.Empty);
            Vector3 characterPosition = character.transform.position;

            // The !killer test uses Unity's object truth check, so a destroyed killer also counts
            // as missing.
            Guid killerGuid = !killer ? Guid.Empty : InstanceID.GetObjectID(killer);
            string killerName = !killer ? string.Empty : killer.name.Replace("(Clone)", String.Empty);
            Vector3 killerPosition = !killer ? Vector3.zero : killer.transform.position;

            int sourceId = GetAttackSourceId(killerGuid);

            msg.ID = (uint)ETelemetry.CharacterUnconscious;
            msg.Version = VERSION;
            msg.Name = ETelemetry.CharacterUnconscious.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddString(ref msg, "CharacterState", characterState);
            AddInt(ref msg, "UnconsciousId", ++m_unconsciousId);
            AddInt(ref msg, "SourceId", sourceId);
            AddInt(ref msg, "CombatEventId", m_combatEventId);
            AddGuid(ref msg, "CharacterGuid", characterGuid);
            AddString(ref msg, "CharacterName", characterName);
            AddDouble(ref msg, "CharacterPosX", characterPosition.x);
            AddDouble(ref msg, "CharacterPosY", characterPosition.y);
            AddDouble(ref msg, "CharacterPosZ", characterPosition.z);
            AddGuid(ref msg, "KillerGuid", killerGuid);
            AddString(ref msg, "KillerName", killerName);
            AddDouble(ref msg, "KillerPosX", killerPosition.x);
            AddDouble(ref msg, "KillerPosY", killerPosition.y);
            AddDouble(ref msg, "KillerPosZ", killerPosition.z);

            SendMessage(msg);
        }


        /// <summary>
        /// Same fields as CharacterUnconscious, including the shared UnconsciousId counter, with
        /// PlayerDead or PartyMemberDead as the state.
        /// </summary>
        public void CharacterDeath(GameObject character, GameObject killer)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            Guid characterGuid = InstanceID.GetObjectID(character);
            string characterName = character.name.Replace("(Clone)", String.Empty);
            Vector3 characterPosition = character.transform.position;

            Guid killerGuid = !killer ? Guid.Empty : InstanceID.GetObjectID(killer);
            string killerName = !killer ? string.Empty : killer.name.Replace("(Clone)", String.Empty);
            Vector3 killerPosition = !killer ? Vector3.zero : killer.transform.position;

            int sourceId = GetAttackSourceId(killerGuid);

            string characterState = string.Empty;
            if (character.GetComponent<Player>() != null)
            {
                characterState = "PlayerDead";
            }
            else
            {
                characterState = "PartyMemberDead";
            }

            msg.ID = (uint)ETelemetry.CharacterDeath;
            msg.Version = VERSION; 
            msg.Name = ETelemetry.CharacterDeath.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddString(ref msg, "CharacterState", characterState);
            AddInt(ref msg, "UnconsciousId", ++m_unconsciousId);
            AddInt(ref msg, "SourceId", sourceId);
            AddInt(ref msg, "CombatEventId", m_combatEventId);
            AddGuid(ref msg, "CharacterGuid", characterGuid);
            AddString(ref msg, "CharacterName", characterName);
            AddDouble(ref msg, "CharacterPosX", characterPosition.x);
            AddDouble(ref msg, "CharacterPosY", characterPosition.y);
            AddDouble(ref msg, "CharacterPosZ", characterPosition.z);
            AddGuid(ref msg, "KillerGuid", killerGuid);
            AddString(ref msg, "KillerName", killerName);
            AddDouble(ref msg, "KillerPosX", killerPosition.x);
            AddDouble(ref msg, "KillerPosY", killerPosition.y);
            AddDouble(ref msg, "KillerPosZ", killerPosition.z);

            SendMessage(msg);
        }

        /// <summary>
        /// EnemyKilledId counts kills within the session. A missing DamageInfo sends DamageAmount
        /// "0"; otherwise the amount's ToString text is sent.
        /// </summary>
        public void KillCreature(GameObject creature, GameObject killer, DamageInfo damageInfo)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            Guid creatureGuid = InstanceID.GetObjectID(creature);
            string creatureName = creature.name.Replace("(Clone)", String.Empty);
            Vector3 creaturePosition = creature.transform.position;

            Guid killerGuid = !killer ? Guid.Empty : InstanceID.GetObjectID(killer);
            string killerName = !killer ? string.Empty : killer.name.Replace("(Clone)", String.Empty);
            Vector3 killerPosition = !killer ? Vector3.zero : killer.transform.position;

            string damageAmount = damageInfo == null ? "0" : damageInfo.DamageAmount.ToString();

            int sourceId = GetAttackSourceId(killerGuid);

            msg.ID = (uint)ETelemetry.KillCreature;
            msg.Version = VERSION;
            msg.Name = ETelemetry.KillCreature.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "EnemyKilledId", ++m_enemyKilledId);
            AddInt(ref msg, "SourceId", sourceId);
            AddInt(ref msg, "CombatEventId", m_combatEventId);
            AddGuid(ref msg, "CreatureGuid", creatureGuid);
            AddString(ref msg, "CreatureName", creatureName);
            AddDouble(ref msg, "CreaturePosX", creaturePosition.x);
            AddDouble(ref msg, "CreaturePosY", creaturePosition.y);
            AddDouble(ref msg, "CreaturePosZ", creaturePosition.z);
            AddString(ref msg, "DamageAmount", damageAmount);
            AddGuid(ref msg, "KillerGuid", killerGuid);
            AddString(ref msg, "KillerName", killerName);
            AddDouble(ref msg, "KillerPosX", killerPosition.x);
            AddDouble(ref msg, "KillerPosY", killerPosition.y);
            AddDouble(ref msg, "KillerPosZ", killerPosition.z);

            SendMessage(msg);
        }


        /// <summary>
        /// The quest row is sent before the master ID moves, so it carries the old number and the
        /// progression snapshot carries the new one. With master ID 4, completing a quest sends the
        /// quest row with 4, then the progression and master rows with 5. Only start, complete and
        /// failed do this.
        /// </summary>
        public void QuestUpdated(Quest quest, EQuestState questState)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            Guid questGuid = quest.ID;
            string questName = quest.DebugName;
            string questType = quest.GetQuestType().ToString();

            string questStateCode = string.Empty;
            bool masterUpdate = false;
            switch (questState)
            {
                case EQuestState.QuestStart:
                    questStateCode = "quest_start";
                    masterUpdate = true;
                    break;

                case EQuestState.QuestUpdate:
                    questStateCode = "quest_update";
                    break;

                case EQuestState.QuestUpdateNoLog:
                    questStateCode = "quest_update_no_log";
                    break;

                case EQuestState.QuestComplete:
                    questStateCode = "quest_complete";
                    masterUpdate = true;
                    break;

                case EQuestState.QuestFailed:
                    questStateCode = "quest_failed";
                    masterUpdate = true;
                    break;
                case EQuestState.QuestAddendum:
                    questStateCode = "quest_addendum";
                    break;

                default:
                    questStateCode = "quest_error";
                    break;
            }

            msg.ID = (uint)ETelemetry.QuestUpdated;
            msg.Version = VERSION;
            msg.Name = ETelemetry.QuestUpdated.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddGuid(ref msg, "QuestGuid", questGuid);
            AddString(ref msg, "QuestName", questName);
            AddString(ref msg, "QuestType", questType);
            AddString(ref msg, "QuestState", questStateCode);
            SendMessage(msg);

            if (masterUpdate)
            {
                m_global_MasterStateId++;
                ProgressionStateEvent(questName, questStateCode, true);
            }
        }


        /// <summary>
        /// PlayerDead is 1 when the player has no Health component or Health reports dead; it is 0
        /// only when Health exists and is not dead. GameState.PlayerCharacter is needed for the
        /// position.
        /// </summary>
        public void PartyDeath()
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            // double check that the whole party is dead
            Health health = ComponentUtils.GetComponent<Health>(GameState.PlayerCharacter);
            bool playerDead = true;
            if (health != null && health.IsDead == false)
                playerDead = false;

            Vector3 playerPosition = GameState.PlayerCharacter.transform.position;

            int playerDeadCode = playerDead ? 1 : 0;

            msg.ID = (uint)ETelemetry.PartyDeath;
            msg.Version = VERSION;
            msg.Name = ETelemetry.PartyDeath.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "CombatEventId", m_combatEventId);
            AddInt(ref msg, "PlayerDead", playerDeadCode);
            AddDouble(ref msg, "PlayerPosX", playerPosition.x);
            AddDouble(ref msg, "PlayerPosY", playerPosition.y);
            AddDouble(ref msg, "PlayerPosZ", playerPosition.z);

            SendMessage(msg);
        }

        /// <summary>
        /// Skips items added while loading, and items added without a game session.
        /// </summary>
        public void ItemAcquired(Item item)
        {
            if (GameState.IsLoading || m_gameSessionGuid == Guid.Empty)
                return;

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            Guid itemGuid = item.GetUniqueID();
            Vector3 playerPosition = GameState.PlayerCharacter.transform.position;

            msg.ID = (uint)ETelemetry.ItemAcquired;
            msg.Version = VERSION;
            msg.Name = ETelemetry.ItemAcquired.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "ItemAcquiredId", ++m_itemAcquiredId);
            AddGuid(ref msg, "ItemGuid", itemGuid);
            AddString(ref msg, "ItemName", item.GetDebugName());
            // The window open at the time of the pickup, or "0" when none is open, as last set by
            // UIHudInteraction.
            AddString(ref msg, "WindowName", m_windowName);
            AddDouble(ref msg, "PlayerPosX", playerPosition.x);
            AddDouble(ref msg, "PlayerPosY", playerPosition.y);
            AddDouble(ref msg, "PlayerPosZ", playerPosition.z);

            SendMessage(msg);
        }

        /// <summary>
        /// Only uses on an active party member are reported. CombatStatus is 1 while in combat.
        /// </summary>
        public void ItemUsed(Consumable item, GameObject target)
        {
            if (!PartyManager.Instance.IsActivePartyMember(target))
                return;

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            Guid itemGuid = item.GetUniqueID();
            Guid targetGuid = InstanceID.GetObjectID(target);
            string targetName = target.name.Replace("(Clone)", String.Empty);
            Vector3 targetPosition = target.transform.position;
            int combatStatus = m_inCombat ? 1 : 0;

            msg.ID = (uint)ETelemetry.ItemUsed;
            msg.Version = VERSION;
            msg.Name = ETelemetry.ItemUsed.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "ItemUsedId", ++m_itemUsedId);
            AddInt(ref msg, "CombatStatus", combatStatus);
            AddGuid(ref msg, "ItemGuid", itemGuid);
            AddString(ref msg, "ItemName", item.GetDebugName());
            AddString(ref msg, "ItemType", item.ConsumableType.ToString());
            AddGuid(ref msg, "TargetGuid", targetGuid);
            AddString(ref msg, "TargetName", targetName);
            AddDouble(ref msg, "TargetPosX", targetPosition.x);
            AddDouble(ref msg, "TargetPosY", targetPosition.y);
            AddDouble(ref msg, "TargetPosZ", targetPosition.z);

            SendMessage(msg);
        }

        /// <summary>
        /// Skipped during loading. After the row is sent, the master, party and member IDs each
        /// advance once. A member becoming Active gets fresh weapon, armor, character and member
        /// snapshots, none with its own cascade. Any other status removes the member's tracker, so
        /// the member drops out of the party row's slots. PartyStateEvent then sends the party and
        /// master rows.
        /// </summary>
        public void PartyChange(GameObject gameObject, PartyMemberStatus newStatus)
        {
            if (GameState.IsLoading)
                return;

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            Guid id = InstanceID.GetObjectID(gameObject);
            string name = gameObject.name.Replace("(Clone)", String.Empty);
            Vector3 playerPosition = gameObject.transform.position;

            msg.ID = (uint)ETelemetry.PartyChange;
            msg.Version = VERSION;
            msg.Name = ETelemetry.PartyChange.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "PartyChangeId", ++m_partyChangeId);
            AddGuid(ref msg, "PartyMemberGuid", id);
            AddString(ref msg, "PartyMemberName", name);
            AddString(ref msg, "NewStatus", newStatus.ToString());

            SendMessage(msg);

            m_global_MasterStateId++;
            m_global_PartyStateId++;
            m_global_MemberStateId++;
            if (newStatus == PartyMemberStatus.Active)
            {
                PartyMember currPartyMember = gameObject.GetComponent<PartyMember>();
                WeaponStateEvent(currPartyMember, false);
                ArmorStateEvent(currPartyMember, false);
                CharacterStateEvent(gameObject, ECharacterUpdateType.InitialState, false);
                MemberStateEvent(InstanceID.GetObjectID(currPartyMember.gameObject), false);
            }
            else
            {
                m_partyMemberTracker.Remove(id);
            }
            PartyStateEvent();
        }

        
        /// <summary>
        /// A start opens a new conversation ID, zeroes both timers and the response step, and
        /// reports time 0. An end is ignored unless a conversation is open, and it reports the
        /// seconds Update has accumulated. The ID does not change at the end, so start and end rows
        /// share it.
        /// </summary>
        public void ConversationStateChanged(EConversationState convState, string convName)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            string state = string.Empty;
            float timeElapsed = 0f;
            if (convState == EConversationState.ConversationStart)
            {
                m_conversationId++;
                m_inConversation = true;
                m_conversationTimeElapsed = 0f;
                m_conversationNodeElapsed = 0f;
                state = "conv_start";
                m_convResponseStepId = 0;
            }
            else
            {
                if (!m_inConversation)
                    return;

                m_inConversation = false;
                timeElapsed = m_conversationTimeElapsed;
                state = "conv_end";
            }

            msg.ID = (uint)ETelemetry.ConversationState;
            msg.Version = VERSION;
            msg.Name = ETelemetry.ConversationState.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "ConversationId", m_conversationId);
            AddString(ref msg, "ConversationState", state);
            AddString(ref msg, "ConversationName", convName);
            AddDouble(ref msg, "ConversationTime", timeElapsed);

            SendMessage(msg);
        }

        /// <summary>
        /// DecisionTime is the time since the conversation began or since the previous response,
        /// and it is zeroed after sending. Responses at 4 s and 10 s into a conversation report 4
        /// and 6.
        /// </summary>
        public void ConversationResponse(string convName, string currentNode, string responseNode)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.ConversationResponse;
            msg.Version = VERSION;
            msg.Name = ETelemetry.ConversationResponse.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "ConversationId", m_conversationId);
            AddString(ref msg, "ConversationName", convName);
            AddString(ref msg, "CurrentNode", currentNode);
            AddString(ref msg, "ResponseNode", responseNode);
            AddInt(ref msg, "ConvStepId", ++m_convResponseStepId);
            AddDouble(ref msg, "DecisionTime", m_conversationNodeElapsed);

            SendMessage(msg);
            m_conversationNodeElapsed = 0f;
        }


        #region Party Equipment Tracking

        /// <summary>
        /// Rebuilds the given dictionary with one entry per active primary member that has
        /// equipment and a current item set; each entry holds a node for every occupied slot.
        /// Members lacking either are left out, and HandleEquipmentChanges skips any member missing
        /// from either snapshot.
        /// </summary>
        public void CachePartyEquipment(Dictionary<Guid, List<EquipmentNode>> equipmentList)
        {
            equipmentList.Clear();

            List<PartyMember> partyMembers = PartyManager.Instance.GetActivePrimaryPartyMembers();

            for (int i = 0; i < partyMembers.Count; i++)
            {
                PartyMember partyMember = partyMembers[i];
                if (partyMember == null)
                    continue;

                Equipment equipment = partyMember.AIController.Equipment;
                if (equipment == null)
                    continue;

                EquipmentSet equippedItems = equipment.CurrentItems;
                if (equippedItems == null)
                    continue;

                Guid memberId = InstanceID.GetObjectID(partyMember.gameObject);
                List<EquipmentNode> items = new List<EquipmentNode>();

                // note: if item is null, it is not added.  this allows us to check count differences in ItemsChanged
                for (EquipmentSlot slot = EquipmentSlot.Head; (int)slot < EquipmentSlotCount; ++slot)
                {
                    Equippable equippable = equippedItems.GetItemInSlot(slot);
                    if (equippable != null)
                    {
                        EquipmentNode node = new EquipmentNode();
                        node.id = equippable.GetUniqueID();
                        node.slot = slot;
                        node.name = equippable.GetDebugName();
                        items.Add(node);
                    }
                }

                equipmentList.Add(memberId, items);
            }
        }

        /// <summary>
        /// Four weapon slots; ten armor-type slots, which include the rings, neck and the
        /// grimoire-or-trinket slot; and the pet slot. Any other slot, or an unlisted type, returns
        /// false.
        /// </summary>
        public bool SlotIsType(EquipmentSlot searchSlot, ESlotType slotType)
        {
            if (slotType == ESlotType.SlotWeapon)
            {
                if (searchSlot == EquipmentSlot.PrimaryWeapon ||
                    searchSlot == EquipmentSlot.PrimaryWeapon2 ||
                    searchSlot == EquipmentSlot.SecondaryWeapon ||
                    searchSlot == EquipmentSlot.SecondaryWeapon2)
                {
                    return true;
                }
            }
            else if (slotType == ESlotType.SlotArmor)
            {
                if (searchSlot == EquipmentSlot.Armor ||
                    searchSlot == EquipmentSlot.Cape ||
                    searchSlot == EquipmentSlot.Head ||
                    searchSlot == EquipmentSlot.Neck ||
                    searchSlot == EquipmentSlot.Waist ||
                    searchSlot == EquipmentSlot.Hands ||
                    searchSlot == EquipmentSlot.Feet ||
                    searchSlot == EquipmentSlot.LeftRing ||
                    searchSlot == EquipmentSlot.RightRing ||
                    searchSlot == EquipmentSlot.GrimoireOrTrinket)
                {
                    return true;
                }
            }
            else if (slotType == ESlotType.SlotPet)
            {
                if (searchSlot == EquipmentSlot.Pet)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reports whether the two lists differ within the given category. It checks in both
        /// directions that every item of that category has a match with the same slot and the same
        /// ID on the other side, so an item present on only one side, or a different item in the
        /// same slot, returns true. Only membership is compared, not order.
        /// </summary>
        private bool CompareItemsChanged(List<EquipmentNode> itemList1, List<EquipmentNode> itemList2, ESlotType slotType)
        {
            for (int i = 0; i < itemList1.Count; ++i)
            {
                EquipmentNode node = itemList1[i];

                if (!SlotIsType(node.slot, slotType))
                    continue;

                EquipmentSlot slot = node.slot;
                Guid itemGuid = node.id;

                bool found = false;
                for (int j = 0; j < itemList2.Count; ++j)
                {
                    EquipmentNode node2 = itemList2[j];
                    if (node2.slot == slot)
                    {
                        if (node2.id == itemGuid)
                        {
                            found = true;
                            break;
                        }
                    }
                }

                if (!found)
                    return true;
            }

            // check for extra items in 2 lists as well
            for (int i = 0; i < itemList2.Count; ++i)
            {
                EquipmentNode node = itemList2[i];

                if (!SlotIsType(node.slot, slotType))
                    continue;

                EquipmentSlot slot = node.slot;
                Guid itemGuid = node.id;

                bool found = false;
                for (int j = 0; j < itemList1.Count; ++j)
                {
                    EquipmentNode node2 = itemList1[j];
                    if (node2.slot == slot)
                    {
                        if (node2.id == itemGuid)
                        {
                            found = true;
                            break;
                        }
                    }
                }

                if (!found)
                    return true;
            }

            return false; // if we get to here, the lists are the same
        }

        /// <summary>
        /// For each member present in both snapshots whose object still exists with a PartyMember,
        /// the member and party IDs advance even when nothing changed. Each changed category gets
        /// its snapshot without a cascade. If any category changed, one member snapshot follows
        /// with the party and master cascade.
        /// </summary>
        private void HandleEquipmentChanges(Dictionary<Guid, List<EquipmentNode>> oldEquipment, Dictionary<Guid, List<EquipmentNode>> newEquipment)
        {
            // loop through each party member in new equipment
            Dictionary<Guid, List<EquipmentNode>>.Enumerator newEnum = newEquipment.GetEnumerator();
            while (newEnum.MoveNext())
            {
                Guid id = newEnum.Current.Key;

                if (!oldEquipment.ContainsKey(id))
                    continue;

                GameObject gameObject = InstanceID.GetObjectByID(id);
                if (gameObject == null)
                    continue;

                PartyMember partyMember = gameObject.GetComponent<PartyMember>();
                if (partyMember == null)
                    continue;

                m_global_MemberStateId++;
                m_global_PartyStateId++;

                // see if any items are different
                bool stateChanged = false;
                if (CompareItemsChanged(newEnum.Current.Value, oldEquipment[id], ESlotType.SlotWeapon))
                {
                    WeaponStateEvent(partyMember, false);
                    stateChanged = true;
                }

                if (CompareItemsChanged(newEnum.Current.Value, oldEquipment[id], ESlotType.SlotArmor))
                {
                    ArmorStateEvent(partyMember, false);
                    stateChanged = true;
                }

                if (CompareItemsChanged(newEnum.Current.Value, oldEquipment[id], ESlotType.SlotPet))
                {
                    PetStateEvent(partyMember, false);
                    stateChanged = true;
                }

                if (stateChanged)
                {
                    MemberStateEvent(InstanceID.GetObjectID(partyMember.gameObject), true);
                }
            }
        }
        #endregion

        #region UI HUD Events

        /// <summary>
        /// Ignored without a game session. Open IDs are tracked per window type, so a close reports
        /// the ID of the latest open of that type, or -1. Closing any window resets the stored
        /// window name to "0", even if another window is still open.
        /// </summary>
        public void UIHudInteraction(WindowType windowType, string windowName, bool open)
        {
            if (m_gameSessionGuid == Guid.Empty)
                return;

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            string windowTypeName = windowType.ToString();
            if (open)
            {
                m_hudOpenId++;
                m_hudOpenIdTracker[windowTypeName] = m_hudOpenId;
                m_windowName = windowName;
            }
                
            else
            {
                m_windowName = "0";
            }
                
            int openId = open ? m_hudOpenId : GetHudOpenId(windowTypeName);

            string eventType = open ? "open_ui" : "close_ui";
            msg.ID = (uint)ETelemetry.UIHudInteraction;
            msg.Version = VERSION;
            msg.Name = ETelemetry.UIHudInteraction.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            // UIHudInteractionId counts opens and closes together; OpenId advances only on opens.
            AddInt(ref msg, "UIHudInteractionId", ++m_hudInteractionId);
            AddString(ref msg, "WindowType", windowTypeName);
            AddString(ref msg, "WindowName", windowName);
            AddString(ref msg, "EventType", eventType);
            AddInt(ref msg, "OpenId", openId);

            SendMessage(msg);

            // The inventory open/close pair brackets equipment changes: opening takes the saved
            // snapshot, and closing takes the current one, compares the two, and sends state rows
            // only for the categories that changed.
            if (windowType == WindowType.Inventory)
            {
                if (open)
                    CachePartyEquipment(m_savedPartyEquipment);
                else
                {
                    CachePartyEquipment(m_currPartyEquipment);

                    // there might have been changes, compare compare items
                    HandleEquipmentChanges(m_savedPartyEquipment, m_currPartyEquipment);
                }
            }

            // Closing the ship management window, matched by this exact name, advances the master
            // ID and sends a ship snapshot followed by a master row.
            if (windowName == "ShipManagementWindow" && !open)
            {
                m_global_MasterStateId++;
                ShipStateEvent(true);
            }
        }
        #endregion


        #region AbilityUI
        /// <summary>
        /// UserName is the stats component's Unity object name; the class strings come from
        /// GetPrimarySecondaryClassesHelper.
        /// </summary>
        public void EmpowerClassResources(CharacterStats userStats)
        {            
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            string userName = userStats.name;
            string primaryString, primarySubString, secondaryString, secondarySubString;

            GetPrimarySecondaryClassesHelper(userStats, out primaryString, out primarySubString, out secondaryString, out secondarySubString);

            msg.ID = (uint)ETelemetry.EmpowerClassResources;
            msg.Version = VERSION;
            msg.Name = ETelemetry.EmpowerClassResources.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddString(ref msg, "UserName", userName);
            AddString(ref msg, "PrimaryClass", primaryString);
            AddString(ref msg, "PrimarySubClass", primarySubString);
            AddString(ref msg, "SecondaryClass", secondaryString);
            AddString(ref msg, "SecondarySubClass", secondarySubString);

            SendMessage(msg);
        }
        #endregion

        #region Player Resting

        /// <summary>
        /// FullRestore is 1 for a full restore. PlayerRestId counts rests within the session.
        /// </summary>
        public void PlayerResting(bool isFullRestore)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;          

            int isRestore = isFullRestore ? 1 : 0;

            msg.ID = (uint)ETelemetry.PlayerResting;
            msg.Version = VERSION;
            msg.Name = ETelemetry.PlayerResting.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "PlayerRestId", ++m_playerRestId);
            AddInt(ref msg, "FullRestore", isRestore);

            SendMessage(msg);
        }
        #endregion


        #region State Events
        
        /// <summary>
        /// Adds twenty fixed keys to the given dictionary, each "0" when the ship is null or the
        /// part is missing. It uses Dictionary.Add, so the dictionary must not already hold these
        /// keys; ShipStateEvent passes a new one. The crew values are summed job ranks, as text.
        /// </summary>
        private void GenerateShipDetails(ShipConfiguration ship, Dictionary<string, string> shipDictionary)
        {
            string sCaptainName = "0";
            string sMorale = "0";
            string sSails = "0";
            string sHull = "0";
            string sCannonsFore = "0";
            string sCannonsStarboard = "0";
            string sCannonsAft = "0";
            string sCannonsPort = "0";
            string sFlag = "0";
            string sCaptainRank = "0";
            string sBoatswainRank = "0";
            string sNavigatorRank = "0";
            string sHelmsmanRank = "0";
            string sDeckhandRank = "0";
            string sCannoneerRank = "0";
            string sCookRank = "0";
            string sSurgeonRank = "0";
            string sReserveRank = "0";

            if (ship != null)
            {
                // captain
                GameObject captainObj = ship.CaptainObject;
                if (captainObj)
                {
                    sCaptainName = captainObj.name;
                }

                // morale
                MoraleStateType moraleType = ShipCrewManager.Instance.GetCurrentMoraleState();
                // Morale comes from the crew manager, not from the ship passed in.
                sMorale = moraleType.ToString();

                // upgrades
                ShipUpgradeItem sails = ship.GetUpgradeInSlot(new ShipUpgradeSlotKey(ShipUpgradeSlotType.Sails));
                if (sails != null)
                {
                    sSails = sails.GetDebugName();
                }

                ShipUpgradeItem hull = ship.GetUpgradeInSlot(new ShipUpgradeSlotKey(ShipUpgradeSlotType.Hull));
                if (hull != null)
                {
                    sHull = hull.GetDebugName();
                }

                ShipUpgradeItem cannonsFore = ship.GetUpgradeInSlot(new ShipUpgradeSlotKey(ShipUpgradeSlotType.CannonsFore));
                if (cannonsFore != null)
                {
                    sCannonsFore = cannonsFore.GetDebugName();
                }

                ShipUpgradeItem cannonsStarboard = ship.GetUpgradeInSlot(new ShipUpgradeSlotKey(ShipUpgradeSlotType.CannonsStarboard));
                if (cannonsStarboard != null)
                {
                    sCannonsStarboard = cannonsStarboard.GetDebugName();
                }

                ShipUpgradeItem cannonsAft = ship.GetUpgradeInSlot(new ShipUpgradeSlotKey(ShipUpgradeSlotType.CannonsAft));
                if (cannonsAft != null)
                {
                    sCannonsAft = cannonsAft.GetDebugName();
                }

                ShipUpgradeItem cannonsPort = ship.GetUpgradeInSlot(new ShipUpgradeSlotKey(ShipUpgradeSlotType.CannonsPort));
                if (cannonsPort != null)
                {
                    sCannonsPort = cannonsPort.GetDebugName();
                }

                ShipUpgradeItem flag = ship.GetUpgradeInSlot(new ShipUpgradeSlotKey(ShipUpgradeSlotType.Flag));
                if (flag != null)
                {
                    sFlag = flag.GetDebugName();
                }

                // crew level
                int captainRank = ship.GetTotalJobRanks(ShipCrewJobType.Captain);
                sCaptainRank = captainRank.ToString();
                int boatRank = ship.GetTotalJobRanks(ShipCrewJobType.Boatswain);
                sBoatswainRank = boatRank.ToString();
                int navRank = ship.GetTotalJobRanks(ShipCrewJobType.Navigator);
                sNavigatorRank = navRank.ToString();
                int helmRank = ship.GetTotalJobRanks(ShipCrewJobType.Helmsman);
                sHelmsmanRank = helmRank.ToString();
                int deckRank = ship.GetTotalJobRanks(ShipCrewJobType.Deckhand);
                sDeckhandRank = deckRank.ToString();
                int canRank = ship.GetTotalJobRanks(ShipCrewJobType.Cannoneer);
                sCannoneerRank = canRank.ToString();
                int cookRank = ship.GetTotalJobRanks(ShipCrewJobType.Cook);
                sCookRank = cookRank.ToString();
                int surgRank = ship.GetTotalJobRanks(ShipCrewJobType.Surgeon);
                sSurgeonRank = surgRank.ToString();
                int reserveRank = ship.GetTotalJobRanks(ShipCrewJobType.Reserve);
                sReserveRank = reserveRank.ToString();
            }

            shipDictionary.Add("CaptainName", sCaptainName);
            shipDictionary.Add("HullHealth", ship == null ? "0" : ship.CurrentHullHealth.ToString());
            shipDictionary.Add("SailHealth", ship == null ? "0" : ship.CurrentSailHealth.ToString());
            shipDictionary.Add("ShipMorale", sMorale);
            shipDictionary.Add("Sails", sSails);
            shipDictionary.Add("Hull", sHull);
            shipDictionary.Add("Flag", sFlag);
            shipDictionary.Add("CannonsFore", sCannonsFore);
            shipDictionary.Add("CannonsStarboard", sCannonsStarboard);
            shipDictionary.Add("CannonsAft", sCannonsAft);
            shipDictionary.Add("CannonsPort", sCannonsPort);
            shipDictionary.Add("CaptainRank", sCaptainRank);
            shipDictionary.Add("BoatswainRank", sBoatswainRank);
            shipDictionary.Add("NavigatorRank", sNavigatorRank);
            shipDictionary.Add("HelmsmanRank", sHelmsmanRank);
            shipDictionary.Add("DeckhandRank", sDeckhandRank);
            shipDictionary.Add("CannoneerRank", sCannoneerRank);
            shipDictionary.Add("CookRank", sCookRank);
            shipDictionary.Add("SurgeonRank", sSurgeonRank);
            shipDictionary.Add("ReserveRank", sReserveRank);            
        }


        /// <summary>
        /// Sends the docked state by enum name and the active ship's debug name, or "0" when there
        /// is no active ship.
        /// </summary>
        public void WorldMapShipState(ShipDockedState state)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            ShipConfiguration activeShip = ShipManager.Instance.GetActivePlayerShip();

            msg.ID = (uint)ETelemetry.WorldMapShipState;
            msg.Version = VERSION;
            msg.Name = ETelemetry.WorldMapShipState.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddString(ref msg, "ShipState", state.ToString());
            AddString(ref msg, "PlayerShip", activeShip == null ? "0" : activeShip.GetDebugName());

            SendMessage(msg);
        }

        /// <summary>
        /// encounterData must not be null; its debug name and encounter type are sent.
        /// </summary>
        public void WorldMapEncounter(WorldMapEncounterGameData encounterData)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.WorldMapEncounter;
            msg.Version = VERSION;
            msg.Name = ETelemetry.WorldMapEncounter.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddString(ref msg, "EncounterName", encounterData.DebugName);
            AddString(ref msg, "EncounterType", encounterData.EncounterType.ToString());

            SendMessage(msg);
        }

        /// <summary>
        /// Unlike PlayerMoved, there is no distance filter here; every call sends a row.
        /// </summary>
        public void WorldMapMovement(Vector3 playerPosition, WorldMapTransitMode transitMode)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.WorldMapMovement;
            msg.Version = VERSION;
            msg.Name = ETelemetry.WorldMapMovement.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddString(ref msg, "MovementMode", transitMode.ToString());
            AddDouble(ref msg, "PlayerPosX", playerPosition.x);
            AddDouble(ref msg, "PlayerPosY", playerPosition.y);
            AddDouble(ref msg, "PlayerPosZ", playerPosition.z);

            SendMessage(msg);
        }

        /// <summary>
        /// Sent under the ShipChange ID. Skipped during loading or outside an in-game session.
        /// </summary>
        public void ShipAcquired(ShipConfiguration ship)
        {
            if (GameState.IsLoading || (!GameState.IsInGameSession))
                return;

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.ShipChange;
            msg.Version = VERSION;
            msg.Name = ETelemetry.ShipChange.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddString(ref msg, "PlayerShip", ship == null ? "0" : ship.GetDebugName());

            SendMessage(msg);
        }

        /// <summary>
        /// The common fields are added first and the result fields once the outcome is worked out;
        /// no other event is called in between, so the shared message stays intact. A null duel
        /// state gives Error. Deck-to-deck combat gives DeckDefeat when the party is dead and
        /// DeckVictory otherwise. In ship combat, an opponent hull at or below 0 gives EnemySunk,
        /// and this is checked before the player's hull gives PlayerSunk; anything else is
        /// PlayerFlee.
        /// </summary>
        public void ShipCombatResult(ShipDuelState duelState)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.ShipCombatResult;
            msg.Version = VERSION;
            msg.Name = ETelemetry.ShipCombatResult.ToString();
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);

            ShipConfiguration playerShip = ShipManager.Instance.GetActivePlayerShip();
            ShipConfiguration enemyShip = null;
            EShipCombatResult combatResult = EShipCombatResult.Error;
            if (duelState != null)
            {
                // check if Player Ship or Captain was defeated (kind of an abstract way to check, maybe there's a cleaner way)
                bool deckToDeckCombat = ShipDuelManager.IsInDeckToDeckCombat();
                if (deckToDeckCombat)
                {
                    if (GameState.PartyDead)
                        combatResult = EShipCombatResult.DeckDefeat;
                    else
                        combatResult = EShipCombatResult.DeckVictory;
                }
                else
                {
                    if (duelState.Opponent != null && duelState.Opponent.CurrentHullHealth <= 0f)
                        combatResult = EShipCombatResult.EnemySunk;
                    else if (duelState.Player != null && duelState.Player.CurrentHullHealth <= 0f)	
                        combatResult = EShipCombatResult.PlayerSunk;
                    else
                        combatResult = EShipCombatResult.PlayerFlee;

                    // The enemy ship is filled in only outside deck-to-deck combat; otherwise it
                    // is sent as "0".
                    if (duelState.Opponent != null)
                        enemyShip = duelState.Opponent.Configuration;
                }
            }

            AddString(ref msg, "PlayerShip", playerShip == null ? "0" : playerShip.GetDebugName());
            AddString(ref msg, "EnemyShip", enemyShip == null ? "0" : enemyShip.GetDebugName());
            AddString(ref msg, "Result", combatResult.ToString());
            // ShipDuelManager.Instance is read even when duelState is null.
            AddString(ref msg, "EnemySuperior", ShipDuelManager.Instance.IsEnemySuperior ? "1" : "0");
            SendMessage(msg);
        }


        /// <summary>
        /// Snapshot of the global party, ship, options and progression IDs under the current master
        /// ID. It ends the party, options, progression and ship cascades and advances no counter
        /// itself.
        /// </summary>
        private void MasterStateEvent()
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.StateEvent_Master;
            msg.Version = VERSION;
            msg.Name = ETelemetry.StateEvent_Master.ToString();
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddInt(ref msg, "PartyStateId", m_global_PartyStateId);
            AddInt(ref msg, "ShipStateId", m_global_ShipStateId);
            AddInt(ref msg, "OptionsStateId", m_global_OptionsStateId);
            AddInt(ref msg, "ProgressionStateId", m_global_ProgressionStateId);

            SendMessage(msg);
        }

        /// <summary>
        /// Sends the party's worth and up to five member state IDs, then a master row. The worth
        /// sums the buy value of every item returned by GetAllPartyItems(true), and the sum's Value
        /// is sent.
        /// </summary>
        private void PartyStateEvent()
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.StateEvent_Party;
            msg.Version = VERSION;
            msg.Name = ETelemetry.StateEvent_Party.ToString();
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddInt(ref msg, "PartyStateId", m_global_PartyStateId);

            // calc party value
            OnyxInt partyValue = (OnyxInt)0;
            IEnumerable<Item> partyItems = PartyManager.Instance.GetAllPartyItems(true);
            foreach (Item item in partyItems)
            {
                partyValue += item.GetBuyValue();
            }

            AddInt(ref msg, "TotalPartyWorth", partyValue.Value);

            // Slots are filled from the member tracker in its enumeration order. Unfilled slots
            // stay -1, and entries after the fifth fall to the default case and are left out. With
            // three tracked members holding IDs 4, 4 and 6, the row sends 4, 4, 6, -1, -1.
            int member1Id = -1;
            int member2Id = -1;
            int member3Id = -1;
            int member4Id = -1;
            int member5Id = -1;

            Dictionary<Guid, StateTracker>.Enumerator memberEnum = m_partyMemberTracker.GetEnumerator();
            for (int i = 1; memberEnum.MoveNext(); ++i)
            {
                switch (i)
                {
                    case 1:
                        member1Id = memberEnum.Current.Value.m_memberStateId;
                        continue;
                    case 2:
                        member2Id = memberEnum.Current.Value.m_memberStateId;
                        continue;
                    case 3:
                        member3Id = memberEnum.Current.Value.m_memberStateId;
                        continue;
                    case 4:
                        member4Id = memberEnum.Current.Value.m_memberStateId;
                        continue;
                    case 5:
                        member5Id = memberEnum.Current.Value.m_memberStateId;
                        break;
                    default:       
                        continue;
                }

            }

            AddInt(ref msg, "MemberStateId1", member1Id);
            AddInt(ref msg, "MemberStateId2", member2Id);
            AddInt(ref msg, "MemberStateId3", member3Id);
            AddInt(ref msg, "MemberStateId4", member4Id);
            AddInt(ref msg, "MemberStateId5", member5Id);

            SendMessage(msg);

            MasterStateEvent();
        }

        /// <summary>
        /// Creates the member's tracker if needed and stores the current global member ID in it. It
        /// then sends that ID with the member's latest weapon, armor, pet and character IDs, which
        /// are 0 for any category never snapshotted. Level and experience stay 0 if the object or
        /// its stats cannot be found. With updatePartyEvent set, the master ID advances and the
        /// party and master rows follow.
        /// </summary>
        private void MemberStateEvent(Guid objectGuid, bool updatePartyEvent)
        {
            if (!m_partyMemberTracker.ContainsKey(objectGuid))
            {
                StateTracker tracker = new StateTracker();
                m_partyMemberTracker.Add(objectGuid, tracker);
            }
            m_partyMemberTracker[objectGuid].m_memberStateId = m_global_MemberStateId;

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            string characterName = string.Empty;
            int level = 0;
            int experience = 0;
            GameObject character = InstanceID.GetObjectByID(objectGuid);
            if (character)
            {
                characterName = character.name.Replace("(Clone)", String.Empty);
                var stats = character.GetComponent<CharacterStats>();
                if (stats)
                {
                    level = stats.Level;
                    experience = stats.Experience;
                }
            }

            msg.ID = (uint)ETelemetry.StateEvent_Member;
            msg.Version = VERSION;
            msg.Name = ETelemetry.StateEvent_Member.ToString();
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "PartyStateId", m_global_PartyStateId);
            AddInt(ref msg, "MemberStateId", m_global_MemberStateId);
            AddInt(ref msg, "ArmorStateId", m_partyMemberTracker[objectGuid].m_armorStateId);
            AddInt(ref msg, "WeaponStateId", m_partyMemberTracker[objectGuid].m_weaponStateId);
            AddInt(ref msg, "PetStateId", m_partyMemberTracker[objectGuid].m_petStateId);
            AddInt(ref msg, "CharacterStateId", m_partyMemberTracker[objectGuid].m_characterStateId);
            AddString(ref msg, "CharacterName", characterName);
            AddInt(ref msg, "Level", level);
            AddInt(ref msg, "Experience", experience);
            SendMessage(msg);

            if (updatePartyEvent)
            {
                m_global_MasterStateId++;
                PartyStateEvent();
            }
        }

        /// <summary>
        /// The global weapon ID advances and is stored in the member's tracker before anything is
        /// sent, so a later member row references it even if this row is not sent. If the member
        /// has no equipment or item set, the method returns before sending and before any cascade,
        /// and the next GetNodeFromPool clears the fields already added.
        /// </summary>
        private void WeaponStateEvent(PartyMember partyMember, bool updateMemberEvent)
        {
            Guid objectGuid = InstanceID.GetObjectID(partyMember.gameObject);

            m_global_WeaponStateId++;
            if (!m_partyMemberTracker.ContainsKey(objectGuid))
            {
                StateTracker tracker = new StateTracker();
                m_partyMemberTracker.Add(objectGuid, tracker);
            }
            m_partyMemberTracker[objectGuid].m_weaponStateId = m_global_WeaponStateId;

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.StateEvent_Weapon;
            msg.Version = VERSION;
            msg.Name = ETelemetry.StateEvent_Weapon.ToString();
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "MemberStateId", m_global_MemberStateId);
            AddInt(ref msg, "WeaponStateId", m_partyMemberTracker[objectGuid].m_weaponStateId);

            Equipment equipment = partyMember.AIController.Equipment;
            if (equipment == null)
                return;

            EquipmentSet equippedItems = equipment.CurrentItems;
            if (equippedItems == null)
                return;

            string equip1 = "0";
            string equip2 = "0";
            string equip3 = "0";
            string equip4 = "0";

            for (EquipmentSlot slot = EquipmentSlot.Head; (int)slot < EquipmentSlotCount; ++slot)
            {
                Equippable equippable = equippedItems.GetItemInSlot(slot);

                if (equippable == null)
                    continue;

                // The switch reads the slot the item reports as its equipped slot, not the loop
                // slot. Any of the four weapon slots that is empty is sent as "0".
                switch (equippable.EquippedSlot)
                {
                    case EquipmentSlot.PrimaryWeapon:
                        equip1 = equippable.GetDebugName();
                        continue;
                    case EquipmentSlot.PrimaryWeapon2:
                        equip2 = equippable.GetDebugName();
                        continue;
                    case EquipmentSlot.SecondaryWeapon:
                        equip3 = equippable.GetDebugName();
                        continue;
                    case EquipmentSlot.SecondaryWeapon2:
                        equip4 = equippable.GetDebugName();
                        continue;
                    default: continue;
                }
            }

            AddString(ref msg, "PrimaryWeapon1", equip1);
            AddString(ref msg, "PrimaryWeapon2", equip2);
            AddString(ref msg, "SecondaryWeapon1", equip3);
            AddString(ref msg, "SecondaryWeapon2", equip4);
            SendMessage(msg);

            // Cascade: the party ID advances, then MemberStateEvent advances the master ID and
            // sends the member, party and master rows. Starting from party ID 2 and master ID 5,
            // the member row carries party ID 3, and the party and master rows carry master ID 6.
            if (updateMemberEvent)
            {
                m_global_PartyStateId++;
                MemberStateEvent(objectGuid, true);
            }

        }

        /// <summary>
        /// Same structure as WeaponStateEvent, covering the ten armor-type slots, each sent as "0"
        /// when empty.
        /// </summary>
        private void ArmorStateEvent(PartyMember partyMember, bool updateMemberEvent)
        {
            Guid objectGuid = InstanceID.GetObjectID(partyMember.gameObject);

            m_global_ArmorStateId++;
            if (!m_partyMemberTracker.ContainsKey(objectGuid))
            {
                StateTracker tracker = new StateTracker();
                m_partyMemberTracker.Add(objectGuid, tracker);
            }
            m_partyMemberTracker[objectGuid].m_armorStateId = m_global_ArmorStateId;

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.StateEvent_Armor;
            msg.Version = VERSION;
            msg.Name = ETelemetry.StateEvent_Armor.ToString();
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "MemberStateId", m_global_MemberStateId);
            AddInt(ref msg, "ArmorStateId", m_partyMemberTracker[objectGuid].m_armorStateId);

            Equipment equipment = partyMember.AIController.Equipment;
            if (equipment == null)
                return;

            EquipmentSet equippedItems = equipment.CurrentItems;
            if (equippedItems == null)
                return;

            string armor = "0";
            string cape = "0";
            string head = "0";
            string neck = "0";
            string waist = "0";
            string hands = "0";
            string feet = "0";
            string leftRing = "0";
            string rightRing = "0";
            string trinket = "0";

            for (EquipmentSlot slot = EquipmentSlot.Head; (int)slot < EquipmentSlotCount; ++slot)
            {
                Equippable equippable = equippedItems.GetItemInSlot(slot);

                if (equippable == null)
                    continue;

                switch (equippable.EquippedSlot)
                {
                    case EquipmentSlot.Armor:
                        armor = equippable.GetDebugName();
                        break;
                    case EquipmentSlot.Cape:
                        cape = equippable.GetDebugName();
                        break;
                    case EquipmentSlot.Head:
                        head = equippable.GetDebugName();
                        break;
                    case EquipmentSlot.Neck:
                        neck = equippable.GetDebugName();
                        break;
                    case EquipmentSlot.Waist:
                        waist = equippable.GetDebugName();
                        break;
                    case EquipmentSlot.Hands:
                        hands = equippable.GetDebugName();
                        break;
                    case EquipmentSlot.Feet:
                        feet = equippable.GetDebugName();
                        break;
                    case EquipmentSlot.LeftRing:
                        leftRing = equippable.GetDebugName();
                        break;
                    case EquipmentSlot.RightRing:
                        rightRing = equippable.GetDebugName();
                        break;
                    case EquipmentSlot.GrimoireOrTrinket:
                        trinket = equippable.GetDebugName();
                        break;
                }
            }

            AddString(ref msg, "Armor", armor);
            AddString(ref msg, "Cape", cape);
            AddString(ref msg, "Head", head);
            AddString(ref msg, "Neck", neck);
            AddString(ref msg, "Waist", waist);
            AddString(ref msg, "Hands", hands);
            AddString(ref msg, "Feet", feet);
            AddString(ref msg, "LeftRing", leftRing);
            AddString(ref msg, "RightRing", rightRing);
            AddString(ref msg, "Trinket", trinket);
            SendMessage(msg);

            if (updateMemberEvent)
            {
                m_global_PartyStateId++;
                MemberStateEvent(objectGuid, true);
            }
        }

        /// <summary>
        /// Same structure as WeaponStateEvent, covering the pet slot. The loop stops at the first
        /// item equipped as a pet.
        /// </summary>
        private void PetStateEvent(PartyMember partyMember, bool updateMemberEvent)
        {
            Guid objectGuid = InstanceID.GetObjectID(partyMember.gameObject);

            m_global_PetStateId++;
            if (!m_partyMemberTracker.ContainsKey(objectGuid))
            {
                StateTracker tracker = new StateTracker();
                m_partyMemberTracker.Add(objectGuid, tracker);
            }
            m_partyMemberTracker[objectGuid].m_petStateId = m_global_PetStateId;

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.StateEvent_Pet;
            msg.Version = VERSION;
            msg.Name = ETelemetry.StateEvent_Pet.ToString();
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "MemberStateId", m_global_MemberStateId);
            AddInt(ref msg, "PetStateId", m_partyMemberTracker[objectGuid].m_petStateId);

            Equipment equipment = partyMember.AIController.Equipment;
            if (equipment == null)
                return;

            EquipmentSet equippedItems = equipment.CurrentItems;
            if (equippedItems == null)
                return;

            string pet = "0";
            for (EquipmentSlot slot = EquipmentSlot.Head; (int)slot < EquipmentSlotCount; ++slot)
            {
                Equippable equippable = equippedItems.GetItemInSlot(slot);
                if (equippable != null && equippable.EquippedSlot == EquipmentSlot.Pet)
                {
                    pet = equippable.GetDebugName();
                    break;
                }
            }

            AddString(ref msg, "Pet", pet);
            SendMessage(msg);

            if (updateMemberEvent)
            {
                m_global_PartyStateId++;
                MemberStateEvent(objectGuid, true);
            }
        }

        /// <summary>
        /// For the player, each other active member with companion data gets the player's
        /// relationship threshold with that companion. For a companion, each other active member
        /// gets its relationship with this companion; the player's entry, and any pair lacking
        /// companion data, stay Neutral. Keys are object names without "(Clone)", and only the
        /// first of two members with the same name is kept.
        /// </summary>
        private void GenerateRelationships(GameObject character,
                                           Guid characterGuid,
                                           Dictionary<string, string> relationshipDictionary)
        {
            if (character.GetComponent<Player>() != null)
            {
                // we have the player, set up their relationships with companions
                List<PartyMember> members = PartyManager.Instance.GetActivePrimaryPartyMembers();
                for (int j = 0; j < members.Count; j++)
                {
                    PartyMember companion = members[j];
                    if (companion == null)
                        continue;

                    Guid companionGuid = InstanceID.GetObjectID(companion.gameObject);
                    if (companionGuid == characterGuid)
                        continue;

                    CompanionGameData companionData = CompanionManager.GetCompanionData(companionGuid);
                    if (companionData == null)
                        continue;

                    RelationshipThreshold threshold = PartyManager.Instance.GetPlayerRelationship(companionData);
                    string key = companion.name.Replace("(Clone)", String.Empty);
                    if (!relationshipDictionary.ContainsKey(key))
                        relationshipDictionary.Add(key, threshold.ToString());
                }
            }
            else
            {
                // we have a companion, get their relationships
                CompanionGameData companionData = CompanionManager.GetCompanionData(characterGuid);
                List<PartyMember> members = PartyManager.Instance.GetActivePrimaryPartyMembers();
                for (int j = 0; j < members.Count; j++)
                {
                    PartyMember member = members[j];
                    if (member == null)
                        continue;

                    Guid memberGuid = InstanceID.GetObjectID(member.gameObject);
                    if (memberGuid == characterGuid)
                        continue;

                    RelationshipThreshold threshold = RelationshipThreshold.Neutral;
                    CompanionGameData memberData;
                    if (member.GetComponent<Player>() == null)
                    {
                        memberData = CompanionManager.GetCompanionData(memberGuid);
                        if (companionData != null && memberData != null)
                            threshold = PartyManager.Instance.GetRelationship(memberData, companionData);
                    }

                    string key = member.name.Replace("(Clone)", String.Empty);
                    if (!relationshipDictionary.ContainsKey(key))
                        relationshipDictionary.Add(key, threshold.ToString());
                }
            }
        }


        /// <summary>
        /// Adds fourteen keys to the given dictionary with Add, so the dictionary must be new.
        /// Colors are Unity Color strings, or "0" without an NPCAppearance. The portrait is the
        /// file name without extension, or "0" without party member data. The speaker is its debug
        /// name, or "0".
        /// </summary>
        private void GenerateCharacterDetails(GameObject character, CharacterStatsMutable stats, Dictionary<string, string> detailsDictionary)
        {
            // classes
            String primaryString, primarySubString, secondaryString, secondarySubString;
            GetPrimarySecondaryClassesHelper(stats, out primaryString, out primarySubString, out secondaryString, out secondarySubString);

            // race/subrace
            string race = stats.CharacterRace.ToString();
            string subrace = stats.CharacterSubrace.ToString();

            // gender
            string gender = stats.Gender.ToString();

            // background
            string background = stats.Background.Type.ToString();

            // culture
            string culture = stats.Culture.ToString();

            string clothColor = "0";
            string skinColor = "0";
            string hairColor = "0";

            // colors for major, skin, hair
            NPCAppearance appearance = character.GetComponent<NPCAppearance>();
            if (appearance != null)
            {
                Color col = appearance.GetColor(CharacterColorType.Major);
                clothColor = col.ToString();
                col = appearance.GetColor(CharacterColorType.Skin);
                skinColor = col.ToString();
                col = appearance.GetColor(CharacterColorType.Hair);
                hairColor = col.ToString();
            }
            
            // Portraits
            string portrait = "0";
            PartyMemberData partyMemberData = PartyManager.Instance.GetPartyMemberData(character);
            if (partyMemberData != null)
            {
                portrait = partyMemberData.SmallPortraitData;
                // An empty or null portrait path is kept as it is, not replaced with "0".
                if (!string.IsNullOrEmpty(portrait))
                {
                    portrait = Path.GetFileNameWithoutExtension(portrait);
                }
            }
            
            // speakers
            string speakerName = "0";
            SpeakerGameData speakerData = stats.Speaker;
            if (speakerData != null)
            {
                speakerName = speakerData.DebugName;
            }
           
            detailsDictionary.Add("PrimaryClass", primaryString);
            detailsDictionary.Add("PrimarySubClass", primarySubString);
            detailsDictionary.Add("SecondaryClass", secondaryString);
            detailsDictionary.Add("SecondarySubClass", secondarySubString);
            detailsDictionary.Add("Race", race);
            detailsDictionary.Add("SubRace", subrace);
            detailsDictionary.Add("Gender", gender);
            detailsDictionary.Add("Background", background);
            detailsDictionary.Add("Culture", culture);
            detailsDictionary.Add("ClothColor", clothColor);
            detailsDictionary.Add("SkinColor", skinColor);
            detailsDictionary.Add("HairColor", hairColor);
            detailsDictionary.Add("Portrait", portrait);
            detailsDictionary.Add("Speaker", speakerName);
        }

        /// <summary>
        /// Needs a character with a CharacterStatsMutable component; without one, it returns before
        /// touching the character ID or the tracker. The row packs six JSON strings: base
        /// attributes, skills, active abilities, the player's dispositions, relationships and
        /// appearance details. With updateMemberEvent set, it cascades the same way the equipment
        /// snapshots do.
        /// </summary>
        private void CharacterStateEventInternal(GameObject character, ECharacterUpdateType updateType, bool updateMemberEvent)
        {
            if (character == null)
            {
                LogOnScreen("Analytics: CharacterStateEvent: invalid character!");
                return;
            }

            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            CharacterStatsMutable stats = character.GetComponent<CharacterStatsMutable>();
            if (stats == null)
                return;

            // state tracker init
            Guid objectGuid = InstanceID.GetObjectID(character);
           
            m_global_CharacterStateId++;
            if (!m_partyMemberTracker.ContainsKey(objectGuid))
            {
                StateTracker tracker = new StateTracker();
                m_partyMemberTracker.Add(objectGuid, tracker);
            }
            m_partyMemberTracker[objectGuid].m_characterStateId = m_global_CharacterStateId;

            string stateCode = string.Empty;
            switch (updateType)
            {
                case ECharacterUpdateType.NewPlayer:
                    stateCode = "NewPlayer";
                    break;
                case ECharacterUpdateType.NewCompanion:
                    stateCode = "NewCompanion";
                    break;
                case ECharacterUpdateType.LevelUp:
                    stateCode = "LevelUp";
                    break;
                case ECharacterUpdateType.InitialState:
                    stateCode = "InitialState";
                    break;
                case ECharacterUpdateType.EndGame:
                    stateCode = "EndGame";
                    break;
                case ECharacterUpdateType.PartyDeath:
                    stateCode = "PartyDeath";
                    break;
                case ECharacterUpdateType.Respec:
                    stateCode = "Respec";
                    break;
                default:
                    stateCode = "error";
                    break;
            }

            msg.ID = (uint)ETelemetry.StateEvent_CharacterUpdate;
            msg.Version = VERSION;
            msg.Name = ETelemetry.StateEvent_CharacterUpdate.ToString();
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "MemberStateId", m_global_MemberStateId);
            AddInt(ref msg, "CharacterStateId", m_global_CharacterStateId);
            AddString(ref msg, "CharacterState", stateCode);

            // STATS
            Dictionary<string, int> statsDictionary = new Dictionary<string, int>();
            // Base attributes keyed by three-letter labels; BaseMight is reported under STR.
            statsDictionary.Add("STR", stats.BaseMight);
            statsDictionary.Add("CON", stats.BaseConstitution);
            statsDictionary.Add("DEX", stats.BaseDexterity);
            statsDictionary.Add("PER", stats.BasePerception);
            statsDictionary.Add("INT", stats.BaseIntellect);
            statsDictionary.Add("RES", stats.BaseResolve);

            String statsString = JsonConvert.SerializeObject(statsDictionary);
            AddString(ref msg, "STATS", statsString);

            //SKILLS
            Dictionary<string, int> skillsDictionary = new Dictionary<string, int>();
            Dictionary<SkillGameData, int> skillData = stats.GetSkillData();
            foreach (KeyValuePair<SkillGameData, int> pair in skillData)
            {
                // Keys are skill debug names. Dictionary.Add throws on a repeated name;
                // CharacterStateEvent catches the exception, and the row is not sent.
                skillsDictionary.Add(pair.Key.DebugName, pair.Value);
            }

            String skillsString = JsonConvert.SerializeObject(skillsDictionary);
            AddString(ref msg, "SKILLS", skillsString);

            //ABILITIES
            Dictionary<string, string> abilityDictionary = new Dictionary<string, string>();
            // Abilities are numbered only among those kept: a list of passive, Fireball, modal,
            // Heal gives {"Ab1":"Fireball","Ab2":"Heal"}.
            int abId = 1;
            List<GenericAbility> abilities = stats.AbilityList.Abilities;
            for (int j = 0; j < abilities.Count; j++)
            {
                GenericAbility ability = abilities[j];
                if (ability.IsPassiveOrModal)
                    continue;

                String key = "Ab" + abId.ToString();
                abilityDictionary.Add(key, ability.DebugName);
                ++abId;
            }

            String abilityString = JsonConvert.SerializeObject(abilityDictionary);
            AddString(ref msg, "ABILITIES", abilityString);

            //DISPOSITIONS
            Dictionary<string, string> dispositionDictionary = new Dictionary<string, string>();
            // Dispositions come from the player's reputation in every character snapshot. Each
            // value is cast to a rank name, and "Disposition" is removed from each key.
            Dictionary<DispositionGameData, int>.Enumerator enumDisp = ReputationManager.Instance.PlayerDisposition.Dispositions.GetEnumerator();
            while (enumDisp.MoveNext())
            {
                DispositionGameData key = enumDisp.Current.Key;
                Disposition.Rank value = (Disposition.Rank)enumDisp.Current.Value;
                String keyString = key.DebugName.Replace("Disposition", string.Empty);
                dispositionDictionary.Add(keyString, value.ToString());
            }
            String dispositionString = JsonConvert.SerializeObject(dispositionDictionary);
            AddString(ref msg, "DISPOSITIONS", dispositionString);

            //RELATIONSHIPS
            Dictionary<string, string> relationshipDictionary = new Dictionary<string, string>();
            GenerateRelationships(character, objectGuid, relationshipDictionary);
            String relationshipString = JsonConvert.SerializeObject(relationshipDictionary);
            AddString(ref msg, "RELATIONSHIPS", relationshipString);

            //DETAILS
            Dictionary<string, string> detailsDictionary = new Dictionary<string, string>();
            GenerateCharacterDetails(character, stats, detailsDictionary);
            String detailsString = JsonConvert.SerializeObject(detailsDictionary);
            AddString(ref msg, "DETAILS", detailsString);
            
            SendMessage(msg);

            if (updateMemberEvent)
            {
                m_global_PartyStateId++;
                MemberStateEvent(objectGuid, true);
            }
        }

        /// <summary>
        /// Public entry point that catches any exception from building or sending, including the
        /// cascade rows, and passes the exception text to LogOnScreen, so a telemetry failure does
        /// not reach the caller.
        /// </summary>
        public void CharacterStateEvent(GameObject character, ECharacterUpdateType updateType, bool updateMemberEvent)
        {
            try
            {
                CharacterStateEventInternal(character, updateType, updateMemberEvent);
            }
            catch (Exception e)
            {
                LogOnScreen("Analytics: CharacterStateEvent: " + e.ToString());
            }
        }

        /// <summary>
        /// The options ID advances as it is written, so each call gives a new number. Flags become
        /// "1" or "0" and numbers their ToString text, grouped into Game, AutoPause, Difficulty and
        /// Graphics JSON strings, plus the integer UILayout.
        /// </summary>
        public void OptionsStateEvent(bool updateMasterEvent)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.StateEvent_Options;
            msg.Version = VERSION;
            msg.Name = ETelemetry.StateEvent_Options.ToString();
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddInt(ref msg, "OptionsStateId", ++m_global_OptionsStateId);

            //GAME
            Dictionary<string, string> gameDictionary = new Dictionary<string, string>();
            gameDictionary.Add("QuestUpdates", GameState.Option.GetOption(GameOption.BoolOption.QUEST_UPDATES_UI) ? "1" : "0");
            gameDictionary.Add("StopOnEngagement", GameState.Option.GetOption(GameOption.BoolOption.DISABLE_PARTY_MOVEMENT_STOP_ON_ENGAGEMENT) ? "1" : "0");
            gameDictionary.Add("DevCommentary", GameState.Option.GetOption(GameOption.BoolOption.DEVELOPER_COMMENTARY) ? "1" : "0");
            gameDictionary.Add("EdgeScrolling", GameState.Option.GetOption(GameOption.BoolOption.SCREEN_EDGE_SCROLLING) ? "1" : "0");
            gameDictionary.Add("ShowNews", GameState.Option.GetOption(GameOption.BoolOption.SHOW_NEWS) ? "1" : "0");
            gameDictionary.Add("SeaMotion", GameState.Option.GetOption(GameOption.BoolOption.CAMERA_SEA_BOB) ? "1" : "0");
            gameDictionary.Add("ScrollSpeed", GameState.Option.ScrollSpeed.ToString());
            gameDictionary.Add("LootRadius", GameState.Option.AreaLootRange.ToString());
            gameDictionary.Add("VoiceFreq", GameState.Option.VoiceFrequency.ToString());
            gameDictionary.Add("CombatSpeed", GameState.Option.CombatSpeed.ToString());
            string gameString = JsonConvert.SerializeObject(gameDictionary);
            AddString(ref msg, "Game", gameString);
            
            //AUTOPAUSE
            Dictionary<string, string> autopauseDictionary = new Dictionary<string, string>();
            autopauseDictionary.Add("PartyAttacked", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.PartyMemberAttacked) ? "1" : "0");
            autopauseDictionary.Add("CharacterDown", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.CharacterDown) ? "1" : "0");
            autopauseDictionary.Add("WeaponIneffective", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.WeaponIneffective) ? "1" : "0");
            autopauseDictionary.Add("CombatTimer", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.CombatTimer) ? "1" : "0");
            autopauseDictionary.Add("SpellCast", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.SpellCast) ? "1" : "0");
            autopauseDictionary.Add("CharacterDamaged", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.CharacterDamaged) ? "1" : "0");
            autopauseDictionary.Add("CharacterAttacked", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.CharacterAttacked) ? "1" : "0");
            autopauseDictionary.Add("TargetDestroyed", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.TargetDestroyed) ? "1" : "0");
            autopauseDictionary.Add("HiddenObjectFound", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.HiddenObjectFound) ? "1" : "0");
            autopauseDictionary.Add("CombatStart", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.CombatStart) ? "1" : "0");
            autopauseDictionary.Add("MeleeEngaged", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.MeleeEngaged) ? "1" : "0");
            autopauseDictionary.Add("ExtraordinaryDefence", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.ExtraordinaryDefence) ? "1" : "0");
            autopauseDictionary.Add("LowHealth", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.LowHealth) ? "1" : "0");
            autopauseDictionary.Add("EnemySpotted", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.EnemySpotted) ? "1" : "0");
            autopauseDictionary.Add("PartyCastFinished", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.PartyMemberCastFinished) ? "1" : "0");
            autopauseDictionary.Add("PartyCastLongAbility", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.PartyMemberAboutToCastLongAbility) ? "1" : "0");
            autopauseDictionary.Add("TrapDetected", GameState.Option.AutoPause.IsEventSet(AutoPauseOptions.PauseEvent.TrapDetected) ? "1" : "0");
            string autopauseString = JsonConvert.SerializeObject(autopauseDictionary);
            AddString(ref msg, "AutoPause", autopauseString);

            //DIFFICULTY
            Dictionary<string, string> difficultyDictionary = new Dictionary<string, string>();
            difficultyDictionary.Add("AOEHighlights", GameState.Option.GetOption(GameOption.BoolOption.AOE_HIGHLIGHTING) ? "1" : "0");
            difficultyDictionary.Add("AutoLevelCompanions", GameState.Option.GetOption(GameOption.BoolOption.AUTO_LEVEL_COMPANIONS) ? "1" : "0");
            difficultyDictionary.Add("ShowQualifiers", GameState.Option.GetOption(GameOption.BoolOption.DISPLAY_INTERACTION_QUALIFIER) ? "1" : "0");
            difficultyDictionary.Add("ShowUnqualifiedInteractions", GameState.Option.GetOption(GameOption.BoolOption.DISPLAY_UNQUALIFIED_INTERACTIONS) ? "1" : "0");
            difficultyDictionary.Add("ShowTutorials", GameState.Option.GetOption(GameOption.BoolOption.SHOW_TUTORIALS) ? "1" : "0");
            difficultyDictionary.Add("CombatTooltips", GameState.Option.GetOption(GameOption.BoolOption.COMBAT_TOOLTIPS_UI) ? "1" : "0");
            difficultyDictionary.Add("ShowPersonality", GameState.Option.GetOption(GameOption.BoolOption.DISPLAY_PERSONALITY_REPUTATION_INDICATORS) ? "1" : "0");
            difficultyDictionary.Add("ShowRelativeDefenses", GameState.Option.GetOption(GameOption.BoolOption.DISPLAY_RELATIVE_DEFENSES) ? "1" : "0");
            difficultyDictionary.Add("ShowCompanionRelationships", GameState.Option.GetOption(GameOption.BoolOption.DISPLAY_COMPANION_RELATIONSHIP_INFO) ? "1" : "0");
            difficultyDictionary.Add("LevelScaling", GameState.Option.LevelScaling.ToString());
            difficultyDictionary.Add("LevelScalingUpwards", GameState.Option.GetOption(GameOption.BoolOption.DISPLAY_COMPANION_RELATIONSHIP_INFO) ? "1" : "0");
            difficultyDictionary.Add("ShowDifficultyIndicators", GameState.Option.GetOption(GameOption.BoolOption.SHOW_DIFFICULTY_INDICATORS) ? "1" : "0");
            string difficultyString = JsonConvert.SerializeObject(difficultyDictionary);
            AddString(ref msg, "Difficulty", difficultyString);

            //GRAPHICS
            Dictionary<string, string> graphicsDictionary = new Dictionary<string, string>();
            UIDropdownResolution.MyResolution curRes = GameState.Option.Resolution;
            // A null resolution is sent as an empty string.
            graphicsDictionary.Add("Resolution", curRes == null ? string.Empty : curRes.ToString());
            graphicsDictionary.Add("Fullscreen", GameState.Option.DisplayMode.ToString());
            graphicsDictionary.Add("VSync", GameState.Option.GetOption(GameOption.BoolOption.VSYNC) ? "1" : "0");
            graphicsDictionary.Add("HideOffscreenPointers", GameState.Option.GetOption(GameOption.BoolOption.HIDE_OFFSCREEN_POINTERS) ? "1" : "0");
            graphicsDictionary.Add("ColorblindMode", GameState.Option.GetOption(GameOption.BoolOption.COLORBLIND_MODE) ? "1" : "0");
            graphicsDictionary.Add("SolidHUD", GameState.Option.GetOption(GameOption.BoolOption.SOLID_HUD) ? "1" : "0");
            graphicsDictionary.Add("BigHeads", GameState.Option.GetOption(GameOption.BoolOption.BIG_HEADS) ? "1" : "0");
            graphicsDictionary.Add("HideCircles", GameState.Option.GetOption(GameOption.BoolOption.HIDE_CIRCLES) ? "1" : "0");
            graphicsDictionary.Add("FontLigatures", GameState.Option.GetOption(GameOption.BoolOption.LIGATURES) ? "1" : "0");
            graphicsDictionary.Add("Gibs", GameState.Option.GetOption(GameOption.BoolOption.GIBS) ? "1" : "0");
            graphicsDictionary.Add("CageCursor", GameState.Option.GetOption(GameOption.BoolOption.CLIP_CURSOR) ? "1" : "0");
            graphicsDictionary.Add("GlowEffect", GameState.Option.GetOption(GameOption.BoolOption.FDR_GLOW_ENABLED) ? "1" : "0");
            graphicsDictionary.Add("BuoyantObjects", GameState.Option.GetOption(GameOption.BoolOption.BUOYANT_OBJECTS_ENABLED) ? "1" : "0");
            graphicsDictionary.Add("AmbientWildlife", GameState.Option.GetOption(GameOption.BoolOption.AMBIENT_LIFE_ENABLED) ? "1" : "0");
            graphicsDictionary.Add("HighQualityShadows", GameState.Option.GetOption(GameOption.BoolOption.SHADOW_MAPS_HIGH_QUALITY) ? "1" : "0");
            graphicsDictionary.Add("AmbientOcclusion", GameState.Option.GetOption(GameOption.BoolOption.AMBIENT_OCCLUSION_ENABLED) ? "1" : "0");
            graphicsDictionary.Add("HighQualityOcean", GameState.Option.GetOption(GameOption.BoolOption.OCEAN_HIGH_QUALITY) ? "1" : "0");
            graphicsDictionary.Add("WeatherEffects", GameState.Option.GetOption(GameOption.BoolOption.WEATHER_EFFECTS) ? "1" : "0");
            graphicsDictionary.Add("Lights", GameState.Option.GetOption(GameOption.BoolOption.LIGHTS) ? "1" : "0");
            graphicsDictionary.Add("HairTransparency", GameState.Option.GetOption(GameOption.BoolOption.HAIR_TRANSPARENCY) ? "1" : "0");
            graphicsDictionary.Add("FXAA", GameState.Option.GetOption(GameOption.BoolOption.FXAA) ? "1" : "0");
            graphicsDictionary.Add("Vegetation", GameState.Option.GetOption(GameOption.BoolOption.VEGETATION) ? "1" : "0");
            graphicsDictionary.Add("FootstepEffects", GameState.Option.GetOption(GameOption.BoolOption.FOOTSTEP_EFFECTS) ? "1" : "0");
            graphicsDictionary.Add("Gamma", GameState.Option.Gamma.ToString());
            graphicsDictionary.Add("FrameRateMax", GameState.Option.FrameRateMax.ToString());
            graphicsDictionary.Add("FontScale", GameState.Option.FontScale.ToString());
            graphicsDictionary.Add("Occlusion", GameState.Option.OcclusionOpacity.ToString());
            graphicsDictionary.Add("VFXOpacity", GameState.Option.FXPauseOpacity.ToString());
            graphicsDictionary.Add("Multisamples", GameState.Option.MultiSamples.ToString());
            string graphicsString = JsonConvert.SerializeObject(graphicsDictionary);
            AddString(ref msg, "Graphics", graphicsString);

            //UI LAYOUT
            AddInt(ref msg, "UILayout", GameState.Option.UILayout);

            SendMessage(msg);

            // Only a master row follows; the master ID itself is not advanced here.
            if (updateMasterEvent)
                MasterStateEvent();
        }

        /// <summary>
        /// Strips the listed prefixes anywhere in the serialized JSON text, case-sensitively, so
        /// {"QST_Rescue":"1"} becomes {"Rescue":"1"}. Quest values are only "0" to "3", so only
        /// keys are affected. It runs before the length check, so the removed characters do not
        /// count toward the limit.
        /// </summary>
        private string SanitizeQuestString(string questString)
        {
            questString = questString.Replace("QST_", string.Empty);           
            questString = questString.Replace("qst_", string.Empty);           
            questString = questString.Replace("TSK_", string.Empty);           
            questString = questString.Replace("FCT_", string.Empty);           
            questString = questString.Replace("BOUNTY_", string.Empty);           
            questString = questString.Replace("LAX01_00_", string.Empty);           
            questString = questString.Replace("tsk_artifact_", string.Empty);           
            return questString;
        }

        /// <summary>
        /// Snapshots every loaded quest's state into four JSON strings grouped by quest type. The
        /// progression ID advances as it is written.
        /// </summary>
        public void ProgressionStateEvent(string questName, string questState, bool updateMasterEvent)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.StateEvent_Progression;
            msg.Version = VERSION;
            msg.Name = ETelemetry.StateEvent_Progression.ToString();
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddInt(ref msg, "ProgressionStateId", ++m_global_ProgressionStateId);
            AddString(ref msg, "Trigger", questName);
            AddString(ref msg, "TriggerState", questState);

            //GET ALL CURRENT QUESTS
            List<Quest> quests = QuestManager.Instance.GetLoadedQuestList();

            //MAIN QUESTS
            Dictionary<string, string> mainQuestDictionary = new Dictionary<string, string>();
            //STANDARD QUESTS
            Dictionary<string, string> standardQuestDictionary = new Dictionary<string, string>();
            //FACTION QUESTS
            Dictionary<string, string> factionQuestDictionary = new Dictionary<string, string>();
            //TASK/JOURNAL QUESTS
            Dictionary<string, string> journalTaskDictionary = new Dictionary<string, string>();
            
            string stateNum = "0";
            for (int i = 0; i < quests.Count; i++)
            {
                Quest quest = quests[i];
                if (quest == null)
                    continue;

                // 0 means not started, 1 started, 2 complete and 3 failed. Failed is checked last,
                // so a quest that is both complete and failed reports 3.
                stateNum = "0";
                if (quest.IsStarted())
                {
                    stateNum = "1"; // start
                    if (quest.IsComplete()) stateNum = "2"; // complete
                    if (quest.IsQuestFailed()) stateNum = "3"; // failed
                }
                
                // Expansion main quests are listed only when the matching package is owned; quest
                // types not named here are left out.
                switch (quest.GetQuestType())
                {
                    case QuestType.MainQuest:
                        mainQuestDictionary.Add(quest.DebugName, stateNum);
                        break;
                    case QuestType.MainQuestLAX1:
                        if (GameUtilities.HasPackage(ProductPackage.LAX1))
                            mainQuestDictionary.Add(quest.DebugName, stateNum);
                        break;
                    case QuestType.MainQuestLAX2:
                        if (GameUtilities.HasPackage(ProductPackage.LAX2))
                            mainQuestDictionary.Add(quest.DebugName, stateNum);
                        break;
                    case QuestType.MainQuestLAX3:
                        if (GameUtilities.HasPackage(ProductPackage.LAX3))
                            mainQuestDictionary.Add(quest.DebugName, stateNum);
                        break;
                    case QuestType.MainQuestLAX4:
                        if (GameUtilities.HasPackage(ProductPackage.LAX4))
                            mainQuestDictionary.Add(quest.DebugName, stateNum);
                        break;
                    case QuestType.Quest:
                        standardQuestDictionary.Add(quest.DebugName, stateNum);
                        break;
                    case QuestType.Task:
                    case QuestType.Journal:
                        journalTaskDictionary.Add(quest.DebugName, stateNum);
                        break;
                    case QuestType.FactionHuana:
                    case QuestType.FactionPirate:
                    case QuestType.FactionVTC:
                    case QuestType.FactionRDC:
                        factionQuestDictionary.Add(quest.DebugName, stateNum);
                        break;
                }
            }

            string mainQuestString = JsonConvert.SerializeObject(mainQuestDictionary);
            mainQuestString = SanitizeQuestString(mainQuestString);
            // A string longer than 1023 characters after stripping is replaced by "overflow
            // error", so a 1024-character string is lost entirely rather than cut short.
            if (mainQuestString.Length > 1023)
            {
                mainQuestString = "overflow error";
                Log("Analytics: ProgressionStateEvent: Main Quest string cannot be serialized!");
            }
            AddString(ref msg, "MainQuest", mainQuestString);

            string standardQuestString = JsonConvert.SerializeObject(standardQuestDictionary);
            standardQuestString = SanitizeQuestString(standardQuestString);
            if (standardQuestString.Length > 1023)
            {
                standardQuestString = "overflow error";
                Log("Analytics: ProgressionStateEvent: Standard Quest string cannot be serialized!"); 
            }
            AddString(ref msg, "StandardQuest", standardQuestString);

            string factionQuestString = JsonConvert.SerializeObject(factionQuestDictionary);
            factionQuestString = SanitizeQuestString(factionQuestString);
            if (factionQuestString.Length > 1023)
            {
                factionQuestString = "overflow error";
                Log("Analytics: ProgressionStateEvent: Faction Quest string cannot be serialized!");
            }
            AddString(ref msg, "FactionQuest", factionQuestString);

            string journalTaskString = JsonConvert.SerializeObject(journalTaskDictionary);
            journalTaskString = SanitizeQuestString(journalTaskString);
            if (journalTaskString.Length > 1023)
            {
                journalTaskString = "overflow error";
                Log("Analytics: ProgressionStateEvent: Task Quest string cannot be serialized!");
            }
            AddString(ref msg, "TaskJournalQuest", journalTaskString);

            SendMessage(msg);

            if (updateMasterEvent)
                MasterStateEvent();
        }


        /// <summary>
        /// Advances the ship ID as it is written, sends the active ship's name and detail JSON,
        /// then a master row if asked. GameSessionBegin passes false and the ship window close
        /// passes true.
        /// </summary>
        private void ShipStateEvent(bool updateMasterEvent)
        {
            TeleMsg msg = GetNodeFromPool();
            if (msg == null)
                return;

            msg.ID = (uint)ETelemetry.StateEvent_Ship;
            msg.Version = VERSION;
            msg.Name = ETelemetry.StateEvent_Ship.ToString();
            AddGuid(ref msg, "GameSessionGuid", m_gameSessionGuid);
            AddGuid(ref msg, "PlayerGuid", m_currentPlayerGuid);
            AddString(ref msg, "MapName", m_mapName);
            AddInt(ref msg, "MasterStateId", m_global_MasterStateId);
            AddInt(ref msg, "ShipStateId", ++m_global_ShipStateId);

            ShipConfiguration activeShip = ShipManager.Instance.GetActivePlayerShip();
            AddString(ref msg, "PlayerShip", activeShip == null ? "0" : activeShip.GetDebugName());

            Dictionary<string, string> shipDictionary = new Dictionary<string, string>();
            GenerateShipDetails(activeShip, shipDictionary);
            string shipString = JsonConvert.SerializeObject(shipDictionary);
            AddString(ref msg, "ShipDetails", shipString);

            SendMessage(msg);

            if (updateMasterEvent)
                MasterStateEvent();
        }

        #endregion


        #region End Game
        /// <summary>
        /// Final snapshots with EndGame as the reason; no separate end row is sent.
        /// </summary>
        public void OnEndGame()
        {
            CaptureEndGameState(true);
        }

        /// <summary>
        /// The snapshots come before the PartyDeath row, so that row's MasterStateId is the same
        /// one the snapshots used.
        /// </summary>
        public void OnPartyDeath()
        {
            CaptureEndGameState(false);
            PartyDeath();
        }

        /// <summary>
        /// Master and party IDs advance once. Each member then advances the member ID and gets a
        /// character snapshot and a member snapshot, neither with a cascade. A single party row,
        /// followed by a master row, closes the set, the same pattern GameSessionBegin uses for its
        /// initial state.
        /// </summary>
        private void CaptureEndGameState(bool success)
        {
            ECharacterUpdateType charType = success ? ECharacterUpdateType.EndGame : ECharacterUpdateType.PartyDeath;

            List<PartyMember> partyMembers = PartyManager.Instance.GetActivePrimaryPartyMembers();

            m_global_MasterStateId++;
            m_global_PartyStateId++;

            for (int i = 0; i < partyMembers.Count; i++)
            {
                PartyMember partyMember = partyMembers[i];
                if (partyMember == null)
                    continue;

                m_global_MemberStateId++;
                Guid memberId = InstanceID.GetObjectID(partyMember.gameObject);
                CharacterStateEvent(partyMember.gameObject, charType, false);
                MemberStateEvent(memberId, false);
            }

            PartyStateEvent();
        }
        #endregion
    }
}
