/*
 * Keeps Guid-keyed registries of AI behavior and decision tree data, plus pools of behavior, state
 * and params objects that are handed out and taken back. Data arrives through the Add methods,
 * where the first entry for an ID is kept and duplicates are logged. It can also arrive through
 * the Override methods, which merge into an existing entry or insert a new one. Lookups return the
 * Empty sentinel for unknown IDs. Allocate methods take an object from a pool and reset it, and
 * the Free methods return it. The static EvaluateExpression and ExecuteScripts forward to event
 * subscribers while ScriptManager.IsExecutingForAI is true.
 */
using System;
using System.Collections.Generic;
using OEIFormats.FlowCharts;
using OEIFormats.FlowCharts.AI;
using UnityEngine;

namespace Onyx
{
	public class AIManager
	{
		public delegate bool EvaluateExpressionEvent(ConditionalExpression expression, GameObject owner);
		public delegate void ExecuteScriptsEvent(List<ScriptCall> scriptCalls, GameObject owner);

		public static event EvaluateExpressionEvent OnEvaluateExpression;
		public static event ExecuteScriptsEvent OnExecuteScripts;

		public static AIManager Instance;

		private Dictionary<Guid, AIBehaviorData> m_aiBehaviorLookup = new Dictionary<Guid, AIBehaviorData>(50);
		private Dictionary<Guid, AIDecisionTreeData> m_aiDecisionTreeLookup = new Dictionary<Guid, AIDecisionTreeData>(100);

		private ObjectPool<AIBehavior> m_aiBehaviorPool = new ObjectPool<AIBehavior>(150);
		private MultiTypeObjectPool m_aiStatePool = new MultiTypeObjectPool(20, 40);
		private MultiTypeObjectPool m_aiParamsPool = new MultiTypeObjectPool(20, 40);

		/// <summary>
		/// Maps a game-data component type to the AIState subclass to allocate for it;
		/// RegisterAIStateType fills it and AllocateAIState reads it.
		/// </summary>
		private Dictionary<Type, Type> m_aiStateTypeLookup = new Dictionary<Type, Type>();

		/// <summary>
		/// A null list is ignored, and items whose runtime type is not Onyx.AIBehaviorData fail the
		/// cast and are skipped.
		/// </summary>
		public void AddAIBehaviorData(List<OEIFormats.FlowCharts.AI.AIBehaviorData> aiBehaviorDatas)
		{
			if (aiBehaviorDatas == null)
				return;

			for (int i = 0; i < aiBehaviorDatas.Count; i++)
			{
				AIBehaviorData aiBehaviorData = aiBehaviorDatas[i] as AIBehaviorData;
				if (aiBehaviorData != null)
				{
					// Dictionary.Add throws on a duplicate ID, so the catch keeps the entry
					// already registered and only logs the later one.
					try{
						m_aiBehaviorLookup.Add(aiBehaviorData.ID, aiBehaviorData);
					}
					catch{
						Debug.LogError("AI Behavior is in multiple AI behavior bundles: " + aiBehaviorData.DebugName);
					}
				}
			}
		}

		/// <summary>
		/// An existing ID is updated in place by OverrideContents rather than replaced, so objects
		/// already returned by GetAIBehaviorData stay the same reference.
		/// </summary>
		public void OverrideAIBehaviorData(List<OEIFormats.FlowCharts.AI.AIBehaviorData> aiBehaviorData)
		{
			for (int i = 0; i < aiBehaviorData.Count; i++)
			{
				AIBehaviorData currentAIBehaviorData = null;
				AIBehaviorData newAIBehaviorData = aiBehaviorData[i] as AIBehaviorData;
				if (newAIBehaviorData != null)
				{
					if (!m_aiBehaviorLookup.TryGetValue(newAIBehaviorData.ID, out currentAIBehaviorData))
						m_aiBehaviorLookup.Add(newAIBehaviorData.ID, newAIBehaviorData);
					else
						currentAIBehaviorData.OverrideContents(newAIBehaviorData);
				}
			}
		}

