using Game.GameData;
using Onyx;
using System;
using System.IO;
using Newtonsoft.Json;
using System.Text;


namespace Game
{
    /// <summary>
    /// Ability that casts automatically on a victim when a disengagement attack lands as a full
    /// hit.
    /// </summary>
    [Serializable]
    public class CripplingGuard : GenericAbility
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

        public CripplingGuard()
        {
            
        }

        /// <summary>
        /// Class-level type id for polymorphism.
        /// </summary>
        public static readonly Guid TypeID = new Guid("474ba970-364a-40af-97e2-db0aac8570a1");

        /// <summary>
        /// Gets the unique type ID for the current CripplingGuard.
        /// </summary>
        /// <returns>The GUID instance that is the unique type ID for CripplingGuard.</returns>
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
        /// Stores a specific instance of a CripplingGuard to a Binary file.
        /// </summary>
        /// <param name="writer">Binary writer to serialize the data.</param>
        public override void Save(BinaryWriter writer)
        {
            // base class
            PersistentUtils.WriteInt(writer, base.GetSaveVersion());
            // Writes the base class's version ahead of the base data, matching LoadVersion1.
            base.Save(writer);
        }

        /// <summary>
        /// Saves the current CripplingGuard state to JSON.
        /// </summary>
        /// <param name="writer">StringBuilder writer.</param>
        public override void SaveJson(StringBuilder writer)
        {
            base.SaveJson(writer);
        }

        /// <summary>
        /// Loads a specific instance of a CripplingGuard given a binary file source.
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
                        throw new Exception("Invalid version number " + version + " passed into CripplingGuard.");
                    }
            }
        }

        /// <summary>
        /// Sets up a CripplingGuard at a level's beginning based on stored JSON save data.
        /// </summary>
        /// <param name="jsonReader">JSON reader from saved mission data structure.</param>
        public override void LoadJson(JsonTextReader jsonReader)
        {

        }

        /// <summary>
        /// Loads a CripplingGuard in version 1 format.
        /// </summary>
        /// <param name="reader">Binary reader used to interpret data.</param>
        private void LoadVersion1(BinaryReader reader)
        {
            int baseClassSaveVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseClassSaveVersion);
        }

        #region Implementation
        /// <summary>
        /// Base handling is not called here. Only full hits trigger the cast; misses and grazes are
        /// excluded.
        /// </summary>
        protected override void HandleStatsOnPostDamageDealt(UnityEngine.GameObject source, CombatEventArgs args)
        {
            if(args.Victim != null && !args.Damage.IsGraze && !args.Damage.IsMiss && args.Damage.Attack.IsDisengagementAttack)
            {
                // The cast is passed the attack that triggered it.
                CastAutomatically(args.Victim, args.Damage.Attack);
            }
        }

        /// <summary>
        /// If the ability overrides the application of its child effects.
        /// </summary>
        protected override bool OverrideEffectApplication
        {
            get { return true; }
        }

        #endregion
    }
}
