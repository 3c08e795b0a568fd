/*
 * Data-less method marker; Inherited lets overriding methods report it too.
 */
using System;

namespace Game
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class ScriptRequiresPotentialTargetCacheAttribute : Attribute
    {
    }
}