		/// <summary>
		/// An unknown ID yields AIBehaviorData.Empty instead of null.
		/// </summary>
		public AIBehaviorData GetAIBehaviorData(Guid aiBehaviorDataID)
		{
			AIBehaviorData aiBehaviorData = null;

			if (m_aiBehaviorLookup.TryGetValue(aiBehaviorDataID, out aiBehaviorData))
				return aiBehaviorData;

			return AIBehaviorData.Empty;
		}

		/// <summary>
		/// Returns the dictionary's live value collection, so enumerating it while Add or Override
		/// runs throws an InvalidOperationException.
		/// </summary>
		public IEnumerable<AIBehaviorData> GetAllAIBehaviorData()
		{
			return m_aiBehaviorLookup.Values;
		}

		public AIBehavior AllocateAIBehavior(AIBehaviorData aiBehaviorData)
		{
			if (aiBehaviorData == null)
			{
				Debug.LogError("Attempting to allocate an AI behavior with a null object.");
				return null;
			}

			// The pool's result is null-checked, so this method can return null without logging.
			AIBehavior aiBehavior = m_aiBehaviorPool.Allocate();

			if (aiBehavior != null)
			{
				// Reset and data assignment both happen before OnBehaviorCreated, so subscribers
				// see a fully bound behavior.
				aiBehavior.Reset();
				aiBehavior.AssignAIBehaviorData(aiBehaviorData);

				if (OnBehaviorCreated != null)
				{
					OnBehaviorCreated(aiBehavior);
				}
			}

			return aiBehavior;
		}

		public void FreeAIBehavior(AIBehavior aiBehavior)
		{
			if (aiBehavior != null)
			{
				// The behavior's params go back to the params pool first, so a freed behavior does
				// not keep its params out of circulation.
				if (aiBehavior.AIParams != null)
					FreeAIParams(aiBehavior.AIParams);
				m_aiBehaviorPool.Free(aiBehavior);
			}
		}

		/// <summary>
		/// The first registration for a component type wins, and later calls with the same key are
		/// silently ignored.
		/// </summary>
		public void RegisterAIStateType(Type gameDataComponentType, Type aiStateType)
		{
			if (!m_aiStateTypeLookup.ContainsKey(gameDataComponentType))
				m_aiStateTypeLookup.Add(gameDataComponentType, aiStateType);
		}

		public AIState AllocateAIState(AIStateData aiStateData)
		{
			if (aiStateData == null)
			{
				Debug.LogError("Attempting to allocate an AI state with a null object.");
				return null;
			}

			if (aiStateData.Component == null)
			{
				Debug.LogError("Attempting to allocate an AI state with a null component.");
				return null;
			}

			//Find the type of AIState we need to allocate
			Type aiStateType = null;
			// The subclass is chosen by the component's runtime type: if type X was registered
			// with Y, a component of type X yields a Y from the state pool. A subclass of X does
			// not match.
			if (!m_aiStateTypeLookup.TryGetValue(aiStateData.Component.GetType(), out aiStateType))
			{
				Debug.LogError("Attempting to allocate an AI state of an unregistered type (" + aiStateData.GetType() + ").");
				return null;		
			}

			//Allocate this AIState
			AIState aiState = m_aiStatePool.Allocate(aiStateType) as AIState;

			if (aiState != null)
				aiState.Reset();

			return aiState;
		}

		public void FreeAIState(AIState aiState)
		{
			if (aiState != null)
				m_aiStatePool.Free(aiState);
		}

		/// <summary>
		/// The requested type is used directly as the pool key, so no registration is needed,
		/// unlike AIState.
		/// </summary>
		public AIParams AllocateAIParams(Type aiParamsType)
		{
			if (aiParamsType == null)
			{
				Debug.LogError("Attempting to allocate an AI parms with a null object.");
				return null;
			}

			AIParams aiParams = m_aiParamsPool.Allocate(aiParamsType) as AIParams;

			if (aiParams != null)
				aiParams.Reset();

			return aiParams;
		}

