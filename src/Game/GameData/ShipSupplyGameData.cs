/*
 * Game data for a ship supply: its type, display name, icon path and linked glossary entry come
 * from a ShipSupplyComponent linked by AssignComponentLinks. ShipSupplyComponent.Empty is the
 * fallback when that component is missing. The class serves UI as an icon, display name and
 * tooltip source: the icon maps to a sprite in the game-system atlas and the tooltip text comes
 * from the glossary entry.
 */
using Onyx;
using System;
using System.IO;
using Game.UI;

namespace Game.GameData
{
    public class ShipSupplyGameData : GameDataObject, IIcon, IDisplayName, IAbilityTooltipContent
    {
        public ShipSupplyComponent ShipSupplyComponent { get; private set; }

        public ShipSupplyType Type { get { return ShipSupplyComponent.Type; } }

        public int DisplayName { get { return ShipSupplyComponent.DisplayName; } }
        public string GetDisplayName()
        {
            return ShipSupplyComponent.GetDisplayName();
        }
        
        public string GetDisplayName(Gender gender)
        {
            return ShipSupplyComponent.GetDisplayName(gender);
        }
        
        
        public string Icon { get { return ShipSupplyComponent.Icon; } }

        public GlossaryEntryGameData GlossaryEntry { get { return ShipSupplyComponent.GlossaryEntry; } }

        public Guid GlossaryEntryID { get { return ShipSupplyComponent.GlossaryEntryID; } }

        public const string DataTypeID = "acd92535-4402-48a0-b698-801468c4e7cd";
        public const string BundleName = "ships";

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            this.ShipSupplyComponent = GetComponent(typeof(ShipSupplyComponent)) as ShipSupplyComponent;
            
            if (this.ShipSupplyComponent == null)
            {
                this.ShipSupplyComponent = Game.GameData.ShipSupplyComponent.Empty;
            }
        }

		public static ShipSupplyGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipSupplyGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Returns the parameterless display name, so the gender argument does not change the
		/// result.
		/// </summary>
		public string GetName( Gender gender )
		{
			return GetDisplayName();
		}

        /// <summary>
        /// The sprite name is the icon path's file name without folder or extension, e.g.
        /// "Supplies/food.png" becomes "food"; it is looked up in UIAtlasManager's GameSystemIcons
        /// atlas.
        /// </summary>
        public SpriteKey GetSpriteIcon()
        {
            return new SpriteKey( SingletonBehavior<UIAtlasManager>.Instance.GameSystemIcons, Path.GetFileNameWithoutExtension( Icon ) );
        }

        /// <summary>
        /// Delegates entirely to GlossaryEntry, and throws if GlossaryEntry is null.
        /// </summary>
        public string GetTooltipContent( UnityEngine.GameObject owner, bool advancedMode )
        {
            return GlossaryEntry.GetTooltipContent( owner, advancedMode );
        }

        private static ShipSupplyGameData s_empty;
    }
}
