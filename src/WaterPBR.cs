using UnityEngine;

[ExecuteInEditMode]
public class WaterPBR : MonoBehaviour {

	private Texture2D m_colorMap;

	// computed color and depth params
	//

	[Tooltip("Sets water color and density")]
	public Gradient ColorGradient = new Gradient(); 
	
	[Tooltip("Scales the water depth to the Gradient")]
	[Range(0.0f, 50.0f)]
	public float    ColorDepthScale = 1.0f;
	
	[Tooltip("Biases the Gradient lookup")]
	[Range(-1.0f, 1.0f)]
	public float    ColorDepthBias = 0.0f;

	[Tooltip("Level Shadow Depth Bias")]
	[Range(-0.01f, 0.02f)]
	public float LevelShadowDepthBias = 0.0001f;

	const int  ColorMapWidth = 256;

	// refraction offset amount
	const float RefractionUVScale = 0.01f;

	// reflection strength
	const float ReflectionScale = 0.01f;

	// wave normal flow attenuation
	const float BumpSpeedScale = 0.5f;

	Vector4 m_bumpSize  = Vector4.one;
	Vector4 m_bumpSpeed = Vector4.one;

	/// <summary>
	/// Shader property IDs, filled in Start and read every Update, so Start must run first.
	/// </summary>
	class PID
	{
		public static int Flow1;
		public static int Flow2;
	}
	
	// called when object gets enabled
	//
	void Start()
	{
		PID.Flow1 = Shader.PropertyToID("_Flow1");
		PID.Flow2 = Shader.PropertyToID("_Flow2");

		// allocate a color map texture and initialize it
		// with the color gradient setup in the inspector

		m_colorMap            = new Texture2D(ColorMapWidth, 1, TextureFormat.RGBA32, false);
		m_colorMap.name       = "WaterColorMap";
		m_colorMap.filterMode = FilterMode.Bilinear;
		m_colorMap.anisoLevel = 0;
		// Clamp keeps lookups past either end from wrapping around to the other end of the
		// gradient.
		m_colorMap.wrapMode   = TextureWrapMode.Clamp;

		UpdateColorMap ();

		// update material with static properties

		Renderer        renderer = GetComponent<Renderer>();
		Material        mtl      = renderer.sharedMaterial;

		UpdateMaterialStatic(mtl);
	}

	// Evaluate the Gradient and setup pixels
	//
	void UpdateColorMap()
	{
		Color[] pixels = new Color[ColorMapWidth];

		for (int i=0; i<ColorMapWidth; ++i)
		{
			// i/255 maps the 256 texels onto 0..1 inclusive, so texel 0 is the gradient's start
			// and texel 255 its end.
			pixels[i] = ColorGradient.Evaluate(i/255.0f);
		}

		m_colorMap.SetPixels(pixels);
		m_colorMap.Apply();
	}

	// called for active componenets each Update
	//
	void Update () 
	{
		Renderer        renderer = GetComponent<Renderer>();

		if(!renderer) {
			return;
		}
		
		// Re-enables the renderer every frame, even if something else disabled it.
		renderer.enabled   = true;

		Material        mtl      = renderer.sharedMaterial;
		if(!mtl) {
			return;
		}

		UpdateMaterialDynamic(mtl);
	}

	// draws gizmo helpers for the plane
	//
	void OnDrawGizmos() 
	{
		Gizmos.color = new Color(0.2f, 0.6f, 1.0f, 1.0f);

		if (GetComponent<Renderer>() == null)
		{
			return;
		}

		Bounds  bounds = GetComponent<Renderer>().bounds;

		Gizmos.DrawWireCube(bounds.center, GetComponent<Renderer>().bounds.size);
	}

	// called when inspector values change
	//
	void OnValidate()
	{
		// OnValidate can run before Start, when the texture does not exist yet. Pixel edits reach
		// the material because the same texture stays bound.
		if(m_colorMap) {
			UpdateColorMap();
		}
	}

	/// <summary>
	/// Runs only from Start, so later changes to depth scale, bias or shadow bias reach the
	/// material only on the next Start.
	/// </summary>
	void UpdateMaterialStatic(Material mtl)
	{
		// color control params
		mtl.SetVector("_ColorMapScaleBias", new Vector4(ColorDepthScale, ColorDepthBias, 0.0f, 0.0f) );

		// color gradient texture
		mtl.SetTexture("_GradMap", m_colorMap);

		// bump surface constants
		m_bumpSize.x  = mtl.GetFloat("_BumpSize");
		m_bumpSize.y  = mtl.GetFloat("_WaveSize");

		mtl.SetVector("_BumpSize", m_bumpSize);

		// bump surface constants
		m_bumpSpeed.x  = mtl.GetFloat("_BumpSpeed");
		m_bumpSpeed.y  = mtl.GetFloat("_WaveSpeed");
		// Halves all four components, including z and w, which are 1 before scaling.
		m_bumpSpeed   *= BumpSpeedScale;

		// set depth bias for levels
		mtl.SetFloat("_LevelShadowDepthBias", LevelShadowDepthBias);
	}

	void UpdateMaterialDynamic(Material mtl)
	{
		float t = Time.timeSinceLevelLoad;

		// z divides by 1 because m_bumpSize.z is never set. A zero _BumpSize or _WaveSize makes
		// its term infinite.
		Vector4 v = new Vector4(t / m_bumpSize.x, t / m_bumpSize.y, t / m_bumpSize.z, 0.0f);

		v.Scale(m_bumpSpeed);

		// Flow1
		Vector4 flow1;
		{
			flow1.x = Mathf.Repeat(v.x, 1.0f);
			flow1.y = Mathf.Repeat(v.x + 0.5f, 1.0f);
			// Triangle wave of y: it is 1 when y is 0.5, which is when x wraps to 0, and 0 when y
			// wraps. E.g. y=0.25 or y=0.75 gives 0.5.
			flow1.z = Mathf.Abs(2.0f * (flow1.y - Mathf.Floor(flow1.y + 0.5f)));
			flow1.w = 0.0f;
		}
		mtl.SetVector(PID.Flow1, flow1);

		// Flow2
		Vector4 flow2;
		{
			flow2.x = Mathf.Repeat(v.y, 1.0f);
			flow2.y = Mathf.Repeat(v.y + 0.5f, 1.0f);
			flow2.z = Mathf.Abs(2.0f * (flow2.y - Mathf.Floor(flow2.y + 0.5f)));
			flow2.w = 0.0f;
		}

		mtl.SetVector(PID.Flow2, flow2);
	}
}
