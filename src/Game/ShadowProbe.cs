using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// The baked shadow of a level's light: a depth texture seen from the light and the matrix
	/// that takes world positions into it. The renderer binds it as the level shadow; the target
	/// holds the depth texture copied for rendering.
	/// </summary>
	public class ShadowProbe : OnyxBehavior
	{
		public Texture2D DepthTex = null;
		public Matrix4x4 DepthMVP = Matrix4x4.identity;

		private RenderTexture m_depthTarget = null;

		/// <summary>
		/// The depth texture as a render target, created on first use at its size.
		/// </summary>
		public RenderTexture DepthTarget
		{
			get
			{
				if (m_depthTarget == null && DepthTex != null)
				{
					m_depthTarget = new RenderTexture(DepthTex.width, DepthTex.height, 24, RenderTextureFormat.Shadowmap);
					m_depthTarget.name = "ShadowProbe Depth";
					m_depthTarget.Create();
				}
				return m_depthTarget;
			}
		}

		protected override void OnyxDestroy()
		{
			if (m_depthTarget != null)
			{
				m_depthTarget.Release();
				Object.Destroy(m_depthTarget);
				m_depthTarget = null;
			}
			base.OnyxDestroy();
		}
	}
}
