/*
 * Method attribute that records a sync type and the indices of the parameters holding the name and
 * the value, with IsReadOnly derived from the sync type.
 */
using System;

namespace Game
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ScriptSyncInfoAttribute : Attribute
    {
        public ScriptSyncInfoAttribute(Scripts.ScriptSyncType syncType, int nameParamIndex, int valueParamIndex)
        {
            SyncType = syncType;
            NameParamIndex = nameParamIndex;
            ValueParamIndex = valueParamIndex;
            IsReadOnly = true;
            // Only Variable clears IsReadOnly. For example, Variable gives false and every other
            // sync type keeps true.
            switch (syncType)
            {
                case Scripts.ScriptSyncType.Variable:
                    IsReadOnly = false;
                    break;
            }
        }

        public Scripts.ScriptSyncType SyncType { get; private set; }
        public int NameParamIndex { get; private set; }
        public int ValueParamIndex { get; private set; }
        public bool IsReadOnly { get; private set; }
    }
}