		public void FreeAIParams(AIParams aiParams)
		{
			if (aiParams != null)
			{
				m_aiParamsPool.Free(aiParams);

			}
		}

		/// <summary>
		/// Works like AddAIBehaviorData, and also raises OnDecisionTreeModified for each tree it
		/// adds.
		/// </summary>
		public void AddAIDecisionTreeData(List<OEIFormats.FlowCharts.AI.AIDecisionTreeData> aiDecisionTreeDatas)
		{
			if (aiDecisionTreeDatas == null)
				return;

			for (int i = 0; i < aiDecisionTreeDatas.Count; i++)
			{
				AIDecisionTreeData aiDecisionTreeData = aiDecisionTreeDatas[i] as AIDecisionTreeData;
				if (aiDecisionTreeData != null)
				{
					try{
						m_aiDecisionTreeLookup.Add(aiDecisionTreeData.ID, aiDecisionTreeData);
						if (OnDecisionTreeModified != null)
						{
							OnDecisionTreeModified(aiDecisionTreeData);
						}
					}
					catch{
						Debug.LogError("AI Decision Tree is in multiple AI decision tree bundles: " + aiDecisionTreeData.DebugName);
					}
				}
			}
		}

		/// <summary>
		/// Both inserted and merged trees raise OnDecisionTreeModified; after a merge the handler
		/// receives the existing object, not the incoming one.
		/// </summary>
		public void OverrideAIDecisionTreeData(List<OEIFormats.FlowCharts.AI.AIDecisionTreeData> aiDecisionTreeData)
		{
			for (int i = 0; i < aiDecisionTreeData.Count; i++)
			{
				AIDecisionTreeData currentAIDecisionTreeData = null;
				AIDecisionTreeData newAIDecisionTreeData = aiDecisionTreeData[i] as AIDecisionTreeData;
				if (newAIDecisionTreeData != null)
				{
					if (!m_aiDecisionTreeLookup.TryGetValue(newAIDecisionTreeData.ID, out currentAIDecisionTreeData))
					{
						m_aiDecisionTreeLookup.Add(newAIDecisionTreeData.ID, newAIDecisionTreeData);
						if (OnDecisionTreeModified != null)
						{
							OnDecisionTreeModified(newAIDecisionTreeData);
						}
					}
					else
					{
						currentAIDecisionTreeData.OverrideContents(newAIDecisionTreeData);
						if (OnDecisionTreeModified != null)
						{
							OnDecisionTreeModified(currentAIDecisionTreeData);
						}
					}
				}
			}
		}

		public AIDecisionTreeData GetAIDecisionTreeData(Guid aiDecisionTreeData)
		{
			AIDecisionTreeData decisionTreeData = null;

			if (m_aiDecisionTreeLookup.TryGetValue(aiDecisionTreeData, out decisionTreeData))
				return decisionTreeData;

			return AIDecisionTreeData.Empty;
		}

		public static event AIBehavior.AIBehaviorEvent OnBehaviorCreated;

		public delegate void DecisionTreeModifiedEvent(AIDecisionTreeData decisionTree);
		public static event DecisionTreeModifiedEvent OnDecisionTreeModified;

		public static bool EvaluateExpression(ConditionalExpression expression, GameObject owner)
		{
			Game.ScriptManager.IsExecutingForAI = true;
			try
			{
				// With no subscribers the result is false.
				return OnEvaluateExpression != null && OnEvaluateExpression(expression, owner);
			}
			finally
			{
				// The finally block clears the flag even if a handler throws; it always sets false
				// rather than restoring an earlier value.
				Game.ScriptManager.IsExecutingForAI = false;
			}
		}

		public static void ExecuteScripts(List<ScriptCall> scriptCalls, GameObject owner)
		{
			Game.ScriptManager.IsExecutingForAI = true;
			try
			{
				// With no subscribers the scripts are not run.
				if (OnExecuteScripts != null)
				{
					OnExecuteScripts(scriptCalls, owner);
				}
			}
			finally
			{
				Game.ScriptManager.IsExecutingForAI = false;
			}
		}
	}
}
