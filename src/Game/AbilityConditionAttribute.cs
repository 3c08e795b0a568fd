/*
 * Tags a conditional script method so that its ability parameter shows as text. The tag is the
 * parameter's stat string in neuter gender, formatted through GUI string 3054, or empty when no
 * stat string is found.
 */
using System;
using OEIFormats.FlowCharts;
using UnityEngine;

namespace Game
{
    [AttributeUsage(AttributeTargets.Method)]
    public class AbilityConditionAttribute : ConditionalDisplayAttribute
    {
        public readonly string Parameter;

        public AbilityConditionAttribute(string parameter)
        {
            Parameter = parameter;
        }

        public override string GetTag(ConditionalCall call, ConditionalExpressionTagFormat tagFormat)
        {
            // If the parameter name is missing, the base helper logs an error and returns an empty
            // string.
            object abilityObj = GetParameterValue(call, Parameter);
            var text = GuiStringTable.GetStatString(abilityObj, Game.GameData.Gender.Neuter);
            if(!string.IsNullOrEmpty(text))
            {
                return GuiStringTable.Format(3054, text);
            }
            return string.Empty;
        }
    }
}
