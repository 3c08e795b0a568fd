/*
 * Wraps an affliction type record whose values all live on an attached AfflictionTypeComponent.
 * AssignComponentLinks finds that component, or substitutes a placeholder, and the display, icon,
 * attribute, counter and affliction-list members forward to it. This method must run before any
 * forwarding member is read. On top of the forwarded values, the class adds helpers for name and
 * icon checks and for building an ability-atlas sprite key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Represents an affliction typing/relationship - at the moment was only defined by fire ice
    /// </summary>
    public class AfflictionTypeGameData : GameDataObject, IDisplayName, IIcon
    {
        /// <summary>
        /// Fixed identifiers for this data type and its bundle.
        /// </summary>
        public const string DataTypeID = "7e2ef43a-1bbc-4ed1-baf6-6c69412b2132";
        public const string BundleName = "statuseffects";

        public AfflictionTypeGameData() {}

        static AfflictionTypeGameData s_empty;
        /// <summary>
        /// Lazily built placeholder, set up through InitEmptyGameDataObject rather than
        /// InitEmptyComponent because this is a whole data object.
        /// </summary>
        public static AfflictionTypeGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AfflictionTypeGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// Null until AssignComponentLinks runs, and every forwarding member below dereferences it.
        /// </summary>
        public AfflictionTypeComponent AfflictionTypeComponent { get; private set; }
        public int DisplayName { get { return AfflictionTypeComponent.DisplayName; } }
        public string GetDisplayName() { return AfflictionTypeComponent.GetDisplayName(); }
        public string GetDisplayName(Gender gender) 
            { return AfflictionTypeComponent.GetDisplayName(gender); }
        public string Icon { get { return AfflictionTypeComponent.Icon; } }


        /// <summary>
        /// The attribute associated with this effect (for instance, "Fire Resist". Will be null if there isn't one.
        /// </summary>
        public AttributeGameData AssociatedAttribute { get { return AfflictionTypeComponent.AssociatedAttribute; } }

        public Guid AssociatedAttributeID { get { return AfflictionTypeComponent.AssociatedAttributeID; } }
        public AfflictionTypeGameData HardCountersType { get { return AfflictionTypeComponent.HardCountersType; } }
        public Guid HardCountersTypeID { get { return AfflictionTypeComponent.HardCountersTypeID; } }

        public List<AfflictionGameData> Afflictions { get { return AfflictionTypeComponent.Afflictions; } }

        /// <summary>
        /// The base links must be assigned first, so that GetComponent can find attached
        /// components. If no AfflictionTypeComponent is attached, the shared placeholder is used
        /// instead.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();
            AfflictionTypeComponent = GetComponent(typeof(AfflictionTypeComponent)) as AfflictionTypeComponent;
            if(AfflictionTypeComponent == null)
                AfflictionTypeComponent = Game.GameData.AfflictionTypeComponent.Empty;
        }

        /// <summary>
        /// A non-negative string ID counts as a name; for example, -1 returns false.
        /// </summary>
        public bool HasName()
        {
            return DisplayName >= 0;
        }
        
        public bool HasIcon()
        {
            return !string.IsNullOrEmpty(Icon);
        }

        /// <summary>
        /// True only when both an icon path and a name ID are present.
        /// </summary>
        public bool HasAdvancedMode { get { return this.HasIcon() && this.HasName(); } }


        public string GetName(Gender gender)
        {
            return this.GetDisplayName(gender);
        }
        

        /// <summary>
        /// Strips the directory and extension from Icon, so "icons/frost.png" becomes the sprite
        /// name "frost" in the AbilityIcons atlas. UIAtlasManager.Instance must exist when this is
        /// called.
        /// </summary>
        public SpriteKey GetSpriteIcon() {
            return new SpriteKey(UI.UIAtlasManager.Instance.AbilityIcons, Path.GetFileNameWithoutExtension(this.Icon));
        }
    }
}
