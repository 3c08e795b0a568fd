using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Draws the fog of war: every update interval the fog's state over the mapped ground area
	/// (from its origin across its size in x and z) is written into a small texture, black where
	/// unexplored, grey where explored and white where in view, and bound for the shaders with the
	/// area it covers. With this object switched off the fog is not shown and everything counts as
	/// visible.
	/// </summary>
	public class FogOfWarRender : SingletonBehavior<FogOfWarRender>
	{
		public Vector3 MapOrigin = Vector3.zero;
		public Vector2 MapSize = new Vector2(100f, 100f);
		public int Resolution = 64;
		public float UpdateInterval = 0.25f;

		private Texture2D m_fogTexture = null;
		private float m_nextUpdate = 0f;

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (FogOfWar.Instance == null || Time.unscaledTime < m_nextUpdate)
			{
				return;
			}
			m_nextUpdate = Time.unscaledTime + UpdateInterval;
			UpdateFogTexture();
		}

		public void UpdateFogTexture()
		{
			int resolution = Mathf.Max(1, Resolution);
			if (m_fogTexture == null || m_fogTexture.width != resolution)
			{
				m_fogTexture = new Texture2D(resolution, resolution, TextureFormat.ARGB32, false);
				m_fogTexture.name = "FogOfWar";
			}

			FogOfWar fog = FogOfWar.Instance;
			for (int y = 0; y < resolution; ++y)
			{
				for (int x = 0; x < resolution; ++x)
				{
					Vector3 point = MapOrigin + new Vector3((x + 0.5f) / resolution * MapSize.x, 0f, (y + 0.5f) / resolution * MapSize.y);
					float value = fog.PointFullyVisible(point) ? 1f : (fog.PointRevealed(point) ? 0.5f : 0f);
					m_fogTexture.SetPixel(x, y, new Color(value, value, value, 1f));
				}
			}
			m_fogTexture.Apply();

			ResourceManager.SetGlobalShaderTexture("Game_FogOfWarTex", m_fogTexture);
			ResourceManager.SetGlobalShaderVector("Game_FogOfWarArea", new Vector4(MapOrigin.x, MapOrigin.z, MapSize.x, MapSize.y));
		}
	}
}
