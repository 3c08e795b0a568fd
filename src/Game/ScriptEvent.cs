using System;
using System.Collections.Generic;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The scripts an object runs when a game event happens to it: for each event, a list of script
    /// calls run with the object as "this". BroadcastEvent raises an event on every live object.
    /// </summary>
    public class ScriptEvent : OnyxBehavior
    {
        public enum ScriptEvents
        {
            OnUsed,
            OnInventoryClosed,
            OnScriptStatusEffectApplied,
            OnTextRollComplete,
            OnCompanionAddedToParty,
        }

        [Serializable]
        public class EventScripts
        {
            public ScriptEvents Event;
            public List<ScriptCall> Scripts = new List<ScriptCall>();
        }

        public List<EventScripts> Events = new List<EventScripts>();

        private static readonly List<ScriptEvent> s_activeScriptEvents = new List<ScriptEvent>();

        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            s_activeScriptEvents.Add(this);
        }

        protected override void OnyxDestroy()
        {
            s_activeScriptEvents.Remove(this);
            base.OnyxDestroy();
        }

        /// <summary>
        /// Runs the scripts for the event, in order; each runs only if its own condition passes.
        /// </summary>
        public void ExecuteScript(ScriptEvents scriptEvent)
        {
            for (int i = 0; i < Events.Count; ++i)
            {
                if (Events[i].Event == scriptEvent)
                {
                    ScriptManager.ExecuteScripts(Events[i].Scripts, gameObject);
                }
            }
        }

        public static void BroadcastEvent(ScriptEvents scriptEvent)
        {
            // A copy, so scripts that create or destroy objects do not disturb the loop.
            ScriptEvent[] scriptEvents = s_activeScriptEvents.ToArray();
            for (int i = 0; i < scriptEvents.Length; ++i)
            {
                if (scriptEvents[i] != null)
                {
                    scriptEvents[i].ExecuteScript(scriptEvent);
                }
            }
        }
    }
}
