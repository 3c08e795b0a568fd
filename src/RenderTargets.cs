using System;
using UnityEngine;
using Game;

/// <summary>
/// The off-screen targets the game camera renders into, sized to the screen: the colour map
/// (with depth), the FDR map the transparent effects add into, and the translucency map of the
/// translucent pre-pass. A change of size or multisample count rebuilds them on the next
/// Update. The targets of the camera being rendered are Current.
/// </summary>
public class RenderTargets : IDisposable
{
	public static RenderTargets Current = null;

	private Vector2i m_size;
	private int m_samples;
	private bool m_dirty = true;

	private RenderTexture m_colorMap = null;
	private RenderTexture m_fdrMap = null;
	private RenderTexture m_tMap = null;

	public RenderTargets(Vector2i size, int samples)
	{
		m_size = size;
		m_samples = samples;
		Update();
	}

	public Vector2i Size
	{
		get { return m_size; }
		set
		{
			if (m_size != value)
			{
				m_size = value;
				m_dirty = true;
			}
		}
	}

	/// <summary>
	/// Multisamples per pixel; less than 1 counts as 1.
	/// </summary>
	public int Samples
	{
		get { return m_samples; }
		set
		{
			if (m_samples != value)
			{
				m_samples = value;
				m_dirty = true;
			}
		}
	}

	public RenderTexture ColorMap
	{
		get { return m_colorMap; }
	}

	public RenderTexture FDRMap
	{
		get { return m_fdrMap; }
	}

	public RenderTexture TMap
	{
		get { return m_tMap; }
	}

	/// <summary>
	/// Rebuilds the targets after a change of size or samples.
	/// </summary>
	public void Update()
	{
		if (!m_dirty)
		{
			return;
		}
		Release();

		int width = Mathf.Max(1, m_size.x);
		int height = Mathf.Max(1, m_size.y);
		int samples = Mathf.Max(1, m_samples);

		m_colorMap = CreateTarget("ColorMap", width, height, 24, RenderTextureFormat.ARGBHalf, samples);
		m_fdrMap = CreateTarget("FDRMap", width, height, 0, RenderTextureFormat.ARGBHalf, samples);
		m_tMap = CreateTarget("TMap", width, height, 0, RenderTextureFormat.ARGB32, 1);
		m_dirty = false;
	}

	public void Dispose()
	{
		Release();
		if (Current == this)
		{
			Current = null;
		}
	}

	private static RenderTexture CreateTarget(string name, int width, int height, int depth, RenderTextureFormat format, int samples)
	{
		RenderTexture target = new RenderTexture(width, height, depth, format);
		target.name = name;
		target.antiAliasing = samples;
		target.Create();
		return target;
	}

	private void Release()
	{
		ReleaseTarget(ref m_colorMap);
		ReleaseTarget(ref m_fdrMap);
		ReleaseTarget(ref m_tMap);
		m_dirty = true;
	}

	private static void ReleaseTarget(ref RenderTexture target)
	{
		if (target != null)
		{
			target.Release();
			UnityEngine.Object.Destroy(target);
			target = null;
		}
	}
}
