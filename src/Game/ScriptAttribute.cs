using System;

namespace Game
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ConditionalScriptAttribute : ScriptAttribute
    {
        public ConditionalScriptAttribute(string name, string path) : base(name, path)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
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

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PreferenceScriptAttribute : ScriptAttribute
    {
        public PreferenceScriptAttribute(string name, string path) : base(name, path)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class QuestEventAttribute : Attribute
    {
        public QuestEventAttribute()
        {
        }
    }
}
