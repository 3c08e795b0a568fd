/*
 * Gives game code one custom AI condition: its display name, condition type and script expression,
 * all read through CustomAIConditionalScriptSetComponent. AssignComponentLinks finds that
 * component among the record's components, or uses the shared empty one. It has to run before any
 * accessor, because the property is null until then.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// A named condition for custom AI: what it is used for and the script expression it evaluates.
    /// </summary>
    public class CustomAIConditionalScriptSetGameData : GameDataObject
    {
        public CustomAIConditionalScriptSetGameData()
            : base()
        {
        }

        private static CustomAIConditionalScriptSetGameData s_empty;
        /// <summary>
        /// Created with InitEmptyGameDataObject on first read. CustomAIConditionalActionSet's
        /// condition entries fall back to this object when their id does not resolve.
        /// </summary>
        public static CustomAIConditionalScriptSetGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CustomAIConditionalScriptSetGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public CustomAIConditionalScriptSetComponent CustomAIConditionalScriptSetComponent { get; private set; }

        public int DisplayName { get { return CustomAIConditionalScriptSetComponent.DisplayName; } }
        public string GetDisplayName() { return CustomAIConditionalScriptSetComponent.GetDisplayName(); }
        public CustomAIConditionalScriptType AIConditionalType { get { return CustomAIConditionalScriptSetComponent.AIConditionalType; } }
        /// <summary>
        /// Returns the component's expression object itself; for the empty component, that is an
        /// empty ConditionalExpression.
        /// </summary>
        public ConditionalExpression ConditionalScripts { get { return CustomAIConditionalScriptSetComponent.ConditionalScripts; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            CustomAIConditionalScriptSetComponent = GetComponent(typeof(CustomAIConditionalScriptSetComponent)) as CustomAIConditionalScriptSetComponent;
            if (CustomAIConditionalScriptSetComponent == null)
            {
                CustomAIConditionalScriptSetComponent = Game.GameData.CustomAIConditionalScriptSetComponent.Empty;
            }
        }
    }
}
