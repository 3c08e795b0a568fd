using System;
using System.Collections.Generic;
using System.IO;
using OEIFormats.FlowCharts;
using OEIFormats.Tools;

namespace Game
{
    /// <summary>
    /// Holds the chatter flowcharts of every loaded chatter bundle, by ID and by file name, and
    /// the variant manifest of the current language (which chatter file each voiced variant of a
    /// chatter line is in).
    /// </summary>
    public class ChatterDataManager
    {
        private Dictionary<Guid, Chatter.ChatterData> m_chatter = new Dictionary<Guid, Chatter.ChatterData>();
        private Dictionary<Guid, string> m_variantFilenameLookup = new Dictionary<Guid, string>();

        /// <summary>
        /// Reads the "*chattervariants.manifest" files of the language folder (design/manifests/
        /// LANGUAGE) of every package; entries found first win.
        /// </summary>
        public void LoadChatterVariantManifest(Language language)
        {
            m_variantFilenameLookup.Clear();
            for (int i = 0; i < ProductConfiguration.PackageDataFolders.Length; ++i)
            {
                string folder = Path.Combine(UnityEngine.Application.dataPath, ProductConfiguration.PackageDataFolders[i], "design", "manifests", language.ToString());
                if (!Directory.Exists(folder))
                {
                    continue;
                }
                foreach (string manifestFilename in Directory.GetFiles(folder, "*chattervariants.manifest", SearchOption.AllDirectories))
                {
                    ManifestData manifest = ManifestData.LoadJson(manifestFilename);
                    for (int j = 0; j < manifest.Entries.Count; ++j)
                    {
                        if (!m_variantFilenameLookup.ContainsKey(manifest.Entries[j].ID))
                        {
                            m_variantFilenameLookup.Add(manifest.Entries[j].ID, manifest.Entries[j].Filename);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chatter added later (the override folder is read last) replaces chatter with the same
        /// ID. A bundle that failed to load has no list and adds nothing.
        /// </summary>
        public void AddChatterData(List<Chatter.ChatterData> chatter)
        {
            if (chatter == null)
            {
                return;
            }
            for (int i = 0; i < chatter.Count; ++i)
            {
                if (chatter[i] != null)
                {
                    m_chatter[chatter[i].ID] = chatter[i];
                }
            }
        }

        public Chatter.ChatterData GetChatterData(Guid id)
        {
            Chatter.ChatterData data = null;
            m_chatter.TryGetValue(id, out data);
            return data;
        }

        public Chatter.ChatterData GetChatterData(string name)
        {
            foreach (Chatter.ChatterData data in m_chatter.Values)
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(data.Filename), name, StringComparison.OrdinalIgnoreCase))
                {
                    return data;
                }
            }
            return null;
        }
    }
}
