using System;
using System.Collections.Generic;
using Game.GameData;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Plays the lines characters say when game events happen, from the chatter file of each
    /// speaker's speaker record. Each speaker says one line at a time; a request while the speaker
    /// is talking is queued, or dropped when it may not wait. Chatter conditionals read the value
    /// set for an event with SetChatterVariable through GetChatterVariable.
    /// </summary>
    public class ChatterManager : SingletonBehavior<ChatterManager>
    {
        /// <summary>
        /// Seconds a line keeps its speaker busy.
        /// </summary>
        public float LineDuration = 3f;

        public struct ChatterRequest
        {
            public ChatterEventType EventType;
            public GameObject Speaker;
        }

        private Dictionary<ChatterEventType, object> m_chatterVariables = new Dictionary<ChatterEventType, object>();
        private Dictionary<GameObject, float> m_speakerBusyUntil = new Dictionary<GameObject, float>();
        private List<ChatterRequest> m_queue = new List<ChatterRequest>();
        private List<ChatterRequest> m_played = new List<ChatterRequest>();

        /// <summary>
        /// The lines started so far, oldest first.
        /// </summary>
        public IList<ChatterRequest> PlayedChatter
        {
            get { return m_played; }
        }

        public static ChatterEventType GetEventFromAbility(ChatterAbilityVocalization vocalization)
        {
            // The two enums share names but not numbers, so they are matched by name.
            ChatterEventType eventType;
            if (Enum.TryParse(vocalization.ToString(), out eventType))
            {
                return eventType;
            }
            return ChatterEventType.AbilityCast;
        }

        /// <summary>
        /// The value the last event of this type was raised with, or null.
        /// </summary>
        public object GetChatterVariable(ChatterEventType eventType)
        {
            object value = null;
            m_chatterVariables.TryGetValue(eventType, out value);
            return value;
        }

        /// <summary>
        /// Sets the value that the chatter conditionals read for the event type.
        /// </summary>
        public void SetChatterVariable(ChatterEventType eventType, object value)
        {
            m_chatterVariables[eventType] = value;
        }

        public void StartSoundSetChatter(ChatterEventType eventType, GameObject speaker)
        {
            StartSoundSetChatter(eventType, speaker, true);
        }

        public void StartSoundSetChatter(ChatterEventType eventType, GameObject speaker, bool queueIfBusy)
        {
            if (speaker == null)
            {
                return;
            }
            ChatterRequest request = new ChatterRequest();
            request.EventType = eventType;
            request.Speaker = speaker;
            if (IsSpeaking(speaker))
            {
                if (queueIfBusy)
                {
                    m_queue.Add(request);
                }
                return;
            }
            Play(request);
        }

        public bool IsSpeaking(GameObject speaker)
        {
            float busyUntil;
            return m_speakerBusyUntil.TryGetValue(speaker, out busyUntil) && Time.time < busyUntil;
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();
            for (int i = 0; i < m_queue.Count; ++i)
            {
                if (m_queue[i].Speaker == null)
                {
                    m_queue.RemoveAt(i--);
                }
                else if (!IsSpeaking(m_queue[i].Speaker))
                {
                    ChatterRequest request = m_queue[i];
                    m_queue.RemoveAt(i--);
                    Play(request);
                }
            }
        }

        /// <summary>
        /// Says the first line of the speaker's chatter file that is filed under the event and whose
        /// conditionals pass: its audio event is posted on the speaker, who is then busy for
        /// LineDuration. A speaker without such a line says nothing.
        /// </summary>
        private void Play(ChatterRequest request)
        {
            Chatter.LineNode line = FindLine(request);
            if (line == null)
            {
                return;
            }
            m_speakerBusyUntil[request.Speaker] = Time.time + LineDuration;
            AkSoundEngine.PostEvent(line.AudioEvent, request.Speaker);
            m_played.Add(request);
        }

        private static Chatter.LineNode FindLine(ChatterRequest request)
        {
            CharacterStats stats = request.Speaker.GetComponent<CharacterStats>();
            Chatter.ChatterData chatter = (stats != null && !DataObject.IsNullOrEmpty(stats.Speaker)) ? ResourceManager.ChatterDataManager.GetChatterData(stats.Speaker.ChatterFile) : null;
            if (chatter == null)
            {
                return null;
            }
            string eventName = request.EventType.ToString();
            for (int i = 0; i < chatter.Nodes.Count; ++i)
            {
                Chatter.LineNode line = chatter.Nodes[i] as Chatter.LineNode;
                if (line != null && line.EventType == eventName && ScriptManager.EvaluateExpression(line.Conditionals, request.Speaker))
                {
                    return line;
                }
            }
            return null;
        }
    }
}
