// DATAREFERENCE: This class is auto-generated. It references a GameData object, but can be configured
// to load/cache the GameData. Set SerializeGameData to "true" to serialize/cache the GameData
// Last auto-generated on 5/31/2019 12:39:50 AM

using UnityEngine;
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Typed handle to a ShipDuelEventGameData record. It resolves the ID on first access, caches
    /// the result in m_data, and substitutes the shared Empty record when the ID does not resolve.
    /// </summary>
    [System.Serializable]
    public class ShipDuelEventGameDataReference : GameDataReference
    {
        // Cached object
        private ShipDuelEventGameData m_data = null;
        
 
        #region CONSTRUCTORS
        /// <summary>
        /// Constructor
        /// </summary>
        public ShipDuelEventGameDataReference()
        {
            
        }
        #endregion // CONSTRUCTORS

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override GameDataObject GetGameDataObject()
        {
            return Data;
        }

        /// <summary>
        /// Never returns null after the first read. Later reads reuse the cached object without
        /// another lookup.
        /// </summary>
        public ShipDuelEventGameData Data
        {
            get
            {
                if (m_data != null) return m_data;
                AssignReference();
                return m_data;
            }
        }
        
        /// <summary>
        /// The base class runs before the lookup. The "as" cast returns null for an unknown ID as
        /// well as for a record of a different type, and both fall back to Empty.
        /// </summary>
        public override void AssignReference()
        {
            base.AssignReference();
            m_data = ResourceManager.GetGameDataObject(ID) as ShipDuelEventGameData;
            if (m_data == null) {
                m_data = ShipDuelEventGameData.Empty;
                
                // In play mode the unresolved ID becomes Guid.Empty, so a test on ID distinguishes
                // a real event from the fallback. In the editor the ID is left as authored.
                if (Application.isPlaying)
                    ID = Guid.Empty;
            }
        }
        
        /// <summary>
        /// Duplicates the lazy load from Data. After AssignReference, m_data holds the record or
        /// Empty, so the final access cannot hit null.
        /// </summary>
        public ShipDuelEventComponent ShipDuelEventComponent
        {
            get
            {
                if (m_data != null)
                    return m_data.ShipDuelEventComponent;

                AssignReference();
                return m_data.ShipDuelEventComponent;
            }
        }

        /// <summary>
        /// Display name for this duel event. This is the event card shown at start. To get this text, first get from localization
        /// </summary>
        public System.Int32 DisplayName
        {
            // An integer localization key for the start card; GetDisplayName returns the text.
            get
            {
                return ShipDuelEventComponent.DisplayName;
            }
        }
        public System.String GetDisplayName()
        {
            return ShipDuelEventComponent.GetDisplayName();
        }
        public System.String GetDisplayName(Gender gender)
        {
            return ShipDuelEventComponent.GetDisplayName(gender);
        }

        /// <summary>
        /// Notification Header Text
        /// </summary>
        public System.Int32 ApplicationNotification
        {
            // Also a localization key; use GetApplicationNotification for the header string.
            get
            {
                return ShipDuelEventComponent.ApplicationNotification;
            }
        }
        public System.String GetApplicationNotification()
        {
            return ShipDuelEventComponent.GetApplicationNotification();
        }
        public System.String GetApplicationNotification(Gender gender)
        {
            return ShipDuelEventComponent.GetApplicationNotification(gender);
        }

        /// <summary>
        /// Location on the ship for this event
        /// </summary>
        public ShipLocation Location
        {
            get
            {
                return ShipDuelEventComponent.Location;
            }
        }

        /// <summary>
        /// Duel events that this event supersedes
        /// </summary>
        public List<ShipDuelEventGameData> Supersedes
        {
            // Holds event records themselves, not references to them.
            get
            {
                return ShipDuelEventComponent.Supersedes;
            }
        }

        /// <summary>
        /// Icon resource ID
        /// </summary>
        public System.String Icon
        {
            get
            {
                return ShipDuelEventComponent.Icon;
            }
        }

        /// <summary>
        /// Amount of crew is needed to operate special actions
        /// </summary>
        public System.Int32 CrewCapacity
        {
            get
            {
                return ShipDuelEventComponent.CrewCapacity;
            }
        }

        /// <summary>
        /// How many nautical turns remain
        /// </summary>
        public System.Int32 TurnsToResolve
        {
            get
            {
                return ShipDuelEventComponent.TurnsToResolve;
            }
        }

        /// <summary>
        /// Effect hints
        /// </summary>
        public ShipDuelEventEffect[] Effects
        {
            get
            {
                return ShipDuelEventComponent.Effects;
            }
        }

        /// <summary>
        /// Effects applied immediately on resolve
        /// </summary>
        public ShipDuelEventEffect[] OnResolveEffects
        {
            // Kept apart from Effects: per the summaries, Effects are hints while these are
            // applied on resolve.
            get
            {
                return ShipDuelEventComponent.OnResolveEffects;
            }
        }

        /// <summary>
        /// Audio event to trigger on "started" state
        /// </summary>
        public System.String AudioEventStart
        {
            get
            {
                return ShipDuelEventComponent.AudioEventStart;
            }
        }

        /// <summary>
        /// Audio event to fire on "reached max turns" state
        /// </summary>
        public System.String AudioEventResolved
        {
            get
            {
                return ShipDuelEventComponent.AudioEventResolved;
            }
        }

        /// <summary>
        /// Audio event to fire on "applied" state
        /// </summary>
        public System.String AudioEventApplied
        {
            get
            {
                return ShipDuelEventComponent.AudioEventApplied;
            }
        }

        /// <summary>
        /// Audio to play during part 2, after vertical drumroll is playing
        /// </summary>
        public System.String AudioEventProgress
        {
            get
            {
                return ShipDuelEventComponent.AudioEventProgress;
            }
        }

        /// <summary>
        /// If defined, this will be the looping state
        /// </summary>
        public System.String AudioEventLoop
        {
            get
            {
                return ShipDuelEventComponent.AudioEventLoop;
            }
        }

        /// <summary>
        /// Fade-out time for the looping audio
        /// </summary>
        public System.Single AudioEventLoopFadeOut
        {
            // Applies to the loop named by AudioEventLoop.
            get
            {
                return ShipDuelEventComponent.AudioEventLoopFadeOut;
            }
        }

        /// <summary>
        /// The type GUID returned by GetDataTypes. This static array is shared by every event
        /// handle, so editing it would affect every instance.
        /// </summary>
        private static Guid[] s_dataTypeIDs = new Guid[] {
            new Guid("63240aac-523a-488e-8934-6d4988de9b9a"),
         };
    }
}
