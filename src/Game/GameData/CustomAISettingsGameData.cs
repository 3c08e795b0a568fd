/*
 * Holds the AI settings game data, with lazily cached accessors for a shared empty object and for
 * the first object of this type that ResourceManager returns. AssignComponentLinks looks up the
 * settings component, and the two default-conditional properties read through it.
 */
namespace Game.GameData
{
    public class CustomAISettingsGameData : Onyx.GameDataObject
    {
        public const string DataTypeID = "571684f9-7f01-462a-8ab2-2e66491738ff";
        public const string BundleName = "ai";

        private static CustomAISettingsGameData s_empty = null;
        private static CustomAISettingsGameData s_instance = null;

        public CustomAISettingsGameData()
        {
        }

        public static CustomAISettingsGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CustomAISettingsGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public static CustomAISettingsGameData Instance
        {
            get
            {
                if (s_instance == null)
                {
                    // If the lookup returns null, s_instance stays null and the lookup is repeated
                    // on the next access.
                    s_instance = ResourceManager.GetFirstGameDataObject<CustomAISettingsGameData>();
                }
                return s_instance;
            }
        }

        public CustomAISettingsComponent CustomAISettingsComponent { get; private set; }

        /// <summary>
        /// Both forwarding properties need AssignComponentLinks to have run first; until then the
        /// component property is null.
        /// </summary>
        public CustomAIConditionalScriptSetGameData DefaultConditional => CustomAISettingsComponent.DefaultConditional;

        public System.Guid DefaultConditionalID => CustomAISettingsComponent.DefaultConditionalID;

        #region Component assigners

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();
            // The `as` cast yields null when no matching component is found, which triggers the
            // Empty fallback below.
            CustomAISettingsComponent = GetComponent(typeof(CustomAISettingsComponent)) as CustomAISettingsComponent;

            if (CustomAISettingsComponent == null)
            {
                CustomAISettingsComponent = Game.GameData.CustomAISettingsComponent.Empty;
            }
        }
        #endregion
    }
}
