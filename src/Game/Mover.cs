/*
 * Moves a Rigidbody-backed character along navigation-mesh paths each frame, accelerating,
 * steering and turning it toward successive path corners or straight at a goal. Callers start
 * motion with PathToDestination or PathDirectly. OnyxUpdate then runs UpdateMovement, which
 * advances m_nextCornerIndex through UpdateCornerTransition, applies soft or cluster steering,
 * writes the transform, and recalculates the path after a failed jump or an overshot corner. Stop
 * clears the path and pairs the movement-stopped event with the earlier started event. Every live
 * instance sits in a static list that the overlap and occupancy queries scan, and the nested
 * MoverAgent owns the area masks and cost biases used for path searches.
 */
using Onyx;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Game;
using Game.GameData;
using Math = Onyx.Math;

namespace Game
{
    [RequireComponent(typeof(Rigidbody))]
    [AddComponentMenu("Navigation/Mover")]
    public class Mover : OnyxBehavior, ISelectionCircle
    {
        /// <summary>
        /// Set by the first Awake that loads the global rotation-rate defaults; later instances
        /// reuse the static s_default values without reading settings again.
        /// </summary>
        private static bool s_isDefaultSettingsInitialized = false;
        /// <summary>
        /// Registry filled on Awake and Enable and emptied on Destroy or when the object goes
        /// inactive. Every occupancy and range query below scans it linearly, skipping null
        /// entries.
        /// </summary>
        private static List<Mover> s_moverList = new List<Mover>();

        public delegate bool CanBumpDelegate(Mover other, bool staleMate);
        public delegate bool OnBumpedDelegate(GameObject other, Vector3 force);
        public delegate bool OverrideAvoidance(Mover other, out Vector3 force);
        public delegate bool CanClipDelegate(Mover other);

        /// <summary>
        /// Started and stopped fire in pairs: PathToDestination raises Started only while
        /// m_notifiedMovementState is false, and Stop raises Stopped only when that flag is set and
        /// a goal exists.
        /// </summary>
        public readonly OnyxEvent<Mover> OnMovementStarted = new OnyxEvent<Mover>();
        public readonly OnyxEvent<Mover> OnMovementStopped = new OnyxEvent<Mover>();
        /// <summary>
        /// Raised from UpdateCornerTransition with the current step target and the adjusted landing
        /// point of an off-mesh link.
        /// </summary>
        public OnyxEvent<Vector3, Vector3> OnJump = new OnyxEvent<Vector3, Vector3>();

        /// <summary>
        /// Raised by OnPathFailed after the Error block flag is set. OnMovementUpdated fires at the
        /// end of every OnyxUpdate and OnMovementLateUpdated in every OnyxLateUpdate.
        /// </summary>
        public event EventHandler OnMovementBlocked;
        public event EventHandler OnMovementUpdated;
        public event EventHandler OnMovementLateUpdated;

        /// <summary>
        /// Fired when someone wants to freeze/unfreeze this character
        /// </summary>
        public event Action<GameObject, bool> OnFrozenChanged;
        public static List<Mover> Movers { get { return s_moverList; } }

        public GameData.MoverGameDataReference MoverData;
        /// <summary>
        /// Used as the radius only when m_overrideRadius is set, which SetPhantomRadius does;
        /// otherwise UpdateCachedRadius takes the radius from MoverData.
        /// </summary>
        [SerializeField]
        private float m_radius = 0.5f;
        [SerializeField]
        private bool m_overrideRadius = false;
        /// <summary>
        /// Raised to at least Radius in OnyxStart, so avoidance never uses a smaller disc than the
        /// body.
        /// </summary>
        private float m_avoidanceRadius = 1f;
        private float m_runSpeed = 4f;
        private float m_walkSpeed = 2f;
        private Vector3 m_goal = Vector3.zero;
        /// <summary>
        /// Replaced on each successful path request with the larger of the requested distance and a
        /// quarter of Radius.
        /// </summary>
        private float m_arrivalDist = .65f;
        /// <summary>
        /// Result of UpdateCachedRadius. Radius reads this value, so changes to MoverData or the
        /// override fields take effect only after that method runs again.
        /// </summary>
        private float m_cachedRadius;

        private float Acceleration { get { return MoverData.Acceleration; } }
        private float AnimationRunSpeed { get { return MoverData.AnimationRunSpeed; } }
        private float AnimationWalkSpeed { get { return MoverData.AnimationWalkSpeed; } }

        public bool ClipsThroughObstacles { get { return m_clipsThroughObstacles; } }

        public float Radius { get { return m_cachedRadius; } }
        public float AvoidanceRadius { get { return m_avoidanceRadius; } }
        /// <summary>
        /// 70 degrees expressed in radians. AvoidanceCastDistanceSq is 8 squared, 64, for
        /// comparisons against squared distances without a square root.
        /// </summary>
        public const float MaxAvoidanceAngle = Mathf.Deg2Rad * 70f;
        public const float AvoidanceCastDistance = 8f;
        public const float AvoidanceCastDistanceSq = AvoidanceCastDistance * AvoidanceCastDistance;
        public const float StopWhenBlockedDistance = 0.5f;
        public const float OverlapBuffer = 0.05f;
        public const float NavMeshCastDistance = 2f;
        public const float ReverseDirectionDistance = 0.2f;
        public const float DoorBlockedArrivalDistance = 3f;
        public const float GroundTestHeight = 0.5f;
        public const float GroundTestDistance = 1f;

        /// <summary>
        /// Bounds of the random interval between on-screen checks in UpdateCachedOnScreen.
        /// </summary>
        private const float MinOnScreenCheckTime = 0.5f;
        private const float MaxOnScreenCheckTime = 0.6f;

        public float RunSpeed
        {
            get
            {
                // The value set by OverrideRunSpeed wins over the data value. This is the base
                // speed before AdjustMovementSpeed applies world-map or combat adjustments.
                float speed = m_overrideRunSpeed ? m_runSpeed : MoverData.RunSpeed;
                return speed;
            }
        }

        public float WalkSpeed
        {
            get
            {
                float speed = m_overrideWalkSpeed ? m_walkSpeed : MoverData.WalkSpeed;
                // In combat the base walk speed is scaled by the global combat move-speed
                // multiplier before being returned; the RunSpeed getter has no such step.
                if (GameState.InCombat)
                {
                    speed *= GlobalGameSettingsGameData.Instance.CombatMoveSpeedMultiplier;
                }
                return speed;
            }
        }

        public int NavMeshAreaMask { get { return m_moverAgent.AreaMask; } }
        public int NavMeshLayerMask { get { return m_moverAgent.LayerMask; } }

        public bool CanFly { get { return m_moverAgent.CanFly; } set { m_moverAgent.CanFly = value; } }
        public bool CanJump { get { return m_moverAgent.CanJump; } set { m_moverAgent.CanJump = value; } }
        public bool BiasToUseStreet { get { return m_moverAgent.BiasToUseStreet; } set { m_moverAgent.BiasToUseStreet = value; } }
        public bool BiasToAvoidDetectedTraps { get { return m_moverAgent.BiasToAvoidDetectedTraps; } set { m_moverAgent.BiasToAvoidDetectedTraps = value; } }

        private bool m_forceCombatPathing = false;
        public bool ForceCombatPathing { get { return m_forceCombatPathing; } set { m_forceCombatPathing = value; } }

        /// <summary>
        /// True only when both raw speeds, with overrides but before AdjustMovementSpeed, are
        /// exactly zero.
        /// </summary>
        public bool CannotMove { get { return RunSpeed == 0 && WalkSpeed == 0; } }
        public bool WillForceWalkInSlog { get { return MoverData.SlogForceWalk; } }
        public bool WillPlayEffectInSlog { get { return MoverData.SlogVFX; } }

        /// <summary>
        /// Rates in radians per second, read once from global settings. The per-instance fields
        /// below copy either these or the MoverData rates during Initialize.
        /// </summary>
        private static float s_defaultStationaryInCombatMaxSteering;
        private static float s_defaultStationaryOutOfCombatMaxSteering;
        private static float s_defaultMaxSteering;
        private static float s_defaultMaxSubtleSteering;
        private static float s_defaultSubtleSteeringThreshold;
        /// <summary>
        /// Cosine of the subtle-steering threshold, kept so SteerTowardsHeading can compare a dot
        /// product directly instead of computing an angle.
        /// </summary>
        private static float s_defaultCosSubtleSteeringThreshold;
        private float StationaryInCombatMaxSteering;
        private float StationaryOutOfCombatMaxSteering;
        private float MaxSteering;
        private float MaxSubtleSteering;
        private float SubtleSteeringThreshold;
        private float CosSubtleSteeringThreshold;

        private bool m_clipsThroughObstacles;

        private bool m_overrideRunSpeed;
        private bool m_overrideWalkSpeed;
        private GameObject m_targetWaypoint;
        private int m_nextCornerIndex;

        private AIController m_aiController;
        private WorldMapAIController m_worldMapAIController;
        private AnimationController m_animController;

        private bool m_snapToFinalDestination;
        private Vector3[] m_blockedRoute;
        /// <summary>
        /// Counter of nested ForceWalk requests; each true assignment increments it and each false
        /// assignment decrements it.
        /// </summary>
        private int m_forceWalk;
        private bool m_userActivatedForceWalk;

        private ObstacleCluster m_obstacleCluster;
        private bool m_isPhantom;
        private bool m_hasBeenInitialized;
        private bool m_navigationBlocked;
        /// <summary>
        /// When set, motion ignores the nav path and heads straight from m_lastPosition toward
        /// m_goal. PathDirectly sets it and Stop clears it.
        /// </summary>
        private bool m_moveDirectly;

