using System;

namespace Game
{
    /// <summary>
    /// Names the script events a component raises, so the script editor offers only those for
    /// objects that carry it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ScriptEventTypeAttribute : Attribute
    {
        public ScriptEventTypeAttribute(params ScriptEvent.ScriptEvents[] events)
        {
            Events = events;
        }

        public ScriptEvent.ScriptEvents[] Events { get; private set; }
    }
}
