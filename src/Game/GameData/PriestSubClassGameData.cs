/*
 * Extends the character subclass data with a priest-specific component that links to a deity. The
 * base linking runs first, then this component is linked, with its Empty used when it is missing.
 */
namespace Game.GameData
{
    public class PriestSubClassGameData : CharacterSubClassGameData
    {
        /// <summary>
        /// Hides the base DataTypeID; the value is also listed among the GUIDs that
        /// CharacterSubClassGameDataReference accepts.
        /// </summary>
        public new const string DataTypeID = "2c30b6bb-e1e0-4e54-a795-dacc32551731";
        public const string BundleName = "characters";

        public PriestSubClassComponent PriestSubClassComponent { get; private set; }
        public DeityGameData Deity { get { return PriestSubClassComponent.Deity; } }
        public System.Guid DeityID { get { return PriestSubClassComponent.DeityID; } }

        private static PriestSubClassGameData s_empty;
        /// <summary>
        /// Hiding the base Empty gives priests their own cached placeholder.
        /// </summary>
        public static new PriestSubClassGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new PriestSubClassGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            PriestSubClassComponent = GetComponent(typeof(PriestSubClassComponent)) as PriestSubClassComponent;
            if (PriestSubClassComponent == null) { PriestSubClassComponent = Game.GameData.PriestSubClassComponent.Empty; }
        }
    }
}
