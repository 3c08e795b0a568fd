using System;

namespace Game
{
	/// <summary>
	/// A melee attack that seizes its target; while the grapple states of the attacker run, the
	/// target is held in its grabbed behaviour (GrabbedParams) until released or interrupted.
	/// </summary>
	[Serializable]
	public class AttackGrapple : AttackMelee
	{
		public override string GetAnalyticName()
		{
			return "attack_grapple";
		}
	}
}
