/*
 * Holds the AI customization conditional scripts as a game data object. AssignComponentLinks looks
 * up its single component and falls back to a shared empty component when none is found. Two
 * lazily created statics give callers either a blank placeholder (Empty) or the first matching
 * object the resource manager finds (Instance).
 */
namespace Game.GameData
{
    public class AICustomizationConditionalsGameData : Onyx.GameDataObject
    {
        private static AICustomizationConditionalsGameData s_empty;
        private static AICustomizationConditionalsGameData s_instance;

        public static AICustomizationConditionalsGameData Empty
        {
            get
            {
                if ( s_empty == null )
                {
                    s_empty = new AICustomizationConditionalsGameData();
                    s_empty.InitEmptyGameDataObject();
                }

                return s_empty;
            }
        }
        public static AICustomizationConditionalsGameData Instance
        {
            get
            {
                if ( s_instance == null )
                {
                    // The object is cached only once it is non-null; if the resource manager
                    // returns null, every later read of Instance repeats the lookup.
                    s_instance = Game.ResourceManager.GetFirstGameDataObject< AICustomizationConditionalsGameData >();
                }

                return s_instance;
            }
        }

        public AICustomizationConditionalsComponent AICustomizationConditionalsComponent { get; private set; }
        /// <summary>
        /// Reads through the component, so AssignComponentLinks must have run first or this
        /// dereferences a null component.
        /// </summary>
        public PlayerUsableScript[] Conditionals => AICustomizationConditionalsComponent.Conditionals;

        public const string DataTypeID = "922852d2-5f5c-4671-895a-2db8c01d6102";
        public const string BundleName = "gui";

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            AICustomizationConditionalsComponent = GetComponent( typeof( AICustomizationConditionalsComponent ) ) as AICustomizationConditionalsComponent;
            if ( AICustomizationConditionalsComponent == null )
            {
                AICustomizationConditionalsComponent = AICustomizationConditionalsComponent.Empty;
            }
        }
    }
}