        private float m_currentSpeed;
        private float m_actualSpeed;
        private Vector3 m_nextCornerPos = Vector3.zero;
        private Vector3 m_lastPosition = Vector3.zero;
        private Vector3 m_lastSafePosition = Vector3.zero;
        /// <summary>
        /// Holds the corner list and the parallel cornersLink flags. cornersLink[i] is checked when
        /// the mover leaves corner i for corner i+1, and a set flag triggers the jump handling.
        /// </summary>
        private NavMeshPathInfo m_path = new NavMeshPathInfo();
        private Vector2 m_heading = Vector2.zero;
        private Vector2 m_desiredHeading = Vector2.zero;
        private Vector2 m_movementDirection = Vector2.zero;
        private bool m_reachedLastGoal;
        private bool m_goalUnreachable;
        private float m_steeringSpeedModifier = 1f;
        private float m_speedModifier = 1f;
        private bool m_willStopAtGoal = true;
        /// <summary>
        /// Enabled in CacheComponents only for movers with a StatusEffectManager outside the world
        /// map; without it GetRunSpeed and GetWalkSpeed recompute on every call.
        /// </summary>
        private bool m_allowSpeedCaching = false;

        private SoftSteering m_softSteering = new SoftSteering();
        private ClusterSteering m_clusterSteering = new ClusterSteering();
        private BumpSteering m_bumpSteering = new BumpSteering();
        private MoverAgent m_moverAgent = new MoverAgent();
        private NavigationPath m_navigationPath = new NavigationPath();
        private Door m_blockedByDoor;
        private bool m_pathBlocked;
        /// <summary>
        /// Bit set of BlockFlag values, maintained by SetBlockFlag and RemoveBlockFlag.
        /// </summary>
        private int m_blockFlags;

        /// <summary>
        /// Seconds until the next on-screen test; a negative value forces the test on the next
        /// UpdateCachedOnScreen.
        /// </summary>
        private float m_onScreenTimer;
        private bool m_cachedIsMoving;
        private bool m_cachedIsObstacle;
        private bool m_cachedIsOnScreen;
        private float m_desiredSpeed = 8f;
        private MovementType m_desiredMovementType = MovementType.Run;
        /// <summary>
        /// -1 marks a cached speed as invalid. Status effect changes and the override methods reset
        /// both caches to this value.
        /// </summary>
        private float m_walkSpeedCached = -1f;
        private float m_runSpeedCached = -1f;
        private StatusEffectManager m_statusEffectManager;
        /// <summary>
        /// Pairs OnMovementStarted with OnMovementStopped so each is raised once per movement.
        /// </summary>
        private bool m_notifiedMovementState;
        private bool m_jumping;
        /// <summary>
        /// Count of overlapping slog zones; Slogging is true while it is above zero.
        /// </summary>
        private int m_slogCount;
        /// <summary>
        /// Counter of active freeze effects; Frozen is true while it is above zero.
        /// </summary>
        private int m_frozen;

        public ObstacleCluster Cluster { get { return m_obstacleCluster; } set { m_obstacleCluster = value; } }
        public SoftSteering SoftSteering { get { return m_softSteering; } }
        public ClusterSteering ClusterSteering { get { return m_clusterSteering; } }
        public BumpSteering BumpSteering { get { return m_bumpSteering; } }
        /// <summary>
        /// While a goal exists this is the live corner list. After the path is cleared it falls
        /// back to the route saved by SaveBlockedRoute, if any, so a blocked mover can still report
        /// where it was heading.
        /// </summary>
        public Vector3[] Route { get { return HasGoal || m_blockedRoute == null ? m_path.corners : m_blockedRoute; } }
        public AIController AIController { get { return m_aiController; } set { m_aiController = value; } }
        public WorldMapAIController WorldMapAIController { get { return m_worldMapAIController; } set { m_worldMapAIController = value; } }

        public GameObject TargetWaypoint { get { return m_targetWaypoint; } set { m_targetWaypoint = value; } }
        public Vector2 DesiredHeading { get { return m_desiredHeading; } }
        public Vector2 MovementDirection { get { return m_movementDirection; } }
        public bool WillStopAtGoal { get { return m_willStopAtGoal; } set { m_willStopAtGoal = value; } }
        public float SteeringSpeedModifier { get { return m_steeringSpeedModifier; } set { m_steeringSpeedModifier = value; } }
        /// <summary>
        /// SpeedModifier is an overall speed modifer not meant to be in direct competition with
        /// other speed modifiers after calculation. Used for things like Roustabout.
        /// </summary>
        public float SpeedModifier { get { return m_speedModifier; } set { m_speedModifier = value; } }
        public bool UserActivatedForceWalk { get { return m_userActivatedForceWalk; } set { m_userActivatedForceWalk = value; } }
        public bool ForceWalk { 
            // Walking is forced by any outstanding counted request, and by the user toggle only
            // outside combat. && binds before ||, so the combat test applies to the toggle alone.
            get { return m_forceWalk > 0 || m_userActivatedForceWalk && !GameState.InCombat; }
            set
            {
                if (value)
                {
                    ++m_forceWalk;
                }
                else
                {
                    // Unbalanced false assignments are logged and the counter stays at zero
                    // instead of going negative.
                    if (m_forceWalk > 0)
                    {
                        --m_forceWalk;
                    }
                    else
                    {
                        Debug.LogError("Mismatched Mover. ForceWalk = true: " + this.name);
                    }
                }
            }
        }

        public Vector3 Goal { get { return m_goal; } }
        public float ArrivalDistance { get { return m_arrivalDist; } }
        public NavMeshPathInfo Path { get { return m_path; } }
        public int NextCornerIndex { get { return m_nextCornerIndex; } }
        public Vector3 NextCorner { get { return m_nextCornerPos; } }
        public Vector3 LastPosition { get { return m_lastPosition; } set { m_lastPosition = value; } }
        public Vector3 LastSafePosition { get { return m_lastSafePosition; } }
        /// <summary>
        /// With no corners it returns the stored next-corner position instead.
        /// </summary>
        public Vector3 FinalCorner { get { return m_path.corners.Length > 0 ? m_path.corners[m_path.corners.Length - 1] : m_nextCornerPos; } }
        public bool HasGoal
        {
            get
            {
                // Direct movement counts as having a goal even with an empty corner list.
                if (m_moveDirectly)
                {
                    return true;
                }
                return m_path.NavMeshPath != null && m_path.corners.Length > 0;
            }
        }
        public bool ReachedGoal { get { return m_reachedLastGoal; } set { m_reachedLastGoal = value; } }
        public bool GoalUnreachable { get { return m_goalUnreachable; } }
        public float Speed { get { return Frozen ? 0 : m_currentSpeed; } }
        public float AnimationSpeed
        {
            get
            {
                if (Frozen || !this.enabled)
                    return 0;
                // Nonzero speeds below three quarters of the desired speed report 75% of desired.
                // For example desired 4 and current 1 give 3, while a current speed of 0 stays 0.
                if (m_currentSpeed > float.Epsilon && m_currentSpeed < m_desiredSpeed * .75f)
                {
                    return m_desiredSpeed * .75f;
                }
                return m_currentSpeed;
            }
        }
        public float AnimSpeedMultiplier
        {
            get
            {
                // Standing still keeps the animation at normal rate and avoids dividing a zero
                // speed.
                if (m_currentSpeed < float.Epsilon)
                    return 1f;
                float multiplier = 1f;
                // Picks the reference clip speed by whether the mover is running. For example
                // AnimationSpeed 4 with AnimationRunSpeed 5 gives 0.8, and a uniform scale of 2
                // then halves it to 0.4.
                if (DesiredSpeed > GetWalkSpeed())
                {
                    multiplier = AnimationSpeed / AnimationRunSpeed;
                }
                else
                {
                    multiplier = AnimationSpeed / AnimationWalkSpeed;
                }
                // Only the x scale is used; a zero or negative scale leaves the multiplier
                // unscaled.
                float scale = gameObject.transform.localScale.x;
                if (scale > 0)
                {
                    multiplier /= scale;
                }
                return multiplier;
            }
        }
        public float DesiredSpeed { get { return m_desiredSpeed; } }

        // Frozen Status
        public void AddFrozenEffect()
        {
            // Only the step from 0 to 1 notifies listeners and halts motion, so stacked freezes
            // stop the mover once.
            m_frozen++;

            // If this is the first frozen. Fire the delegate
            if (m_frozen == 1)
            {
                if (OnFrozenChanged != null) OnFrozenChanged(gameObject, this.Frozen);

                // Make sure you are not moving when you become frozen
                Stop();
            }
        }

        public void RemoveFrozenEffect()
        {
            // The unfreeze event fires only when the count returns exactly to zero. Removals
            // beyond the adds push it negative, which is logged below.
            m_frozen--;

            if (m_frozen == 0)
            {
                if (OnFrozenChanged != null) OnFrozenChanged(gameObject, this.Frozen);
            }
            if (m_frozen < 0)
            {
                Debug.LogWarning("Frozen counter is below zero. Every AddFrozenEffect should be accompanied by exactly one RemoveFrozenEffect: " + this.name);
            }
        }

        public bool Frozen { get { return m_frozen > 0; } }

        /// <summary>
        /// Unit.Siphon() slides a unit directly to a target position. This flag
        /// tells the navigation code not to finagle any pathing
        /// </summary>
        public bool SnapToFinalDestination { get { return m_snapToFinalDestination; } set { m_snapToFinalDestination = value; } }
        public NavigationPath NavigationPath { get { return m_navigationPath; } }
        public bool NavigationBlocked { get { return m_navigationBlocked; } }
        public bool Blocked { get { return m_pathBlocked; } set { m_pathBlocked = value; } }
        public Door BlockedByDoor { get { return m_blockedByDoor; } set { m_blockedByDoor = value; } }
        public bool Slogging { get { return m_slogCount > 0; } }
        public bool IsJumping { get { return m_jumping; } set { m_jumping = value; } }
        public bool IsWalking { get { return ForceWalk || m_desiredSpeed <= GetWalkSpeed() * 1.01f; } }

        [Flags]
        public enum BlockFlag
        {
            None = 0,
            /// <summary>
            /// Bits start at 1 &lt;&lt; 1, so None is the only zero value and each flag occupies
            /// its own bit.
            /// </summary>
            Dynamic = 1 << 1,
            Edge = 1 << 2,
            Destination = 1 << 3,
            Cluster = 1 << 4,
            Error = 1 << 5
        }

