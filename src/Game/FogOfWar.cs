using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The fog of a local map, on a grid of cells over the ground plane. Revealers (the party)
	/// uncover the cells within their radius: those cells are visible while a revealer is near and
	/// stay revealed (explored) afterwards. Each scene needs one; with none, everything counts as
	/// visible.
	/// </summary>
	public class FogOfWar : SingletonBehavior<FogOfWar>
	{
		public float CellSize = 1f;

		/// <summary>
		/// How far the party sees.
		/// </summary>
		public float DefaultRevealRadius = 12f;

		private class Revealer
		{
			public Transform Transform;
			public float Radius;
		}

		private List<Revealer> m_revealers = new List<Revealer>();
		private HashSet<long> m_revealed = new HashSet<long>();
		private HashSet<long> m_visible = new HashSet<long>();

		public static bool IsFullyVisible(Vector3 worldPosition)
		{
			return Instance == null || Instance.PointFullyVisible(worldPosition);
		}

		public bool PointFullyVisible(Vector3 worldPosition)
		{
			return m_visible.Contains(GetCell(worldPosition));
		}

		public bool PointRevealed(Vector3 worldPosition)
		{
			return m_revealed.Contains(GetCell(worldPosition));
		}

		protected override void OnyxLateUpdate()
		{
			base.OnyxLateUpdate();
			m_visible.Clear();
			m_revealers.RemoveAll(entry => entry.Transform == null);
			for (int i = 0; i < m_revealers.Count; i++)
			{
				Vector3 position = m_revealers[i].Transform.position;
				MarkCells(position, m_revealers[i].Radius, m_visible);
				MarkCells(position, m_revealers[i].Radius, m_revealed);
			}
		}

		private void MarkCells(Vector3 center, float radius, HashSet<long> cells)
		{
			int cellRadius = Mathf.CeilToInt(radius / CellSize);
			int centerX = Mathf.FloorToInt(center.x / CellSize);
			int centerZ = Mathf.FloorToInt(center.z / CellSize);
			float radiusSq = radius * radius;
			for (int dx = -cellRadius; dx <= cellRadius; dx++)
			{
				for (int dz = -cellRadius; dz <= cellRadius; dz++)
				{
					float distX = dx * CellSize;
					float distZ = dz * CellSize;
					if (distX * distX + distZ * distZ <= radiusSq)
					{
						cells.Add(PackCell(centerX + dx, centerZ + dz));
					}
				}
			}
		}

		private long GetCell(Vector3 worldPosition)
		{
			return PackCell(Mathf.FloorToInt(worldPosition.x / CellSize), Mathf.FloorToInt(worldPosition.z / CellSize));
		}

		private static long PackCell(int x, int z)
		{
			return ((long)x << 32) | (uint)z;
		}
	}
}
