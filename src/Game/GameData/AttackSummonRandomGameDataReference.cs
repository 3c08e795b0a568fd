/*
 * Typed, lazily resolved handle to random-summon attack data. Data, the three component getters
 * and GetGameDataObject resolve it by ID on first use, and MaxSummons reads through
 * AttackSummonRandomComponent.
 */
using Onyx;
using UnityEngine;
using System;

namespace Game.GameData
{
	[Serializable]
	public class AttackSummonRandomGameDataReference : GameDataReference
	{
		public AttackSummonRandomGameData Data { get
		{
			if (m_data != null)
			{
				return m_data;
			}
			AssignReference();
			return m_data;
		} }
		public override void AssignReference()
		{
			base.AssignReference();

			// After the base step, this lookup decides m_data. A null cast result falls back to
			// Empty and, only while playing, resets ID to Guid.Empty.
			m_data = ResourceManager.GetGameDataObject(ID) as AttackSummonRandomGameData;
			if (m_data == null)
			{
				m_data = AttackSummonRandomGameData.Empty;
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		public AttackBaseComponent AttackBaseComponent { get
		{
			if (m_data != null)
			{
				return m_data.AttackBaseComponent;
			}
			// The dereference below relies on AssignReference having assigned m_data, either to
			// the resolved object or to the Empty fallback.
			AssignReference();
			return m_data.AttackBaseComponent;
		} }

		public AttackSummonComponent AttackSummonComponent { get
		{
			if (m_data != null)
			{
				return m_data.AttackSummonComponent;
			}
			AssignReference();
			return m_data.AttackSummonComponent;
		} }

		public AttackSummonRandomComponent AttackSummonRandomComponent { get
		{
			if (m_data != null)
			{
				return m_data.AttackSummonRandomComponent;
			}
			AssignReference();
			return m_data.AttackSummonRandomComponent;
		} }

		public int MaxSummons { get
		{
			return AttackSummonRandomComponent.MaxSummons;
		} }
				protected override Onyx.GameDataObject GetGameDataObject()
		{
			return Data;
		}
		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}
		AttackSummonRandomGameData m_data;
		static Guid[] s_dataTypeIDs = 
		{
			new Guid( "e0fa32c0-c4a9-4a27-91f5-111c3a88319f" ),
		};
	}
}
