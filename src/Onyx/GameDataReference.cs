/*
 * Abstract base for typed game data references. Each subclass supplies its accepted data type
 * GUIDs and the resolved GameDataObject. On top of that object, this class builds component
 * lookup, the GameData type tag and ToString.
 */
namespace Onyx
{
    [System.Serializable]
    public abstract class GameDataReference : DataReference
    {
        public abstract System.Guid[] GetDataTypes();

        protected abstract Onyx.GameDataObject GetGameDataObject();
        
        protected GameDataReference()
        {
        }

        public GameDataComponent GetComponent( System.Type type )
        {
            return GetGameDataObject().GetComponent( type );
        }

        public T GetComponent< T >() where T : GameDataComponent
        {
            return GetGameDataObject().GetComponent< T >();
        }

        public override Onyx.DataObjectType GetDataType()
        {
            return Onyx.DataObjectType.GameData;
        }

        public override string ToString()
        {
            Onyx.GameDataObject data = GetGameDataObject();

            if ( data != null )
            {
                return data.ToString();
            }

            // Reached only when the subclass resolves to null.
            return "(Not Set)";
        }
    }
}
