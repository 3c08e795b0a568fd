/*
 * Extends the character subclass data with a paladin-specific component that links to a paladin
 * order. AssignComponentLinks runs the base linking first and then adds this component,
 * substituting its Empty when it is missing.
 */
namespace Game.GameData
{
    public class PaladinSubClassGameData : CharacterSubClassGameData
    {
        /// <summary>
        /// new hides the base DataTypeID; this value is one of the GUIDs that
        /// CharacterSubClassGameDataReference accepts.
        /// </summary>
        public new const string DataTypeID = "503ac556-334d-4a06-abae-aea9556fd302";
        public const string BundleName = "characters";
  
        public PaladinSubClassComponent PaladinSubClassComponent { get; private set; }
        public PaladinOrderGameData PaladinOrder { get { return PaladinSubClassComponent.PaladinOrder; } }
        public System.Guid PaladinOrderID { get { return PaladinSubClassComponent.PaladinOrderID; } }

        private static PaladinSubClassGameData s_empty;
        /// <summary>
        /// new hides the base Empty, so this placeholder is cached separately from the base one.
        /// </summary>
        public static new PaladinSubClassGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new PaladinSubClassGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            PaladinSubClassComponent = GetComponent(typeof(PaladinSubClassComponent)) as PaladinSubClassComponent;
            if (PaladinSubClassComponent == null) { PaladinSubClassComponent = Game.GameData.PaladinSubClassComponent.Empty; }
        }
    }
}
