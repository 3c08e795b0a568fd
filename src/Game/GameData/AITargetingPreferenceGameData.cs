using System.Collections.Generic;
using Onyx;
using OEIFormats.FlowCharts;

namespace Game.GameData
{
    /// <summary>
    /// Represents a list of one or more Script Calls to execute to determine how to score the different
    /// AI characters as targets during auto target selection when the "Preferred" targeting type is selected
    /// </summary>
    public class AITargetingPreferenceGameData : GameDataObject, IAbilityTooltipContent, IDisplayName, IIcon
    {
        /// <summary>
        /// Unique identifier for this GameData type
        /// </summary>
        public const string DataTypeID = "9186ab65-ea4c-4ccc-91ba-c2c97a00aead";
        /// <summary>
        /// The game data bundle associated with this Game Data type
        /// </summary>
        public const string BundleName = "gui";
        /// <summary>
        /// Empty Gamedata object used for null references
        /// </summary>
        private static AITargetingPreferenceGameData s_empty;
        /// <summary>
        /// Component that hold the targeting preference data
        /// </summary>
        public AITargetingPreferenceComponent AITargetingPreferenceComponent { get; private set; }

        #region AITargetingPreferenceComponent Properties

        /// <summary>
        /// An empty instance int the AITargetingPreferenceGameData class
        /// </summary>
        public static AITargetingPreferenceGameData Empty
        {
            get
            {
                // The empty instance is created on first access and shared by all null fallbacks.
                if (s_empty == null)
                {
                    s_empty = new AITargetingPreferenceGameData();
                    // The instance is already stored when this runs, so it must not be used until
                    // this call completes.
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// Loc table reference for the display for where the AI should prioritize its targeting
        /// </summary>
        public int DisplayString { get { return AITargetingPreferenceComponent.DisplayString; } }
        /// <summary>Returns the gender agnostic display name of the AITargetingFilter object</summary>
        public string GetDisplayString() { return AITargetingPreferenceComponent.GetDisplayString(); }
        /// <summary>Returns the gender specific display name of the AITargetingFilter object</summary>
        public string GetDisplayString(Gender gender) { return AITargetingPreferenceComponent.GetDisplayString(gender); }
        /// <summary>Script calls to execute when determining how to score targeting preference for an auto target character</summary>
        public List<ScriptCall> TargetingPreference { get { return AITargetingPreferenceComponent.TargetingPreference; } }
        /// <summary>
        /// List of Custom AI targeting filters for use in the AITargetingPreferenceGameData
        /// </summary>
        public List<CustomAITargetingFilterGameData> SupportedTargetingFilters { get { return AITargetingPreferenceComponent.SupportedTargetingFilters; } }

        #endregion AITargetingPreferenceComponent Properties



        /// <summary>
        /// Initializes the data object.
        /// </summary>
        public AITargetingPreferenceGameData()
            : base()
        {
        }

        /// <summary>
        /// Assigns already loaded component references based on previously loaded component IDs. PRECONDITION: When called
        /// all IGameDataComponents their respective references are valid and previously loaded.
        /// </summary>
        public override void AssignComponentLinks()
        {
            // The base components are linked before this type looks up the preference component.
            base.AssignComponentLinks();

            // The 'as' cast returns null when the component is absent or of another type.
            AITargetingPreferenceComponent = GetComponent(typeof(AITargetingPreferenceComponent)) as AITargetingPreferenceComponent;
            if (AITargetingPreferenceComponent == null)
            {
                // The Empty fallback lets DisplayString, TargetingPreference and
                // SupportedTargetingFilters be read without null checks.
                AITargetingPreferenceComponent = Game.GameData.AITargetingPreferenceComponent.Empty;
            }
        }

        /// <summary>
        /// Return the value of the display text fields.
        /// </summary>
        /// <returns>The value of DisplayString.</returns>
        public override string ToString()
        {
            // This is the same gender-agnostic text that GetName returns.
            return GetDisplayString();
        }

        /// <summary>
        /// Gets the tooltip content.
        /// </summary>
        /// <returns>The tooltip content.</returns>
        /// <param name="owner">Owner.</param>
        public string GetTooltipContent(UnityEngine.GameObject owner, bool advancedMode)
        {
            // Preferences provide no tooltip text. The result is always an empty string, never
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
            // The gender argument is ignored, so every speaker gets the gender-agnostic display
            // string.
            return GetDisplayString();
        }

        /// <summary>
        /// Standard Icon SpriteKey associated with the GameData object.
        /// </summary>
        /// <returns>Icon of the ability</returns>
        public SpriteKey GetSpriteIcon()
        {
            // Preferences have no icon, so every instance returns SpriteKey.Empty.
            return SpriteKey.Empty;
        }
    }
}
