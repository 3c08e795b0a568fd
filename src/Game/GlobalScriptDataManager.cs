using System;
using System.Collections.Generic;
using OEIFormats.GlobalScripts;

namespace Game
{
    /// <summary>
    /// Holds the global scripts, global conditional expressions and global targeting preferences
    /// of every loaded global script bundle, by ID. Bundles added later (the override folder is
    /// read last) replace records with the same ID.
    /// </summary>
    public class GlobalScriptDataManager
    {
        private Dictionary<Guid, GlobalScriptData> m_globalScripts = new Dictionary<Guid, GlobalScriptData>();
        private Dictionary<Guid, GlobalExpressionData> m_globalExpressions = new Dictionary<Guid, GlobalExpressionData>();
        private Dictionary<Guid, GlobalPreferenceData> m_globalPreferences = new Dictionary<Guid, GlobalPreferenceData>();

        public void AddGlobalScriptData(List<GlobalScriptData> globalScripts)
        {
            Add(m_globalScripts, globalScripts);
        }

        public void AddGlobalExpressionData(List<GlobalExpressionData> globalExpressions)
        {
            Add(m_globalExpressions, globalExpressions);
        }

        public void AddGlobalPreferenceData(List<GlobalPreferenceData> globalPreferences)
        {
            Add(m_globalPreferences, globalPreferences);
        }

        /// <summary>
        /// Null when the ID is unknown.
        /// </summary>
        public GlobalScriptData GetGlobalScriptData(Guid id)
        {
            return Get(m_globalScripts, id);
        }

        public GlobalExpressionData GetGlobalExpressionData(Guid id)
        {
            return Get(m_globalExpressions, id);
        }

        public GlobalPreferenceData GetGlobalPreference(Guid id)
        {
            return Get(m_globalPreferences, id);
        }

        /// <summary>
        /// The first record with this name (ignoring case), or null.
        /// </summary>
        public GlobalScriptData FindGlobalScriptDataByName(string name)
        {
            foreach (GlobalScriptData data in m_globalScripts.Values)
            {
                if (string.Equals(data.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return data;
                }
            }
            return null;
        }

        private static void Add<T>(Dictionary<Guid, T> lookup, List<T> records) where T : GlobalScriptBase
        {
            if (records == null)
            {
                return;
            }
            for (int i = 0; i < records.Count; ++i)
            {
                if (records[i] != null)
                {
                    lookup[records[i].ID] = records[i];
                }
            }
        }

        private static T Get<T>(Dictionary<Guid, T> lookup, Guid id) where T : class
        {
            T data = null;
            lookup.TryGetValue(id, out data);
            return data;
        }
    }
}
