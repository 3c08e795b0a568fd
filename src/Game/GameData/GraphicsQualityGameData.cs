/*
 * Game data object for one graphics quality preset. AssignComponentLinks finds its
 * GraphicsQualityComponent, and every setting property then reads from it; if no such component is
 * attached, GraphicsQualityComponent.Empty is used instead. Presets are ordered by SortOrder
 * through CompareTo, and ToString prints the display name.
 */
using Onyx;
using System;

namespace Game.GameData
{
    public class GraphicsQualityGameData : GameDataObject, IComparable<GraphicsQualityGameData>, IDisplayName
    {
        /// <summary>
        /// Null until AssignComponentLinks runs, so the properties below throw
        /// NullReferenceException if read before it.
        /// </summary>
        public GraphicsQualityComponent GraphicsQualityComponent { get; private set; }

        public int SortOrder { get { return GraphicsQualityComponent.SortOrder; } }

        public int DisplayName { get { return GraphicsQualityComponent.DisplayName; } }
        public string GetDisplayName()
        {
            return GraphicsQualityComponent.GetDisplayName();
        }

        public string GetDisplayName(Gender gender)
        {
            return GraphicsQualityComponent.GetDisplayName(gender);
        }

        public int MSAA { get { return GraphicsQualityComponent.MSAA; } }

        public bool Glow { get { return GraphicsQualityComponent.Glow; } }

        public bool AO { get { return GraphicsQualityComponent.AO; } }

        public bool HQShadows { get { return GraphicsQualityComponent.HQShadows; } }

        public bool Buoyancy { get { return GraphicsQualityComponent.Buoyancy; } }

        public bool Wildlife { get { return GraphicsQualityComponent.Wildlife; } }

        public bool WeatherEffects { get { return GraphicsQualityComponent.WeatherEffects; } }

        public bool Lighting { get { return GraphicsQualityComponent.Lighting; } }

        public bool HairTransparency { get { return GraphicsQualityComponent.HairTransparency; } }

        public bool FXAA { get { return GraphicsQualityComponent.FXAA; } }

        public bool FootstepEffects { get { return GraphicsQualityComponent.FootstepEffects; } }

        public bool Vegetation { get { return GraphicsQualityComponent.Vegetation; } }

        public const string DataTypeID = "39999385-ea9f-4b60-b542-689082f08258";

        public const string BundleName = "global";

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            // Base links are assigned first; the `as` cast yields null for a missing component,
            // which the next check replaces.
            this.GraphicsQualityComponent = GetComponent(typeof(GraphicsQualityComponent)) as GraphicsQualityComponent;
            
            if (this.GraphicsQualityComponent == null)
            {
                this.GraphicsQualityComponent = Game.GameData.GraphicsQualityComponent.Empty;
            }
        }

		/// <summary>
		/// Created on first read and then shared by every caller; InitEmptyGameDataObject runs once
		/// on it.
		/// </summary>
		public static GraphicsQualityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GraphicsQualityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public string GetName( Gender gender )
		{
			return GetDisplayName( gender );
		}

        /// <summary>
        /// Orders by SortOrder ascending: a preset with SortOrder 1 compared to one with 3 gives a
        /// negative result, so it sorts first. A null other throws.
        /// </summary>
        public int CompareTo(GraphicsQualityGameData other)
        {
            return SortOrder.CompareTo(other.SortOrder);
        }

        /// <summary>
        /// Uses the parameterless display name, so no gender is applied.
        /// </summary>
        public override string ToString()
        {
            return GetDisplayName();
        }

        private static GraphicsQualityGameData s_empty;
    }
}
