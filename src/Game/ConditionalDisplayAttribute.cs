/*
 * Defines the base for attributes that describe how a conditional script call appears in
 * conversation UI, along with the format options used when its tag is built. Subclasses must
 * supply GetTag. By default a call is always displayed, is shown even when unqualified, and uses
 * the standard response style. The protected helpers find a parameter by name through
 * ScriptManager and can convert its value to a requested type, logging an error and falling back
 * when either step fails.
 */
using System;
using OEIFormats.FlowCharts;
using UnityEngine;

namespace Game
{
    public struct ConditionalExpressionTagFormat
    {
        #region Constructors
        public ConditionalExpressionTagFormat(bool showAll)
        {
            ShowAll = showAll;
            Passing = null;
            OwnerFlowChart = null;
            OwnerFlowChartPlayer = null;
        }

        public ConditionalExpressionTagFormat(bool showAll, bool passing)
        {
            ShowAll = showAll;
            Passing = passing;
            OwnerFlowChart = null;
            OwnerFlowChartPlayer = null;
        }
        #endregion

        #region Member Variables
        public bool ShowAll;
        /// <summary>
        /// Nullable: null means no pass/fail state was given, which is what the one-argument
        /// constructor leaves.
        /// </summary>
        public bool? Passing;
        public FlowChart OwnerFlowChart;
        public FlowChartPlayer OwnerFlowChartPlayer;
        #endregion
    }

    public abstract class ConditionalDisplayAttribute : System.Attribute
    {
        #region Constructors
        protected ConditionalDisplayAttribute()
        {
        }
        #endregion

        #region Public Methods
        public abstract string GetTag(ConditionalCall call, ConditionalExpressionTagFormat tagFormat);

        public string GetTag(ConditionalCall call)
        {
            // Convenience overload: ShowAll is false and Passing is null.
            return GetTag(call, new ConditionalExpressionTagFormat(false));
        }

        public virtual bool GetShouldDisplay(ConditionalCall call)
        {
            return true;
        }

        public virtual Conversation.PlayerResponseDisplayStyle GetResponseTextDisplayStyle()
        {
            return Conversation.PlayerResponseDisplayStyle.Standard;
        }

        public virtual bool GetShowIfUnqualified(ConditionalCall call)
        {
            return true;
        }
        #endregion

        #region Private / Protected Methods
        protected T GetParameterValue<T>(ConditionalCall call, string paramName)
        {
            object objValue = GetParameterValue(call, paramName);
            // A value already of type T is returned as is. Anything else goes through
            // Convert.ChangeType: for example the string "5" read as int becomes 5, while a failed
            // conversion logs an error and yields default(T), such as 0 or null.
            if (objValue is T)
            {
                return (T)objValue;
            }
            try
            {
                return (T)Convert.ChangeType(objValue, typeof(T));
            }
            catch (Exception)
            {
                Debug.LogError("Script '" + call.Data.FullName + "' parameter '" + paramName + "' couldn't be converted to type '" + typeof(T).Name + "'.");
                return default(T);
            }
        }

        protected object GetParameterValue(ConditionalCall call, string paramName)
        {
            int paramIndex = ScriptManager.GetIndexOfParameter(call, paramName);
            if (paramIndex < 0)
            {
                Debug.LogError("Script '" + call.Data.FullName + "' doesn't have a parameter named '" + paramName + "'.");
                // Returns an empty string rather than null, so the typed overload then tries to
                // convert "". For an int that fails and yields 0.
                return string.Empty;
            }
            return ScriptManager.GetParameterValue(call, paramIndex);
        }
        #endregion
    }
}
