/*
 * A database string fixed to the backstory string table: both constructors pass that table,
 * GetStringTable always returns it, and IsStringTableMutable reports false.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class BackstoryDatabaseString : DatabaseString
    {
        public BackstoryDatabaseString() : base(StringTableType.Backstory) { }
        public BackstoryDatabaseString(int id) : base(StringTableType.Backstory, id) { }

        public override bool IsStringTableMutable { get { return false; } }

        public override StringTableType GetStringTable()
        {
            return StringTableType.Backstory;
        }
    }
}
