using System;

namespace Game
{
	/// <summary>
	/// A ranged attack with a firearm, which must be reloaded after it fires.
	/// </summary>
	[Serializable]
	public class AttackFirearm : AttackRanged
	{
		private bool m_requiresReload;

		public override string GetAnalyticName()
		{
			return "attack_firearm";
		}

		/// <summary>
		/// Set once the shot is fired, until Reload.
		/// </summary>
		public bool RequiresReload
		{
			get { return m_requiresReload; }
		}

		public void Reload()
		{
			m_requiresReload = false;
		}

		/// <summary>
		/// Whether the attack could be made if it were loaded: its owner is out of recovery.
		/// </summary>
		public bool IsBaseReady()
		{
			return m_ownerStats == null || m_ownerStats.RecoveryTimer <= 0f;
		}

		protected override void HitFrameImpl()
		{
			base.HitFrameImpl();
			m_requiresReload = true;
		}
	}
}
