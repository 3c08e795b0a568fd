/*
 * A serializable reference that turns a stored GUID into a ship captain data object on first use
 * and passes the captain component's fields through as properties. Data and ShipCaptainComponent
 * both call AssignReference when no object is cached yet. AssignReference looks the ID up in the
 * resource manager; if that fails, it stores the shared empty object instead. While the game is
 * playing, a failed lookup also clears the ID.
 */
namespace Game.GameData
{
    [System.Serializable]
    public class ShipCaptainGameDataReference : Onyx.GameDataReference
    {
        private ShipCaptainGameData m_data;

        public ShipCaptainGameDataReference()
        {
        }

        /// <summary>
        /// Returns the same static array to every instance, so a caller that writes into it changes
        /// it for all references of this type.
        /// </summary>
        public override System.Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override Onyx.GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public ShipCaptainGameData Data
        {
            get
            {
                if (m_data != null)
                {
                    return m_data;
                }
                // The first read resolves and caches the object; later reads return the cache with
                // no further lookup.
                AssignReference();
                return m_data;
            }
        }

        public override void AssignReference()
        {
            base.AssignReference();

            // The as cast gives null both for an unknown ID and for an object of another type, so
            // either case falls back to the empty object.
            m_data = Game.ResourceManager.GetGameDataObject(ID) as Game.GameData.ShipCaptainGameData;
            if (m_data == null)
            {
                // make sure we always have a valid data object, so calls don't fail.
                m_data = Game.GameData.ShipCaptainGameData.Empty;

                // clear out the ID so we don't export it.
                if (UnityEngine.Application.isPlaying)
                {
                    // Outside play mode the unresolved ID is kept, so the reference still holds it
                    // in the editor.
                    ID = System.Guid.Empty;
                }
            }
        }

        public Game.GameData.ShipCaptainComponent ShipCaptainComponent
        {
            get
            {
                if (m_data != null)
                {
                    return m_data.ShipCaptainComponent;
                }
                AssignReference();
                // Same lazy resolution as Data, but returns the component of the resolved object.
                return m_data.ShipCaptainComponent;
            }
        }

        /// <summary>
        /// Each property below reads through ShipCaptainComponent, so whichever one is read first
        /// triggers the lookup.
        /// </summary>
        public Game.GameData.ShipGameData Ship { get {return this.ShipCaptainComponent.Ship; } }
        public System.Guid ShipID { get {return this.ShipCaptainComponent.ShipID; } }
        public Game.GameData.ShipCrewTraitGameData Trait { get {return this.ShipCaptainComponent.Trait; } }
        public System.Guid TraitID { get {return this.ShipCaptainComponent.TraitID; } }
        public string CaptainPrefab { get {return this.ShipCaptainComponent.CaptainPrefab; } }
        public Game.GameData.FactionGameData Faction { get {return this.ShipCaptainComponent.Faction; } }
        public System.Guid FactionID { get {return this.ShipCaptainComponent.FactionID; } }
        public System.Collections.Generic.List<Game.GameData.ShipCrewPersonalityGameData> Personalities { get {return this.ShipCaptainComponent.Personalities; } }
        public Game.AI.ShipDuelAIWeights AIWeights { get {return this.ShipCaptainComponent.AIWeights; } }
        public Game.GameData.LootListGameData ShipSunkLootList { get {return this.ShipCaptainComponent.ShipSunkLootList; } }
        public System.Guid ShipSunkLootListID { get {return this.ShipCaptainComponent.ShipSunkLootListID; } }
        public float TetherDistance { get {return this.ShipCaptainComponent.TetherDistance; } }
        public float TriggerDistance { get {return this.ShipCaptainComponent.TriggerDistance; } }
        public float PerceptionDistance { get {return this.ShipCaptainComponent.PerceptionDistance; } }
        public Game.GameData.MoverGameData MoverReference { get {return this.ShipCaptainComponent.MoverReference; } }
        public System.Guid MoverReferenceID { get {return this.ShipCaptainComponent.MoverReferenceID; } }
        public OEIFormats.FlowCharts.ConditionalExpression Conditionals { get {return this.ShipCaptainComponent.Conditionals; } }
        public string PointOfInterestIcon { get {return this.ShipCaptainComponent.PointOfInterestIcon; } }
        static System.Guid[] s_dataTypeIDs = new System.Guid[] { (new System.Guid("8bad429f-54c8-4661-9283-6dcafb9ccf16"))};
    }
} // namespace Game.GameData
