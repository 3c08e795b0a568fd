/*
 * Makes its camera draw with the TranslucentPrePass replacement shader, chosen by each object's
 * RenderType tag, into RenderTargets.Current.TMap. Before each render the target is cleared, and
 * afterwards the camera target is reset.
 */
using UnityEngine;

///! Initial pass used to render translucent object thicknesses
public class TranslucentPrePass : UnityEngine.MonoBehaviour
{
	private UnityEngine.Camera m_camera;
	private UnityEngine.Shader m_depthSH;

	private void Start()
	{
		m_camera = GetComponent<Camera>();
		m_depthSH = Game.ResourceManager.LoadShader("Game/Internal/TranslucentPrePass");

		if (!m_depthSH)
		{
			UnityEngine.Debug.LogError("can't find shader");
			return;
		}

		m_camera.SetReplacementShader(m_depthSH, "RenderType");
	}

	private void OnPreRender()
	{
		RenderTexture.active = RenderTargets.Current.TMap;
		// Only colour is cleared; the first argument false leaves depth alone. Red holds the main
		// camera's far clip distance, so a far plane of 1000 clears red to 1000.
		GL.Clear(false, true, new Color(UnityEngine.Camera.main.farClipPlane, 0, 0, 0));

		m_camera.targetTexture = RenderTargets.Current.TMap;
	}

	private void OnPostRender()
	{
		m_camera.targetTexture = null;
	}
}
