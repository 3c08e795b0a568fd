/*
 * Drives a water material, in play mode and in the editor. Awake caches flow property IDs and
 * fills a 256x1 colour lookup texture from ColorGradient. It then derives static shader vectors
 * from the material's own float properties, storing bump sizes and speeds. Every Update uses those
 * sizes and speeds to compute scrolling flow vectors. OnValidate rebuilds only the colour map; the
 * static vectors change only when Awake runs again.
 */
using UnityEngine;

/**
 * Base component for the water: sets up the shader's color map based
 * on the gradient to serve as underwater color hue and density.
 */
[ExecuteInEditMode]
public class Water : MonoBehaviour
{
	private class PID
	{
		/// <summary>
		/// These IDs are static and shared by every Water instance; each Awake refills them.
		/// </summary>
		public static int Flow1;
		public static int Flow2;
		public static int Flow3;
	}

	/// <summary>
	/// These constants scale raw material values. For example, a _RefractionUVScale of 2 becomes
	/// 0.02.
	/// </summary>
	private const float RefractionUVScale = 0.01f;
	private const float ReflectionScale = 0.01f;
	private const float BumpSpeedScale = 0.5f;
	private const int ColorMapWidth = 256;

	private Texture2D m_colorMap;

	[Tooltip("Sets water color and density")]
	public Gradient ColorGradient = new Gradient();

	[Tooltip("Scales the water depth to the Gradient")]
	[Range(0.0f, 100.0f)]
	public float ColorDepthScale = 1.0f;

	[Range(-1.0f, 1.0f)]
	[Tooltip("Biases the Gradient lookup")]
	public float ColorDepthBias = 0.0f;

	private Vector4 m_bumpSize = Vector4.zero;
	private Vector4 m_bumpSpeed = Vector4.zero;

	private void Awake()
	{
		PID.Flow1 = Shader.PropertyToID("_Flow1");
		PID.Flow2 = Shader.PropertyToID("_Flow2");
		PID.Flow3 = Shader.PropertyToID("_Flow3");

		// A linear RGBA32 texture without mipmaps. Clamp wrapping makes lookups outside 0..1 use
		// the end colours.
		m_colorMap = new Texture2D(ColorMapWidth, 1, TextureFormat.RGBA32, false, true);
		m_colorMap.name = "WaterColorMap";
		m_colorMap.filterMode = FilterMode.Bilinear;
		m_colorMap.anisoLevel = 0;
		m_colorMap.wrapMode = TextureWrapMode.Clamp;

		UpdateColorMap();

		// set up the static configuration of the water material
		var renderer = GetComponent<Renderer>();
		var mat = renderer.sharedMaterial;
		UpdateMaterialStatic(mat);
	}

	private void UpdateColorMap()
	{
		var colors = new Color[ColorMapWidth];
		for (var i = 0; i < ColorMapWidth; ++i)
		{
			// i / 255 spans 0 to 1 inclusive: i = 0 samples 0, i = 128 samples about 0.502, and i
			// = 255 samples 1.
			colors[i] = ColorGradient.Evaluate(i / (ColorMapWidth - 1.0f));
		}

		m_colorMap.SetPixels(colors);
		m_colorMap.Apply();
	}

	private void Update()
	{
		var rend = GetComponent<Renderer>();
		if (!(rend))
		{
			return;
		}
		rend.enabled = true;

		// update dynamic uniforms
		var mat = rend.sharedMaterial;
		if (!(mat))
		{
			return;
		}

		UpdateMaterialDynamic(mat);
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = new Color(0.2f, 0.6f, 1.0f, 1.0f);

		if (GetComponent<Renderer>() == null)
		{
			return;
		}

		var bounds = GetComponent<Renderer>().bounds;
		Gizmos.DrawWireCube(bounds.center, GetComponent<Renderer>().bounds.size);
	}

	private void OnValidate()
	{
		// only update if we are loaded version
		if (m_colorMap)
		{
			UpdateColorMap();
		}
	}

	private Vector3 SphericalCoordsToDir(float thetaDegrees, float phiDegrees, float r)
	{
		var theta = Mathf.Deg2Rad * thetaDegrees;
		var phi = Mathf.Deg2Rad * phiDegrees;

		var sinTheta = Mathf.Sin(theta);
		var cosPhi = Mathf.Cos(phi);
		var sinPhi = Mathf.Sin(phi);

		return new Vector3(sinTheta * cosPhi, cosPhi, sinTheta * sinPhi) * r;
	}

