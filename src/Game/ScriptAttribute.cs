/*
 * Marker attributes for script methods. ScriptAttribute records a name and a path, and its sealed
 * conditional and preference subclasses add nothing but their type, so reflection can tell the
 * kinds apart. QuestEventAttribute carries no data. Each may appear at most once per method.
 */
using System;

namespace Game
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ConditionalScriptAttribute : ScriptAttribute
    {
        public ConditionalScriptAttribute(string name, string path) : base(name, path)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class ScriptAttribute : Attribute
    {
        public ScriptAttribute(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public string Name { get; private set; }
        public string Path { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class PreferenceScriptAttribute : ScriptAttribute
    {
        public PreferenceScriptAttribute(string name, string path) : base(name, path)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class QuestEventAttribute : Attribute
    {
        public QuestEventAttribute()
        {
        }
    }
}
