using System;
using Game.GameData;

namespace Game
{
    /// <summary>
    /// Display tag for a conditional that checks a stat: the stat named by one parameter against
    /// the value of another, shown as "Stat Value" once the check is normalized to "at least".
    /// With no value parameter the tag is just the stat (for example a class or race).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class StatRequirementAttribute : ConditionalDisplayAttribute
    {
        #region Constructors
        public StatRequirementAttribute(string paramTypeName)
            : this(paramTypeName, string.Empty, string.Empty, string.Empty, false, string.Empty)
        {
        }

        public StatRequirementAttribute(string paramTypeName, string paramObjectName)
            : this(paramTypeName, string.Empty, string.Empty, paramObjectName, false, string.Empty)
        {
        }

        public StatRequirementAttribute(string paramTypeName, string paramOperatorName, string paramValueName)
            : this(paramTypeName, paramOperatorName, paramValueName, string.Empty, false, string.Empty)
        {
        }

        /// <summary>
        /// rawValue: the value is shown as written, without normalizing the comparison.
        /// </summary>
        public StatRequirementAttribute(string paramTypeName, string paramOperatorName, string paramValueName, string paramObjectName, bool rawValue, string paramAssistedName)
        {
            ParamTypeName = paramTypeName;
            ParamOperatorName = paramOperatorName;
            ParamValueName = paramValueName;
            ParamObjectName = paramObjectName;
            RawValue = rawValue;
            ParamAssistedName = paramAssistedName;
        }
        #endregion

        #region Properties
        public string ParamTypeName { get; private set; }
        public string ParamOperatorName { get; private set; }
        public string ParamValueName { get; private set; }
        public string ParamObjectName { get; private set; }
        public string ParamAssistedName { get; private set; }
        public bool RawValue { get; private set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Turns a strict comparison into the inclusive one that means the same for whole numbers:
        /// "greater than 4" becomes "at least 5" and "less than 5" becomes "at most 4".
        /// </summary>
        public static void NormalizeCheck(ref int value, ref Operator op)
        {
            switch (op)
            {
                case Operator.GreaterThan:
                    value += 1;
                    op = Operator.GreaterThanOrEqualTo;
                    break;
                case Operator.LessThan:
                    value -= 1;
                    op = Operator.LessThanOrEqualTo;
                    break;
            }
        }

        public override string GetTag(OEIFormats.FlowCharts.ConditionalCall call, ConditionalExpressionTagFormat tagFormat)
        {
            string stat = GuiStringTable.GetPlayerStatString(GetParameterValue(call, ParamTypeName));
            if (string.IsNullOrEmpty(ParamValueName))
            {
                return stat;
            }

            object valueObj = GetParameterValue(call, ParamValueName);
            if (RawValue || string.IsNullOrEmpty(ParamOperatorName))
            {
                return stat + " " + GuiStringTable.GetPlayerStatString(valueObj);
            }

            int value = GetParameterValue<int>(call, ParamValueName);
            Operator op = GetParameterValue<Operator>(call, ParamOperatorName);
            NormalizeCheck(ref value, ref op);
            return stat + " " + value.ToString();
        }

        public override Conversation.PlayerResponseDisplayStyle GetResponseTextDisplayStyle()
        {
            return Conversation.PlayerResponseDisplayStyle.WithQualifiersShowText;
        }
        #endregion
    }
}
