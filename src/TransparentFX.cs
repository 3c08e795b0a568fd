/*
 * Before each render, clears FDRMap to transparent black. It then binds ColorMap and FDRMap as two
 * colour targets sharing ColorMap's depth buffer, so a single pass writes both.
 */
using UnityEngine;

// Renders into the color map and the FDR map at the same time.
public class TransparentFX : UnityEngine.MonoBehaviour
{
	private UnityEngine.Camera m_camera;
	/// <summary>
	/// The array is reused every frame instead of being allocated per render.
	/// </summary>
	private UnityEngine.RenderBuffer[] m_tempColorTargets = new RenderBuffer[2];

	private void Start()
	{
		m_camera = GetComponent<Camera>();
	}

	private void OnPreRender()
	{
		RenderTexture.active = RenderTargets.Current.FDRMap;
		GL.Clear(false, true, new Color(0, 0, 0, 0));

		m_camera.targetTexture = null;
		m_tempColorTargets[0] = RenderTargets.Current.ColorMap.colorBuffer;
		m_tempColorTargets[1] = RenderTargets.Current.FDRMap.colorBuffer;

		// The array order sets the output index of each buffer: 0 is ColorMap and 1 is FDRMap.
		m_camera.SetTargetBuffers(m_tempColorTargets, RenderTargets.Current.ColorMap.depthBuffer);
	}

	private void OnPostRender()
	{
	}
}
