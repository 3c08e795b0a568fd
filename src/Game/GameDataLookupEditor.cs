/*
 * Reads game data bundle files straight from disk into its own GameDataManager and answers ID,
 * type and predicate queries from it. Every query except GetDataObject first reads all bundles,
 * once per instance; GetDataObject reads one named bundle only when its ID is not yet known. Each
 * file is read at most once, and each record read is also noted as a GameDataEntry. Results pass
 * through Resolve, which tracks the IDs whose references were resolved so that work is not redone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Onyx;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Game data lookup for edit mode, when ResourceManager does not load. It reads the bundles
    /// from the same data folders itself, all of them or (GetDataObject) the one named, and keeps
    /// what it read. When a caller asks for resolved records, their component links and
    /// references are set up (once) against everything read so far.
    /// </summary>
    public class GameDataLookupEditor
    {
        /// <summary>
        /// One shared instance, so the files read and records resolved are kept across all callers.
        /// </summary>
        public static readonly GameDataLookupEditor GameDataLookup = new GameDataLookupEditor();

        private GameDataManager m_gameDataManager = new GameDataManager();
        /// <summary>
        /// Filled in file read order, so GetFirstEntryByType returns the first match in that order;
        /// one ID found in two files yields two entries.
        /// </summary>
        private List<GameDataEntry> m_entries = new List<GameDataEntry>();
        /// <summary>
        /// Full paths already read; a bundle read through GetDataObject is therefore skipped when
        /// LoadAll later reads everything.
        /// </summary>
        private HashSet<string> m_loadedFiles = new HashSet<string>();
        /// <summary>
        /// Holds only IDs whose references were resolved; a record linked without references stays
        /// out, so a later request for references still resolves it.
        /// </summary>
        private HashSet<Guid> m_resolvedIDs = new HashSet<Guid>();
        private bool m_loadedAll = false;

        public GameDataObject GetGameDataObject(Guid id)
        {
            LoadAll();
            return Resolve(m_gameDataManager.GetGameDataObject(id), true);
        }

        public GameDataObject GetGameDataObject(GameDataEntry entry, bool resolveReferences)
        {
            LoadAll();
            // A null entry gives null without a lookup, though all bundles are still read first.
            return entry == null ? null : Resolve(m_gameDataManager.GetGameDataObject(entry.ID), resolveReferences);
        }

        /// <summary>
        /// Reads only the named bundle (e.g. "characters") if the record is not known yet.
        /// </summary>
        public GameDataObject GetDataObject(Guid id, string bundleName, bool resolveReferences)
        {
            // Checks records read so far without LoadAll, so a record already known never causes a
            // disk read.
            GameDataObject gameDataObject = m_gameDataManager.GetGameDataObject(id);
            if (gameDataObject == null)
            {
                // The pattern has no wildcard, so only files of exactly that name, in any
                // subfolder of each data folder, are read; an ID still missing afterwards gives
                // null.
                LoadBundles(bundleName + ".gamedatabundle");
                gameDataObject = m_gameDataManager.GetGameDataObject(id);
            }
            return Resolve(gameDataObject, resolveReferences);
        }

        public GameDataEntry GetFirstEntryByType(Type gameDataType)
        {
            LoadAll();
            for (int i = 0; i < m_entries.Count; ++i)
            {
                // IsAssignableFrom lets a base type match entries of derived record types.
                if (gameDataType.IsAssignableFrom(m_entries[i].DataType))
                {
                    return m_entries[i];
                }
            }
            return null;
        }

        public void GetGameDataObjects(List<GameDataObject> buffer, Type gameDataType, bool resolveReferences)
        {
            LoadAll();
            // Earlier buffer contents are kept and left alone; with 3 items already in the buffer
            // and 2 appended, only indices 3 and 4 are resolved.
            int start = buffer.Count;
            m_gameDataManager.GetGameDataObjects(buffer, gameDataType);
            ResolveRange(buffer, start, resolveReferences);
        }

        public void GetGameDataObjects<T>(List<T> buffer, bool resolveReferences) where T : GameDataObject
        {
            LoadAll();
            int start = buffer.Count;
            m_gameDataManager.GetGameDataObjects(buffer);
            ResolveRange(buffer, start, resolveReferences);
        }

        public void GetGameDataObjects<T>(List<T> buffer, Predicate<GameDataObject> predicate, bool resolveReferences) where T : GameDataObject
        {
            LoadAll();
            int start = buffer.Count;
            m_gameDataManager.GetGameDataObjects(buffer, predicate);
            ResolveRange(buffer, start, resolveReferences);
        }

        public void GetGameDataObjects(List<GameDataObject> buffer, Predicate<GameDataObject> predicate, Type gameDataType, bool resolveReferences)
        {
            LoadAll();
            int start = buffer.Count;
            m_gameDataManager.GetGameDataObjects(buffer, predicate, gameDataType);
            ResolveRange(buffer, start, resolveReferences);
        }

        public T GetFirstGameDataObject<T>(Predicate<GameDataObject> predicate, bool resolveReferences) where T : GameDataObject
        {
            LoadAll();
            return Resolve(m_gameDataManager.GetGameDataObject<T>(predicate), resolveReferences) as T;
        }

        public GameDataObject GetFirstGameDataObject(Predicate<GameDataObject> predicate, Type gameDataType, bool resolveReferences)
        {
            LoadAll();
            return Resolve(m_gameDataManager.GetGameDataObject(predicate, gameDataType), resolveReferences);
        }

        private void ResolveRange<T>(List<T> buffer, int start, bool resolveReferences) where T : GameDataObject
        {
            for (int i = start; i < buffer.Count; ++i)
            {
                Resolve(buffer[i], resolveReferences);
            }
        }

        /// <summary>
        /// Links the record's components (so its accessors work) and, when asked, resolves its
        /// references; a record whose references are resolved is left alone afterwards.
        /// </summary>
        private GameDataObject Resolve(GameDataObject gameDataObject, bool resolveReferences)
        {
            if (gameDataObject == null)
            {
                return null;
            }
            // Since an ID enters the set only when references are resolved, a record asked for
            // without references has AssignComponentLinks run again on each such request.
            if (!m_resolvedIDs.Contains(gameDataObject.ID))
            {
                gameDataObject.AssignComponentLinks();
                if (resolveReferences)
                {
                    // The ID is marked before UpdateReferences runs, so if that call throws the
                    // record is still treated as resolved afterwards.
                    m_resolvedIDs.Add(gameDataObject.ID);
                    gameDataObject.UpdateReferences(m_gameDataManager);
                }
            }
            return gameDataObject;
        }

        private void LoadAll()
        {
            if (!m_loadedAll)
            {
                // The flag is set before reading, so a read that throws is not retried by later
                // queries.
                m_loadedAll = true;
                LoadBundles("*.gamedatabundle");
            }
        }

        /// <summary>
        /// Reads the matching bundle files of every package's game data folder (each file once).
        /// </summary>
        private void LoadBundles(string searchPattern)
        {
            for (int j = 0; j < ProductConfiguration.PackageDataFolders.Length; ++j)
            {
                // Application.dataPath joined with each package folder and then "design/gamedata";
                // a package without this folder is skipped rather than treated as an error.
                string gameDataDir = FileUtility.CombinePath(FileUtility.CombinePath(Application.dataPath, ProductConfiguration.PackageDataFolders[j]), "design/gamedata");
                if (!Directory.Exists(gameDataDir))
                {
                    continue;
                }
                foreach (string file in Directory.GetFiles(gameDataDir, searchPattern, SearchOption.AllDirectories))
                {
                    // HashSet.Add returns false for a path already read, which skips that file.
                    if (!m_loadedFiles.Add(file))
                    {
                        continue;
                    }
                    GameDataBundle bundle = GameDataBundle.LoadJson(file);
                    // The file name without extension, the same form of bundle name that
                    // GetDataObject takes.
                    string bundleName = Path.GetFileNameWithoutExtension(file);
                    for (int i = 0; i < bundle.DataObjects.Count; ++i)
                    {
                        GameDataObject gameDataObject = bundle.DataObjects[i];
                        m_entries.Add(new GameDataEntry(gameDataObject.ID, gameDataObject.GetType(), bundleName));
                    }
                    // The records go to the manager after their entries are noted, so the entry
                    // list and the manager hold the same records from this file.
                    m_gameDataManager.OverrideGameDataObjects(bundle.DataObjects);
                }
            }
        }
    }
}
