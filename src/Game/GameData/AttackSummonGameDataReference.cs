/*
 * Typed, lazily resolved handle to summon-attack data, looked up by ID through ResourceManager.
 * The first read of Data, either component getter or GetGameDataObject calls AssignReference and
 * caches the result in m_data. The summon properties all forward to AttackSummonComponent, so they
 * trigger that resolution as well.
 */
using Onyx;
using UnityEngine;
using System;

namespace Game.GameData
{
	[Serializable]
	public class AttackSummonGameDataReference : GameDataReference
	{
		public AttackSummonGameData Data { get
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

			// The cast gives null whether the ID is unknown or names another kind of object, and
			// null selects the Empty object. Clearing the ID happens only in play mode.
			m_data = ResourceManager.GetGameDataObject(ID) as AttackSummonGameData;
			if (m_data == null)
			{
				m_data = AttackSummonGameData.Empty;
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

		public AISummonType SummonType { get
		{
			return AttackSummonComponent.SummonType;
		} }

		public SummonPath[] SummonFileList { get
		{
			return AttackSummonComponent.SummonFileList;
		} }

		public CharacterDatabaseString[] SummonDisplayStrings { get
		{
			return AttackSummonComponent.SummonDisplayStrings;
		} }

		public string OnSummonVisualEffect { get
		{
			return AttackSummonComponent.OnSummonVisualEffect;
		} }

		public string OnDesummonVisualEffect { get
		{
			return AttackSummonComponent.OnDesummonVisualEffect;
		} }

		public SummonTeam TeamType { get
		{
			return AttackSummonComponent.TeamType;
		} }

		public bool SummonCopyOfSelf { get
		{
			return AttackSummonComponent.SummonCopyOfSelf;
		} }

		public float Duration { get
		{
			return AttackSummonComponent.Duration;
		} }

		public bool HasLoot { get
		{
			return AttackSummonComponent.HasLoot;
		} }
				/// <summary>
				/// Returns Data rather than m_data, so base-class code gets a resolved object, or
				/// the Empty fallback, even before any property has been read.
				/// </summary>
				protected override Onyx.GameDataObject GetGameDataObject()
		{
			return Data;
		}
		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}
		AttackSummonGameData m_data;
		/// <summary>
		/// The second entry is also the only entry listed by AttackSummonRandomGameDataReference.
		/// </summary>
		static Guid[] s_dataTypeIDs = 
		{
			new Guid( "1f464e63-6f1a-4c61-9690-1bb097a59c73" ),
			new Guid( "e0fa32c0-c4a9-4a27-91f5-111c3a88319f" ),
		};
	}
}
