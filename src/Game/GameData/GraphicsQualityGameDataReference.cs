/*
 * Serializable reference that holds the Guid of a graphics quality preset and resolves it to a
 * GraphicsQualityGameData only when first needed. AssignReference does the ResourceManager lookup
 * and substitutes GraphicsQualityGameData.Empty when nothing of that type is found, so Data and
 * GraphicsQualityComponent then return that shared empty preset. The setting properties all read
 * through GraphicsQualityComponent and so share that lazy path.
 */
using System;
using Onyx;
using Game;

namespace Game.GameData
{
    [Serializable]
    public class GraphicsQualityGameDataReference : GameDataReference
    {
        /// <summary>
        /// Set by AssignReference; once set, later reads skip the lookup.
        /// </summary>
        private GraphicsQualityGameData m_data;

        public GraphicsQualityGameDataReference()
        {
        }

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override GameDataObject GetGameDataObject()
        {
            return this.Data;
        }

        public GraphicsQualityGameData Data
        {
            get
            {
                if( m_data != null )
                {
                    return m_data;
                }

                // Only the first access pays for the lookup; afterwards the cached object is
                // returned.
                AssignReference();

                return m_data;
            }
        }

        public override void AssignReference()
        {
            base.AssignReference();

            // A found object of a different type becomes null through the `as` cast and takes the
            // same fallback as a missing one.
            m_data = ResourceManager.GetGameDataObject( ID ) as GraphicsQualityGameData;

            if( m_data == null )
            {
                m_data = GraphicsQualityGameData.Empty;

                // Clearing ID happens only while the game runs; in the editor the unresolved ID is
                // kept.
                if( UnityEngine.Application.isPlaying )
                {
                    ID = Guid.Empty;
                }
            }
        }

        public GraphicsQualityComponent GraphicsQualityComponent
        {
            get
            {
                if( m_data != null )
                {
                    return m_data.GraphicsQualityComponent;
                }

                AssignReference();

                return m_data.GraphicsQualityComponent;
            }
        }

        /// <summary>
        /// Pass-throughs to the resolved component; the values live on the data object and none are
        /// stored here.
        /// </summary>
        public int SortOrder { get { return GraphicsQualityComponent.SortOrder; }}

        public int DisplayName { get { return GraphicsQualityComponent.DisplayName; }}
        public string GetDisplayName()
        {
            return GraphicsQualityComponent.GetDisplayName();
        }

        public string GetDisplayName( Gender gender )
        {
            return GraphicsQualityComponent.GetDisplayName( gender );
        }

        public int MSAA { get { return GraphicsQualityComponent.MSAA; }}

        public bool Glow { get { return GraphicsQualityComponent.Glow; }}

        public bool AO { get { return GraphicsQualityComponent.AO; }}

        public bool HQShadows { get { return GraphicsQualityComponent.HQShadows; }}

        public bool Buoyancy { get { return GraphicsQualityComponent.Buoyancy; }}

        public bool Wildlife { get { return GraphicsQualityComponent.Wildlife; }}

        public bool WeatherEffects { get { return GraphicsQualityComponent.WeatherEffects; }}

        public bool Lighting { get { return GraphicsQualityComponent.Lighting; }}

        public bool HairTransparency { get { return GraphicsQualityComponent.HairTransparency; }}

        public bool FXAA { get { return GraphicsQualityComponent.FXAA; }}

        public bool FootstepEffects { get { return GraphicsQualityComponent.FootstepEffects; }}

        public bool Vegetation { get { return GraphicsQualityComponent.Vegetation; }}

        /// <summary>
        /// The same ID string as GraphicsQualityGameData.DataTypeID.
        /// </summary>
        private static Guid[] s_dataTypeIDs = new Guid[]
        {
            new Guid("39999385-ea9f-4b60-b542-689082f08258"),
        };
    }
}
