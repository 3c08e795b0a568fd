using System.Collections.Generic;
using UnityEngine;
using Onyx;
using OEIFormats.FlowCharts;
using OEIFormats.FlowCharts.AI;
using Game.GameData;
using AIDecisionTreeData = Onyx.AIDecisionTreeData;

namespace Game.AI
{
	/// <summary>
	/// Picks a combat action from a character's decision trees. A tree is walked from its root:
	/// a conditional node passes when its conditionals hold for the character and then its
	/// children are tried in order; an action node names an ability (or, with none, a weapon
	/// attack) that must be ready and off cooldown; the targeting nodes under it give the targets
	/// it may take, which are narrowed by their conditionals and ranked by their preferences.
	/// The first action that finds a target wins.
	/// </summary>
	public static class AIActionSelection
	{
		private static List<Faction> s_potentialTargets = new List<Faction>();
		private static List<Faction> s_candidates = new List<Faction>();
		private static List<Faction> s_preferredTargets = new List<Faction>();
		private static List<AIDecisionTreeData> s_treeOrder = new List<AIDecisionTreeData>();
		private static bool s_initialized;

		public static void Init()
		{
			s_potentialTargets.Clear();
			s_candidates.Clear();
			s_preferredTargets.Clear();
			s_treeOrder.Clear();
			s_initialized = true;
		}

		/// <summary>
		/// The characters that a targeting filter allows for the character now choosing
		/// (Preferences.AttackingAIController) and that are targetable in the death state given.
		/// </summary>
		public static List<Faction> GetPotentialTargets( AutoTargetingType targetType, DeathState deathState )
		{
			s_potentialTargets.Clear();
			AIController attacker = Preferences.AttackingAIController;
			if ( attacker == null || attacker.Faction == null )
				return s_potentialTargets;

			Faction[] factions = Object.FindObjectsOfType<Faction>();
			for ( int i = 0; i < factions.Length; ++i )
			{
				Faction candidate = factions[i];
				if ( !candidate.gameObject.activeInHierarchy )
					continue;
				if ( candidate.Health != null && !candidate.Health.IsTargetable( deathState ) )
					continue;
				if ( IsAllowedByFilter( attacker.Faction, candidate, targetType ) )
					s_potentialTargets.Add( candidate );
			}
			return s_potentialTargets;
		}

		private static bool IsAllowedByFilter( Faction attacker, Faction candidate, AutoTargetingType targetType )
		{
			switch ( targetType )
			{
				case AutoTargetingType.Self:
					return candidate == attacker;
				case AutoTargetingType.Hostile:
					return attacker.IsHostile( candidate );
				default:
					return !attacker.IsHostile( candidate );
			}
		}

		/// <summary>
		/// Walks the character's trees (shuffled when its selection type is random order) and
		/// returns the first action that has a target, or null.
		/// </summary>
		public static Action SelectAction( AIController owner, PreparingToActParams combatParams )
		{
			if ( owner == null )
				return null;

			s_treeOrder.Clear();
			s_treeOrder.AddRange( owner.DecisionTrees );
			CharacterStats stats = owner.CharacterStats;
			if ( stats != null && stats.GetDecisionTreeSelectionType() == AIDecisionTreeSelectionType.RandomOrder )
			{
				for ( int i = s_treeOrder.Count - 1; i > 0; --i )
				{
					int j = Random.Range( 0, i + 1 );
					AIDecisionTreeData swap = s_treeOrder[i];
					s_treeOrder[i] = s_treeOrder[j];
					s_treeOrder[j] = swap;
				}
			}

			Faction forcedTarget = ( combatParams != null ) ? combatParams.ForcedHostileTarget : null;
			for ( int i = 0; i < s_treeOrder.Count; ++i )
			{
				AIDecisionTreeData tree = s_treeOrder[i];
				AIDecisionTreeData previous = AIDecisionTreeData.s_CurrentDecisionTreeProcessing;
				AIDecisionTreeData.s_CurrentDecisionTreeProcessing = tree;
				try
				{
					Action action = EvaluateNode( owner, tree, tree.GetNodeByID( 0 ), forcedTarget );
					if ( action != null )
						return action;
				}
				finally
				{
					AIDecisionTreeData.s_CurrentDecisionTreeProcessing = previous;
				}
			}

			// A character with no tree, or whose trees found nothing, attacks the forced target
			// while it can be targeted (or else the nearest enemy) with its weapon.
			bool forcedTargetable = forcedTarget != null && ( forcedTarget.Health == null || forcedTarget.Health.IsTargetable( DeathState.Alive ) );
			Faction target = forcedTargetable ? forcedTarget : FindNearestEnemy( owner );
			if ( target != null && owner.GetPrimaryAttack() != null )
				return AIBehaviorManager.AllocateAttackAction( owner.gameObject, target.gameObject );
			return null;
		}

		private static Action EvaluateNode( AIController owner, AIDecisionTreeData tree, FlowChartNode node, Faction forcedTarget )
		{
			if ( node == null )
				return null;

			AIActionData actionData = node as AIActionData;
			if ( actionData != null )
				return EvaluateActionNode( owner, tree, actionData, forcedTarget );

			if ( node.Conditionals != null && node.Conditionals.Components.Count > 0 && !AIManager.EvaluateExpression( node.Conditionals, owner.gameObject ) )
				return null;

			for ( int i = 0; i < node.Links.Count; ++i )
			{
				Action action = EvaluateNode( owner, tree, tree.GetNodeByID( node.Links[i].ToNodeID ), forcedTarget );
				if ( action != null )
					return action;
			}
			return null;
		}

