/*
 * Concrete DatabaseString types, each bound to one string table: Characters, Cyclopedia, Factions,
 * Maps or Tutorial. Each constructor passes its table to the base, GetStringTable returns that
 * same table, and IsStringTableMutable reports false, so an instance resolves its id against that
 * one table.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class CharacterDatabaseString : DatabaseString
    {
        /// <summary>
        /// Characters is the only table type here with just a parameterless constructor and no id
        /// overload.
        /// </summary>
        public CharacterDatabaseString()
            : base(StringTableType.Characters)
        {

        }

        /// <summary>
        /// Reported false because GetStringTable below returns one constant table for this type.
        /// </summary>
        public override bool IsStringTableMutable { get { return false; } }

        public override StringTableType GetStringTable()
        {
            return StringTableType.Characters;
        }
    }

    [Serializable]
    public class CyclopediaDatabaseString : DatabaseString
    {
        public CyclopediaDatabaseString()
            : base(StringTableType.Cyclopedia)
        {
        }

        /// <summary>
        /// Sets the string id through the base constructor together with the table.
        /// </summary>
        public CyclopediaDatabaseString(int stringId)
            : base(StringTableType.Cyclopedia, stringId)
        {
        }

        public override bool IsStringTableMutable { get { return false; } }

        public override StringTableType GetStringTable()
        {
            return StringTableType.Cyclopedia;
        }
    }

    [Serializable]
    public class FactionDatabaseString : DatabaseString
    {
        public FactionDatabaseString()
            : base(StringTableType.Factions)
        {

        }

        /// <summary>
        /// Unlike the other id constructors here, this one passes only the table to the base and
        /// assigns StringID afterwards.
        /// </summary>
        public FactionDatabaseString(int id)
            : base(StringTableType.Factions)
        {
            StringID = id;
        }

        public override bool IsStringTableMutable { get { return false; } }

        public override StringTableType GetStringTable()
        {
            return StringTableType.Factions;
        }
    }

    [Serializable]
    public class MapsDatabaseString : DatabaseString
    {
        public MapsDatabaseString()
            : base(StringTableType.Maps)
        {

        }

        public MapsDatabaseString(int id)
            : base(StringTableType.Maps, id)
        {

        }

        public override bool IsStringTableMutable { get { return false; } }

        public override StringTableType GetStringTable()
        {
            return StringTableType.Maps;
        }
    }

    [Serializable]
    public class TutorialDatabaseString : DatabaseString
    {
        public TutorialDatabaseString()
            : base(StringTableType.Tutorial)
        {

        }

        public TutorialDatabaseString(int id)
            : base(StringTableType.Tutorial, id)
        {

        }

        public override bool IsStringTableMutable { get { return false; } }

        public override StringTableType GetStringTable()
        {
            return StringTableType.Tutorial;
        }
    }
}
