namespace Game
{
    using System;
    using System.IO;
    using System.Text;
    using Game.GameData;
    using Onyx;
    using UnityEngine;

    /// <summary>
    /// An attack that teleports the caster.
    /// </summary>
    [Serializable]
    public class TeleportAttack : AttackBase
    {
        #region PersistentData Support

        /// <summary>
        /// This is a placeholder to main compatibility with persitent data reading
        /// we should never use this class.
        /// </summary>
        [Serializable]
        private class PersistentData
        {
        }

        #endregion

        /// <summary>
        /// Whether the caster is currently invisible.
        /// </summary>
        private bool m_isCasterInvisible;

        /// <summary>
        /// The mover of the owner.
        /// </summary>
        private Mover m_ownerMover;

        /// <summary>
        /// The transform of the owner.
        /// </summary>
        protected Transform m_ownerTransform;

        /// <summary>
        /// The "mover" blocking the destination.
        /// </summary>
        private GameObject m_phantomMover;

        /// <summary>
        /// Whether the teleport has already happened.
        /// </summary>
        protected bool m_triggeredTeleport;

        /// <summary>
        /// Whether the attack was interrupted.
        /// </summary>
        private bool m_interrupted;

        /// <summary>
        /// Where the caster will be teleported to.
        /// </summary>
        private Vector3 m_destination = Vector3.zero;

        #region Type ID System

        /// <summary>
        /// The Unique ID for this behavior type.
        /// </summary>
        public static readonly System.Guid TypeID = new System.Guid("fabd9eeb-02b3-46b9-bfcf-06c9ac6dce0c");

        /// <summary>
        /// Gets the attack data that describes this attack. This is often the same as StatModifierData
        /// </summary>
        public Game.GameData.TeleportAttackGameData TeleportAttackData
        {
            // Null when AttackData is not teleport data.
            get { return AttackData as Game.GameData.TeleportAttackGameData; }
        }

        /// <summary>
        /// Gets the unique analytics name for this attack style
        /// </summary>
        /// <returns></returns>
        public override string GetAnalyticName()
        {
            return "attack_teleport";
        }

        /// <summary>
        /// This attack choice should be dropped if the target is lost
        /// </summary>
        public override bool DropsTarget
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Move to the enter state.
        /// </summary>
        protected override void EnterImpl()
        {
            m_ownerMover = Owner.GetComponent<Mover>();
            m_ownerTransform = Owner.transform;

            // get the destination in case it moves
            m_destination = GetDestination();
            // Both flags are reset on every entry; Teleport and BecomeInvisible check them.
            m_triggeredTeleport = false;
            m_interrupted = false;

            // add our fake "mover" to the navmesh used to block location considerations
            CreatePhantomMover();

            base.EnterImpl();
        }

        protected override void HitFrameImpl()
        {
            base.HitFrameImpl();
        }

        protected override void ImpactImpl()
        {
            // If the attack was interrupted, Teleport does nothing, but visibility is still
            // restored.
            Teleport();
            BecomeVisible();
            base.ImpactImpl();
        }

        protected override void InterruptImpl()
        {
            m_interrupted = true;
            base.InterruptImpl();
        }

        protected override void CleanUp()
        {
            // Releases the reservation and restores visibility on every ending. Both calls do
            // nothing if there is nothing to undo.
            ClearPhantomMover();
            BecomeVisible();
            base.CleanUp();
        }

        /// <summary>
        /// Create the "mover" at the destination so no one walks into it
        /// </summary>
        private void CreatePhantomMover()
        {
            // The reservation uses the owner's radius so it matches the caster's footprint.
            // m_ownerMover must be non-null.
            m_phantomMover = PathFindingManager.Instance.PhantomMoverManager.Allocate(m_destination, m_ownerMover.Radius);
        }

        /// <summary>
        /// Remove the "mover" from the destination
        /// </summary>
        private void ClearPhantomMover()
        {
            if (m_phantomMover != null)
            {
                PathFindingManager.Instance.PhantomMoverManager.Free(m_phantomMover);
                // Nulling the field keeps a later call from freeing the same object again.
                m_phantomMover = null;
            }
        }

