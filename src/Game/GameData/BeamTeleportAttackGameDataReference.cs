/*
 * Points at a beam teleport attack record by ID and exposes three of its components, each read
 * through the same lazy lookup that caches the resolved record in m_data. Only the four hit flags
 * are forwarded individually, all taken from BeamTeleportAttackComponent. The attack base and
 * teleport components are returned whole for callers to read.
 */
using Onyx;
using System;
using Game.GameData;

namespace Game.GameData
{
	[Serializable]
	public class BeamTeleportAttackGameDataReference : GameDataReference
	{
		public override Guid[] GetDataTypes () { return s_dataTypeIDs; }

		protected override GameDataObject	GetGameDataObject() { return Data; }

		#region Properties and fields
		BeamTeleportAttackGameData m_data;
		public BeamTeleportAttackGameData Data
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

			m_data = ResourceManager.GetGameDataObject(ID) as BeamTeleportAttackGameData;

			if (m_data == null)
			{
				m_data = BeamTeleportAttackGameData.Empty;

				if (UnityEngine.Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}
		#endregion Properties and fields

		#region BeamTeleportAttackGameData Accessors
		/// <summary>
		/// Each component accessor does its own null check rather than going through Data, so
		/// reading any one of the three resolves the record for all of them.
		/// </summary>
		public AttackBaseComponent	AttackBaseComponent		{ get {  if (m_data != null) { return m_data.AttackBaseComponent; } else { AssignReference(); return m_data.AttackBaseComponent; } } }
		public BeamTeleportAttackComponent	BeamTeleportAttackComponent		{ get {  if (m_data != null) { return m_data.BeamTeleportAttackComponent; } else { AssignReference(); return m_data.BeamTeleportAttackComponent; } } }
		public TeleportAttackComponent	TeleportAttackComponent		{ get {  if (m_data != null) { return m_data.TeleportAttackComponent; } else { AssignReference(); return m_data.TeleportAttackComponent; } } }

		public bool		HitWithPrimaryAttack		{ get { return this.BeamTeleportAttackComponent.HitWithPrimaryAttack; } }
		public bool		HitWithSecondaryAttack		{ get { return this.BeamTeleportAttackComponent.HitWithSecondaryAttack; } }
		public bool		HitTargetWithPrimaryAttack		{ get { return this.BeamTeleportAttackComponent.HitTargetWithPrimaryAttack; } }
		public bool		HitTargetWithSecondaryAttack		{ get { return this.BeamTeleportAttackComponent.HitTargetWithSecondaryAttack; } }
		#endregion BeamTeleportAttackGameData Accessors

		/// <summary>
		/// A single accepted type ID, returned by GetDataTypes.
		/// </summary>
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid("4bf636a3-9ee8-44f6-b1ae-5fc664419bef") };
	}
}
