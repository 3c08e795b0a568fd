using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The cyclopedia's hand-written entries, kept as an asset that CyclopediaManager holds.
    /// </summary>
    [Serializable]
    public class CyclopediaEntryList : ScriptableObject
    {
        public List<CyclopediaEntry> Entries = new List<CyclopediaEntry>();
    }
}
