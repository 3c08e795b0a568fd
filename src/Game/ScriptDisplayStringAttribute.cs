/*
 * Method attribute that records a function name as a read-only string.
 */
using System;

namespace Game
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ScriptDisplayStringAttribute : Attribute
    {
        public ScriptDisplayStringAttribute(string functionName)
        {
            FunctionName = functionName;
        }

        public string FunctionName { get; private set; }
    }
}
