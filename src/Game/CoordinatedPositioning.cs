using Game.GameData;
using Onyx;
using System;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using System.Text;


namespace Game
{
    /// <summary>
    /// Ability that, on a hit, either swaps the positions of its owner and the victim, or teleports
    /// both of them to the farthest valid abduction waypoint.
    /// </summary>
    [Serializable]
    public class CoordinatedPositioning : GenericAbility
    {

        /// <summary>
        /// Current save version for the current implementation.
        /// </summary>
        public const int SaveVersion = 1;
        /// <summary>
        /// Version number for currently loading data.
        /// </summary>
        [NonSerialized]
        private int m_loadVersion;

        #region Constants
        /// <summary>
        /// The limits are squared so they can be compared against squared 2D distances: beyond 5
        /// units and within 20 units.
        /// </summary>
        private const float MaxAbductionDistanceSq = 20 * 20;
        private const float MinAbductionDistanceSq = 5 * 5;
        private const float AbductionPointRequiredSpace = 2.5f;
        #endregion

        public CoordinatedPositioning()
        {
        }

        /// <summary>
        /// Class-level type id for polymorphism.
        /// </summary>
        public static readonly Guid TypeID = new Guid("ad26a577-9da6-4b58-b25e-77bcd88cd842");

        /// <summary>
        /// Gets the unique type ID for the current CoordinatedPositioning.
        /// </summary>
        /// <returns>The GUID instance that is the unique type ID for CoordinatedPositioning.</returns>
        public override Guid GetTypeID()
        {
            return TypeID;
        }

        /// <summary>
        /// Gets the current save version for the implementation.
        /// </summary>
        /// <returns>Current save version number.</returns>
        public override int GetSaveVersion()
        {
            return SaveVersion;
        }

        /// <summary>
        /// Stores a specific instance of a CoordinatedPositioning to a Binary file.
        /// </summary>
        /// <param name="writer">Binary writer to serialize the data.</param>
        public override void Save(BinaryWriter writer)
        {
            // base class
            PersistentUtils.WriteInt(writer, base.GetSaveVersion());
            // Writes the base class's version ahead of the base data, which LoadVersion1 reads
            // back before calling base.Load.
            base.Save(writer);
        }

        /// <summary>
        /// Saves the current CoordinatedPositioning state to JSON.
        /// </summary>
        /// <param name="writer">StringBuilder writer.</param>
        public override void SaveJson(StringBuilder writer)
        {
            base.SaveJson(writer);
        }

        /// <summary>
        /// Loads a specific instance of a CoordinatedPositioning given a binary file source.
        /// </summary>
        /// <param name="reader">Binary reader to read the serialized data.</param>
        /// <param name="version">Version number of the data to read.</param>
        public override void Load(BinaryReader reader, int version)
        {
            m_loadVersion = version;

            switch (m_loadVersion)
            {
                case 1:
                    {
                        LoadVersion1(reader);
                        break;
                    }
                default:
                    {
                        throw new Exception("Invalid version number " + version + " passed into CoordinatedPositioning.");
                    }
            }
        }

        /// <summary>
        /// Sets up a CoordinatedPositioning at a level's beginning based on stored JSON save data.
        /// </summary>
        /// <param name="jsonReader">JSON reader from saved mission data structure.</param>
        public override void LoadJson(JsonTextReader jsonReader)
        {
        }

        /// <summary>
        /// Loads a CoordinatedPositioning in version 1 format.
        /// </summary>
        /// <param name="reader">Binary reader used to interpret data.</param>
        private void LoadVersion1(BinaryReader reader)
        {
            int baseClassSaveVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseClassSaveVersion);
        }

        #region Implementation

        /// <summary>
        /// Accessor for object data as a scriptable object.
        /// </summary>
        public CoordinatedPositioningAbilityGameData CoordinatedPositioningAbilityData { get { return GenericAbilityData as CoordinatedPositioningAbilityGameData; } }

        /// <summary>
        /// Runs initialization logic for the instance.
        /// </summary>
        protected override void InitializeImpl()
        {
            base.InitializeImpl();
        }