        public enum TurnDirection
        {
            Undecided,
            Left,
            Right
        }

        /// <summary>
        /// Init must be called before Obstacles is used, since the list field starts null.
        /// </summary>
        public class ObstacleCluster
        {

            public List<Mover> Obstacles;

            public void Init()
            {
                Obstacles = new List<Mover>();
            }
        }

        #region Mover lifecycle
        /// <summary>
        /// Caches the radius and the moving and obstacle flags, then builds the agent's area masks
        /// and the path buffers. The cached obstacle value depends on m_clipsThroughObstacles and
        /// the AI controller, so it reflects their values at the time of this call.
        /// </summary>
        protected override void InitializeDefaultValues()
        {
            base.InitializeDefaultValues();

            UpdateCachedRadius();
            UpdateCachedIsMoving();
            UpdateCachedIsObstacle();

            m_moverAgent.Awake();
            m_path.Initialize();
        }

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            // Static defaults must be loaded before Initialize, which may copy them into the
            // instance rate fields.
            if(!s_isDefaultSettingsInitialized)
            {
                InitializeDefaultSettings();
            }

            // The Contains check keeps a single entry when OnyxEnable also registers the same
            // instance.
            if(!s_moverList.Contains(this))
            {
                s_moverList.Add(this);
            }

            Initialize();
        }

        protected override void OnyxStart()
        {
            base.OnyxStart();

            // Avoidance radius is never smaller than the body radius.
            m_avoidanceRadius = Mathf.Max(Radius, m_avoidanceRadius);
            // Skipped when a path was already requested before Start, so that the requested goal
            // and position are not overwritten.
            if(!m_hasBeenInitialized)
            {
                m_path.ClearCorners();
                m_desiredSpeed = GetRunSpeed();
                m_goal = transform.position;
                m_lastPosition = transform.position;
            }
        }

        public override void CacheComponents()
        {
            // The world-map controller is the same component seen through its subclass, and is
            // null for ordinary AI.
            m_aiController = GetComponent<AIController>();
            m_worldMapAIController = m_aiController as WorldMapAIController;
            m_animController = GetComponent<AnimationController>();
            m_statusEffectManager = GetComponent<StatusEffectManager>();
            // Speed caching is turned on only where invalidation is wired: the status effect
            // events clear both cached speeds.
            if(m_statusEffectManager && m_worldMapAIController == null)
            {
                m_statusEffectManager.OnAddStatusEffect += OnStatusEffectsChanged;
                m_statusEffectManager.OnClearStatusEffect += OnStatusEffectsChanged;
                m_allowSpeedCaching = true;
            }
        }

        /// <summary>
        /// Any status effect change may alter movement rates, so both cached speeds are invalidated
        /// and recomputed on next use.
        /// </summary>
        private void OnStatusEffectsChanged(StatusEffectManager sender, StatusEffectInstance statusEffect)
        {
            m_walkSpeedCached = -1f;
            m_runSpeedCached = -1f;
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();

            if(!s_moverList.Contains(this))
            {
                s_moverList.Add(this);
            }

            // Enabling resets goal and last position to the current spot, so a re-enabled mover
            // has no stale target, and resets the overall speed multiplier to 1.
            m_moverAgent.CanTravelOnWorldMapWater = (m_worldMapAIController != null);
            m_goal = transform.position;
            m_lastPosition = transform.position;
            m_speedModifier = 1f; // speed modifiers assume a default multiplier of 1, the old default of 0 was not advised.

            m_moverAgent.OnEnable();
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();

            GameObject gameObject = base.gameObject;
            // A mover whose component alone is disabled stays registered; it leaves the list only
            // when its object is inactive or destroyed.
            if (gameObject == null || !gameObject.activeSelf)
            {
                if (s_moverList.Contains(this))
                {
                    s_moverList.Remove(this);
                }
            }

            m_softSteering.ResetCooldownTimers();
            m_moverAgent.OnDisable();
        }

        protected override void OnyxDestroy()
        {
            // Unsubscribes the handlers added in CacheComponents so the status effect manager
            // stops calling into this destroyed mover.
            if(m_statusEffectManager)
            {
                m_statusEffectManager.OnAddStatusEffect -= OnStatusEffectsChanged;
                m_statusEffectManager.OnClearStatusEffect -= OnStatusEffectsChanged;
            }

            if (s_moverList.Contains(this))
            {
                s_moverList.Remove(this);
            }

            base.OnyxDestroy();
        }

        private void InitializeDefaultSettings()
        {
            // Global rates are given in degrees and converted to radians, matching the units
            // SteerTowardsHeading multiplies by dt.
            s_defaultStationaryInCombatMaxSteering = GlobalGameSettingsGameData.Instance.StationaryInCombatRotationRate * Mathf.Deg2Rad;
            s_defaultStationaryOutOfCombatMaxSteering = GlobalGameSettingsGameData.Instance.StationaryOutOfCombatRotationRate * Mathf.Deg2Rad;
            s_defaultMaxSteering = GlobalGameSettingsGameData.Instance.MovingRotationRate * Mathf.Deg2Rad;
            s_defaultMaxSubtleSteering = GlobalGameSettingsGameData.Instance.MovingSubtleRotationRate * Mathf.Deg2Rad;
            s_defaultSubtleSteeringThreshold = GlobalGameSettingsGameData.Instance.MovingSubtleRotationThreshold * Mathf.Deg2Rad;
            s_defaultCosSubtleSteeringThreshold = Mathf.Cos(s_defaultSubtleSteeringThreshold);

            s_isDefaultSettingsInitialized = true;
        }

        protected override void OnyxUpdate()
        { 
            base.OnyxUpdate();

            // Movement is applied first so the direction and animation values below use the
            // updated position.
            UpdateMovement();
            Vector2 newMovementDir = Vector2.zero;

            if(m_moveDirectly)
            {
                newMovementDir = Math.ToVector2(m_goal);
            }
            else
            {
                newMovementDir = Math.ToVector2(m_nextCornerPos);
            }

            // Direction is taken in the ground plane. When the mover sits exactly on its target,
            // the previous direction is kept instead of normalizing a zero vector.
            Vector2 vecToNextCorner = newMovementDir - Math.ToVector2(transform.position);
            if(vecToNextCorner.sqrMagnitude > float.Epsilon)
            {
                m_movementDirection = vecToNextCorner;
                m_movementDirection.Normalize();
            }

            if(m_animController != null)
            {
                if (!m_willStopAtGoal)
                {
                    // When the mover will not stop at its goal, the animator receives a fixed 5
                    // rather than the true remaining distance.
                    m_animController.DistanceToDestination = 5f;
                }
                else
                {
                    // Distance left before arrival, clamped at zero; for example a goal 2.0 away
                    // with arrival distance 0.65 gives 1.35.
                    float distanceToDestination = Math.Subtract2D(Goal, transform.position).magnitude - m_arrivalDist;
                    if(distanceToDestination < 0.0f)
                    {
                        distanceToDestination = 0.0f;
                    }
                    m_animController.DistanceToDestination = distanceToDestination;
                }
                m_animController.Walk = IsWalking;
            }

            if(OnMovementUpdated != null)
            {
                OnMovementUpdated(this, EventArgs.Empty);
            }
        }

        protected override void OnyxLateUpdate()
        {
            base.OnyxLateUpdate();

            if(OnMovementLateUpdated != null)
            {
                OnMovementLateUpdated(this, EventArgs.Empty);
            }
        }

        private void Initialize()
        {
            // Without data the mover uses the global rates, cannot fly or jump, and returns before
            // the steering helpers are initialized.
            if(DataReference.IsNullOrEmpty(MoverData))
            {
                InitializeDefaultRotationRates();
                CanFly = false;
                CanJump = false;
                Debug.LogWarning("Mover missing game data: " + gameObject.name);
                return;
            }

            if(MoverData.OverrideDefaultRotationRates)
            {
                InitializeCustomRotationRates();
            }
            else
            {
                InitializeDefaultRotationRates();
            }

            CanFly = MoverData.CanFly;

            // Default and unrecognised values both allow jumping only for objects carrying an
            // NPCAppearance component.
            switch(MoverData.CanJump)
            {
                case JumpType.Default:
                    CanJump = GetComponent<NPCAppearance>() != null;
                    break;
                case JumpType.CanJump:
                    CanJump = true;
                    break;
                case JumpType.CantJump:
                    CanJump = false;
                    break;
                default:
                    CanJump = GetComponent<NPCAppearance>() != null;
                    break;
            }

            m_clipsThroughObstacles = MoverData.ClipThroughObstacles;

            // Each steering helper receives this mover; they are initialized only on this data
            // path.
            m_softSteering.Initialize(this);
            m_clusterSteering.Initialize(this);
            m_bumpSteering.Initialize(this);
        }

        /// <summary>
        /// Same conversions as InitializeDefaultSettings, but taken from this mover's data instead
        /// of global settings.
        /// </summary>
        private void InitializeCustomRotationRates()
        {
            StationaryInCombatMaxSteering = MoverData.StationaryInCombatRotationRate * Mathf.Deg2Rad;
            StationaryOutOfCombatMaxSteering = MoverData.StationaryOutOfCombatRotationRate * Mathf.Deg2Rad;
            MaxSteering = MoverData.MovingRotationRate * Mathf.Deg2Rad;
            MaxSubtleSteering = MoverData.MovingSubtleRotationRate * Mathf.Deg2Rad;
            SubtleSteeringThreshold = MoverData.MovingSubtleRotationThreshold * Mathf.Deg2Rad;
            CosSubtleSteeringThreshold = Mathf.Cos(SubtleSteeringThreshold);
        }

        private void InitializeDefaultRotationRates()
        {
            StationaryInCombatMaxSteering = s_defaultStationaryInCombatMaxSteering;
            StationaryOutOfCombatMaxSteering = s_defaultStationaryOutOfCombatMaxSteering;
            MaxSteering = s_defaultMaxSteering;
            MaxSubtleSteering = s_defaultMaxSubtleSteering;
            SubtleSteeringThreshold = s_defaultSubtleSteeringThreshold;
            CosSubtleSteeringThreshold = s_defaultCosSubtleSteeringThreshold;
        }
        #endregion

