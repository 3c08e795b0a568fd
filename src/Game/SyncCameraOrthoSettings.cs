using UnityEngine;

namespace Game
{
	/// <summary>
	/// Zoom for orthographic cameras: the zoom level scales the base orthographic size of every
	/// synced camera (a level of 2 shows half as much), kept between the minimum and maximum.
	/// </summary>
	public class SyncCameraOrthoSettings : SyncCameraSettings
	{
		public float BaseOrthographicSize = 10f;
		public float MinZoomLevel = 0.5f;
		public float MaxZoomLevel = 2f;

		private float m_zoomLevel = 1f;

		public override void SetZoomLevelDelta(float zoomLevelDelta)
		{
			SetZoomLevel(m_zoomLevel + zoomLevelDelta, false);
		}

		public override float GetZoomLevel()
		{
			return m_zoomLevel;
		}

		/// <summary>
		/// Forcing sets the level even outside the limits.
		/// </summary>
		public override void SetZoomLevel(float zoomLevel, bool force)
		{
			m_zoomLevel = force ? zoomLevel : Mathf.Clamp(zoomLevel, MinZoomLevel, MaxZoomLevel);
			if (m_zoomLevel <= 0f)
			{
				m_zoomLevel = MinZoomLevel;
			}
			if (m_syncCameras.Count == 0)
			{
				RefreshCameras();
			}
			for (int i = 0; i < m_syncCameras.Count; ++i)
			{
				if (m_syncCameras[i] != null)
				{
					m_syncCameras[i].orthographicSize = BaseOrthographicSize / m_zoomLevel;
				}
			}
		}
	}
}
