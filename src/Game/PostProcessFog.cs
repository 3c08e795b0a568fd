using UnityEngine;

namespace Game
{
	/// <summary>
	/// Renders the scene's fog for the camera it sits on: before the camera renders, the
	/// registered fog draws its volume density and its ray-marched frame (and blurs it when it
	/// gathers), and the result is bound as the global fog texture the scene's shaders read.
	/// </summary>
	public class PostProcessFog : MonoBehaviour
	{
		public static PostProcessFog Instance;

		private Camera m_camera;
		private Fog m_fog;

		void Awake()
		{
			Instance = this;
			m_camera = GetComponent<Camera>();
		}

		void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		public void RegisterFog(Fog fog)
		{
			m_fog = fog;
		}

		void OnPreRender()
		{
			if (m_fog == null || !m_fog.isActiveAndEnabled || m_camera == null)
			{
				return;
			}
			m_fog.DrawFogDensity(m_camera);
			m_fog.DrawFog(m_camera);
			if (m_fog.enableGather)
			{
				m_fog.GatherFog();
			}
			ResourceManager.SetGlobalShaderTexture("Game_FogTex", m_fog.CurrentFogRT);
		}
	}
}