        /// <summary>
        /// Returns a facing direction limited by one frame's turn budget. The rate is chosen by
        /// state: stationary rates, which read m_aiController and so need it set; the subtle rate
        /// when the heading is already inside the subtle threshold (a larger cosine means a smaller
        /// angle); or the full moving rate. If the remaining angle fits inside maxSteering*dt, the
        /// heading is returned unchanged. For example 360 degrees per second at dt 0.02 allows 7.2
        /// degrees per frame.
        /// </summary>
        public Vector2 SteerTowardsHeading(Vector2 heading, bool stationary, float dt)
        {
            Vector2 currentDir = Math.ToVector2(transform.forward);
            float cosAngle = Vector2.Dot(heading, currentDir);

            float maxSteering = 0;
            if (stationary)
            {
                if (m_aiController.IsFighting)
                    maxSteering = StationaryInCombatMaxSteering;
                else
                    maxSteering = StationaryOutOfCombatMaxSteering;
            }
            else if (cosAngle > CosSubtleSteeringThreshold)
            {
                maxSteering = MaxSubtleSteering;
            }
            else
            {
                maxSteering = MaxSteering;
            }

            float cosineThreshold = Mathf.Cos(maxSteering * dt);
            if (cosAngle > cosineThreshold)
            {
                return heading;
            }

            Vector2 rightVec = Math.ToVector2(transform.right);
            // A positive dot with the right vector means the target lies to the right; the signed
            // rate is passed to the animator in degrees.
            int signedTurnDir = (Vector2.Dot(rightVec, heading) > 0) ? 1 : -1;

            if (m_animController != null)
            {
                m_animController.TurnRate = Mathf.Rad2Deg * maxSteering * signedTurnDir;
            }

            // Rotates the forward vector toward the heading by at most the frame budget with no
            // change in magnitude, then flattens it to 2D.
            return Math.ToVector2(Vector3.RotateTowards(transform.forward, Math.ToVector3(heading), maxSteering * dt, 0));
        }

        /// <summary>
        /// Goes through the agent so its current area mask and cost biases apply to the search.
        /// </summary>
        public bool NavMeshCalculatePath(Vector3 sourcePosition, Vector3 targetPosition, NavMeshPath path)
        {
            return m_moverAgent.CalculatePath(sourcePosition, targetPosition, path);
        }

        /// <summary>
        /// Copies only the data reference; the cached radius is refreshed, but rotation rates and
        /// agent flags are not derived again here.
        /// </summary>
        public void CopyFrom(Mover other)
        {
            this.MoverData = other.MoverData;
            UpdateCachedRadius();
        }

        /// <summary>
        /// Marks the mover as phantom, which makes UpdateCachedIsObstacle report it as an obstacle
        /// when it has no AI controller, and forces the given radius.
        /// </summary>
        public void SetPhantomRadius(float radius)
        {
            this.m_isPhantom = true;
            this.m_overrideRadius = true;
            this.m_radius = radius;

            UpdateCachedRadius();
        }

        private void UpdateCachedRadius()
        {
            if(m_overrideRadius)
            {
                m_cachedRadius = m_radius;
            }
            else if(DataReference.IsNullOrEmpty(MoverData))
            {
                //This case is for phantom movers, which shouldn't get in this situation mostly talking about "NPCVendor"'s
                m_cachedRadius = .5f;
            }
            else
            {
                m_cachedRadius = MoverData.Radius;
            }
        }

        /// <summary>
        /// Updates our cached value for calls to IsMoving()
        /// </summary>
        public void UpdateCachedIsMoving()
        {
            if (m_aiController != null)
            {
                m_cachedIsMoving = m_aiController.IsInMovingState();
            }
            else
            {
                m_cachedIsMoving = HasGoal;
            }
        } 

        /// <summary>
        /// Inactive objects and movers that clip through obstacles never block. Otherwise the AI
        /// controller decides, and without one only phantom movers count.
        /// </summary>
        public void UpdateCachedIsObstacle()
        {
            if(!gameObject.activeInHierarchy)
            {
                m_cachedIsObstacle = false;
                return;
            }

            if(m_clipsThroughObstacles)
            {
                m_cachedIsObstacle = false;
                return;
            }

            if(m_aiController != null)
            {
                m_cachedIsObstacle = m_aiController.IsPathingObstacle();
            }
            else if(!m_isPhantom)
            {
                m_cachedIsObstacle = false;
            }
            else
            {
                //We think this should be true for all phantom movers
                m_cachedIsObstacle = true;
            }
        }

        /// <summary>
        /// The test runs only when the countdown expires, then rearms it at a random 0.5 to 0.6
        /// seconds, which spreads the checks of many movers across frames.
        /// </summary>
        public void UpdateCachedOnScreen(float dt)
        {
            if(!gameObject.activeInHierarchy)
                return;

            m_onScreenTimer -= dt;
            if (m_onScreenTimer < 0.0f)
            {
                m_cachedIsOnScreen = GameUtilities.IsGameObjectOnScreen(gameObject);
                m_onScreenTimer = UnityEngine.Random.Range(MinOnScreenCheckTime, MaxOnScreenCheckTime);
            }
        }

        public void ClearDesiredHeading()
        {
            m_desiredHeading = Math.ToVector2(transform.forward);
        }

