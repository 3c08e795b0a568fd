/*
 * Works through static caches: behaviour data by behaviour type, params class by params type
 * (found once by reflection), and a stack of freed actions for each action class. Each
 * Allocate…Behavior method looks up the data and has AIManager allocate the behaviour. It then
 * casts the behaviour's params to the expected class and fills them; when the behaviour or the
 * cast is null, the behaviour comes back unfilled. The static constructor hooks behaviour entry so
 * that combat params learn their owner. Actions return to the pool through FreeAction and leave it
 * reset through AllocateAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game.AI;
using Game.GameData;
using AIParamsType = OEIFormats.FlowCharts.AI.AIParamsType;

namespace Game
{
	/// <summary>
	/// Makes ready-to-push behaviours of each kind: it finds the behaviour data for a behaviour
	/// type among the loaded AI behaviours, lets AIManager allocate the behaviour (which creates
	/// its params through CreateAIParams) and fills the params in. It also pools the actions that
	/// params carry.
	/// </summary>
	public static class AIBehaviorManager
	{
		/// <summary>
		/// Filled lazily by GetBehaviorData; entries are never removed.
		/// </summary>
		private static Dictionary<AIBehaviorType, AIBehaviorData> s_behaviorDataLookup = new Dictionary<AIBehaviorType, AIBehaviorData>();
		/// <summary>
		/// Null results are stored too, so a params type with no matching class is searched for
		/// only once.
		/// </summary>
		private static Dictionary<AIParamsType, Type> s_paramsTypeLookup = new Dictionary<AIParamsType, Type>();
		/// <summary>
		/// Keyed by each action's exact runtime type, so a stack only ever holds actions of one
		/// class.
		/// </summary>
		private static Dictionary<Type, Stack<Game.AI.Action>> s_actionPool = new Dictionary<Type, Stack<Game.AI.Action>>();

		static AIBehaviorManager()
		{
			// A static constructor runs before the class is first used, so behaviours entered
			// before anything touches this class do not pass through the hook.
			AIBehavior.OnBehaviorEnter += AssignParamsOwner;
		}

		#region Params

		/// <summary>
		/// Gives a newly allocated behaviour the params its data asks for. The params class is the
		/// one named after the params type: Game.AI.{Type}Params, {Type}Params or Onyx.AI{Type}Params.
		/// </summary>
		public static void CreateAIParams( AIBehavior aiBehavior )
		{
			// Without behaviour data, a manager or a behaviour-data component, the behaviour keeps
			// whatever params it had.
			if ( aiBehavior == null || aiBehavior.AIBehaviorData == null || AIManager.Instance == null )
				return;
			AIBehaviorDataComponent component = aiBehavior.AIBehaviorData.Component as AIBehaviorDataComponent;
			if ( component == null )
				return;
			// When no class matches, AIParams is left unchanged.
			Type paramsType = GetParamsType( component.AIParamsType );
			if ( paramsType != null )
				aiBehavior.AIParams = AIManager.Instance.AllocateAIParams( paramsType );
		}

		private static Type GetParamsType( AIParamsType aiParamsType )
		{
			Type type;
			if ( s_paramsTypeLookup.TryGetValue( aiParamsType, out type ) )
				return type;

			string name = aiParamsType.ToString();
			// Example: for a value named Timer, the candidates are Game.AI.TimerParams, then
			// TimerParams, then Onyx.AITimerParams. The first concrete AIParams subclass found
			// wins. Only the assembly holding this class is searched.
			string[] candidates = { "Game.AI." + name + "Params", name + "Params", "Onyx.AI" + name + "Params" };
			System.Reflection.Assembly assembly = typeof( AIBehaviorManager ).Assembly;
			for ( int i = 0; i < candidates.Length && type == null; ++i )
			{
				Type candidate = assembly.GetType( candidates[i] );
				if ( candidate != null && typeof( AIParams ).IsAssignableFrom( candidate ) && !candidate.IsAbstract )
					type = candidate;
			}
			// Add runs only after a cache miss, so the key cannot already be present.
			s_paramsTypeLookup.Add( aiParamsType, type );
			return type;
		}

		/// <summary>
		/// Combat params serve one AIController; they learn which when the behaviour is entered.
		/// </summary>
		private static void AssignParamsOwner( AIBehavior aiBehavior )
		{
			PreparingToActParams preparingToActParams = ( aiBehavior != null ) ? aiBehavior.AIParams as PreparingToActParams : null;
			// The owner is set only when it is still empty, so an owner given at allocation is
			// kept.
			if ( preparingToActParams != null && preparingToActParams.Owner == null && aiBehavior.Owner != null )
				preparingToActParams.Owner = aiBehavior.Owner.GetComponent<AIController>();
		}

		#endregion

		#region Behaviors

		/// <summary>
		/// The loaded behaviour data of this type, or null when none is loaded.
		/// </summary>
		public static AIBehaviorData GetBehaviorData( AIBehaviorType behaviorType )
		{
			AIBehaviorData data;
			// A cached null entry is ignored and the search runs again.
			if ( s_behaviorDataLookup.TryGetValue( behaviorType, out data ) && data != null )
				return data;
			if ( AIManager.Instance == null )
				return null;
			// Linear search over every loaded behaviour; if several share a type, the first one
			// wins and is cached.
			foreach ( AIBehaviorData behaviorData in AIManager.Instance.GetAllAIBehaviorData() )
			{
				AIBehaviorDataComponent component = behaviorData.Component as AIBehaviorDataComponent;
				if ( component != null && component.BehaviorType == behaviorType )
				{
					s_behaviorDataLookup[behaviorType] = behaviorData;
					return behaviorData;
				}
			}
			return null;
		}

		public static AIBehavior AllocateBehavior( AIBehaviorType behaviorType )
		{
			AIBehaviorData data = GetBehaviorData( behaviorType );
			if ( data == null )
			{
				// Logs and returns null; each caller below passes that null through to its own
				// caller.
				Debug.LogError( "No AI behavior data is loaded for behavior type " + behaviorType + "." );
				return null;
			}
			return AIManager.Instance.AllocateAIBehavior( data );
		}

		public static AIBehavior AllocateIdleBehavior()
		{
			return AllocateBehavior( AIBehaviorType.Idle );
		}

		/// <summary>
		/// The scripted default of a character: a patrol when the object is a waypoint.
		/// </summary>
		public static AIBehavior AllocateUseScriptedObjectBehavior( AIController owner, GameObject scriptedObject )
		{
			// Only waypoints are handled; any other object yields null.
			Waypoint waypoint = ComponentUtils.GetComponent<Waypoint>( scriptedObject );
			if ( waypoint == null )
				return null;
			AIBehavior behavior = AllocateBehavior( AIBehaviorType.Patrol );
			PatrolParams patrolParams = ( behavior != null ) ? behavior.AIParams as PatrolParams : null;
			if ( patrolParams != null )
				patrolParams.CurrentWaypoint = waypoint;
			return behavior;
		}

		private static AIBehavior AllocatePreparingToActBehavior()
		{
			return AllocateBehavior( AIBehaviorType.PreparingToAct );
		}

		public static AIBehavior AllocatePreparingToActBehaviorWithForcedAction( AIController owner, Game.AI.Action forcedAction, bool hasForcedHostileTarget = false, bool isAttackingParty = false )
		{
			AIBehavior behavior = AllocatePreparingToActBehavior();
			PreparingToActParams preparingToActParams = ( behavior != null ) ? behavior.AIParams as PreparingToActParams : null;
			// Without combat params the forced action goes back to the pool, so it is not lost.
			// The behaviour, possibly null, is still returned.
			if ( preparingToActParams == null )
			{
				FreeAction( forcedAction );
				return behavior;
			}
			preparingToActParams.Owner = owner;
			preparingToActParams.ForcedAction = forcedAction;
			preparingToActParams.IsAttackingParty = isAttackingParty;
			// The forced hostile target is the Faction found on the forced action's target.
			if ( hasForcedHostileTarget && forcedAction != null )
			{
				preparingToActParams.ForcedHostileTarget = ComponentUtils.GetComponent<Faction>( forcedAction.GetTarget() );
				preparingToActParams.ShouldContinueAttackOnForcedHostileTarget = true;
			}
			return behavior;
		}

		/// <summary>
		/// The character comes to help the one that called.
		/// </summary>
		public static AIBehavior AllocatePreparingToActBehaviorWithHelpRequest( GameObject helpOrigin, bool isAttackingParty )
		{
			AIBehavior behavior = AllocatePreparingToActBehavior();
			PreparingToActParams preparingToActParams = ( behavior != null ) ? behavior.AIParams as PreparingToActParams : null;
			if ( preparingToActParams != null )
			{
				preparingToActParams.RequestHelpOrigin = helpOrigin;
				preparingToActParams.IsAttackingParty = isAttackingParty;
			}
			return behavior;
		}

		/// <summary>
		/// The character fights and takes this target over the one its decision trees would pick;
		/// with shouldContinueAttack it keeps on this target until it falls.
		/// </summary>
		public static AIBehavior AllocatePreparingToActBehaviorWithPreferredTarget( Faction preferredTarget, bool shouldContinueAttack = false )
		{
			AIBehavior behavior = AllocatePreparingToActBehavior();
			PreparingToActParams preparingToActParams = ( behavior != null ) ? behavior.AIParams as PreparingToActParams : null;
			if ( preparingToActParams != null )
			{
				preparingToActParams.ForcedHostileTarget = preferredTarget;
				preparingToActParams.ShouldContinueAttackOnForcedHostileTarget = shouldContinueAttack;
			}
			return behavior;
		}

		public static AIBehavior AllocatePushedBackBehavior( Vector3 startPosition, Vector3 direction, float distance, float speed, bool lockOrientation, bool orientBackwards )
		{
			AIBehavior behavior = AllocateBehavior( AIBehaviorType.PushedBack );
			PushedBackParams pushedBackParams = ( behavior != null ) ? behavior.AIParams as PushedBackParams : null;
			if ( pushedBackParams != null )
			{
				pushedBackParams.StartPosition = startPosition;
				pushedBackParams.Direction = direction;
				pushedBackParams.Distance = distance;
				pushedBackParams.Speed = speed;
				pushedBackParams.LockOrientation = lockOrientation;
				pushedBackParams.OrientBackwards = orientBackwards;
			}
			return behavior;
		}

		public static AIBehavior AllocateWaitForClearPathBehavior( Mover blocker, float blockerDistance, List<Mover> obstacles, float waitToCheckDuration, float waitToCheckAngleDuration, float maxWaitDuration, string debugMessage )
		{
			AIBehavior behavior = AllocateBehavior( AIBehaviorType.WaitForClearPath );
			WaitForClearPathParams waitParams = ( behavior != null ) ? behavior.AIParams as WaitForClearPathParams : null;
			if ( waitParams != null )
			{
				waitParams.Blocker = blocker;
				waitParams.BlockerDistance = blockerDistance;
				// The obstacles are copied into the params' own list, so later changes to the
				// caller's list do not affect the wait.
				if ( obstacles != null )
					waitParams.Obstacles.AddRange( obstacles );
				waitParams.WaitToCheckDuration = waitToCheckDuration;
				waitParams.WaitToCheckAngleDuration = waitToCheckAngleDuration;
				waitParams.MaxWaitDuration = maxWaitDuration;
				waitParams.DebugMessage = debugMessage;
			}
			return behavior;
		}

		/// <summary>
		/// Waits for a door that is opening in the way.
		/// </summary>
		public static AIBehavior AllocateWaitForBlockingDoorBehavior( Door blockingDoor, float maxWaitDuration )
		{
			// Door waits reuse the clear-path behaviour. Only the door, the longest wait and the
			// message are set, and the wait state then judges the way by the door alone.
			AIBehavior behavior = AllocateBehavior( AIBehaviorType.WaitForClearPath );
			WaitForClearPathParams waitParams = ( behavior != null ) ? behavior.AIParams as WaitForClearPathParams : null;
			if ( waitParams != null )
			{
				waitParams.BlockingDoor = blockingDoor;
				waitParams.MaxWaitDuration = maxWaitDuration;
				waitParams.DebugMessage = "Waiting for door";
			}
			return behavior;
		}

		#endregion

		#region Actions

		public static T AllocateAction<T>() where T : Game.AI.Action, new()
		{
			Stack<Game.AI.Action> pool;
			// A pooled action is reset again before reuse. With no stack or an empty stack a new
			// one is built.
			if ( s_actionPool.TryGetValue( typeof( T ), out pool ) && pool.Count > 0 )
			{
				// The cast holds because FreeAction stores each action under its exact runtime
				// type.
				T action = (T)pool.Pop();
				action.Reset();
				return action;
			}
			return new T();
		}

		public static AttackAction AllocateAttackAction( GameObject owner, GameObject target )
		{
			AttackAction action = AllocateAction<AttackAction>();
			action.Init( owner, target );
			return action;
		}

		public static CastAction AllocateCastAction( GameObject owner, GameObject target, GenericAbility ability )
		{
			CastAction action = AllocateAction<CastAction>();
			action.Init( owner, target );
			action.Ability = ability;
			return action;
		}

		public static void FreeAction( Game.AI.Action action )
		{
			if ( action == null )
				return;
			// Resetting when freeing drops the action's references while it sits in the pool.
			action.Reset();
			Stack<Game.AI.Action> pool;
			if ( !s_actionPool.TryGetValue( action.GetType(), out pool ) )
			{
				pool = new Stack<Game.AI.Action>();
				s_actionPool.Add( action.GetType(), pool );
			}
			// The Contains check stops an action freed twice from being handed out to two users.
			if ( !pool.Contains( action ) )
				pool.Push( action );
		}

		#endregion
	}
}
