/*
 * Resolves a serializable ID into base stats data lazily, in the same pattern as the other
 * reference classes here. The first read of Data or BaseStatsComponent with nothing cached calls
 * AssignReference, which looks the ID up and keeps the result. The stat properties below all read
 * through BaseStatsComponent, so any of them can trigger that lookup.
 */
using Onyx;
using System;
using Game.GameData;

namespace Game.GameData
{
	[Serializable]
	public class BaseStatsGameDataReference : GameDataReference
	{
		public override Guid[] GetDataTypes () { return s_dataTypeIDs; }

		protected override GameDataObject	GetGameDataObject() { return Data; }

		#region Properties and fields
		BaseStatsGameData m_data;
		public BaseStatsGameData Data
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

			m_data = ResourceManager.GetGameDataObject(ID) as BaseStatsGameData;

			if (m_data == null)
			{
				m_data = BaseStatsGameData.Empty;

				// The ID is wiped only at play time; in the editor the unresolved ID is kept while
				// the Empty fallback is still cached.
				if (UnityEngine.Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}
		#endregion Properties and fields

		#region BaseStatsGameData Accessors
		/// <summary>
		/// Neither Data nor this accessor re-runs the lookup while m_data is non-null, so later
		/// reads reuse whatever the first resolution stored.
		/// </summary>
		public BaseStatsComponent	BaseStatsComponent		{ get {  if (m_data != null) { return m_data.BaseStatsComponent; } else { AssignReference(); return m_data.BaseStatsComponent; } } }

		public bool		IsPlayerClass		{ get { return this.BaseStatsComponent.IsPlayerClass; } }
		public int		BaseDeflection		{ get { return this.BaseStatsComponent.BaseDeflection; } }
		public int		BaseFortitude		{ get { return this.BaseStatsComponent.BaseFortitude; } }
		public int		BaseReflexes		{ get { return this.BaseStatsComponent.BaseReflexes; } }
		public int		BaseWill		{ get { return this.BaseStatsComponent.BaseWill; } }
		public int		MeleeAccuracyBonus		{ get { return this.BaseStatsComponent.MeleeAccuracyBonus; } }
		public int		RangedAccuracyBonus		{ get { return this.BaseStatsComponent.RangedAccuracyBonus; } }
		public int		MaxHealth		{ get { return this.BaseStatsComponent.MaxHealth; } }
		public int		HealthPerLevel		{ get { return this.BaseStatsComponent.HealthPerLevel; } }
		#endregion BaseStatsGameData Accessors

		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid("9450cc6b-d18e-429f-a7a6-9069062972c3") };
	}
}