        public bool IsPathValid()
        {
            if (m_path.corners == null || m_path.corners.Length <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Points m_desiredHeading at the next corner, or at corner 1 while the index is still 0,
        /// applies steering, and then turns m_heading toward it. Movers without an AI controller
        /// return at once, leaving both headings unchanged.
        /// </summary>
        private void UpdateHeading(float dt, bool updateSteering)
        {
            if (m_aiController == null)
                return;

            if(m_moveDirectly)
            {
                // Direct movement aims from the recorded start point rather than the current
                // position, and skips steering and facing updates.
                m_desiredHeading = Math.Subtract2D(m_goal, m_lastPosition);
                m_desiredHeading.Normalize();
                return;
            }

            // Paths of one corner, and zero-length vectors to the corner, fall back to the current
            // facing.
            if (m_path.corners.Length > 1)
            {
                if (m_nextCornerIndex > 0)
                {
                    m_desiredHeading = Math.Subtract2D(m_nextCornerPos, transform.position);
                }
                else
                {
                    m_desiredHeading = Math.Subtract2D(m_path.corners[1], transform.position);
                }
            }
            else
            {
                m_desiredHeading = Math.ToVector2(transform.forward);
            }

            if (m_desiredHeading.sqrMagnitude > float.Epsilon)
            {
                m_desiredHeading.Normalize();
            }
            else
            {
                m_desiredHeading = Math.ToVector2(transform.forward);
            }

            if (updateSteering && m_worldMapAIController == null && !m_clipsThroughObstacles)
            {
                // && binds tighter than ||, so forced combat pathing alone selects cluster
                // steering. Otherwise cluster steering is used in combat for movers that are not
                // pets, outside cutscenes.
                if (m_forceCombatPathing || GameState.InCombat && !((PerformsSoftSteering() )) && !Cutscene.CutsceneActive)
                {
                    m_desiredHeading = m_clusterSteering.UpdateHeading(dt, m_desiredHeading);
                }
                else
                {
                    m_desiredHeading = m_softSteering.UpdateHeading(dt, m_desiredHeading);
                }
            }

            // Only the moving rates apply here, since stationary is passed as false.
            m_heading = SteerTowardsHeading(m_desiredHeading, false, dt);
        }

        public bool IsPartialPath()
        {
            return m_path.status == NavMeshPathStatus.PathPartial;
        }

        public void Push(GameObject attacker, Vector3 direction, float distance, float speed, bool lockOrientation, bool orientBackwards)
        {
            // Requires an AI controller; the pushback runs as a new behavior pushed onto its
            // stack.
            AIBehavior pushedBackBehavior = AIBehaviorManager.AllocatePushedBackBehavior(transform.position, direction, distance, speed, lockOrientation, orientBackwards);
            m_aiController.BehaviorStack.PushBehavior(pushedBackBehavior);
        }

        /// <summary>
        /// Advances the mover by one frame. Speed ramps toward the desired walk or run speed, a
        /// step along the desired heading is computed, corner transitions are handled, and the
        /// steered target is written to the transform. A failed jump recalculates the path ignoring
        /// off-mesh links, while passing an intermediate corner recalculates it normally.
        /// </summary>
        private void UpdateMovement()
        {
            // Paused time and frozen movers skip the frame entirely, leaving speed and last
            // position untouched.
            if (Time.deltaTime < float.Epsilon || Frozen)
            {
                return;
            }

            m_currentSpeed = Mathf.Max(0, m_currentSpeed);
            // Clamping dt keeps one long frame from producing a huge step and keeps the speed
            // division below away from zero.
            float dt = Mathf.Clamp(Time.deltaTime, 0.001f, 0.5f);

            m_lastSafePosition = transform.position;

            // With no usable path the mover only measures its speed from displacement; for example
            // 0.1 units over 0.05 s gives 2.
            if (!m_moveDirectly && (!HasGoal || m_path.status == NavMeshPathStatus.PathInvalid || m_path.corners.Length == 0))
            {
                m_actualSpeed = (transform.position - m_lastPosition).magnitude;
                m_actualSpeed /= dt;
                m_lastPosition = transform.position;
                return;
            }

            UpdateHeading(dt, true);

            // The step follows the desired heading while m_heading only drives rotation, so during
            // a turn the body can face a different way from where it moves.
            Vector3 heading = Math.ToVector3(m_desiredHeading);
            float previousSpeed = m_currentSpeed;

            if (m_desiredMovementType == MovementType.Walk || ForceWalk)
            {
                m_desiredSpeed = GetWalkSpeed();
            }
            else
            {
                m_desiredSpeed = GetRunSpeed();
            }

            // Acceleration is proportional to desired speed; for example desired 4, Acceleration 2
            // and dt 0.1 add 0.8 per frame until clamped. World-map movers take desired speed at
            // once.
            if (m_currentSpeed < m_desiredSpeed)
                m_currentSpeed += m_desiredSpeed * Acceleration * dt;

            if (m_currentSpeed > m_desiredSpeed)
                m_currentSpeed = m_desiredSpeed;

            if (m_worldMapAIController != null)
                m_currentSpeed = m_desiredSpeed;

            // The stored speed includes both modifiers, so the next frame's ramp compares this
            // modified value with the desired speed.
            m_currentSpeed = m_currentSpeed * m_speedModifier * m_steeringSpeedModifier;
            m_currentSpeed = Mathf.Max(0, m_currentSpeed);

            // Average of last and current speed over the frame; for example 2 and 4 at dt 0.1 give
            // a step of 0.3.
            float distance = (previousSpeed * dt + m_currentSpeed * dt) * 0.5f;
            Vector3 targetPos = transform.position + heading * distance;

            bool forceRecalculate = false;
            bool jumpFailed = false;
            float distanceToCorner = GetDistanceToNextCorner();
            float cornerTransitionDist = 0.5f;
            float blockedTransitionDist = 0.1f;

            // Corners that start an off-mesh link get a wider 0.66 transition radius.
            bool cornerLink = m_nextCornerIndex >= 0 && m_nextCornerIndex < m_path.cornersLink.Length &&
                        m_path.cornersLink[m_nextCornerIndex];

            if (cornerLink)
            {
                cornerTransitionDist = 0.66f;
            }

            // At the final corner or in direct movement, the transition radius cannot exceed the
            // arrival distance, and blocked transitions use the same radius.
            if (m_moveDirectly || m_nextCornerIndex == m_path.corners.Length - 1)
            {
                if (cornerTransitionDist > m_arrivalDist) {
                    cornerTransitionDist = m_arrivalDist;
                }
                // Skip point radical corners. Bugs exist with final destinations not being reached due to unable to measure distance between them
                if (m_moveDirectly || m_path.corners.Length > 1)
                {
                    Vector2 prevCornerToCorner = Vector2.zero;
                    if (m_moveDirectly)
                    {
                        prevCornerToCorner = Math.Subtract2D(m_nextCornerPos, m_lastPosition);
                    }
                    else
                    {
                        prevCornerToCorner = Math.Subtract2D(m_nextCornerPos, m_path.corners[m_nextCornerIndex - 1]);
                    }

                    Vector2 targetToCorner = Math.Subtract2D(m_nextCornerPos, targetPos);
                    // A negative dot means the step would carry the mover past the corner along
                    // the approach direction.
                    bool isOnLine = Vector2.Dot(prevCornerToCorner, targetToCorner) < 0;

                    if (isOnLine)
                    {
                        Vector2 closestPos = NavMeshUtility.GetClosestPositionAlongLineSegmentToGoal(transform.position, targetPos, m_nextCornerPos);
                        Vector2 distanceToCornerVec = Math.ToVector2(m_nextCornerPos) - closestPos;
                        float distanceToPoint = distanceToCornerVec.sqrMagnitude;
                        // If the step passes within half a radius of the corner
                        // (Radius*Radius*0.25 is that distance squared, 0.0625 for radius 0.5),
                        // the current distance becomes the threshold, forcing the transition this
                        // frame.
                        if (distanceToPoint < (Radius * Radius * 0.25f))
                        {
                            cornerTransitionDist = distanceToCorner;
                        }
                    }
                }

                blockedTransitionDist = cornerTransitionDist;
            }

            bool transitionCorner = distanceToCorner <= cornerTransitionDist;
            bool transitionCornerBlocked = distanceToCorner <= blockedTransitionDist;

            bool shouldTransitionCorner = false;

            // Intermediate corners on paths of three or more corners also transition once the
            // mover has already gone past them.
            if (m_nextCornerIndex > 0 && m_path.corners.Length > 2 && m_nextCornerIndex < m_path.corners.Length - 1)
            {
                Vector2 prevCornerToCorner = Math.Subtract2D(m_path.corners[m_nextCornerIndex - 1], m_path.corners[m_nextCornerIndex]);
                Vector2 targetToCorner = Math.Subtract2D(transform.position, m_path.corners[m_nextCornerIndex]);
                prevCornerToCorner.Normalize();
                targetToCorner.Normalize();
                // Vectors from the corner back to the previous corner and from the corner to the
                // mover point in opposite directions when the mover is beyond the corner.
                bool willBeKinkedTarget = Vector2.Dot(prevCornerToCorner, targetToCorner) < 0;
                if (transitionCorner)
                {
                    shouldTransitionCorner = true;
                }
                else if (transitionCornerBlocked)
                {
                    shouldTransitionCorner = true;
                }
                else if (willBeKinkedTarget)
                {
                    // Passing a corner this way also triggers a path recalculation at the end of
                    // the frame unless a door is blocking.
                    shouldTransitionCorner = true;

                    if (m_blockedByDoor == null)
                        forceRecalculate = true;
                }
            }
            else if (transitionCorner)
            {
                shouldTransitionCorner = true;
            }

            if (shouldTransitionCorner)
            {
                // A true result means the move ended this frame, by direct arrival or at the final
                // corner, so steering and the transform write are skipped. After advancing onto
                // the final corner, the distance is measured again and arrival is attempted at
                // once if already inside the radius.
                bool didTransition = UpdateCornerTransition(targetPos, out jumpFailed);
                if(!didTransition)
                {
                    if (!jumpFailed)
                    {
                        if (m_moveDirectly || m_nextCornerIndex == m_path.corners.Length - 1)
                        {
                            distanceToCorner = GetDistanceToNextCorner();
                            if (distanceToCorner <= cornerTransitionDist)
                            {
                                if (UpdateCornerTransition(targetPos, out jumpFailed))
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
                else
                {
                    return;
                }
            }

            // Steering may shift the target to spread out from neighbours, using the same cluster
            // or soft choice as UpdateHeading.
            if (m_worldMapAIController == null && !m_clipsThroughObstacles)
            {
                if (m_forceCombatPathing || GameState.InCombat && !((PerformsSoftSteering() )) && !Cutscene.CutsceneActive)
                {
                    targetPos = m_clusterSteering.SpreadOut(targetPos);
                }
                else
                {
                    targetPos = m_softSteering.SpreadOut(targetPos);
                }
            }

            // The position is written only for AI-controlled movers that are not waiting for a
            // clear path and not blocked by a cluster; otherwise only rotation and bookkeeping
            // update.
            if (m_aiController != null && m_aiController.GetCurrentBehaviorType() != AIBehaviorType.WaitForClearPath && !IsBlockedBy(BlockFlag.Cluster))
            {
                transform.position = targetPos;
            }

            if (m_heading.sqrMagnitude > float.Epsilon)
            {
                transform.rotation = Quaternion.LookRotation(Math.ToVector3(m_heading));
            }

            // Recorded after the write so the next frame's measurements start from here.
            m_lastPosition = transform.position;
            if (jumpFailed)
            {
                RecalculatePath(true);
            }
            else if (forceRecalculate)
            {
                RecalculatePath(false);
            }
        }

        /// <summary>
        /// Direct movement measures from the start point recorded by PathDirectly, not the current
        /// position, in the ground plane.
        /// </summary>
        public float GetDistanceToNextCorner()
        {
            if(m_moveDirectly)
            {
                Vector2 directDistVec = Math.Subtract2D(m_goal, m_lastPosition);
                return directDistVec.magnitude;
            }
            else
            {
                return Math.Subtract2D(m_nextCornerPos, transform.position).magnitude;
            }
        }

        /// <summary>
        /// Sums the ground-plane distance to the next corner and each remaining segment; for
        /// example 1 to the next corner plus segments of 2 and 3 gives 6. An empty path gives 0.
        /// </summary>
        public float GetRemainingPathDistance()
        {
            if (m_path.corners.Length <= 0)
                return 0;
            float dist = Math.Distance2D(transform.position, m_path.corners[m_nextCornerIndex]);
            for (int i = m_nextCornerIndex; i < m_path.corners.Length - 1; ++i)
            {
                dist += Math.Distance2D(m_path.corners[i], m_path.corners[i + 1]);
            }
            return dist;
        }

        /// <summary>
        /// Returns true if we should go ahead and update heading and recalculate corner again
        /// </summary>
        private bool UpdateCornerTransition(Vector3 targetPos, out bool jumpFailed)
        {
            // Advances to the next corner and returns false, or finishes the move and returns
            // true. jumpFailed is set when the corner being left starts an off-mesh link but no
            // adjusted landing point is found.
            jumpFailed = false;

            // Direct movement completes by placing the mover at the step target and stopping.
            if(m_moveDirectly)
            {
                transform.position = targetPos;
                m_reachedLastGoal = true;
                m_snapToFinalDestination = false;
                Stop();
                return true;
            }

            if (m_nextCornerIndex < m_path.corners.Length - 1)
            {
                bool cornerLink = m_path.cornersLink[m_nextCornerIndex];
                m_nextCornerIndex++;
                m_nextCornerPos = m_path.corners[m_nextCornerIndex];

                if (cornerLink)
                {
                    Vector3 adjustedDestination = Vector3.zero;

                    if (NavMeshInfo.GetOffMeshLinkAdjustedDestination(targetPos, this, out adjustedDestination))
                    {
                        Debug.Log("Corner Transition Jump: " + this.name);
                        OnJump.Trigger(targetPos, adjustedDestination);
                    }
                    else
                    {
                        Debug.Log("Corner Transition Jump Fail: " + this.name);
                        jumpFailed = true;
                    }
                }

                // A zero dt turns nothing; this only retargets the desired heading at the new
                // corner.
                UpdateHeading(0, false);
                return false;
            }
            else
            {
                m_reachedLastGoal = true;
                // A partial path reaching its last corner counts as reached but unreachable, and
                // in that case the final step is not taken.
                m_goalUnreachable = m_path.status == NavMeshPathStatus.PathPartial;

                if (!m_goalUnreachable)
                {
                    transform.position = targetPos;
                }

                m_lastPosition = transform.position;

                return true;
            }
        }

        /// <summary>
        /// Saves the route so Route still reports it, faces the next corner directly, and pushes a
        /// wait behavior only if not already waiting. Does nothing without an AI controller or
        /// during a cutscene.
        /// </summary>
        public void PushPathBlockedState(List<Mover> obstacles, float maxWaitDuration, string debugMessage)
        {
            if (this.AIController != null && !Cutscene.CutsceneActive)
            {
                SaveBlockedRoute();
                ClearAllTurnDirections();
                m_desiredHeading = Math.Subtract2D(m_nextCornerPos, transform.position);
                m_desiredHeading.Normalize();
                m_heading = m_desiredHeading;

                // note: we shouldn't push on top of the stack since we may want to return to our current behavior
                if (this.AIController.GetCurrentBehaviorType() != AIBehaviorType.WaitForClearPath)
                {
                    AIBehavior waitForClearPath = AIBehaviorManager.AllocateWaitForClearPathBehavior(null, StopWhenBlockedDistance, obstacles, StopWhenBlockedDistance, 0.35f, maxWaitDuration, debugMessage);
                    this.AIController.BehaviorStack.PushBehavior(waitForClearPath);
                }
            }
        }

        /// <summary>
        /// Moves the target out of another mover's disc until just touching. For example radii 0.5
        /// and 0.5 plus the 0.05 buffer place it 1.05 from that mover along the original direction,
        /// keeping targetPos.y. Only the first overlapping mover found is resolved.
        /// </summary>
        public Vector3 GetUnoccupiedPosition(Vector3 targetPos, bool ignoreBumping)
        {
            Mover otherMover = PotentialPositionOccupiedBy(targetPos, Radius, null, ignoreBumping);
            if (otherMover != null)
            {
                Vector2 clusterToPos = Math.Subtract2D(targetPos, otherMover.transform.position);
                clusterToPos.Normalize();
                clusterToPos *= this.Radius + otherMover.Radius + OverlapBuffer;
                Vector3 target = Math.ToVector3(Math.ToVector2(otherMover.transform.position) + clusterToPos);
                target.y = targetPos.y;
                return target;
            }

            return targetPos;
        }

        /// <summary>
        /// Probes for ground near the current position and snaps the mover there if found.
        /// </summary>
        public bool MoveToGround()
        {
            Vector3 groundPosition = Vector3.zero;

            if(NavMeshUtility.GetGroundPosition(transform.position, GroundTestHeight, GroundTestDistance, this, out groundPosition))
            {
                transform.position = groundPosition;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only movers whose cached moving flag is set are recalculated.
        /// </summary>
        public static void RecalculateAllPaths()
        {
            for(int i = 0; i < s_moverList.Count; ++i)
            {
                Mover mover = s_moverList[i];
                if(mover.IsMoving)
                {
                    mover.RecalculatePath(false);
                }
            }
        }

        /// <summary>
        /// Reissues the stored goal and arrival distance through the same mode that created them.
        /// </summary>
        public void RecalculatePath(bool ignoreOffMeshLinks)
        {
            m_path.ClearCorners();
            if(m_moveDirectly)
            {
                PathDirectly(m_goal, m_arrivalDist);
            }
            else
            {
                PathToDestination(m_goal, m_arrivalDist, ignoreOffMeshLinks);
            }
        }

        /// <summary>
        /// Computes a navmesh path to destination and prepares corner following. The finally block
        /// refreshes the moving flag on every exit, including the early returns.
        /// </summary>
        public bool PathToDestination(Vector3 destination, float arrivalDist, bool ignoreOffMeshLinks)
        {
            try
            {
                m_softSteering.ResetCooldownTimers();

                // Frozen movers refuse to path, after clearing only the steering cooldowns.
                if (Frozen)
                {
                    return false;
                }

                m_blockedByDoor = null;
                m_pathBlocked = false;
                SetBlockFlag(BlockFlag.None);

                m_bumpSteering.ClearTether();

                Vector3 sourcePoint = transform.position;
                // A new request within 0.1 units (squared 0.01) of the current goal keeps the
                // existing path, though the block state above has already been cleared.
                if (HasGoal && Math.Distance2DSquared(destination, m_goal) < .01f)
                {
                    return true;
                }
                else
                {
                    m_snapToFinalDestination = false;
                }

                // Saved because the speed is kept only if the mover was already at walk speed or
                // faster.
                float cachedCurrentSpeed = m_currentSpeed;

                m_goal = destination;
                m_movementDirection = Math.ToVector2(m_goal) - Math.ToVector2(transform.position);
                m_movementDirection.Normalize();
                m_path.ClearCorners();

                m_hasBeenInitialized = true;

                bool canJumpCache = m_moverAgent.CanJump;

                // Turning jumping off rebuilds the area mask without jump areas for this search;
                // it is restored below.
                if(ignoreOffMeshLinks)
                {
                    if(canJumpCache)
                        m_moverAgent.CanJump = false;
                }

                bool validPath = NavMeshCalculatePath(sourcePoint, destination, m_path.NavMeshPath);
                NavMeshHit navHit;
                // If the search fails from the current point, it retries from the nearest navmesh
                // point within 2 units.
                if (!validPath && NavMeshUtility.SamplePosition(sourcePoint, out navHit, NavMeshCastDistance, this))
                {
                    //This causes us to do pathfinding twice, but its really the only way to ensure that the agent has been moved to the navmesh
                    //before we try to sample its point on the navmesh
                    sourcePoint = navHit.position;
                    validPath = NavMeshCalculatePath(sourcePoint, destination, m_path.NavMeshPath);
                }
                m_path.Update();

                if (ignoreOffMeshLinks)
                {
                    if (canJumpCache)
                        m_moverAgent.CanJump = true;
                }

                if (validPath)
                {
                    UpdatePath();

                    // When combat navigation is blocked and the path uses an off-mesh link, the
                    // search is repeated without links. The repeat passes true, so this branch
                    // cannot fire again.
                    if(!ignoreOffMeshLinks && m_navigationBlocked && m_path.ContainsOffMeshLink())
                    {
                        m_path.ClearCorners();
                        return PathToDestination(destination, arrivalDist, true);
                    }

                    if (m_path.status == NavMeshPathStatus.PathPartial)
                    {
                        // A partial path marks the mover blocked. Non-party movers first try a
                        // route through doors and fail outright if the door leg cannot be built.
                        m_pathBlocked = true;

                        // for non party members - if have a path but it's blocked, try to find a path through doors
                        if(!PartyManager.Instance.IsActivePartyMember(gameObject))
                        {
                            List<Vector3> pathList = new List<Vector3>();
                            Door firstDoor = null;
                            if(PathFindingManager.Instance.CalculateDoorPath(this, destination, pathList, out firstDoor))
                            {
                                if(!HandleDoorPath(pathList, firstDoor))
                                {
                                    OnPathFailed(destination);
                                    return false;
                                }
                            }
                        }

                        // if the path IS blocked, we need to stop just short of the position
                        // right before reaching the block
                        arrivalDist = DoorBlockedArrivalDistance;

                        // For example, standing 2 units from the partial path's end is inside 3,
                        // so the call succeeds without restarting motion.
                        if (Math.Distance2DSquared(sourcePoint, m_path.corners[m_path.corners.Length - 1]) <= arrivalDist * arrivalDist)
                        {
                            // we're already close enough to where we should be, just return
                            return true;
                        }
                    }

                    m_reachedLastGoal = false;
                    // Arrival distance is never below a quarter of the radius.
                    m_arrivalDist = Mathf.Max(arrivalDist, Radius * .25f);
                    m_nextCornerIndex = 0;
                    m_nextCornerPos = m_path.corners[0];

                    // we don't want to transition into running if we are currently walking
                    if (cachedCurrentSpeed >= GetWalkSpeed())
                    {
                        m_currentSpeed = cachedCurrentSpeed;
                    }

                    Vector3 position = transform.position;
                    
                    bool jumpFailed = false; //We don't expect a jump exactly when we path to our destination
                    // Called at the current position to move past corner 0, the path's starting
                    // point, so following begins with corner 1.
                    UpdateCornerTransition(position, out jumpFailed);
                    UpdateHeading(0, false);

                    if (!m_notifiedMovementState)
                    {
                        m_notifiedMovementState = true;
                        OnMovementStarted.Trigger(this);
                    }

                    return true;
                }

                OnPathFailed(destination);
                return false;
            }
            finally
            {
                UpdateCachedIsMoving();
            }
        }

        /// <summary>
        /// Sets the Error flag, OR-ed with any existing flags, and notifies listeners.
        /// </summary>
        private void OnPathFailed(Vector3 destination)
        {
            SetBlockFlag(BlockFlag.Error);

            if (OnMovementBlocked != null)
            {
                OnMovementBlocked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Replaces the path with one from the door route's first point to the door's closest
        /// interaction point; a partial result fails.
        /// </summary>
        private bool HandleDoorPath(List<Vector3> pathList, Door firstDoor)
        {
            m_blockedByDoor = firstDoor;
            SetBlockFlag(BlockFlag.Dynamic);
            m_path.ClearCorners();

            Vector3 interactionPoint = firstDoor.GetClosestInteractionPoint(pathList[0], Radius, gameObject);
            if (NavMeshCalculatePath(pathList[0], interactionPoint, m_path.NavMeshPath) 
                && m_path.NavMeshPath.status != NavMeshPathStatus.PathPartial)
            {
                m_path.Update();
                return true;
            }

            return false;
        }

        public void ResetSteeringTimers()
        {
            m_softSteering.ResetCooldownTimers();
        }

        /// <summary>
        /// Switches to straight-line motion; it returns true in every case and refreshes the moving
        /// flag.
        /// </summary>
        public bool PathDirectly(Vector3 destination, float arrivalDist)
        {
            try
            {
                m_goal = destination;
                m_arrivalDist = arrivalDist;
                m_lastPosition = transform.position;
                m_moveDirectly = true;

                m_bumpSteering.ClearTether();

                return true;
            }
            finally
            {
                UpdateCachedIsMoving();
            }            
        }

        public void ClearForcedTurnDirection()
        {
            m_clusterSteering.ClearForcedTurnDirection();
        }

        public void ClearAllTurnDirections()
        {
            m_obstacleCluster = null;
            m_clusterSteering.ClearAllTurnDirections();
        }

        /// <summary>
        /// Clears path, direct mode and steering, zeroes speed and sets the goal to the current
        /// position. The stopped event fires only if a goal existed and the started event had been
        /// raised.
        /// </summary>
        public void Stop()
        {
            if (HasGoal)
            {
                if (m_notifiedMovementState)
                {
                    m_notifiedMovementState = false;
                    OnMovementStopped.Trigger(this);
                }
            }

            if(m_animController != null)
            {
                m_animController.DistanceToDestination = 0f;
            }

            m_path.ClearCorners();
            m_moveDirectly = false;
            m_navigationBlocked = false;

            m_softSteering.Stop();
            m_clusterSteering.Stop();
            m_bumpSteering.Stop();

            m_currentSpeed = 0;
            m_goal = transform.position;

            if(m_blockFlags == 0) {
                SetBlockFlag(BlockFlag.None);
            }

            UpdateCachedIsMoving();
        }

        /// <summary>
        /// Keeps a reference to the current corner array for Route to return after the path is
        /// cleared.
        /// </summary>
        public void SaveBlockedRoute()
        {
            m_blockedRoute = m_path.corners;
        }

        /// <summary>
        /// Takes effect on the next UpdateMovement, unless ForceWalk is set.
        /// </summary>
        public void UseRunSpeed()
        {
            m_desiredMovementType = MovementType.Run;
        }

        /// <summary>
        /// Uses the cached adjusted speed when caching is enabled and valid, otherwise recomputes
        /// and stores it; negative results clamp to 0.
        /// </summary>
        public float GetRunSpeed()
        {
            AdjustedValue adjustedSpeed = 0;
            if(m_allowSpeedCaching && m_runSpeedCached > -1f)
            {
                adjustedSpeed = m_runSpeedCached;
            }
            else
            {
                adjustedSpeed = AdjustMovementSpeed(RunSpeed);
                m_runSpeedCached = adjustedSpeed;
            }

            return Mathf.Max(0.0f, adjustedSpeed);
        }

        public void OverrideRunSpeed(float newValue)
        {
            // A mover currently moving at run speed switches to the new speed right away; the
            // comparison runs before the cache is reset.
            if (m_desiredSpeed == GetRunSpeed())
            {
                m_desiredSpeed = newValue;
            }

            m_runSpeed = newValue;
            m_overrideRunSpeed = true;

            m_runSpeedCached = -1f;
        }

        public void ClearOverrideRunSpeed()
        {
            m_overrideRunSpeed = false;
            m_runSpeedCached = -1f;
        }

        public float GetWalkSpeed()
        {
            AdjustedValue adjustedSpeed = 0;
            if (m_allowSpeedCaching && m_walkSpeedCached > -1f)
            {
                adjustedSpeed = m_walkSpeedCached;
            }
            else
            {
                adjustedSpeed = AdjustMovementSpeed(WalkSpeed);
                m_walkSpeedCached = adjustedSpeed;
            }

            return Mathf.Max(0.0f, adjustedSpeed);
        }

        /// <summary>
        /// Unlike OverrideRunSpeed, desired speed is not changed here; UpdateMovement picks up the
        /// new walk speed on the next frame.
        /// </summary>
        public void OverrideWalkSpeed(float newValue)
        {
            m_walkSpeed = newValue;
            m_overrideWalkSpeed = true;

            m_walkSpeedCached = -1f;
        }

        public void ClearOverrideWalkSpeed()
        {
            m_overrideWalkSpeed = false;
            m_walkSpeedCached = -1f;
        }

        private AdjustedValue AdjustMovementSpeed(AdjustedValue speed)
        {
            if(m_worldMapAIController != null)
            {
                // World-map movers stop entirely while elapsed time is zero, and slow down when a
                // water area is found within 2 units of their ground-level position.
                speed *= ((WorldMapNPC.ElapsedTime.TotalSeconds > 0) ? 1 : 0);

                NavMeshHit hit;
                if(NavMesh.SamplePosition(new Vector3(base.transform.position.x, 0, base.transform.position.z), out hit, NavMeshCastDistance, 1 << WorldMapController.WorldMapWater))
                {
                    speed *= GlobalGameSettingsGameData.Instance.ShallowWaterSpeedMultiplier;
                }
            }
            else
            {
                // The AI controller's combat state takes precedence over the global one. In
                // combat, flat and multiplicative movement-rate effects apply before the combat
                // multiplier.
                bool inCombat = (m_aiController != null) ? m_aiController.IsInCombat : GameState.InCombat;
                if (inCombat)
                {
                    if(m_statusEffectManager)
                    {
                        speed = m_statusEffectManager.CalculateValueForStat(speed, StatusEffectType.MovementRate);
                        speed = m_statusEffectManager.CalculateValueForStat(speed, StatusEffectType.MovementRateMult);
                    }

                    speed *= GlobalGameSettingsGameData.Instance.CombatMoveSpeedMultiplier;
                }
            }

            return speed;
        }

        public void UseWalkSpeed()
        {
            m_desiredMovementType = MovementType.Walk;
        }

        public bool OverlapsPosition(Vector3 position)
        {
            float distSq = Math.Distance2DSquared(position, transform.position);
            return distSq <= Radius * Radius;
        }

        /// <summary>
        /// Collects pathing obstacles whose discs come within maxDistance of the given disc; for
        /// example radii 0.5 and 0.5 with maxDistance 1 include movers up to 2 units away. results
        /// is appended to, not cleared.
        /// </summary>
        public static void GetMoversInRange(List<Mover> results, Vector3 position, float radius, 
            float maxDistance, Mover ignoredMover)
        {
            for (int i = 0; i < s_moverList.Count; ++i)
            {
                Mover other = s_moverList[i];

                if (other == null || other == ignoredMover)
                {
                    continue;
                }

                if(!other.IsPathingObstacle())
                    continue;

                float distSq = Math.Distance2DSquared(other.transform.position, position);
                float clusterRange = other.Radius + radius + maxDistance;
                clusterRange *= clusterRange;
                if(clusterRange >= distSq)
                {
                    results.Add(other);
                }
            }
        }

        /// <summary>
        /// Tests this mover's radius at point against every active mover; movers under 0.1 radius
        /// are ignored and touching counts as overlap.
        /// </summary>
        public bool PositionOverlaps(Vector3 point, Mover ignoredMover, bool onlyCheckPathingObstacles = false)
        {
            for(int i = 0; i < s_moverList.Count; ++i)
            {
                Mover mover = s_moverList[i];
                if(mover == null)
                    continue;

                if (!mover.gameObject.activeInHierarchy)
                    continue;

                if(onlyCheckPathingObstacles && !mover.IsPathingObstacle())
                {
                    continue;
                }

                if (mover == ignoredMover || mover.Radius < .1f)
                    continue;

                float sumRadiusSq = mover.Radius + Radius;
                sumRadiusSq *= sumRadiusSq;

                float distSq = Math.Distance2DSquared(mover.transform.position, point);

                if(distSq <= sumRadiusSq)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same test as PositionOverlaps without the obstacle filter, returning the first match
        /// instead of a flag.
        /// </summary>
        public Mover PositionOverlapsWith(Vector3 point, Mover ignoredMover)
        {
            for(int i = 0; i < s_moverList.Count; ++i)
            {
                Mover mover = s_moverList[i];
                if(mover == null)
                    continue;

                if (!mover.gameObject.activeInHierarchy)
                    continue;

                if (mover == ignoredMover || mover.Radius < .1f)
                    continue;

                float sumRadiusSq = mover.Radius + Radius;
                sumRadiusSq *= sumRadiusSq;

                float distSq = Math.Distance2DSquared(mover.transform.position, point);

                if(distSq <= sumRadiusSq)
                {
                    return mover;
                }
            }

            return null;
        }

        /// <summary>
        /// Static, so the caller's radius is used, and touching does not count. overlapDistance is
        /// the penetration depth; for example radii summing to 1 at distance 0.6 give 0.4.
        /// </summary>
        public static Mover AreaOccupiedBy(Vector3 point, Mover ignoredMover, float radius, out float overlapDistance)
        {
            for(int i = 0; i < s_moverList.Count; ++i)
            {
                Mover mover = s_moverList[i];
                if(mover == null || mover == ignoredMover)
                    continue;

                if (!mover.gameObject.activeInHierarchy)
                    continue;

                float distSq = Math.Distance2DSquared(mover.transform.position, point);

                float sumRadiusSq = mover.Radius + radius;
                sumRadiusSq *= sumRadiusSq;

                if(sumRadiusSq > distSq)
                {
                    overlapDistance = Mathf.Sqrt(sumRadiusSq) - Mathf.Sqrt(distSq);
                    return mover;
                }
            }

            overlapDistance = 0.0f;
            return null;
        }

        public Mover PotentialPositionOccupiedBy(Vector3 point, float radius, Mover ignoredMover, bool ignoreBumping)
        {
            for(int i = 0; i < s_moverList.Count; ++i)
            {
                Mover mover = s_moverList[i];
                if(mover == null || mover == this || mover == ignoredMover)
                    continue;

                if (mover.Radius < .1f)
                    continue;

                if(!mover.IsPathingObstacle())
                {
                    continue;
                }

                // With ignoreBumping, movers that bump steering may push aside are not counted.
                if(ignoreBumping && m_bumpSteering.CanBumpObstacle(mover))
                {
                    continue;
                }

                float distSq = Math.Distance2DSquared(mover.transform.position, point);

                // OverlapBuffer widens the combined radius so near-touching also counts as
                // occupied.
                float sumRadiusSq = radius + mover.Radius + OverlapBuffer;
                sumRadiusSq *= sumRadiusSq;

                if(distSq <= sumRadiusSq)
                {
                    return mover;
                }
            }

            return null;
        }

        /// <summary>
        /// Active state is checked live; the rest comes from the value cached by
        /// UpdateCachedIsObstacle.
        /// </summary>
        public bool IsPathingObstacle()
        {
            if(!gameObject.activeInHierarchy)
            {
                return false;
            }

            return m_cachedIsObstacle;
        }

        /// <summary>
        /// While paused, the dt-driven countdown does not advance, so each call forces an immediate
        /// check.
        /// </summary>
        public bool IsOnScreen()
        {
            if (GameState.Paused)
            {
                m_onScreenTimer = -1f;
                UpdateCachedOnScreen(0.033f);
            }

            return m_cachedIsOnScreen;
        }

        public bool IsPhantom
        {
            get
            {
                return m_isPhantom;
            }
        }

        /// <summary>
        /// Reads the value refreshed by UpdateCachedIsMoving, which path requests and Stop call.
        /// </summary>
        public bool IsMoving
        {
            get
            {
                return m_cachedIsMoving;
            }
        }

        public bool IsWaitingToMove()
        {
            return m_aiController != null && m_aiController.IsWaitingToMove();
        }

        /// <summary>
        /// Without an AI controller any existing goal counts as blocked.
        /// </summary>
        public bool IsPathBlocked()
        {
            if (m_aiController != null)
            {
                return m_aiController.IsPathBlocked();
            }

            return HasGoal;
        }

        public bool IsPathBlockedBy(Mover obstacle)
        {
            return m_aiController != null && m_aiController.IsPathBlockedBy(obstacle);
        }

        /// <summary>
        /// Only pet AI returns true; UpdateHeading and UpdateMovement then keep soft steering even
        /// in combat.
        /// </summary>
        public bool PerformsSoftSteering()
        {
            if (m_aiController != null && (m_aiController.IsPet))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// During combat it runs the combat navigation check and sets m_navigationBlocked if that
        /// fails, voicing a chatter line for party members. Jumping is disabled during the check
        /// when the path has no off-mesh link, and restored after.
        /// </summary>
        public void UpdatePath()
        {
            bool canJumpCache = m_moverAgent.CanJump;
            bool containsOffMeshLinks = m_path.ContainsOffMeshLink();

            if (!containsOffMeshLinks)
            {
                if (canJumpCache)
                    m_moverAgent.CanJump = false;
            }

            m_navigationBlocked = false;

            if(GameState.InCombat)
            {
                if(!PathFindingManager.Instance.CalculateCombatPath(this, true, m_navigationPath))
                {
                    m_navigationBlocked = true;
                    if(PartyManager.Instance.IsActivePartyMember(gameObject))
                    {
                        ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.CannotDo, gameObject, false);
                    }
                }
            }

            if (!containsOffMeshLinks)
            {
                if (canJumpCache)
                    m_moverAgent.CanJump = true;
            }
        }

        public bool IsBlockedBy(BlockFlag flag)
        {
            return (m_blockFlags & (int)flag) != 0;
        }

        /// <summary>
        /// None clears every flag; any other value is OR-ed in.
        /// </summary>
        public void SetBlockFlag(BlockFlag flag)
        {
            if(flag == BlockFlag.None)
            {
                m_blockFlags = 0;
            }
            else
            {
                m_blockFlags |= (int)flag;
            }
        }

        public void RemoveBlockFlag(BlockFlag flag)
        {
            if(!IsBlockedBy(flag))
            {
                return;
            }

            // XOR after the membership test clears just that bit.
            m_blockFlags ^= (int)flag;
        }

        /// <summary>
        /// Each entry applies the slog effect, animation weight and audio value again; only the
        /// exit that brings the count to zero removes them.
        /// </summary>
        public void IncrementSlogCount(float slogValue, bool forceWalk)
        {
            ++m_slogCount;

            if(forceWalk && WillForceWalkInSlog && m_statusEffectManager != null)
            {
                m_statusEffectManager.AddNewEffect(GlobalReferencesGameData.Instance.SlogZoneAffliction, null);
            }

            AnimationController animationController = gameObject.GetComponent<AnimationController>();
            if(animationController)
            {
                animationController.SlogWeight = slogValue;
            }

            if(GlobalAudioManager.Instance != null)
            {
                GlobalAudioManager.Instance.SetParameter(GameAudioManager.Instance.settingsData.StatusEffectsAudioComponent.SlogZoneParam, slogValue, gameObject);
            }
        }

        public void DecrementSlogCount(bool forceWalk)
        {
            --m_slogCount;

            if (m_slogCount <= 0)
            {
                // The count is clamped so extra exits cannot leave it negative.
                m_slogCount = 0;

                if (forceWalk && WillForceWalkInSlog && m_statusEffectManager != null)
                {
                    m_statusEffectManager.ClearStatusEffectsByGameData(GlobalReferencesGameData.Instance.SlogZoneAffliction);
                }

                AnimationController animationController = gameObject.GetComponent<AnimationController>();
                if (animationController)
                {
                    animationController.SlogWeight = 0f;
                }

                if (GlobalAudioManager.Instance != null)
                {
                    GlobalAudioManager.Instance.SetParameter(GameAudioManager.Instance.settingsData.StatusEffectsAudioComponent.SlogZoneParam, 0f, gameObject);
                }
            }
        }
        /// <summary>
        /// Snaps to ground, then if no ground was found or the point is off the navmesh within 0.1,
        /// moves to the nearest navmesh point within 10 units.
        /// </summary>
        public void ValidatePosition()
        {
            bool groundFound = MoveToGround();

            if (!groundFound || !NavMeshUtility.IsPositionOnNavMesh(transform.position, NavMeshAreaMask, 0.1f))
            {
                NavMeshHit navHit;
                if (NavMeshUtility.SamplePosition(transform.position, out navHit, 10f, NavMeshAreaMask))
                {
                    transform.position = navHit.position;
                }
            }
        }

        /// <summary>
        /// Holds the navmesh area and physics layer masks derived from movement capabilities; every
        /// capability setter except BiasToUseStreet rebuilds them.
        /// </summary>
        internal class MoverAgent
        {
            private int m_areaMask;
            private int m_layerMask;
            private bool m_canFly;
            private bool m_canJump;
            private bool m_biasToUseStreet;
            private bool m_biasToAvoidDetectedTraps;

            // world maps
            private bool m_canTravelWorldMapLand;
            private bool m_canTravelWorldMapWater;

            public int AreaMask 
            { 
                get 
                { 
                    return m_areaMask; 
                } 
            }

            public int LayerMask
            {
                get
                {
                    return m_layerMask;
                }
            }

            public bool CanFly
            {
                get
                {
                    return m_canFly;
                }
                set
                {
                    m_canFly = value;
                    UpdateMasks();
                }
            }

            public bool CanJump
            {
                get
                {
                    return m_canJump;
                }
                set
                {
                    m_canJump = value;
                    UpdateMasks();
                }
            }

            public bool BiasToUseStreet
            {
                get
                {
                    return m_biasToUseStreet;
                }
                set
                {
                    m_biasToUseStreet = value;
                }
            }

            public bool BiasToAvoidDetectedTraps
            {
                get
                {
                    return m_biasToAvoidDetectedTraps;
                }
                set
                {
                    m_biasToAvoidDetectedTraps = value;
                    UpdateMasks();
                }
            }

            public bool CanTravelOnWorldMapLand
            {
                get
                {
                    return m_canTravelWorldMapLand;
                }
                set
                {
                    m_canTravelWorldMapLand = value;
                    UpdateMasks();
                }
            }

            public bool CanTravelOnWorldMapWater
            {
                get
                {
                    return m_canTravelWorldMapWater;
                }
                set
                {
                    m_canTravelWorldMapWater = value;
                    UpdateMasks();
                }
            }


            public void Awake()
            {
                UpdateMasks();
            }

            public void OnEnable()
            {
            }

            public void OnDisable()
            {
            }

            /// <summary>
            /// World-map travel uses the sailing mask and leaves the layer mask as it was.
            /// Otherwise it starts from walkable areas and layers, adds flying and jump areas when
            /// allowed, and removes detected-trap areas when avoiding traps.
            /// </summary>
            private void UpdateMasks()
            {
                if (m_canTravelWorldMapLand || m_canTravelWorldMapWater)
                {
                    m_areaMask = WorldMapPlayer.GetValidLayersMask(WorldMapTransitMode.Sailing, true);
                }
                else
                {
                    m_areaMask = NavMeshUtility.WalkableAreasMask;
                    m_layerMask = LayerUtility.WalkableLayersMask;

                    if (m_canFly)
                    {
                        m_areaMask |= NavMeshUtility.FlyingAreaMask;
                        m_layerMask |= LayerUtility.FlyingLayerMask;
                    }

                    if (m_canJump)
                    {
                        m_areaMask |= NavMeshUtility.JumpAreaMask;
                    }

                    if (m_biasToAvoidDetectedTraps)
                    {
                        m_areaMask &= ~NavMeshUtility.DetectedTrapAreaMask;
                    }
                }
            }

            /// <summary>
            /// Cost biases are global NavMeshUtility settings, so they are applied only around this
            /// search and reverted right after.
            /// </summary>
            public bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, NavMeshPath path)
            {
                AdjustAreaCosts();

                bool searchSucceeded = NavMesh.CalculatePath(sourcePosition, targetPosition, m_areaMask, path);

                RevertAreaCosts();

                return searchSucceeded;
            }

            private void AdjustAreaCosts()
            {
                if(m_biasToUseStreet)
                {
                    NavMeshUtility.SetBiasToUseStreet(true);
                }

                if(m_biasToAvoidDetectedTraps)
                {
                    NavMeshUtility.SetBiasToAvoidDetectedTraps(true);
                }
            }

            private void RevertAreaCosts()
            {
                if(m_biasToUseStreet)
                {
                    NavMeshUtility.SetBiasToUseStreet(false);
                }

                if(m_biasToAvoidDetectedTraps)
                {
                    NavMeshUtility.SetBiasToAvoidDetectedTraps(false);
                }
            }
        }
    }
}
