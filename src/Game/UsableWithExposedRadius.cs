/*
 * Adds inspector-set use and arrival radii to an abstract Usable and exposes them through the
 * UsableRadius and ArrivalRadius overrides. The binary save writes the base class's version and
 * then the base data, with no fields of its own. Load reads them back in the same order.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Serialization;
using Onyx;
using Newtonsoft.Json;

namespace Game
{
    [Serializable]
    public abstract class UsableWithExposedRadius : Usable
    {
        /// <summary>
        /// Fixed identifier returned by GetTypeID for this class.
        /// </summary>
        public static readonly Guid TypeID = new Guid("a94c6973-b084-4ae3-8a82-adf2e13f40ff");

        public const int SaveVersion = 1;

        [NonSerialized]
        private int
            m_loadVersion = 0;
        
        /// <summary>
        /// FormerlySerializedAs lets Unity load values saved under the field name InteractRadius
        /// into UseRadius.
        /// </summary>
        [Header("Interaction")]
        [Tooltip("If the user is within this radius when the object is clicked, they can use it.")]
        [FormerlySerializedAs("InteractRadius")]
        public float UseRadius = 5.0f;

        [Tooltip("If the user is outside the UsableRadius when the object is clicked, they will path within this distance before using it.")]
        public float ArrivalDistance;

        protected UsableWithExposedRadius()
            : base()
        {
        }

        public override Guid GetTypeID()
        {
            return TypeID;
        }

        public override int GetSaveVersion()
        {
            return UsableWithExposedRadius.SaveVersion;
        }

        public override void Save(BinaryWriter writer)
        {
            PersistentUtils.WriteInt(writer, base.GetSaveVersion());
            base.Save(writer);
        }

        public override void SaveJson(System.Text.StringBuilder writer)
        {
            base.SaveJson(writer);
        }

        /// <summary>
        /// Only version 1 is accepted, and any other number throws. m_loadVersion keeps the number
        /// passed in.
        /// </summary>
        public override void Load(BinaryReader reader, int version)
        {
            m_loadVersion = version;

            switch(m_loadVersion)
            {
                case 1:
                    LoadVersion1(reader);
                    break;
                
                default:
                    throw new Exception("Invalid version number " + version.ToString() + " passed into UsableWithExposedRadius.");
            }
        }

        public override void LoadJson(JsonTextReader jsonReader)
        {
        }

        /// <summary>
        /// Reads the base version that Save wrote first and passes it to the base Load, so both
        /// methods must keep this order.
        /// </summary>
        private void LoadVersion1(BinaryReader reader)
        {
            int baseVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);
        }

        [Serializable]
        class PersistentData
        {
            public PersistentData() { }
        }

        #region Attributes
        public override float UsableRadius
        {
            get
            {
                return UseRadius;
            }
        }
        public override float ArrivalRadius
        {
            get
            {
                return ArrivalDistance;
            }
        }
        #endregion

        public override void CacheComponents()
        {
            base.CacheComponents();
        }
    }
}
