using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game's global script variables: integers by name. Metadata lists every variable the
    /// game defines with its starting value; a variable not yet set reads as its starting value.
    /// </summary>
    public class GlobalVariables : SingletonBehavior<GlobalVariables>
    {
        /// <summary>
        /// Every defined variable and its starting value.
        /// </summary>
        public static Dictionary<string, int> Metadata = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        private Dictionary<string, int> m_values = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reads the variable definitions, a JSON object of names and starting values; definitions
        /// read later replace earlier ones.
        /// </summary>
        public static void LoadMetadata(string filename)
        {
            Dictionary<string, int> definitions = JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(filename));
            if (definitions == null)
            {
                return;
            }
            foreach (KeyValuePair<string, int> definition in definitions)
            {
                Metadata[definition.Key] = definition.Value;
            }
        }

        public static bool IsValid(string name)
        {
            return !string.IsNullOrEmpty(name) && Metadata.ContainsKey(name);
        }

        /// <summary>
        /// Variables carried over from the first game's saves are named "TYPE_Pillars1_NAME".
        /// </summary>
        public static bool IsPillars1Variable(string name)
        {
            return !string.IsNullOrEmpty(name) && name.IndexOf("_Pillars1_", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// The value, or -1 for a variable the game does not define (logged, or thrown with
        /// ExceptionMode.Rethrow).
        /// </summary>
        public int GetVariable(string name, ExceptionMode exceptionMode = ExceptionMode.Catch)
        {
            int value;
            if (name != null && m_values.TryGetValue(name, out value))
            {
                return value;
            }
            if (name != null && Metadata.TryGetValue(name, out value))
            {
                return value;
            }
            string message = "Global variable '" + name + "' is not defined.";
            if (exceptionMode == ExceptionMode.Rethrow)
            {
                throw new KeyNotFoundException(message);
            }
            Debug.LogError(message);
            return -1;
        }

        /// <summary>
        /// Sets a defined variable; an undefined name is logged and ignored.
        /// </summary>
        public void SetVariable(string name, int value)
        {
            if (!IsValid(name))
            {
                Debug.LogError("Global variable '" + name + "' is not defined.");
                return;
            }
            m_values[name] = value;
        }
    }
}
