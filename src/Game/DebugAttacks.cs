using UnityEngine;

namespace Game
{
	/// <summary>
	/// Logs where area attacks land, while Enabled is set.
	/// </summary>
	public static class DebugAttacks
	{
		public static bool Enabled;

		public static void LogAttackAOEApplyEffectsInAreaStatic( Vector3 position, Vector3 forward, AttackAOE attack )
		{
			if ( Enabled )
			{
				Debug.Log( "AOE '" + attack.DebugName + "' at " + position + " facing " + forward + ", radius " + attack.AdjustedBlastRadius + "." );
			}
		}
	}
}
