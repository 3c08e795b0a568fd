/*
 * Serves glossary entries for the in-game cyclopedia. All entries are loaded once from the
 * resource manager into a static cache, and child entries are found by filtering that cache on
 * their parent object. While it is alive, the component publishes itself as the static Instance.
 */
using System.Collections.Generic;
using System.Linq;
using Game.GameData;
using UnityEngine;

namespace Game
{
    public class CyclopediaManager : MonoBehaviour
    {
        public static CyclopediaManager Instance { get; private set; }
        /// <summary>
        /// Shared by every manager and filled on the first GetAllEntries call. Nothing here clears
        /// it, so the entry set is read from the resource manager only once.
        /// </summary>
        private static List<GlossaryEntryGameData> s_allGlossaryEntries;
        public CyclopediaEntryList EntryList;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
            ComponentUtils.NullOutObjectReferences(this);
        }

        public IEnumerable<GlossaryEntryGameData> GetChildren(GlossaryEntryGameData parent)
        {
            return GetAllEntries().Where(entry => entry.ParentObject == parent);
        }

        public static IEnumerable<GlossaryEntryGameData> GetAllEntries()
        {
            if (s_allGlossaryEntries == null)
            {
                s_allGlossaryEntries = new List<GlossaryEntryGameData>();
                ResourceManager.GetGameDataObjects(s_allGlossaryEntries);
            }

            return s_allGlossaryEntries;
        }
    }
}
