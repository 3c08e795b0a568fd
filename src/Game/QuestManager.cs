using System;
using System.Collections.Generic;
using Onyx;

namespace Game
{
    /// <summary>
    /// Tracks the state of each quest by ID: not started, active, completed or failed.
    /// </summary>
    public class QuestManager : SingletonBehavior<QuestManager>
    {
        public enum QuestState
        {
            NotStarted,
            Active,
            Completed,
            Failed,
        }

        private Dictionary<Guid, QuestState> m_questStates = new Dictionary<Guid, QuestState>();

        public QuestState GetQuestState(Guid questID)
        {
            QuestState state;
            return m_questStates.TryGetValue(questID, out state) ? state : QuestState.NotStarted;
        }

        /// <summary>
        /// Starts a quest that has not started; a started quest keeps its state.
        /// </summary>
        public void StartQuest(Guid questID)
        {
            if (GetQuestState(questID) == QuestState.NotStarted)
            {
                m_questStates[questID] = QuestState.Active;
            }
        }

        public void CompleteQuest(Guid questID)
        {
            m_questStates[questID] = QuestState.Completed;
        }

        public void FailQuest(Guid questID)
        {
            m_questStates[questID] = QuestState.Failed;
        }

        public bool HasQuestStarted(Guid questID)
        {
            return GetQuestState(questID) != QuestState.NotStarted;
        }

        public bool IsQuestActive(Guid questID)
        {
            return GetQuestState(questID) == QuestState.Active;
        }

        public bool IsQuestCompleted(Guid questID)
        {
            return GetQuestState(questID) == QuestState.Completed;
        }
    }
}
