using System;
using System.Collections.Generic;

using OEIFormats.FlowCharts.Quests;

/// <summary>
/// Holds the quests loaded from the quest bundles, looked up by quest ID.
/// </summary>
public class QuestDataManager
{
    private Dictionary<Guid, QuestData> m_questLookup = new Dictionary<Guid, QuestData>();

    /// <summary>
    /// The first quest loaded under an ID wins; later quests with the same ID are ignored.
    /// </summary>
    public void AddQuestData(IEnumerable<QuestData> quests)
    {
        foreach (QuestData quest in quests)
        {
            if (quest != null && !m_questLookup.ContainsKey(quest.ID))
            {
                m_questLookup.Add(quest.ID, quest);
            }
        }
    }

    /// <summary>
    /// Replaces the loaded quests with the same IDs, and adds the ones not loaded yet.
    /// </summary>
    public void OverrideQuestObjects(IEnumerable<QuestData> quests)
    {
        foreach (QuestData quest in quests)
        {
            if (quest != null)
            {
                m_questLookup[quest.ID] = quest;
            }
        }
    }

    /// <summary>
    /// Null when no quest with this ID is loaded.
    /// </summary>
    public QuestData GetQuestData(Guid id)
    {
        QuestData quest;
        m_questLookup.TryGetValue(id, out quest);
        return quest;
    }
}
