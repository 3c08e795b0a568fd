using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Represents the a CustomAISupportedTargetingFiltersForAbilityGameData Object. This GameData extends GameDataObject and wraps a
    /// CustomAISupportedTargetingFiltersForAbilityComponent that contains a list of supported AI targeting filters for a given Target Type or Forced Attack Target result
    /// </summary>
    public class CustomAISupportedTargetingFiltersForAbilityGameData : GameDataObject
    {
        /// <summary>
        /// Unique identifier for this GameData type
        /// </summary>
        public const string DataTypeID = "308a8e2f-9c25-45c1-a1df-d0de4b4796c4";
        /// <summary>
        /// The game data bundle associated with this Game Data type
        /// </summary>
        public const string BundleName = "gui";
        /// <summary>
        /// Empty Gamedata object used for null references
        /// </summary>
        static CustomAISupportedTargetingFiltersForAbilityGameData s_empty;
        /// <summary>
        /// A static instance of this GameData, used to simplify access the supported filter lists for ability type and forced task results
        /// </summary>
        static CustomAISupportedTargetingFiltersForAbilityGameData s_instance;
        /// <summary>
        /// Component that stores the targeting mappings for supported targeting filters per ability type and forced attack result
        /// </summary>
        public CustomAISupportedTargetingFiltersForAbilityComponent CustomAISupportedTargetingFiltersForAbilityComponent { get; private set; }
        #region CustomAISupportedTargetingFiltersForAbilityComponent properties

        /// <summary>
        /// An empty instance int the CustomAISupportedTargetingFiltersForAbilityGameData class
        /// </summary>
        public static CustomAISupportedTargetingFiltersForAbilityGameData Empty
        {
            get
            {
                // The empty instance is created on first use and then shared.
                if (s_empty == null)
                {
                    s_empty = new CustomAISupportedTargetingFiltersForAbilityGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// An static instance of this type so that we can easily access this loaded type
        /// </summary>
        public static CustomAISupportedTargetingFiltersForAbilityGameData Instance
        {
            get
            {
                // This lookup repeats on each access until it finds an object. After that the
                // first object found stays cached for the rest of the run, and any other loaded
                // objects of this type are never returned here.
                if (s_instance == null)
                {
                    // This must run after the game data is loaded. Until then the lookup can
                    // return null, and the next access tries again.
                    s_instance = ResourceManager.GetFirstGameDataObject<CustomAISupportedTargetingFiltersForAbilityGameData>();
                }
                return s_instance;
            }
        }
        /// <summary>List of the forced attack task results supported by AI targeting filters </summary>
        public SupportedTargetingFiltersForAttackedForcedTarget[] AttackForcedTargetMappings { get { return CustomAISupportedTargetingFiltersForAbilityComponent.AttackForcedTargetMappings; } }
        /// <summary>List of the ability target types supported by AI targeting filters </summary>
        public SupportedTargetingFiltersForTargetType[] TargetTypeMappings { get { return CustomAISupportedTargetingFiltersForAbilityComponent.TargetTypeMappings; } }


        #endregion CustomAISupportedTargetingFiltersForAbilityComponent properties

        /// <summary>
        /// Initializes the data object.
        /// </summary>
        public CustomAISupportedTargetingFiltersForAbilityGameData()
            : base()
        {
        }

        /// <summary>
        /// Assigns already loaded component references based on previously loaded component IDs. PRECONDITION: When called
        /// all IGameDataComponents their respective references are valid and previously loaded.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            // A missing or differently typed component comes back as null here.
            CustomAISupportedTargetingFiltersForAbilityComponent = GetComponent(typeof(CustomAISupportedTargetingFiltersForAbilityComponent)) as CustomAISupportedTargetingFiltersForAbilityComponent;
            if (CustomAISupportedTargetingFiltersForAbilityComponent == null)
            {
                // The Empty fallback lets the two mapping arrays be read without a null check on
                // the component.
                CustomAISupportedTargetingFiltersForAbilityComponent = Game.GameData.CustomAISupportedTargetingFiltersForAbilityComponent.Empty;
            }
        }
    }
}
