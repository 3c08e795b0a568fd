/*
 * Maps conversation GUIDs to bundle filenames read from manifest files, then loads conversations
 * from those bundles on demand and keeps them cached with reference counts. Init must run first,
 * because every lookup reads the ID-to-filename table it builds. LoadConversationData resolves an
 * ID to a filename, reads the bundle from the override folder or else the package folders, and
 * caches the matching conversation. FreeConversationData releases that cache entry, and
 * ReloadConversationBundle swaps fresh data into conversations that are still cached.
 */
using System;
using System.Collections.Generic;
using System.IO;

using OEIFormats.FlowCharts.Conversations;
using OEIFormats.Tools;

using Onyx;


public class ConversationDataManager
{
    /// <summary>
    /// Runs only once per instance and clears the table before filling it. An ID is added only when
    /// it is absent, so the first manifest that names an ID wins. Earlier PackageDataFolders
    /// therefore take precedence over later ones, and the package folders take precedence over the
    /// override manifest.
    /// </summary>
    public void Init()
    {
        if (m_initialized)
        {
            return;
        }

        m_conversationFilenameLookup.Clear();

        for (int i = 0; i < ProductConfiguration.PackageDataFolders.Length; ++i)
        {
            string dataPath = FileUtility.CombinePath(FileUtility.CombinePath(UnityEngine.Application.dataPath, ProductConfiguration.PackageDataFolders[i]), "design/manifests");
            if (Directory.Exists(dataPath))
            {
                string[] manifests = Directory.GetFiles(dataPath, "*conversations.manifest", SearchOption.AllDirectories);
                foreach (string manifestFilename in manifests)
                {
                    ManifestData manifestData = OEIFormats.Tools.ManifestData.LoadJson(manifestFilename);

                    for (int j = 0; j < manifestData.Entries.Count; ++j)
                    {
                        if (!m_conversationFilenameLookup.ContainsKey(manifestData.Entries[j].ID))
                        {
                            m_conversationFilenameLookup.Add(manifestData.Entries[j].ID, manifestData.Entries[j].Filename);
                        }
                    }
                }
            }
        }

        // The override root is the parent of the data path. For example, a dataPath of
        // "/game/Game_Data" gives index 5 and "/game/override/manifests/conversations.manifest".
        // With no slash, or a slash only at index 0, the override is skipped.
        int overridesIndex = UnityEngine.Application.dataPath.LastIndexOf('/');

        if (overridesIndex > 0)
        {
            string absoluteOverrideManifestPath = UnityEngine.Application.dataPath.Remove(overridesIndex) + "/override/manifests/conversations.manifest";
            if (File.Exists(absoluteOverrideManifestPath))
            {
                ManifestData manifestData = OEIFormats.Tools.ManifestData.LoadJson(absoluteOverrideManifestPath);

                for (int j = 0; j < manifestData.Entries.Count; ++j)
                {
                    if (!m_conversationFilenameLookup.ContainsKey(manifestData.Entries[j].ID))
                    {
                        m_conversationFilenameLookup.Add(manifestData.Entries[j].ID, manifestData.Entries[j].Filename);
                    }
                }
            }
        }

        m_initialized = true;
    }

    /// <summary>
    /// Only conversations that are currently cached get the new data; any others in the bundle are
    /// ignored. Reference counts are kept, and a missing file does nothing.
    /// </summary>
    public void ReloadConversationBundle(string filename)
    {
        if (File.Exists(filename))
        {
            ConversationBundle bundle = ConversationBundle.LoadJson(filename);

            for (int i = 0; i < bundle.DataObjects.Count; ++i)
            {
                if (m_loadedConversations.ContainsKey(bundle.DataObjects[i].ID) == true)
                {
                    m_loadedConversations[bundle.DataObjects[i].ID].ConversationData = bundle.DataObjects[i];
                }
            }
        }
    }

    public bool DoesConversationExist(Guid conversationID)
    {
        return m_conversationFilenameLookup.ContainsKey(conversationID);
    }
    
