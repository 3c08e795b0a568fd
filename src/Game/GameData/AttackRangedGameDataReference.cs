/*
 * Gives serialized code a typed, lazily resolved handle to a ranged-attack data object, looked up
 * by ID through ResourceManager. Data, the component getters and GetGameDataObject resolve it
 * through AssignReference on first use and then reuse the cached m_data. The scalar properties
 * read through AttackRangedComponent, so they trigger the same resolution.
 */
using Onyx;
using UnityEngine;
using System;

namespace Game.GameData
{
	[Serializable]
	public class AttackRangedGameDataReference : GameDataReference
	{
		public AttackRangedGameData Data { get
		{
			if (m_data != null)
			{
				return m_data;
			}
			AssignReference();
			return m_data;
		} }
		/// <summary>
		/// Runs the base step, then looks the ID up. The `as` cast turns a missing object, or one
		/// of another type, into null, which is replaced by the Empty object. During play the ID is
		/// also cleared to Guid.Empty; in the editor it is left unchanged, so the stored reference
		/// survives a failed lookup.
		/// </summary>
		public override void AssignReference()
		{
			base.AssignReference();

			m_data = ResourceManager.GetGameDataObject(ID) as AttackRangedGameData;
			if (m_data == null)
			{
				m_data = AttackRangedGameData.Empty;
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

		public AttackRangedComponent AttackRangedComponent { get
		{
			if (m_data != null)
			{
				return m_data.AttackRangedComponent;
			}
			AssignReference();
			return m_data.AttackRangedComponent;
		} }

		public bool LaunchAttackOnCollision { get
		{
			return AttackRangedComponent.LaunchAttackOnCollision;
		} }

		public int ProjectileCount { get
		{
			return AttackRangedComponent.ProjectileCount;
		} }

		public bool IgnoreMagicDefense { get
		{
			return AttackRangedComponent.IgnoreMagicDefense;
		} }

		public float ProjectileConeAngle { get
		{
			return AttackRangedComponent.ProjectileConeAngle;
		} }

		public string ProjectilePrefab { get
		{
			return AttackRangedComponent.ProjectilePrefab;
		} }

		public bool IsMultiHit { get
		{
			return AttackRangedComponent.IsMultiHit;
		} }

		public float MultiHitTravelDist { get
		{
			return AttackRangedComponent.MultiHitTravelDist;
		} }

		public int MultiHitMaxHits { get
		{
			return AttackRangedComponent.MultiHitMaxHits;
		} }

		public EffectAttachObject LaunchSource { get
		{
			return AttackRangedComponent.LaunchSource;
		} }

		public Vector3 LaunchOffset { get
		{
			return AttackRangedComponent.LaunchOffset;
		} }

		public Vector3 LaunchOffsetRandom { get
		{
			return AttackRangedComponent.LaunchOffsetRandom;
		} }
				protected override Onyx.GameDataObject GetGameDataObject()
		{
			return Data;
		}
		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}
		/// <summary>
		/// Cache of the resolved object. Because it is private and has no SerializeField, Unity
		/// does not serialize it, so it is refilled lazily after loading.
		/// </summary>
		AttackRangedGameData m_data;
		static Guid[] s_dataTypeIDs = 
		{
			new Guid( "0dc6d0c3-fd70-41f0-a556-d2e45ea2e06c" ),
			new Guid( "e09ac534-b618-40e6-9cf1-9f3d145e2927" ),
			new Guid( "264e4564-e23c-468c-982c-d0a0962dbf2b" ),
			new Guid( "3a5027b5-a8e7-40b6-8366-de4c97c9ba14" ),
			new Guid( "582b0240-3cb5-4b48-9a12-9dbb81bcf1f2" ),
			new Guid( "8d62b7eb-ecbe-4289-ae66-a271e6db496d" ),
			new Guid( "d503a3c1-1848-4305-9315-6be18aa6caf4" ),
		};
	}
}
