/*
 * Holds the chatter event list and the chatter cooldown sets for audio, each in its own component.
 * AssignComponentLinks links both and substitutes each component's Empty when it is missing, so
 * the array properties always have a component to read. Instance caches the first object of this
 * type found by ResourceManager, and Empty is a placeholder built on first use.
 */
namespace Game.GameData
{
    public class ChatterEventsGameData : Onyx.GameDataObject
    {
        public const string DataTypeID = "f47ab116-79f1-4a7a-9d9e-fe631ef31364";
        public const string BundleName = "audio";
  
        public ChatterEventComponent ChatterEventComponent { get; private set; }
        public ChatterCooldownSetsComponent ChatterCooldownSetsComponent { get; private set; }

        public ChatterEvent[] ChatterEvents { get { return ChatterEventComponent.ChatterEvents; } }
        public ChatterCooldownSet[] CooldownSets { get { return ChatterCooldownSetsComponent.CooldownSets; } }

        private static ChatterEventsGameData s_empty;
        public static ChatterEventsGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ChatterEventsGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// Stays null and is looked up again on each read until ResourceManager returns an object.
        /// </summary>
        private static ChatterEventsGameData s_instance;
        public static ChatterEventsGameData Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = ResourceManager.GetFirstGameDataObject<ChatterEventsGameData>();
                }
                return s_instance;
            }
        }

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            ChatterEventComponent = GetComponent(typeof(ChatterEventComponent)) as ChatterEventComponent;
            // The namespace-qualified name reads Empty from the component type rather than from
            // the property of the same name. The two links are independent, so one can be real
            // while the other is the placeholder.
            if (ChatterEventComponent == null) { ChatterEventComponent = Game.GameData.ChatterEventComponent.Empty; }

            ChatterCooldownSetsComponent = GetComponent(typeof(ChatterCooldownSetsComponent)) as ChatterCooldownSetsComponent;
            if (ChatterCooldownSetsComponent == null) { ChatterCooldownSetsComponent = Game.GameData.ChatterCooldownSetsComponent.Empty; }
        }
    }
}
