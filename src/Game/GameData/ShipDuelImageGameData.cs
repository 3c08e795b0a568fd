// GAMEDATAOBJECT: This file defines a GameData object, which loads the attuned Data
//
// To use, this script must be a component.
// 
// NOTE: This file is auto-generated. Only code added in-between the regions will be maintained.
// Last auto-generated on 9/28/2019 12:02:40 PM
using UnityEngine;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Record whose data sits in a ShipDuelImageComponent. DataTypeID must hold the same GUID that
    /// ShipDuelImageGameDataReference lists in its type array.
    /// </summary>
    public class ShipDuelImageGameData : GameDataObject
    {

#region STATIC_DECLARATIONS
        public const string DataTypeID="7ff0e0a5-a6df-4e82-ba5f-27db9f0068bb";
        public const string BundleName="ships";
        
        /// <summary>
        /// An empty object, useful for initializing (so you don't need null checks everywhere)
        /// </summary>
        static ShipDuelImageGameData s_empty;
        /// <summary>
        /// Hides the base Empty with a typed instance that is built on first read and then reused.
        /// Every failed reference of this type receives this same object, so changes to it show up
        /// everywhere.
        /// </summary>
        public static new ShipDuelImageGameData Empty {
            get {
                if (s_empty==null) {
                    s_empty=new ShipDuelImageGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                
                return s_empty;
            }
        }
#endregion // STATIC_DECLARATIONS

#region DATACOMPONENT_DECLARATIONS

        /// <summary>
        /// Ship duel image link
        /// </summary>
        public ShipDuelImageComponent ShipDuelImageComponent { get; private set; }
#endregion // DATACOMPONENT_DECLARATIONS


#region PROPERTIES
        public ShipDuelDamageImage[] Images
        {
            get
            {
                return ShipDuelImageComponent.Images;
            }
            
        }
        
        public ShipType ShipType
        {
            get
            {
                return ShipDuelImageComponent.ShipType;
            }
            
        }
#endregion // PROPERTIES

#region CONSTRUCTORS
        /// <summary>
        /// Base links are assigned first. A missing component is replaced with
        /// ShipDuelImageComponent.Empty instead of being left null, so Images and ShipType have an
        /// object to read from.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();
        
            ShipDuelImageComponent=GetComponent(typeof(ShipDuelImageComponent)) as ShipDuelImageComponent;
            if (ShipDuelImageComponent==null)
                ShipDuelImageComponent=ShipDuelImageComponent.Empty;
        }
#endregion // CONSTRUCTORS

#region MANUAL

#endregion // MANUAL
    }
}
