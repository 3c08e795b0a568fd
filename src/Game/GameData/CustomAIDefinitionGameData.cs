using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Represnts the header for the an AI Definition GameData object. This GameData extends GameDataObject
    /// and wraps a CustomAIDefinitionComponent which holds the AI definition data
    /// </summary>
    public class CustomAIDefinitionGameData : GameDataObject
    {
        /// <summary>
        /// Unique identifier for this GameData type
        /// </summary>
        public const string DataTypeID = "9b4d7b92-13ba-413d-b4fd-c2950741be2b";
        /// <summary>
        /// The game data bundle associated with this Game Data type
        /// </summary>
        public const string BundleName = "ai";
        /// <summary>
        /// Empty Gamedata object used for null references
        /// </summary>
        private static CustomAIDefinitionGameData s_empty;
        /// <summary>
        /// Component that holds the definition data for an AI faction
        /// </summary>
        public CustomAIDefinitionComponent CustomAIDefinitionComponent { get; private set; }

        #region CustomAIDefinitionComponent properties

        /// <summary>
        /// An empty instance int the CustomAIDefinitionGameData class
        /// </summary>
        public static CustomAIDefinitionGameData Empty
        {
            get
            {
                // The empty instance is created on first access and then shared, so every caller
                // that falls back to Empty gets the same object.
                if (s_empty == null)
                {
                    s_empty = new CustomAIDefinitionGameData();
                    // The shared instance is stored before it is initialised, so it must not be
                    // read until this call returns.
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// Loc table reference for the display for where the AI is enable
        /// </summary>
        public int DisplayName { get { return CustomAIDefinitionComponent.DisplayName; } }
        /// <summary>Returns the gender agnostic display name for the AI targeting filter</summary>
        public string GetDisplayName() { return CustomAIDefinitionComponent.GetDisplayName(); }
        /// <summary>Returns the gender specific display name for the custom AI definition</summary>
        public string GetDisplayName(Gender gender) { return CustomAIDefinitionComponent.GetDisplayName(gender); }
        /// <summary>Loc table reference for the display for where the AI is enable</summary>
        public int DisplayNameOld { get { return CustomAIDefinitionComponent.DisplayNameOld; } }
        /// <summary>Returns the gender agnostic display name for the AI targeting filter</summary>
        public string GetDisplayNameOld() { return CustomAIDefinitionComponent.GetDisplayNameOld(); }
        /// <summary>Returns the gender specific display name for the custom AI definition</summary>
        public string GetDisplayNameOld(Gender gender) { return CustomAIDefinitionComponent.GetDisplayNameOld(gender); }
        /// <summary>Loc table reference for the description of the encounter faction</summary>
        public int Description { get { return CustomAIDefinitionComponent.Description; } }
        /// <summary>
        /// Returns the gender agnostic description for the AIFilterData 
        /// </summary>
        public string GetDescription() { return CustomAIDefinitionComponent.GetDescription(); }
        /// <summary>
        /// Returns the gender specific description for the custom ai definition
        /// </summary>
        public string GetDescription(Gender gender) { return CustomAIDefinitionComponent.GetDescription(gender); }
        /// <summary>
        /// List of kind of encounters that the AI version is supported for
        /// </summary>
        public System.Collections.Generic.List<CharacterClassGameData> SupportedClasses { get { return CustomAIDefinitionComponent.SupportedClasses; } }
        /// <summary>
        /// Lits of conditional action sets for the conditional action logic
        /// </summary>
        public CustomAIConditionalActionSet[] ConditionalActionSets { get { return CustomAIDefinitionComponent.ConditionalActionSets; } }

        #endregion CustomAIDefinitionComponent properties
        /// <summary>
        /// Initializes the data object.
        /// </summary>
        public CustomAIDefinitionGameData(): base()
        {
        }

        /// <summary>
        /// Assigns already loaded component references based on previously loaded component IDs. PRECONDITION: When
        /// called all IGameDataComponents their respective references are valid and previously loaded.
        /// </summary>
        public override void AssignComponentLinks()
        {
            // The base class links its own components first, then this type looks up the one it
            // wraps.
            base.AssignComponentLinks();

            // The 'as' cast gives null both when the component is absent and when it is of another
            // type; the check below covers both.
            CustomAIDefinitionComponent = GetComponent(typeof(CustomAIDefinitionComponent)) as CustomAIDefinitionComponent;
            if (CustomAIDefinitionComponent == null)
            {
                // With the Empty component as a fallback, the forwarding properties and getters
                // above never dereference null, even for data that lacks this component.
                CustomAIDefinitionComponent = Game.GameData.CustomAIDefinitionComponent.Empty;
            }
        }
    }
}
