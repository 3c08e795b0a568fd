/*
 * ScriptableObject that holds, for each character class, an array of levels, where each level has
 * an integer array of maximum cast counts.
 */
using System;
using UnityEngine;

namespace Game
{
    ///////////////////////////////////////////////////////////////////////////////////////////////
    public class SpellMaxReference : ScriptableObject
    {
        public SpellMaxData[] SpellMaxList;
    }
    
    ///////////////////////////////////////////////////////////////////////////////////////////////
    [Serializable]
    public class SpellMaxData
    {
        public GameData.CharacterClass Class;
        public SpellMaxCastLevelData[] MaxCastByLevel;
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////
    [Serializable]
    public class SpellMaxCastLevelData
    {
        /// <summary>
        /// Starts as an empty array, so it is not null before data is assigned.
        /// </summary>
        public int[] MaxCast = new int[0];
    }
}
