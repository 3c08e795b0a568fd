/*
 * Typed, lazily resolved handle to horizontal ranged-attack data. The first access of Data, a
 * component getter or GetGameDataObject resolves it by ID, and later calls use the copy cached in
 * m_data.
 */
using Onyx;
using UnityEngine;
using System;

namespace Game.GameData
{
	[Serializable]
	public class AttackRangedHorizontalGameDataReference : GameDataReference
	{
		public AttackRangedHorizontalGameData Data { get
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

			// An unknown ID, or one naming an object of another type, yields null here. The Empty
			// fallback lets later member reads proceed, and the ID is cleared only in play mode.
			m_data = ResourceManager.GetGameDataObject(ID) as AttackRangedHorizontalGameData;
			if (m_data == null)
			{
				m_data = AttackRangedHorizontalGameData.Empty;
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		public AttackRangedHorizontalComponent AttackRangedHorizontalComponent { get
		{
			if (m_data != null)
			{
				return m_data.AttackRangedHorizontalComponent;
			}
			AssignReference();
			return m_data.AttackRangedHorizontalComponent;
		} }

		public AttackBaseComponent AttackBaseComponent { get
		{
			if (m_data != null)
			{
				return m_data.AttackBaseComponent;
			}
			AssignReference();
			return m_data.AttackBaseComponent;
		} }

		public AttackRangedComponent AttackRangedComponent { get
		{
			if (m_data != null)
			{
				return m_data.AttackRangedComponent;
			}
			AssignReference();
			return m_data.AttackRangedComponent;
		} }

		public float ProjectileHeight { get
		{
			return AttackRangedHorizontalComponent.ProjectileHeight;
		} }
				protected override Onyx.GameDataObject GetGameDataObject()
		{
			return Data;
		}
		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}
		AttackRangedHorizontalGameData m_data;
		/// <summary>
		/// GetDataTypes returns this static array as it is, so every instance shares the same array
		/// object.
		/// </summary>
		static Guid[] s_dataTypeIDs = 
		{
			new Guid( "d503a3c1-1848-4305-9315-6be18aa6caf4" ),
		};
	}
}
