/*
 * Lazily resolves a serialized GUID into an AICustomizationConditionalsGameData and forwards its
 * component and Conditionals. The first read of Data or of the component runs AssignReference.
 * That call caches either the looked-up object or the shared Empty object, so later reads skip the
 * lookup.
 */
namespace Game.GameData
{
    [System.Serializable]
    public class AICustomizationConditionalsGameDataReference : Onyx.GameDataReference
    {
        public AICustomizationConditionalsGameDataReference()
        {
        }

        public override System.Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override Onyx.GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public AICustomizationConditionalsGameData Data
        {
            get {
                if ( m_data != null )
                {
                    return m_data;
                }

                AssignReference();
                return m_data;
            }
        }

        public override void AssignReference()
        {
            base.AssignReference();

            m_data = Game.ResourceManager.GetGameDataObject( ID ) as AICustomizationConditionalsGameData;
            if ( m_data == null )
            {
                m_data = AICustomizationConditionalsGameData.Empty;

                // When nothing of this type is found, play mode clears the stored ID. In the
                // editor the ID is kept, so a later AssignReference looks up the same ID again.
                if ( UnityEngine.Application.isPlaying )
                {
                    ID = System.Guid.Empty;
                }
            }
        }

        /// <summary>
        /// The single accepted data type, taken from the data class's DataTypeID constant.
        /// </summary>
        private static System.Guid[] s_dataTypeIDs = { new System.Guid( Game.GameData.AICustomizationConditionalsGameData.DataTypeID ) };

        private AICustomizationConditionalsGameData m_data;

          public Game.GameData.AICustomizationConditionalsComponent AICustomizationConditionalsComponent { get {
            if ( m_data != null ) { return m_data.AICustomizationConditionalsComponent; }
            AssignReference();
            return m_data.AICustomizationConditionalsComponent; } }

      public Game.GameData.PlayerUsableScript[] Conditionals => this.AICustomizationConditionalsComponent.Conditionals; 
  }
}