        /// <summary>
        /// Makes the character invisible
        /// </summary>
        public void BecomeInvisible()
        {
            // Applied at most once, and never after an interruption.
            if (m_isCasterInvisible || m_interrupted)
            {
                return;
            }

            // become invisible
            AIController.BreakAllThreats(Owner, false);
            m_ownerStats.SetInvisible(true);
            m_isCasterInvisible = true;
            m_ownerHealth.SetIsTargetable(false);
            m_ownerStats.EvadeEverything = true;
        }

        /// <summary>
        /// Makes the character visible again
        /// </summary>
        public void BecomeVisible()
        {
            // Only state this attack set is undone, so calling it repeatedly is harmless.
            if (m_isCasterInvisible)
            {
                // become visible
                m_ownerStats.SetInvisible(false);
                m_isCasterInvisible = false;
                m_ownerHealth.SetIsTargetable(true);
                m_ownerStats.EvadeEverything = false;
            }
        }

        /// <summary>
        /// Derive the destination of the character from the various settings
        /// </summary>
        private Vector3 GetDestination()
        {
            Vector3 destination;
            if (CurrentTargetStyle == TargetStyle.Object)
            {
                // Both branches search for free space within the 10.0 radius, sized for the
                // owner's mover.
                destination = NavMeshUtility.NearestUnoccupiedLocation(TargetObject, 10.0f, m_ownerMover);
            }
            else
            {
                destination = NavMeshUtility.NearestUnoccupiedLocation(TargetLocation, 10.0f, m_ownerMover);
            }

            return destination;
        }

        /// <summary>
        /// Instantly moves the caster to the location
        /// </summary>
        public virtual void Teleport()
        {
            // The caster moves at most once per entry, and never after an interruption.
            if (m_triggeredTeleport || m_interrupted)
            {
                return;
            }

            if (m_ownerTransform != null)
            {
                m_ownerTransform.position = m_destination;
            }

            // The reservation is released once the caster occupies the spot.
            ClearPhantomMover();

            m_triggeredTeleport = true;
        }

        #region Save/Load System

        /// <summary>
        /// The current version number for the save format.
        /// </summary>
        public const int SaveVersion = 1;

        /// <summary>
        /// For reading: The Version number of the data being read.
        /// </summary>
        [System.NonSerialized]
        private int m_loadVersion;

        /// <summary>
        /// The behavior object is asked for its unique TypeID so the system can run
        /// the proper constructor to create a behavior object when loading the save data.
        /// </summary>
        public override System.Guid GetTypeID()
        {
            return TypeID;
        }

        /// <summary>
        /// Ask the behavior what the current version is.
        /// </summary>
        public override int GetSaveVersion()
        {
            return SaveVersion;
        }

        /// <summary>
        /// Asks the behavior to save its instance data to the provided stream,
        /// this data will be kept in a blob, adjacent to base class data since
        /// Child classes also overwrite this method.
        /// </summary>
        public override void Save(BinaryWriter writer)
        {
            // write out the version for backwards compatibility support.
            PersistentUtils.WriteInt(writer, base.GetSaveVersion());

            base.Save(writer);
        }

        /// <inheritdoc />
        public override void SaveJson(StringBuilder writer)
        {
            base.SaveJson(writer);
        }

        /// <summary>
        /// Asks the behavior to load its local instance data that was previously saved with the
        /// Save() method. The ActionController will have created a new behavior object
        /// and called its Reset() and ActionController.Init() methods before asking this behavior
        /// to read in the data from the save.
        /// </summary>
        public override void Load(BinaryReader reader, System.Int32 version)
        {
            // read the version number we saved so things can be backwards compatible.
            m_loadVersion = version;

            // call the version-specific load
            switch (m_loadVersion)
            {
                // Only version 1 is readable. Raising SaveVersion needs a matching case here, or
                // loading throws.
                case 1:
                    {
                        LoadVersion1(reader);
                    }
                    break;

                default: throw new System.Exception("Invalid version number " + version.ToString() + " passed into TeleportAttack.");
            }
        }

        /// <inheritdoc />
        public override void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
        {
        }

        /// <summary>
        /// Load the version one blob out of the save.
        /// </summary>
        private void LoadVersion1(BinaryReader reader)
        {
            // loads the blob saved by the Save() method above.
            // read in the version of the base class blob and call its load
            int version = PersistentUtils.ReadInt(reader);
            // The base class is loaded with its own version read from the blob, not this class's
            // version.
            base.Load(reader, version);
        }
        #endregion
    }
}
