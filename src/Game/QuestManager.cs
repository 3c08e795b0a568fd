/*
 * Keeps each quest's progress in a dictionary keyed by quest ID. GetProgress creates an entry the
 * first time a quest is started, advanced or ended. The mutating methods (StartQuest,
 * AdvanceQuest, TriggerEndState) all go through GetProgress, while every query reads the
 * dictionary with TryGetValue, so asking about an unknown quest never adds an entry and answers
 * NotStarted or false. GetLoadedQuestList turns the tracked IDs into Quest assets, built on first
 * request and cached for later calls.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game
{
    /// <summary>
    /// Tracks each quest's progress by ID: whether it has started, completed or failed, which of
    /// its nodes are active, and which of its events, addenda and end states have triggered.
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

        /// <summary>
        /// One quest's progress; the sets make adding an ID twice a no-op, so repeated triggers or
        /// node adds keep a single entry.
        /// </summary>
        private class QuestProgress
        {
            public QuestState State = QuestState.NotStarted;
            public HashSet<int> ActiveNodes = new HashSet<int>();
            public HashSet<int> TriggeredEvents = new HashSet<int>();
            public HashSet<int> TriggeredAddenda = new HashSet<int>();
            public HashSet<int> TriggeredEndStates = new HashSet<int>();
        }

        /// <summary>
        /// Holds an entry for every quest any mutating method has touched, including one only
        /// advanced or ended without ever being started.
        /// </summary>
        private Dictionary<Guid, QuestProgress> m_quests = new Dictionary<Guid, QuestProgress>();
        /// <summary>
        /// Cache of the Quest assets built by GetLoadedQuestList, so each ID gets one asset for as
        /// long as the manager lives.
        /// </summary>
        private Dictionary<Guid, Quest> m_loadedQuests = new Dictionary<Guid, Quest>();

        /// <summary>
        /// The quests the manager keeps progress for, each loaded once as a quest asset.
        /// </summary>
        public List<Quest> GetLoadedQuestList()
        {
            // The list follows the dictionary's key order and holds quests in every state,
            // NotStarted entries included.
            List<Quest> quests = new List<Quest>(m_quests.Count);
            foreach (Guid questID in m_quests.Keys)
            {
                Quest quest;
                if (!m_loadedQuests.TryGetValue(questID, out quest))
                {
                    // Built only on the first request for this ID; Load fills its data from the
                    // quest data manager.
                    quest = UnityEngine.ScriptableObject.CreateInstance<Quest>();
                    quest.Load(questID);
                    m_loadedQuests.Add(questID, quest);
                }
                quests.Add(quest);
            }
            return quests;
        }

        public QuestState GetQuestState(Guid questID)
        {
            QuestProgress progress;
            return m_quests.TryGetValue(questID, out progress) ? progress.State : QuestState.NotStarted;
        }

        /// <summary>
        /// Starts a quest at its start node; a quest that has started keeps its progress.
        /// </summary>
        public void StartQuest(Guid questID, int startNodeID)
        {
            QuestProgress progress = GetProgress(questID);
            // Only a NotStarted quest is started, so a second call on an active, completed or
            // failed quest changes nothing; StartQuest(q, 1) then StartQuest(q, 7) leaves nodes
            // {1}.
            if (progress.State == QuestState.NotStarted)
            {
                progress.State = QuestState.Active;
                progress.ActiveNodes.Add(startNodeID);
            }
        }

        /// <summary>
        /// Moves an active quest from one node to another.
        /// </summary>
        public void AdvanceQuest(Guid questID, int fromNodeID, int toNodeID)
        {
            // The state is not checked here: advancing an unknown quest creates a NotStarted entry
            // holding just the target node.
            QuestProgress progress = GetProgress(questID);
            // Removing a node that is not active does nothing, so with nodes {3}, advancing 4 to 5
            // gives {3, 5}, while advancing 3 to 5 gives {5}.
            progress.ActiveNodes.Remove(fromNodeID);
            progress.ActiveNodes.Add(toNodeID);
        }

        /// <summary>
        /// Reaching an end state completes the quest.
        /// </summary>
        public void TriggerEndState(Guid questID, int endStateID)
        {
            QuestProgress progress = GetProgress(questID);
            progress.TriggeredEndStates.Add(endStateID);
            // Completes the quest from any state, Failed or NotStarted included, and clears every
            // active node, so IsQuestStateActive answers false afterwards.
            progress.ActiveNodes.Clear();
            progress.State = QuestState.Completed;
        }

        public bool HasQuestStarted(Guid questID)
        {
            // Anything past NotStarted counts as started, so completed and failed quests answer
            // true as well.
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

        public bool IsQuestFailed(Guid questID)
        {
            return GetQuestState(questID) == QuestState.Failed;
        }

        public bool IsQuestStateActive(Guid questID, int nodeID)
        {
            QuestProgress progress;
            // An unknown quest answers false without creating an entry; the three trigger lookups
            // below follow the same pattern.
            return m_quests.TryGetValue(questID, out progress) && progress.ActiveNodes.Contains(nodeID);
        }

        public bool IsEventTriggered(Guid questID, int questEventID)
        {
            QuestProgress progress;
            return m_quests.TryGetValue(questID, out progress) && progress.TriggeredEvents.Contains(questEventID);
        }

        public bool IsAddendumTriggered(Guid questID, int addendumID)
        {
            QuestProgress progress;
            return m_quests.TryGetValue(questID, out progress) && progress.TriggeredAddenda.Contains(addendumID);
        }

        public bool IsEndStateTriggered(Guid questID, int endStateID)
        {
            QuestProgress progress;
            return m_quests.TryGetValue(questID, out progress) && progress.TriggeredEndStates.Contains(endStateID);
        }

        private QuestProgress GetProgress(Guid questID)
        {
            QuestProgress progress;
            // The only place entries are added to m_quests.
            if (!m_quests.TryGetValue(questID, out progress))
            {
                progress = new QuestProgress();
                m_quests.Add(questID, progress);
            }
            return progress;
        }
    }
}