	private void UpdateMaterialStatic(Material mtl)
	{
		// 1. Refraction u,v offset
		var refractionUVScale = mtl.GetFloat("_RefractionUVScale");
		var refractionDepthScale = mtl.GetFloat("_RefractionDepthScale");
		// y holds 1 / _RefractionDepthScale, so a zero depth scale yields infinity.
		mtl.SetVector("_Refraction", new Vector4(RefractionUVScale * refractionUVScale, 1.0f / refractionDepthScale, 0.0f, 0.0f));

		// 2. Water volume density map
		mtl.SetVector("_ColorMapScaleBias", new Vector4(ColorDepthScale, ColorDepthBias, 0.0f, 0.0f));
		mtl.SetTexture("_GradMap", m_colorMap);

		// 3. Reflection strength
		var reflectionScale = mtl.GetFloat("_ReflectionScale");
		mtl.SetVector("_Reflection", new Vector4(ReflectionScale * reflectionScale, 0.0f, 0.0f, 0.0f));

		// 4. Fresnel range constants (fudged fresnel equation)
		var fresnelMin = mtl.GetFloat("_FresnelMin");
		var fresnelMax = mtl.GetFloat("_FresnelMax");
		var fresnelPower = mtl.GetFloat("_FresnelPower");
		mtl.SetVector("_Fresnel", new Vector4(fresnelMin, fresnelMax, fresnelPower, 0.0f));

		// 5. Specularity (light bounce in opposite direction of sun)
		var sunDir = SphericalCoordsToDir(mtl.GetFloat("_SunHorizontal"), mtl.GetFloat("_SunVertical"), 1.0f);
		mtl.SetVector("_SunDirection", new Vector4(sunDir.x, sunDir.y, sunDir.z, mtl.GetFloat("_SunPower")));

		// 6. Bump: different sizes of bump stretching over an object
		m_bumpSize.x = mtl.GetFloat("_BumpSize1");
		m_bumpSize.y = mtl.GetFloat("_BumpSize2");
		m_bumpSize.z = mtl.GetFloat("_BumpSize3");
		m_bumpSize.w = 1.0f;
		mtl.SetVector("_BumpSize", m_bumpSize);

		// 7. Bump: scroll speed across object
		m_bumpSpeed.x = mtl.GetFloat("_BumpSpeed1");
		m_bumpSpeed.y = mtl.GetFloat("_BumpSpeed2");
		m_bumpSpeed.z = mtl.GetFloat("_BumpSpeed3");
		// Speeds are halved. w stays 0 because it is never assigned.
		m_bumpSpeed *= BumpSpeedScale;

		// 8. Relative importance of each texture
		var scale = new Vector4(
			mtl.GetFloat("_BumpScale1"),
			mtl.GetFloat("_BumpScale2"),
			mtl.GetFloat("_BumpScale3"),
			0);

		mtl.SetVector("_BumpScale", scale);

		// 9. Bump weights in shallow water
		var shallowBumpVec = new Vector4(
			mtl.GetFloat("_BumpShallowWeight1"),
			mtl.GetFloat("_BumpShallowWeight2"),
			mtl.GetFloat("_BumpShallowWeight3"),
			0);
		mtl.SetVector("_ShallowBumpWeights", shallowBumpVec);

		// 10. Bump weights in deep water
		var deepBumpVec = new Vector4(
			mtl.GetFloat("_BumpDeepWeight1"),
			mtl.GetFloat("_BumpDeepWeight2"),
			mtl.GetFloat("_BumpDeepWeight3"),
			0);
		mtl.SetVector("_DeepBumpWeights", deepBumpVec);

		// 11. (shallowDepthScale, shallow depthOffset, 1/softEdgeDepth)

		var shallowDepthStart = mtl.GetFloat("_ShallowDepthStart");
		var shallowDepthEnd = mtl.GetFloat("_ShallowDepthEnd");
		// Maps depth d to (d - start) / (end - start). With start 2 and end 6, the scale is 0.25
		// and the offset is -0.5, so d = 4 gives 0.5. The 0.001 floor caps the scale at 1000 when
		// end is not above start.
		var shallowDepthScale = 1f / Mathf.Max(0.001f, shallowDepthEnd - shallowDepthStart);
		var shallowDepth = new Vector4(
			shallowDepthScale, -shallowDepthStart * shallowDepthScale,
			1f / mtl.GetFloat("_SoftEdgeDepth"),
			0.0f);
		mtl.SetVector("_ShallowDepth", shallowDepth);
	} // (end of UpdateMaterialStatic)

	private void UpdateMaterialDynamic(Material mtl)
	{
		// Bump Frame Updates
		var time = Time.timeSinceLevelLoad;

		// Each phase is time * speed / size. Time 10, size 4 and a halved speed of 0.5 give 1.25.
		// A size of 0 gives infinity.
		var flow1 = new Vector4(time / m_bumpSize.x, time / m_bumpSize.y, time / m_bumpSize.z, 0);
		flow1.Scale(m_bumpSpeed);

		var flow1R = new Vector4
		{
			x = Mathf.Repeat(flow1.x, 1.0f),
			y = Mathf.Repeat(flow1.x + 0.5f, 1.0f),
		};
		// x is the phase wrapped into 0..1, and y is the same phase shifted by half. z is a 0..1
		// triangle wave of y. Phase 1.25 gives x 0.25, y 0.75, z 0.5.
		flow1R.z = Mathf.Abs(2.0f * (flow1R.y - Mathf.Floor(flow1R.y + 0.5f)));
		flow1R.w = 0.0f;
		mtl.SetVector(PID.Flow1, flow1R);

		// Same as Flow1, using the second bump layer's phase.
		var flow2R = new Vector4
		{
			x = Mathf.Repeat(flow1.y, 1.0f),
			y = Mathf.Repeat(flow1.y + 0.5f, 1.0f),
		};
		flow2R.z = Mathf.Abs(2.0f * (flow2R.y - Mathf.Floor(flow2R.y + 0.5f)));
		flow2R.w = 0.0f;
		mtl.SetVector(PID.Flow2, flow2R);

		// Same as Flow1, using the third bump layer's phase.
		var flow3R = new Vector4
		{
			x = Mathf.Repeat(flow1.z, 1.0f),
			y = Mathf.Repeat(flow1.z + 0.5f, 1.0f),
		};
		flow3R.z = Mathf.Abs(2.0f * (flow3R.y - Mathf.Floor(flow3R.y + 0.5f)));
		flow3R.w = 0.0f;
		mtl.SetVector(PID.Flow3, flow3R);
	} // (end of UpdateMaterialDynamic)
} // (end of class)
