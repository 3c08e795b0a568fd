using System;

namespace Game
{
    /// <summary>
    /// What the editor lookup knows of a record without handing out the record: its ID, its type
    /// and the bundle it was read from.
    /// </summary>
    public class GameDataEntry
    {
        public GameDataEntry(Guid id, Type dataType, string bundleName)
        {
            ID = id;
            DataType = dataType;
            BundleName = bundleName;
        }

        public Guid ID { get; private set; }
        public Type DataType { get; private set; }
        public string BundleName { get; private set; }
    }
}
