/*
 * Compares ScriptCallData values by ParameterHash alone, which also serves directly as the hash
 * code, so hash-based collections group calls whose parameter hashes match.
 */
using OEIFormats.FlowCharts;
using System.Collections.Generic;

namespace Game
{
    public class ScriptCallDataEqualityComparer : IEqualityComparer<ScriptCallData>
    {
        public static readonly ScriptCallDataEqualityComparer Instance = new ScriptCallDataEqualityComparer();

        public bool Equals(ScriptCallData x, ScriptCallData y)
        {
            // No other field is compared, so any two calls with equal hashes count as equal.
            return x.ParameterHash == y.ParameterHash;
        }

        public int GetHashCode(ScriptCallData obj)
        {
            return obj.ParameterHash;
        }
    }
}
