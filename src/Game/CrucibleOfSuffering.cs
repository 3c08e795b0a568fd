using Game.GameData;
using Onyx;
using System;
using System.IO;
using Newtonsoft.Json;
using System.Text;


namespace Game
{
    /// <summary>
    /// Ability that casts on its owner whenever a hostile status effect is cleared from the owner.
    /// </summary>
    [Serializable]
    public class CrucibleOfSuffering : GenericAbility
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

        public CrucibleOfSuffering()
        {
            
        }

        /// <summary>
        /// Class-level type id for polymorphism.
        /// </summary>
        public static readonly Guid TypeID = new Guid("d255250d-ae0a-47d0-adf0-e3c0312ac60d");

        /// <summary>
        /// Gets the unique type ID for the current CrucibleOfSuffering.
        /// </summary>
        /// <returns>The GUID instance that is the unique type ID for CrucibleOfSuffering.</returns>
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
        /// Stores a specific instance of a CrucibleOfSuffering to a Binary file.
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
        /// Saves the current CrucibleOfSuffering state to JSON.
        /// </summary>
        /// <param name="writer">StringBuilder writer.</param>
        public override void SaveJson(StringBuilder writer)
        {
            base.SaveJson(writer);
        }

        /// <summary>
        /// Loads a specific instance of a CrucibleOfSuffering given a binary file source.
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
                        throw new Exception("Invalid version number " + version + " passed into CrucibleOfSuffering.");
                    }
            }
        }

        /// <summary>
        /// Sets up a CrucibleOfSuffering at a level's beginning based on stored JSON save data.
        /// </summary>
        /// <param name="jsonReader">JSON reader from saved mission data structure.</param>
        public override void LoadJson(JsonTextReader jsonReader)
        {

        }

        /// <summary>
        /// Loads a CrucibleOfSuffering in version 1 format.
        /// </summary>
        /// <param name="reader">Binary reader used to interpret data.</param>
        private void LoadVersion1(BinaryReader reader)
        {
            int baseClassSaveVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseClassSaveVersion);
        }

        #region Implementation

        /// <summary>
        /// Hooks up the ability's events for handling.
        /// </summary>
        protected override void HookupEvents()
        {
            base.HookupEvents();

            // Subscribe and unsubscribe are guarded by the same null check, so if OwnerStats
            // changes in between, a handler can be left attached.
            if (OwnerStats != null)
            {
                OwnerStats.StatusEffectManager.OnClearStatusEffect += OnClearStatusEffect;
            }
        }

        /// <summary>
        /// Removes the ability's registered events.
        /// </summary>
        protected override void DetachEvents()
        {
            base.DetachEvents();

            if (OwnerStats != null)
            {
                OwnerStats.StatusEffectManager.OnClearStatusEffect -= OnClearStatusEffect;
            }
        }

        /// <summary>
        /// Called when a status effect is removed from the owner and activates the ability when it is hostile.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="effect">The status effect that was removed.</param>
        private void OnClearStatusEffect(StatusEffectManager sender, StatusEffectInstance effect)
        {
            // Non-hostile effects clearing do not trigger the cast. It fires once for each hostile
            // effect cleared.
            if (effect.GameData.IsHostile)
            {
                CastImmediately(Owner);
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
