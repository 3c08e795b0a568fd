using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Represents the a custom AI Targeting Filter. This GameData extends GameDataObject and wraps a
    /// CustomAITargetingFilterComponent which holds the targeting filter data
    /// </summary>
    public class CustomAITargetingFilterGameData : GameDataObject, IAbilityTooltipContent, IDisplayName, IIcon
    {
        /// <summary>
        /// Unique identifier for this GameData type
        /// </summary>
        public const string DataTypeID = "4d6ca5ff-acc7-4685-9be5-a7bfbddfc7e0";
        /// <summary>
        /// The game data bundle associated with this Game Data type
        /// </summary>
        public const string BundleName = "gui";
        /// <summary>
        /// Empty Gamedata object used for null references
        /// </summary>
        private static CustomAITargetingFilterGameData s_empty;
        /// <summary>
        /// Component that hold the targeting filter registration data
        /// </summary>
        public CustomAITargetingFilterComponent CustomAITargetingFilterComponent { get; private set; }

        #region CustomAITargetingFilterComponent properties

        /// <summary>
        /// An empty instance int the CustomAITargetingFilterGameData class
        /// </summary>
        public static CustomAITargetingFilterGameData Empty
        {
            get
            {
                // The empty instance is built once, on first access, and shared by every reference
                // that falls back to Empty.
                if (s_empty == null)
                {
                    s_empty = new CustomAITargetingFilterGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// Loc table reference for the display for where the AI should prioritize its targeting
        /// </summary>
        public int DisplayString { get { return CustomAITargetingFilterComponent.DisplayString; } }
        /// <summary>Returns the gender agnostic display name for the AI targeting filter</summary>
        public string GetDisplayString() { return CustomAITargetingFilterComponent.GetDisplayString(); }
        /// <summary>Returns the gender specific display name for the AI targeting filter</summary>
        public string GetDisplayString(Gender gender) { return CustomAITargetingFilterComponent.GetDisplayString(gender); }
        /// <summary>Loc table reference for the display for where the AI should prioritize its targeting</summary>
        public int DisplayStringOld { get { return CustomAITargetingFilterComponent.DisplayStringOld; } }
        /// <summary>Returns the gender agnostic display name for the AI targeting filter</summary>
        public string GetDisplayStringOld() { return CustomAITargetingFilterComponent.GetDisplayStringOld(); }
        /// <summary>Returns the gender specific display name for the AI targeting filter</summary>
        public string GetDisplayStringOld(Gender gender) { return CustomAITargetingFilterComponent.GetDisplayStringOld(gender); }
        /// <summary>
        /// The AITargetingFilter to run during auto targeting
        /// </summary>
        public AutoTargetingType TargetingFilter { get { return CustomAITargetingFilterComponent.TargetingFilter; } }
        #endregion CustomAITargetingFilterComponent properties


        /// <summary>
        /// Initializes the data object.
        /// </summary>
        public CustomAITargetingFilterGameData()
            : base()
        {
        }

        /// <summary>
        /// Assigns already loaded component references based on previously loaded component IDs. PRECONDITION: When called
        /// all IGameDataComponents their respective references are valid and previously loaded.
        /// </summary>
        public override void AssignComponentLinks()
        {
            // The base components are linked first, then this type looks up the filter component.
            base.AssignComponentLinks();

            // A missing or differently typed component comes back as null from the 'as' cast.
            CustomAITargetingFilterComponent = GetComponent(typeof(CustomAITargetingFilterComponent)) as CustomAITargetingFilterComponent;
            if (CustomAITargetingFilterComponent == null)
            {
                // The Empty fallback keeps DisplayString, TargetingFilter and the text getters
                // from dereferencing null.
                CustomAITargetingFilterComponent = Game.GameData.CustomAITargetingFilterComponent.Empty;
            }
        }

        /// <summary>
        /// Return the value of the display text fields.
        /// </summary>
        /// <returns>The value of DisplayString.</returns>
        public override string ToString()
        {
            // This is the gender-agnostic display string, the same text GetName returns.
            return GetDisplayString();
        }

        /// <summary>
        /// Gets the tooltip content.
        /// </summary>
        /// <returns>The tooltip content.</returns>
        /// <param name="owner">Owner.</param>
        public string GetTooltipContent(UnityEngine.GameObject owner, bool advancedMode)
        {
            // Targeting filters add no tooltip text. Callers always get an empty string, never
            // null.
            string value = string.Empty;
            return value;
        }

        /// <summary>
        /// Return the language sensitive name of the item based on the gender of the speaker.
        /// </summary>
        /// <param name="gender">Gender of the speaker</param>
        /// <returns>Localized DisplayString text</returns>
        public string GetName(Gender gender)
        {
            // The gender argument is not used, so every speaker gets the gender-agnostic string.
            return GetDisplayString();
        }

        /// <summary>
        /// Standard Icon SpriteKey associated with the GameData object.
        /// </summary>
        /// <returns>Icon of the ability</returns>
        public SpriteKey GetSpriteIcon()
        {
            // Filters carry no icon. SpriteKey.Empty is returned for every instance.
            return SpriteKey.Empty;
        }
    }
}
