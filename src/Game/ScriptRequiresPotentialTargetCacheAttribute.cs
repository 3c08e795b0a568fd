using System;

namespace Game
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ScriptRequiresPotentialTargetCacheAttribute : Attribute
    {
    }
}
