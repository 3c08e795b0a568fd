using System;
using Game.GameData;
using UnityEngine;

namespace Game
{
	public static partial class Scripts
	{
		/// <summary>
		/// Sets the scripted behavior the character's AI follows (None gives it back its own).
		/// </summary>
		[Script("AI Set Scripted Behavior", "Scripts\\AI")]
		public static void AISetScriptedBehavior(Guid objectGuid, ScriptedBehaviorType behavior)
		{
			AIController aiController = TryGetComponentByGuid<AIController>(objectGuid);
			if (aiController == null)
			{
				Debug.LogError("AISetScriptedBehavior could not find an AI on object " + objectGuid + ".");
				return;
			}
			aiController.ScriptedBehavior = behavior;
		}
	}
}