        /// <summary>
        /// Called to modify stats as the result of a hit frame
        /// </summary>
        /// <param name="source">Source of the attack.</param>
        /// <param name="args">Collision information generated by the strike.</param>
        protected override void HandleStatsOnAttackHitFrame(UnityEngine.GameObject source, CombatEventArgs args)
        {
            base.HandleStatsOnAttackHitFrame(source, args);

            // Check for ability shortcut
            if (args.Damage.Attack != Attack)
            {
                return;
            }
            
            if (args.Victim != null)
            {
                // If a hostile entity was missed or grazed, reset hostility and bail out.
                Faction faction = args.Victim.GetComponent<Faction>();
                // A miss or graze against a hostile victim cancels the move. Against a non-hostile
                // victim, the move goes ahead whatever the hit result.
                if (faction != null && faction.IsHostile(Owner) && (args.Damage.IsMiss || args.Damage.IsGraze))
                {
                    ResetHostility();
                    return;
                }

                if (!CoordinatedPositioningAbilityData.TeleportToAbductionWaypoint)
                {
                    // Swaps the two positions directly, with no navmesh or occupancy checks.
                    var temp = Owner.transform.position;
                    Owner.transform.position = args.Victim.transform.position;
                    args.Victim.transform.position = temp;

                    ResetStates(args.Victim);
                }
                else // Teleport logic:
                {
                    Mover mover = Owner.GetComponent<Mover>();
                    Mover victimMover = args.Victim.GetComponent<Mover>();
                    if (mover == null || victimMover == null)
                    {
                        ResetHostility();
                        return;
                    }

                    Waypoint abductionWaypoint = null;
                    // The search keeps the farthest qualifying waypoint, so the starting value is
                    // below any real distance.
                    float waypointDistance = float.MinValue;
                    foreach (var waypoint in Waypoint.ActiveWaypoints)
                    {
                        if (waypoint.InteractionType == Waypoint.WaypointInteractionType.Abduction)
                        {
                            float distance = Onyx.Math.Distance2DSquared(Owner.transform.position, waypoint.transform.position);
                            if (CoordinatedPositioningAbilityData.UnlimitedAbductionRange || distance < MaxAbductionDistanceSq)
                            {
                                // The minimum range applies even when range is unlimited. Line of
                                // sight is checked only when the range is limited.
                                if (distance > MinAbductionDistanceSq && distance > waypointDistance)
                                {
                                    if (!CoordinatedPositioningAbilityData.UnlimitedAbductionRange &&
                                        !GameUtilities.LineofSight(Owner.transform.position, waypoint.transform.position))
                                    {
                                        continue;
                                    }

                                    float nearDistance = 0.0f;
                                    // Skips a waypoint when any mover lies within 2.5 units of it.
                                    if (Mover.AreaOccupiedBy(waypoint.transform.position, null, AbductionPointRequiredSpace, out nearDistance) != null)
                                    {
                                        continue;
                                    }

                                    abductionWaypoint = waypoint;
                                    waypointDistance = distance;
                                }
                            }
                        }
                    }

                    if(abductionWaypoint != null)
                    {
                        // The owner is placed first and the victim is then placed near the owner's
                        // new position, so the two end up next to each other.
                        Owner.transform.position = NavMeshUtility.NearestUnoccupiedLocation(abductionWaypoint.transform.position, 20.0f, mover);
                        args.Victim.transform.position = NavMeshUtility.NearestUnoccupiedLocation(Owner.transform.position, 20.0f, victimMover);

                        ResetStates(args.Victim);

                        AIController ownerController = Owner.GetComponent<AIController>();
                        if (ownerController != null)
                        {
                            ownerController.SafePopAllBehaviors();
                        }

                        AIController victimController = args.Victim.GetComponent<AIController>();
                        if (victimController != null)
                        {
                            // Only the victim's move behavior is removed, so its other queued
                            // behaviors remain, whereas the owner loses its whole behavior stack.
                            var moveBehavior = victimController.GetBehavior(AIBehaviorType.Move);
                            if (moveBehavior != null)
                            {
                                victimController.BehaviorStack.PopBehavior(moveBehavior);
                            }
                        }
                    }
                    
               }
            }

            // Reached after every path except the early returns, which call ResetHostility
            // themselves.
            ResetHostility();
        }       
        
        protected void ResetHostility()
        {
        }

        /// <summary>
        /// Clears the attacks queued by anyone threatening the owner, and cancels outright any that
        /// are still preparing to act, so that no attack goes on against the old positions.
        /// </summary>
        protected void ResetStates(UnityEngine.GameObject victim)
        {
            var ownerAI = Owner.GetComponent<AIController>();
            if (ownerAI != null)
            {
                for (int i = 0; i < ownerAI.ThreatenedBy.Count; i++)
                {
                    AIController controller = ownerAI.ThreatenedBy[i];

                    if (controller == null)
                    {
                        continue;
                    }

                    if (controller.GetCurrentBehaviorType() == AIBehaviorType.PreparingToAct)
                    {
                        controller.SafePopAllBehaviors();
                        continue;
                    }
                    else
                    {
                        controller.BehaviorStack.ClearQueuedBehaviors();
                    }
                }
            }

            AIController.BreakAllThreats(ownerAI);
            AIController.BreakAllThreats(victim);   
        }

        /// <summary>
        /// Called when an attack is entered.
        /// </summary>
        /// <param name="source">Source of the attack.</param>
        /// <param name="args">Collision information generated by the strike.</param>
        protected override void HandleStatsOnAttackEnter(UnityEngine.GameObject source, CombatEventArgs args)
        {
            base.HandleStatsOnAttackEnter(source, args);
        }
        #endregion
    }
}
