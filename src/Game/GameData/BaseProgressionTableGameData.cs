using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record whose values are read through BaseProgressionTableComponent.
    /// </summary>
    public class BaseProgressionTableGameData : GameDataObject
    {
        public const string DataTypeID = "fe3a5b96-e1d1-42e4-ab7b-4e0c739f1fa4";
        public const string BundleName = "progression";

        public BaseProgressionTableGameData()
            : base()
        {
        }

        private static BaseProgressionTableGameData s_empty;
        public static BaseProgressionTableGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BaseProgressionTableGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// The categories a player picks freely: the class's custom ones and the general ones.
        /// </summary>
        public const ProgressionCategoryFlag CustomOrGeneralFlags = ProgressionCategoryFlag.Custom1 | ProgressionCategoryFlag.General;

        public BaseProgressionTableComponent BaseProgressionTableComponent { get; private set; }

        public UnlockableAbility[] AbilityUnlocks { get { return BaseProgressionTableComponent.AbilityUnlocks; } }
        public AIDecisionTreeCollectionItem[] DefaultDecisionTrees { get { return BaseProgressionTableComponent.DefaultDecisionTrees; } }
        public AIDecisionTreeSelectionType DecisionTreeSelectionType { get { return BaseProgressionTableComponent.DecisionTreeSelectionType; } }
        public CustomAIDefinitionGameData DefaultCustomAI { get { return BaseProgressionTableComponent.DefaultCustomAI; } }
        public CustomAIDefinitionGameData DefaultCustomAI2 { get { return BaseProgressionTableComponent.DefaultCustomAI2; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            BaseProgressionTableComponent = GetComponent(typeof(BaseProgressionTableComponent)) as BaseProgressionTableComponent;
            if (BaseProgressionTableComponent == null)
            {
                BaseProgressionTableComponent = Game.GameData.BaseProgressionTableComponent.Empty;
            }
        }
    }
}
