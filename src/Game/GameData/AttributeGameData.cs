using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// One character attribute (might, constitution ...): its names and icon. CustomGameDataLookup finds it by Type.
    /// </summary>
    public class AttributeGameData : GameDataObject, IDisplayName, IIcon
    {
        public const string DataTypeID = "34dd779b-a225-4a7b-95e9-55e555b13203";

        public AttributeGameData()
            : base()
        {
        }

        private static AttributeGameData s_empty;
        public static AttributeGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttributeGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public AttributeComponent AttributeComponent { get; private set; }

        public AttributeType Type { get { return AttributeComponent.Type; } }
        public int DisplayName { get { return AttributeComponent.DisplayName; } }
        public string GetDisplayName() { return AttributeComponent.GetDisplayName(); }
        public string GetDisplayName(Gender gender) { return AttributeComponent.GetDisplayName(gender); }
        public int Description { get { return AttributeComponent.Description; } }
        public string GetDescription() { return AttributeComponent.GetDescription(); }
        public string Icon { get { return AttributeComponent.Icon; } }
        public GlossaryEntryGameData GlossaryEntry { get { return AttributeComponent.GlossaryEntry; } }

        public SpriteKey GetSpriteIcon()
        {
            // Only the file name without extension is the sprite key in the system icon atlas.
            return new SpriteKey(SingletonBehavior<Game.UI.UIAtlasManager>.Instance.GameSystemIcons, System.IO.Path.GetFileNameWithoutExtension(Icon));
        }

        /// <summary>
        /// The attribute an attribute record stands for.
        /// </summary>
        public static implicit operator AttributeType(AttributeGameData attributeGameData)
        {
            return attributeGameData.Type;
        }

        public string GetName(Gender gender)
        {
            return GetDisplayName(gender);
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            AttributeComponent = GetComponent(typeof(AttributeComponent)) as AttributeComponent;
            if (AttributeComponent == null)
            {
                AttributeComponent = Game.GameData.AttributeComponent.Empty;
            }
        }
    }
}