    /// <summary>
    /// On a cache hit, RefCount is incremented and the cached object is returned. Each non-null
    /// result should be paired with one FreeConversationData call.
    /// </summary>
    public ConversationData LoadConversationData(Guid conversationID)
    {
        ConversationReference conversationReference = null;
        if (m_loadedConversations.TryGetValue(conversationID, out conversationReference))
        {
            conversationReference.RefCount++;
            return conversationReference.ConversationData;
        }

        ConversationData data = null;
        string bundleFilename = string.Empty;
        // On a miss, TryGetValue sets bundleFilename to null, which the IsNullOrEmpty check below
        // catches.
        m_conversationFilenameLookup.TryGetValue(conversationID, out bundleFilename);
        if (string.IsNullOrEmpty(bundleFilename) == false)
        {
            ConversationBundle bundle = LoadConversationData(bundleFilename);
            foreach (ConversationData bundleConversation in bundle.DataObjects)
            {
                if (bundleConversation.ID == conversationID)
                {
                    data = bundleConversation;
                    break;
                }
            }
        }

        // A null result is never cached, whether the ID is unknown or absent from its bundle, so
        // it needs no matching free.
        if (data != null)
        {
            conversationReference = new ConversationReference();
            conversationReference.RefCount = 1;
            conversationReference.ConversationData = data;
            m_loadedConversations.Add(conversationID, conversationReference);
        }

        return data;
    }

    /// <summary>
    /// Unknown IDs are ignored. Once the count drops to zero the entry is removed, so the next load
    /// reads the bundle from disk again.
    /// </summary>
    public void FreeConversationData(Guid conversationID)
    {
        ConversationReference conversationReference = null;
        if (m_loadedConversations.TryGetValue(conversationID, out conversationReference))
        {
            conversationReference.RefCount--;
            if (conversationReference.RefCount <= 0)
            {
                m_loadedConversations.Remove(conversationID);
            }
        }
    }

    /// <summary>
    /// Yields filenames, not IDs, lazily over the live table.
    /// </summary>
    public IEnumerable<string> GetAllConversations()
    {
        foreach (string conversationFilename in m_conversationFilenameLookup.Values)
        {
            yield return conversationFilename;
        }
    }

    /// <summary>
    /// Compares the name against each filename with its directory and extension stripped. The first
    /// match in dictionary order wins, and Guid.Empty is returned when nothing matches.
    /// </summary>
    public Guid FindConversationIDByName(string name)
    {
        foreach (KeyValuePair<Guid, string> conversationRecord in m_conversationFilenameLookup)
        {
            if (StringUtility.CompareOrdinal(Path.GetFileNameWithoutExtension(conversationRecord.Value), name, true) == 0)
            {
                return conversationRecord.Key;
            }
        }

        return Guid.Empty;
    }

    /// <summary>
    /// Returns an empty string when the ID is not in the table.
    /// </summary>
    public string FindConversationNameByID(Guid conversationID)
    {
        string result = string.Empty;
        if (m_conversationFilenameLookup.TryGetValue(conversationID, out result) == true)
        {
            return result;
        }

        return string.Empty;
    }

    /// <summary>
    /// The filename is appended with no separator, so manifest filenames need a leading slash, e.g.
    /// "/conv/a.bundle". The override copy is tried first, then each package's design folder in
    /// order. If no file is found, an error is logged and a new empty bundle is returned.
    /// </summary>
    private ConversationBundle LoadConversationData(string conversationFilename)
    {
        int overridesIndex = UnityEngine.Application.dataPath.LastIndexOf('/');

        if (overridesIndex > 0)
        {
            string absoluteOverridePath = UnityEngine.Application.dataPath.Remove(overridesIndex) + "/override" + conversationFilename;
            if (File.Exists(absoluteOverridePath))
            {
                ConversationBundle overrideFormat = ConversationBundle.LoadJson(absoluteOverridePath);
                return overrideFormat;
            }
        }

        ConversationBundle result = null;
        for (int i = 0; i < ProductConfiguration.PackageDataFolders.Length; ++i)
        {
            string dataPath = FileUtility.CombinePath(UnityEngine.Application.dataPath, ProductConfiguration.PackageDataFolders[i]);
            dataPath = FileUtility.CombinePath(dataPath, "design") + conversationFilename;

            if (File.Exists(dataPath))
            {
                result = ConversationBundle.LoadJson(dataPath);
                return result;
            }
        }

        UnityEngine.Debug.LogError("Could not find the conversation file " + conversationFilename + ".");
        result = new ConversationBundle();
        return result;
    }

    /// <summary>
    /// Cache entry that counts how many outstanding loads share one conversation.
    /// </summary>
    private class ConversationReference
    {
        public int RefCount;
        public ConversationData ConversationData;
    }

    private bool m_initialized = false;
    /// <summary>
    /// Conversation ID to bundle filename, filled only by Init.
    /// </summary>
    private Dictionary<Guid, string> m_conversationFilenameLookup = new Dictionary<Guid, string>();
    /// <summary>
    /// Conversations currently loaded; an entry exists only while its RefCount is above zero.
    /// </summary>
    private Dictionary<Guid, ConversationReference> m_loadedConversations = new Dictionary<Guid, ConversationReference>();
}
