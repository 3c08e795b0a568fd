/*
 * Resolves a decision tree by ID through a static event that other code must subscribe to, and
 * caches the result in m_data. If no handler is attached or the handler returns null, m_data stays
 * null and every read of Data calls AssignReference again. ToString shows the tree's name, or
 * "(Not Set)" before resolution.
 */
using System;
using OEIFormats.FlowCharts.AI;

namespace Onyx
{
    [Serializable]
    public class AIDecisionTreeReference : DataReference
    {
        private AIDecisionTreeData m_data;

        public delegate AIDecisionTreeData GetDecisionTreeData(Guid id);

        /// <summary>
        /// With several subscribers, the call returns only the last handler's result.
        /// </summary>
        public static event GetDecisionTreeData OnGetDecisionTreeData;

        public AIDecisionTreeData Data
        {
            get
            {
                if (m_data != null)
                {
                    return m_data;
                }
                AssignReference();
                return m_data;
            }
        }

        public override void AssignReference()
        {
            base.AssignReference();
            // With no subscriber, m_data keeps its previous value instead of being cleared.
            if (OnGetDecisionTreeData != null)
            {
                m_data = OnGetDecisionTreeData(ID);
            }
        }

        public override DataObjectType GetDataType()
        {
            return DataObjectType.DecisionTree;
        }

        public override string ToString()
        {
            if (m_data != null)
            {
                return m_data.ToString();
            }
            return "(Not Set)";
        }
    }
}
