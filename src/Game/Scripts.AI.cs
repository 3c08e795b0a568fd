using System;
using Onyx;

namespace Game
{
	public static partial class Scripts
	{
		/// <summary>
		/// The params of the behavior the character runs now, or null when it has no AI or no
		/// behavior.
		/// </summary>
		public static AIParams GetCurrentAIParams(Guid objectGuid)
		{
			AIController aiController = TryGetComponentByGuid<AIController>(objectGuid);
			if (aiController == null)
			{
				return null;
			}
			AIBehavior behavior = aiController.BehaviorStack.CurrentBehavior;
			return (behavior != null) ? behavior.AIParams : null;
		}

		/// <summary>
		/// The params of the character's patrol: its current behavior's when that is a patrol,
		/// otherwise those of the nearest patrol on its behavior stack.
		/// </summary>
		public static PatrolParams GetPatrolParams(Guid objectGuid)
		{
			PatrolParams patrolParams = GetCurrentAIParams(objectGuid) as PatrolParams;
			if (patrolParams != null)
			{
				return patrolParams;
			}
			AIController aiController = TryGetComponentByGuid<AIController>(objectGuid);
			if (aiController == null)
			{
				return null;
			}
			AIBehavior behavior = aiController.BehaviorStack.GetBehavior(b => b.AIParams is PatrolParams);
			return (behavior != null) ? behavior.AIParams as PatrolParams : null;
		}
	}
}