		private static Action EvaluateActionNode( AIController owner, AIDecisionTreeData tree, AIActionData actionData, Faction forcedTarget )
		{
			AIActionComponent component = actionData.Component as AIActionComponent;
			if ( component == null )
				return null;

			if ( actionData.Conditionals != null && actionData.Conditionals.Components.Count > 0 && !AIManager.EvaluateExpression( actionData.Conditionals, owner.gameObject ) )
				return null;

			ActionCooldown[] cooldowns;
			if ( owner.Cooldowns.TryGetValue( tree.ID, out cooldowns ) && actionData.NodeID >= 0 && actionData.NodeID < cooldowns.Length
				&& cooldowns[actionData.NodeID] != null && cooldowns[actionData.NodeID].InCooldown )
				return null;

			GenericAbility ability = null;
			if ( !DataObject.IsNullOrEmpty( component.Ability ) )
			{
				ability = ( owner.CharacterStats != null ) ? owner.CharacterStats.FindAbilityInstance( component.Ability ) : null;
				if ( ability == null || !ability.Ready )
					return null;
			}
			else if ( owner.GetPrimaryAttack() == null )
			{
				return null;
			}

			for ( int i = 0; i < actionData.Links.Count; ++i )
			{
				AITargetingData targetingData = tree.GetNodeByID( actionData.Links[i].ToNodeID ) as AITargetingData;
				if ( targetingData == null )
					continue;
				Faction target = SelectTarget( owner, component, targetingData, forcedTarget );
				if ( target == null )
					continue;

				Action action;
				if ( ability != null )
					action = AIBehaviorManager.AllocateCastAction( owner.gameObject, target.gameObject, ability );
				else
					action = AIBehaviorManager.AllocateAttackAction( owner.gameObject, target.gameObject );
				action.AllowedMovementType = component.AllowedMovementType;
				action.TargetingData = targetingData;
				action.DecisionTreeID = tree.ID;
				action.NodeID = actionData.NodeID;
				action.Cooldown = component.Cooldown;
				return action;
			}
			return null;
		}

		/// <summary>
		/// The targets the filter allows, less those failing the node's conditionals, ranked by
		/// its preferences: each preference that finds any target narrows the choice to those.
		/// A forced target that is still among them wins; otherwise the nearest remaining one.
		/// </summary>
		private static Faction SelectTarget( AIController owner, AIActionComponent component, AITargetingData targetingData, Faction forcedTarget )
		{
			AITargetingComponent targetingComponent = targetingData.Component as AITargetingComponent;
			AutoTargetingType targetType = ( targetingComponent != null ) ? targetingComponent.TargetingFilter : AutoTargetingType.Hostile;

			Preferences.AttackingAIController = owner;
			Preferences.ActionComponent = component;

			s_candidates.Clear();
			List<Faction> potential = GetPotentialTargets( targetType, DeathState.Alive );
			for ( int i = 0; i < potential.Count; ++i )
			{
				if ( IsTargetingConditionMet( owner, targetingData, potential[i] ) )
					s_candidates.Add( potential[i] );
			}
			if ( s_candidates.Count == 0 )
				return null;
			if ( forcedTarget != null && s_candidates.Contains( forcedTarget ) )
				return forcedTarget;

			Preferences.PotentialTargets = new List<Faction>( s_candidates );
			Preferences.PreferredTargetsContainer = s_preferredTargets;
			for ( int i = 0; i < targetingData.TargetingPreferences.Count; ++i )
			{
				s_preferredTargets.Clear();
				ScriptManager.EvaluateGlobalTargetingPreference( targetingData.TargetingPreferences[i] );
				if ( s_preferredTargets.Count > 0 )
					Preferences.PotentialTargets = new List<Faction>( s_preferredTargets );
			}
			return Nearest( owner, Preferences.PotentialTargets );
		}

		private static bool IsTargetingConditionMet( AIController owner, AITargetingData targetingData, Faction target )
		{
			if ( targetingData.Conditionals == null || targetingData.Conditionals.Components.Count == 0 )
				return true;
			InstanceID.AddSpecialObjectID( target.gameObject, SpecialCharacterInstanceID.TargetGuid );
			return AIManager.EvaluateExpression( targetingData.Conditionals, owner.gameObject );
		}

		/// <summary>
		/// Whether the action's target still meets the conditionals of the targeting node that
		/// chose it. An action without one always does; no action never does.
		/// </summary>
		public static bool IsActionTargetingConditionsMet( AIController owner, Action action )
		{
			if ( owner == null || action == null )
				return false;
			if ( action.TargetingData == null )
				return true;
			Faction target = ComponentUtils.GetComponent<Faction>( action.GetTarget() );
			if ( target == null )
				return false;
			return IsTargetingConditionMet( owner, action.TargetingData, target );
		}

		private static Faction Nearest( AIController owner, List<Faction> targets )
		{
			Faction nearest = null;
			float nearestSq = float.MaxValue;
			for ( int i = 0; i < targets.Count; ++i )
			{
				float distanceSq = Onyx.Math.Distance2DSquared( owner.transform.position, targets[i].transform.position );
				if ( distanceSq < nearestSq )
				{
					nearestSq = distanceSq;
					nearest = targets[i];
				}
			}
			return nearest;
		}

		private static Faction FindNearestEnemy( AIController owner )
		{
			Preferences.AttackingAIController = owner;
			return Nearest( owner, GetPotentialTargets( AutoTargetingType.Hostile, DeathState.Alive ) );
		}
	}
}
