/*
 * Class-level attributes that name the script parameters holding a stat adjustment or a skill
 * check type. AdjustStatAttribute records type and value parameter names plus an optional label
 * parameter name. SkillCheckTokenAttribute records a single type parameter name.
 */
using System;
using Game;

namespace Game
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AdjustStatAttribute : Attribute
    {
        /// <summary>
        /// Without a label argument, ParamLabelName is an empty string rather than null.
        /// </summary>
        public AdjustStatAttribute(string paramTypeName, string paramValueName)
        {
            ParamTypeName = paramTypeName;
            ParamValueName = paramValueName;
            ParamLabelName = string.Empty;
        }

        public AdjustStatAttribute(string paramTypeName, string paramValueName, string paramLabelName)
        {
            ParamTypeName = paramTypeName;
            ParamValueName = paramValueName;
            ParamLabelName = paramLabelName;
        }

        public string ParamTypeName { get; private set; }
        public string ParamValueName { get; private set; }
        public string ParamLabelName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class SkillCheckTokenAttribute : Attribute
    {
        public SkillCheckTokenAttribute(string paramTypeName)
        {
            ParamTypeName = paramTypeName;
        }

        public string ParamTypeName { get; private set; }
    }
}
