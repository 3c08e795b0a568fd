/*
 * Holds global scripts, global expressions and global preferences loaded together from one JSON
 * file, implementing IDataBundle once for each of the three types. Explicit interface members
 * expose each list with its GUID-keyed lookup dictionary, so code working through IDataBundle<T>
 * gets the matching pair. LoadJson deserializes with a serializer built on first use and kept in a
 * static field, then rebuilds all three lookup tables. On any exception it logs and returns an
 * empty bundle; a missing file also yields an empty bundle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Game;
using Newtonsoft.Json;
using OEIFormats.GlobalScripts;
using UnityEngine;
using Newtonsoft.Json.Serialization;

namespace Onyx
{
    public class GlobalScriptBundle : IDataBundle<GlobalScriptData>, IDataBundle<GlobalExpressionData>, IDataBundle<GlobalPreferenceData>
    {
        #region Member Variables
        /// <summary>
        /// Null until the first LoadJson call and reused after that; its resolver also searches
        /// non-public instance members.
        /// </summary>
        private static JsonSerializer s_jsonSerializer = null;

        /// <summary>
        /// Created empty by their initializers, and filled by the RebuildLookupTable calls in
        /// LoadJson.
        /// </summary>
        Dictionary<Guid, GlobalScriptData> m_globalScriptsLookup = new Dictionary<Guid, GlobalScriptData>();
        Dictionary<Guid, GlobalExpressionData> m_globalExpressionsLookup = new Dictionary<Guid, GlobalExpressionData>();
        Dictionary<Guid, GlobalPreferenceData> m_globalPreferencesLookup = new Dictionary<Guid, GlobalPreferenceData>();
        #endregion

        #region Properties
        /// <summary>
        /// Nothing here assigns these lists, so a bundle made with new has them all null.
        /// </summary>
        public List<GlobalScriptData> GlobalScripts { get; private set; }
        public List<GlobalExpressionData> GlobalExpressions { get; private set; }
        public List<GlobalPreferenceData> GlobalPreferences { get; private set; }

        /// <summary>
        /// Explicit implementations; the type argument of IDataBundle&lt;T&gt; decides which list
        /// and dictionary a caller sees.
        /// </summary>
        List<GlobalScriptData> IDataBundle<GlobalScriptData>.DataObjects { get { return GlobalScripts; } }
        Dictionary<Guid, GlobalScriptData> IDataBundle<GlobalScriptData>.LookupTable { get { return m_globalScriptsLookup; } }
        List<GlobalExpressionData> IDataBundle<GlobalExpressionData>.DataObjects { get { return GlobalExpressions; } }
        Dictionary<Guid, GlobalExpressionData> IDataBundle<GlobalExpressionData>.LookupTable { get { return m_globalExpressionsLookup; } }
        List<GlobalPreferenceData> IDataBundle<GlobalPreferenceData>.DataObjects { get { return GlobalPreferences; } }
        Dictionary<Guid, GlobalPreferenceData> IDataBundle<GlobalPreferenceData>.LookupTable { get { return m_globalPreferencesLookup; } }
        #endregion

        public static GlobalScriptBundle LoadJson(string filename)
        {
            if (File.Exists(filename))
            {
                using (var reader = new StreamReader(filename))
                using (var jsonReader = new JsonTextReader(reader))
                {
                    try
                    {
                        if (s_jsonSerializer == null)
                        {
                            s_jsonSerializer = new JsonSerializer();
                            s_jsonSerializer.TypeNameHandling = TypeNameHandling.Auto;
                            s_jsonSerializer.ContractResolver = new DefaultContractResolver
                            {
                                DefaultMembersSearchFlags =
                                    System.Reflection.BindingFlags.Public |
                                    System.Reflection.BindingFlags.NonPublic |
                                    System.Reflection.BindingFlags.Instance
                            };
                        }

                        var bundle = s_jsonSerializer.Deserialize<GlobalScriptBundle>(jsonReader);
                        // One call per implemented interface, each picking its list and table
                        // through the type argument. These must come after deserialization has
                        // filled the lists.
                        IDataBundleUtilities.RebuildLookupTable<GlobalScriptData>(bundle);
                        IDataBundleUtilities.RebuildLookupTable<GlobalExpressionData>(bundle);
                        IDataBundleUtilities.RebuildLookupTable<GlobalPreferenceData>(bundle);
                        return bundle;
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        UIDebug.LogOnScreenWarning("Failed to load Global Script bundle " + filename + ".", UIDebug.Department.None, 30f);
                    }
                }
            }
            // A missing file or a caught exception ends here, with all three lists null and all
            // three dictionaries empty.
            return new GlobalScriptBundle();
        }
    }
}
