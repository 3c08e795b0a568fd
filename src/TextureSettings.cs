/*
 * On Start, applies mipMapBias to the main Texture2D of this object's MeshRenderer material. If
 * the renderer, material or texture is missing, it logs one error, and the static flag limits that
 * to once across all instances.
 */
using UnityEngine;

public class TextureSettings : UnityEngine.MonoBehaviour
{
	private static bool m_errorLogged;
	public float mipMapBias = -1.0f;

	private void Start()
	{
		// find mesh render
		var renderer = GetComponent<MeshRenderer>();
		if (null != renderer && null != renderer.material)
		{
			var texture = renderer.material.mainTexture as Texture2D;
			if (null != texture)
			{
				// apply mipmap bias
				texture.mipMapBias = mipMapBias;
				return;
			}
		}

		if (!m_errorLogged)
		{
			Debug.LogError("TextureSettings::Start() - failed to set mipmap bias", gameObject);
			m_errorLogged = true;
		}
	}
}
