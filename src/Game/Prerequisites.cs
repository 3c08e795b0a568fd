using System;
using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Checks the prerequisites of abilities, attacks and status effects: their conditional is
	/// evaluated with the owner, the target and the main target reachable by scripts as the
	/// special objects Owner, Target and User. No prerequisites (or no conditional) pass.
	/// </summary>
	public static class Prerequisites
	{
		public static bool PassesPrerequisites(GameObject owner, GameObject target, GameObject mainTarget, PrerequisiteData prerequisites)
		{
			return PassesPrerequisites(owner, target, mainTarget, prerequisites, ExceptionMode.Catch);
		}

		public static bool PassesPrerequisites(GameObject owner, GameObject target, GameObject mainTarget, PrerequisiteData prerequisites, ExceptionMode exceptionMode)
		{
			if (prerequisites == null || prerequisites.Conditional == null || prerequisites.Conditional.Components.Count == 0)
			{
				return true;
			}

			// The special objects of an outer check (e.g. an AI target) are put back afterwards.
			GameObject previousOwner = InstanceID.GetObjectByID(SpecialCharacterInstanceID.OwnerGuid);
			GameObject previousTarget = InstanceID.GetObjectByID(SpecialCharacterInstanceID.TargetGuid);
			GameObject previousUser = InstanceID.GetObjectByID(SpecialCharacterInstanceID.UserGuid);
			InstanceID.AddSpecialObjectID(owner, SpecialCharacterInstanceID.OwnerGuid);
			InstanceID.AddSpecialObjectID(target, SpecialCharacterInstanceID.TargetGuid);
			InstanceID.AddSpecialObjectID(mainTarget, SpecialCharacterInstanceID.UserGuid);
			try
			{
				return ScriptManager.EvaluateExpression(prerequisites.Conditional, owner);
			}
			catch (Exception e)
			{
				if (exceptionMode != ExceptionMode.Catch)
				{
					throw;
				}
				Debug.LogException(e);
				return false;
			}
			finally
			{
				Restore(SpecialCharacterInstanceID.OwnerGuid, previousOwner);
				Restore(SpecialCharacterInstanceID.TargetGuid, previousTarget);
				Restore(SpecialCharacterInstanceID.UserGuid, previousUser);
			}
		}

		private static void Restore(Guid id, GameObject previous)
		{
			if (previous != null)
			{
				InstanceID.AddSpecialObjectID(previous, id);
			}
			else
			{
				InstanceID.RemoveSpecialObjectID(id);
			}
		}

		/// <summary>
		/// The prerequisites as the player reads them (the display tags of their conditions); empty
		/// when there are none.
		/// </summary>
		public static string GetPrerequisiteString(PrerequisiteData prerequisites)
		{
			if (prerequisites == null || prerequisites.Conditional == null)
			{
				return string.Empty;
			}
			return Conversation.GetConditionalExpressionTag(prerequisites.Conditional, new ConditionalExpressionTagFormat(true));
		}
	}
}
