using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Runs the scripts and conditionals that data names by signature. The static methods marked
    /// with a ScriptAttribute (conditionals, scripts, preferences) are found by reflection once; a
    /// call's string parameters are converted to the method's parameter types, and a conditional
    /// expression is evaluated with its And/Or operators and Not flags.
    /// </summary>
    public static class ScriptManager
    {
        private static Dictionary<string, MethodInfo> s_methodLookup = null;
        private static readonly List<GameObject> s_ownerStack = new List<GameObject>();

        /// <summary>
        /// Set by AIManager while an AI behaviour evaluates or runs its scripts.
        /// </summary>
        public static bool IsExecutingForAI { get; set; }

        /// <summary>
        /// Builds the signature lookup. Called on first use; calling it again rebuilds it.
        /// </summary>
        public static void Init()
        {
            s_methodLookup = new Dictionary<string, MethodInfo>();
            foreach (Type type in typeof(ScriptManager).Assembly.GetTypes())
            {
                MethodInfo[] methods;
                try
                {
                    methods = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
                }
                catch (Exception)
                {
                    continue;
                }
                for (int i = 0; i < methods.Length; ++i)
                {
                    if (methods[i].IsDefined(typeof(ScriptAttribute), false))
                    {
                        string signature = ConvertMethodInfoToString(methods[i]);
                        if (!s_methodLookup.ContainsKey(signature))
                        {
                            s_methodLookup.Add(signature, methods[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The signature that data uses to name a method, for example
        /// "Boolean IsGlobalValue(String, Operator, Int32)".
        /// </summary>
        public static string ConvertMethodInfoToString(MethodInfo method)
        {
            if (method == null)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(method.ReturnType.Name);
            builder.Append(' ');
            builder.Append(method.Name);
            builder.Append('(');
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < parameters.Length; ++i)
            {
                if (i > 0)
                {
                    builder.Append(", ");
                }
                builder.Append(parameters[i].ParameterType.Name);
            }
            builder.Append(')');
            return builder.ToString();
        }

        public static MethodInfo GetMethod(string signature)
        {
            if (s_methodLookup == null)
            {
                Init();
            }
            MethodInfo method = null;
            if (signature != null)
            {
                s_methodLookup.TryGetValue(signature, out method);
            }
            return method;
        }

        public static Guid StringToGuid(string value)
        {
            Guid result;
            if (!string.IsNullOrEmpty(value) && Guid.TryParse(value, out result))
            {
                return result;
            }
            return Guid.Empty;
        }

        #region Conditionals
        public static bool EvaluateExpression(ConditionalExpression expression)
        {
            return EvaluateExpression(expression, null);
        }

        /// <summary>
        /// A null or empty expression passes. While it runs, the owner is the object that scripts
        /// reach through SpecialCharacterInstanceID.ThisGuid.
        /// </summary>
        public static bool EvaluateExpression(ConditionalExpression expression, GameObject owner)
        {
            if (expression == null)
            {
                return true;
            }
            PushOwner(owner);
            try
            {
                return expression.Evaluate(EvaluateConditional);
            }
            finally
            {
                PopOwner();
            }
        }

        /// <summary>
        /// Calls the conditional the call names (its Not flag is applied by the caller). An unknown
        /// signature or a throwing conditional is logged and counts as false.
        /// </summary>
        public static bool EvaluateConditional(ConditionalCall call)
        {
            object result = Invoke(call.Data);
            return result is bool && (bool)result;
        }
        #endregion

        #region Scripts
        /// <summary>
        /// Runs each script whose own condition passes, in order, with the owner as "this".
        /// </summary>
        public static void ExecuteScripts(List<ScriptCall> scriptCalls, GameObject owner)
        {
            if (scriptCalls == null)
            {
                return;
            }
            PushOwner(owner);
            try
            {
                for (int i = 0; i < scriptCalls.Count; ++i)
                {
                    ExecuteScript(scriptCalls[i]);
                }
            }
            finally
            {
                PopOwner();
            }
        }

        public static void ExecuteScript(ScriptCall scriptCall)
        {
            if (scriptCall == null)
            {
                return;
            }
            if (scriptCall.Conditional == null || scriptCall.Conditional.Evaluate(EvaluateConditional))
            {
                Invoke(scriptCall.Data);
            }
        }

        /// <summary>
        /// A targeting preference is a preference script run like any other script.
        /// </summary>
        public static void EvaluateGlobalTargetingPreference(ScriptCall preference)
        {
            ExecuteScript(preference);
        }
        #endregion

        #region Parameters
        /// <summary>
        /// Index of the named parameter of the method the call names, or -1.
        /// </summary>
        public static int GetIndexOfParameter(ConditionalCall call, string paramName)
        {
            MethodInfo method = GetMethod(call.Data.FullName);
            if (method == null)
            {
                return -1;
            }
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < parameters.Length; ++i)
            {
                if (parameters[i].Name == paramName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The call's parameter converted to the method's parameter type. A Guid that the method
        /// marks as game data comes back as the game data object.
        /// </summary>
        public static object GetParameterValue(ConditionalCall call, int index)
        {
            MethodInfo method = GetMethod(call.Data.FullName);
            if (method == null)
            {
                return null;
            }
            ParameterInfo[] parameters = method.GetParameters();
            if (index < 0 || index >= parameters.Length)
            {
                return null;
            }
            object value = ConvertParameter(index < call.Data.Parameters.Count ? call.Data.Parameters[index] : null, parameters[index].ParameterType);
            if (value is Guid)
            {
                BaseScriptParamAttribute attribute = GetParamAttribute(method, index);
                if (attribute != null && attribute.Browser == Scripts.BrowserType.GameData)
                {
                    return ResourceManager.GetGameDataObject((Guid)value);
                }
            }
            return value;
        }

        /// <summary>
        /// The attribute that describes a parameter: ScriptParamNAttribute or ScriptParamAttribute
        /// with that index.
        /// </summary>
        public static BaseScriptParamAttribute GetParamAttribute(MethodInfo method, int index)
        {
            if (index >= 0 && index < BaseScriptParamAttribute.ScriptAttributeTypes.Length)
            {
                BaseScriptParamAttribute attribute = Attribute.GetCustomAttribute(method, BaseScriptParamAttribute.ScriptAttributeTypes[index]) as BaseScriptParamAttribute;
                if (attribute != null)
                {
                    return attribute;
                }
            }
            foreach (ScriptParamAttribute attribute in method.GetCustomAttributes(typeof(ScriptParamAttribute), false))
            {
                if (attribute.Index == index)
                {
                    return attribute;
                }
            }
            return null;
        }

        /// <summary>
        /// Converts a parameter as data stores it; enums may be written by name or by number.
        /// </summary>
        public static object ConvertParameter(string value, Type type)
        {
            if (type == typeof(string))
            {
                return value ?? string.Empty;
            }
            if (string.IsNullOrEmpty(value))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(Guid))
            {
                return StringToGuid(value);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value, true);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(value);
            }
            if (typeof(IConvertible).IsAssignableFrom(type))
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            if (typeof(GameDataObject).IsAssignableFrom(type))
            {
                return ResourceManager.GetGameDataObject(StringToGuid(value));
            }
            throw new ArgumentException("Script parameter type '" + type.Name + "' cannot be read from '" + value + "'.");
        }

        private static object Invoke(ScriptCallData data)
        {
            MethodInfo method = GetMethod(data.FullName);
            if (method == null)
            {
                Debug.LogError("Script '" + data.FullName + "' was not found.");
                return null;
            }
            try
            {
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; ++i)
                {
                    args[i] = ConvertParameter(i < data.Parameters.Count ? data.Parameters[i] : null, parameters[i].ParameterType);
                }
                return method.Invoke(null, args);
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError("Script '" + data.FullName + "' failed: " + inner.Message);
                return null;
            }
        }
        #endregion

        #region Owner
        private static void PushOwner(GameObject owner)
        {
            s_ownerStack.Add(owner);
            if (owner != null)
            {
                InstanceID.AddSpecialObjectID(owner, SpecialCharacterInstanceID.ThisGuid);
            }
        }

        /// <summary>
        /// Restores "this" to the owner of the enclosing evaluation, if any.
        /// </summary>
        private static void PopOwner()
        {
            GameObject owner = s_ownerStack[s_ownerStack.Count - 1];
            s_ownerStack.RemoveAt(s_ownerStack.Count - 1);
            if (owner == null)
            {
                return;
            }
            for (int i = s_ownerStack.Count - 1; i >= 0; --i)
            {
                if (s_ownerStack[i] != null)
                {
                    InstanceID.AddSpecialObjectID(s_ownerStack[i], SpecialCharacterInstanceID.ThisGuid);
                    return;
                }
            }
            InstanceID.RemoveSpecialObjectID(SpecialCharacterInstanceID.ThisGuid);
        }
        #endregion
    }
}
