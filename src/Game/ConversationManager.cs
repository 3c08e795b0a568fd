using System;
using System.Collections.Generic;
using OEIFormats.FlowCharts;
using Game.UI;
using Onyx;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Starts and tracks running conversations, remembers which nodes of each conversation have
    /// been played, and keeps the objects that currently stand for each speaker.
    /// </summary>
    public class ConversationManager : SingletonBehavior<ConversationManager>
    {
        private static Dictionary<Guid, List<GameObject>> s_activeSpeakerGuidCache = new Dictionary<Guid, List<GameObject>>();

        private readonly List<FlowChartPlayer> m_activeConversations = new List<FlowChartPlayer>();
        private readonly Dictionary<Guid, HashSet<int>> m_playedNodes = new Dictionary<Guid, HashSet<int>>();

        #region Speakers
        public static void AddObjectToActiveSpeakerGuidCache(Guid speakerID, GameObject obj)
        {
            List<GameObject> objects;
            if (!s_activeSpeakerGuidCache.TryGetValue(speakerID, out objects))
            {
                objects = new List<GameObject>();
                s_activeSpeakerGuidCache.Add(speakerID, objects);
            }
            if (!objects.Contains(obj))
            {
                objects.Add(obj);
            }
        }

        public static void RemoveObjectFromActiveSpeakerGuidCache(Guid speakerID, GameObject obj)
        {
            List<GameObject> objects;
            if (s_activeSpeakerGuidCache.TryGetValue(speakerID, out objects))
            {
                objects.Remove(obj);
                if (objects.Count == 0)
                {
                    s_activeSpeakerGuidCache.Remove(speakerID);
                }
            }
        }

        /// <summary>
        /// The first live object standing for the speaker, or null.
        /// </summary>
        public static GameObject GetActiveSpeakerObject(Guid speakerID)
        {
            List<GameObject> objects;
            if (s_activeSpeakerGuidCache.TryGetValue(speakerID, out objects))
            {
                for (int i = 0; i < objects.Count; ++i)
                {
                    if (objects[i] != null)
                    {
                        return objects[i];
                    }
                }
            }
            return null;
        }
        #endregion

        #region Conversations
        /// <summary>
        /// A bark runs like any conversation but does not count as a conversation in progress.
        /// </summary>
        public FlowChartPlayer StartConversation(Guid conversationID, GameObject owner, bool isBark)
        {
            return StartConversation(conversationID, 0, owner, isBark);
        }

        /// <summary>
        /// Loads the conversation and starts it at the given node, in the conversation window unless
        /// it is a bark. Null when the conversation does not exist.
        /// </summary>
        public FlowChartPlayer StartConversation(Guid conversationID, int startNodeID, GameObject owner, bool isBark = false)
        {
            Conversation conversation = ScriptableObject.CreateInstance(typeof(Conversation)) as Conversation;
            conversation.Load(conversationID);
            if (conversation.Data == null)
            {
                Debug.LogError("Conversation " + conversationID + " could not be started: it was not found.");
                return null;
            }

            FlowChartPlayer player = new FlowChartPlayer(conversation, startNodeID, owner);
            m_activeConversations.Add(player);
            MarkNodePlayed(conversationID, startNodeID);
            RunNodeScripts(player, true);
            if (isBark)
            {
                m_barks.Add(player);
            }
            else if (UIConversationManager.Instance != null)
            {
                UIConversationManager.Instance.StartConversation(player);
            }
            return player;
        }

        /// <summary>
        /// Moves the conversation to a node and records it as played; the node left runs its exit
        /// scripts and the node entered its enter scripts.
        /// </summary>
        public void MoveToNode(FlowChartPlayer player, int nodeID)
        {
            RunNodeScripts(player, false);
            player.CurrentNodeID = nodeID;
            MarkNodePlayed(player.CurrentFlowChart.ID, nodeID);
            RunNodeScripts(player, true);
        }

        /// <summary>
        /// Runs the current node's enter or exit scripts with the conversation's owner as "this".
        /// </summary>
        private static void RunNodeScripts(FlowChartPlayer player, bool enter)
        {
            FlowChartNode node = player.CurrentNode;
            if (node != null)
            {
                ScriptManager.ExecuteScripts(enter ? node.OnEnterScripts : node.OnExitScripts, player.OwnerObject);
            }
        }

        public void EndConversation(FlowChartPlayer player)
        {
            if (m_activeConversations.Remove(player))
            {
                RunNodeScripts(player, false);
                m_barks.Remove(player);
                Conversation conversation = player.CurrentFlowChart as Conversation;
                if (conversation != null)
                {
                    conversation.Unload();
                }
            }
        }

        public bool IsConversationActive(FlowChartPlayer player)
        {
            return player != null && m_activeConversations.Contains(player);
        }

        /// <summary>
        /// True while a conversation or scripted interaction (anything but a bark) is running.
        /// </summary>
        public bool IsConversationOrSIRunning()
        {
            return m_activeConversations.Count > m_barks.Count;
        }
        #endregion

        #region Played nodes
        public void MarkNodePlayed(Guid conversationID, int nodeID)
        {
            HashSet<int> nodes;
            if (!m_playedNodes.TryGetValue(conversationID, out nodes))
            {
                nodes = new HashSet<int>();
                m_playedNodes.Add(conversationID, nodes);
            }
            nodes.Add(nodeID);
        }

        public bool HasConversationNodeBeenPlayed(Guid conversationID, int nodeID)
        {
            HashSet<int> nodes;
            return m_playedNodes.TryGetValue(conversationID, out nodes) && nodes.Contains(nodeID);
        }

        /// <summary>
        /// True when the node and every node reachable from it through links have been played.
        /// </summary>
        public bool GetSubtreeRead(Conversation conversation, int nodeID)
        {
            if (conversation == null)
            {
                return false;
            }
            HashSet<int> visited = new HashSet<int>();
            Stack<int> open = new Stack<int>();
            open.Push(nodeID);
            while (open.Count > 0)
            {
                int id = open.Pop();
                if (!visited.Add(id))
                {
                    continue;
                }
                if (!HasConversationNodeBeenPlayed(conversation.ID, id))
                {
                    return false;
                }
                FlowChartNode node = conversation.GetNode(id);
                if (node != null)
                {
                    for (int i = 0; i < node.Links.Count; ++i)
                    {
                        open.Push(node.Links[i].ToNodeID);
                    }
                }
            }
            return true;
        }
        #endregion

        private readonly List<FlowChartPlayer> m_barks = new List<FlowChartPlayer>();
    }
}
