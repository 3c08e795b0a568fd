using System;
using System.Collections.Generic;
using System.IO;
using OEIFormats.FlowCharts.Quests;

namespace Game
{
    /// <summary>
    /// Holds the quest flowcharts of every loaded quest bundle, by ID and by file name. A quest
    /// added later (the override folder is read last) replaces one with the same ID.
    /// </summary>
    public class QuestDataManager
    {
        private Dictionary<Guid, QuestData> m_quests = new Dictionary<Guid, QuestData>();

        public void AddQuestData(List<QuestData> quests)
        {
            if (quests == null)
            {
                return;
            }
            for (int i = 0; i < quests.Count; ++i)
            {
                if (quests[i] != null)
                {
                    m_quests[quests[i].ID] = quests[i];
                }
            }
        }

        /// <summary>
        /// Replaces loaded quests with the given ones (a reload of changed bundles); quests not
        /// loaded before are added.
        /// </summary>
        public void OverrideQuestObjects(List<QuestData> quests)
        {
            AddQuestData(quests);
        }

        /// <summary>
        /// Null when the ID is unknown.
        /// </summary>
        public QuestData GetQuestData(Guid id)
        {
            QuestData data = null;
            m_quests.TryGetValue(id, out data);
            return data;
        }

        /// <summary>
        /// The quest whose file name without extension matches (ignoring case), or null.
        /// </summary>
        public QuestData GetQuestData(string name)
        {
            foreach (QuestData data in m_quests.Values)
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(data.Filename), name, StringComparison.OrdinalIgnoreCase))
                {
                    return data;
                }
            }
            return null;
        }

        public IEnumerable<QuestData> GetAllQuestData()
        {
            return m_quests.Values;
        }
    }
}
