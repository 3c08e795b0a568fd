/*
 * Copies WorldScale and WorldBias into the renderer material's _WorldScale and _WorldBias once, in
 * Start; later inspector edits do not reach the material.
 */
using UnityEngine;

//! Contains properties for translucent objects
public class TranslucentSettings : UnityEngine.MonoBehaviour
{
	[Range(-1.0f, 1.0f)]
	[Tooltip("Biases object thickness Gradient lookup")]
	public float WorldBias;

	[Range(0.0f, 10.0f)]
	[Tooltip("Scales object thickness to the Gradient")]
	public float WorldScale = 1;

	private void UpdateMaterial()
	{
		var rend = GetComponent<Renderer>();

		if (rend)
		{
			// Renderer.material returns this renderer's own material instance, so other objects
			// sharing the material keep their values.
			var mat = rend.material;

			if (mat)
			{
				// update material settings to match meta-properties
				mat.SetFloat("_WorldScale", WorldScale);
				mat.SetFloat("_WorldBias", WorldBias);
			}
		}
	}

	private void Start()
	{
		UpdateMaterial();
	}
}
