// Stand-in for the Unity engine: textures, shaders, materials, meshes and renderers (plain holders: nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps texture pixels, material and shader-global values, meshes and renderer settings in
	/// memory so that code can set them and read them back, and nothing reaches a GPU.
	/// </summary>
	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp,
		Mirror,
		MirrorOnce
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		R16 = 9,
		DXT1 = 10,
		DXT5 = 12,
		RGBAHalf = 17,
		RGBAFloat = 20
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Shadowmap = 3,
		RGB565 = 4,
		Default = 7,
		RGFloat = 12,
		R8 = 16
	}

	public enum RenderTextureReadWrite
	{
		Default,
		Linear,
		sRGB
	}

	public enum MotionVectorGenerationMode
	{
		Camera,
		Object,
		ForceNoMotion
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }

		public virtual int height { get; set; }

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

		public TextureWrapMode wrapMode { get; set; }

		public int anisoLevel { get; set; } = 1;

		public float mipMapBias { get; set; }
	}

	// Keeps its pixels, so what the code writes it can read back.
	public class Texture2D : Texture
	{
		private Color[] m_pixels;

		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
			m_pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain)
		{
		}

		private static Texture2D s_black;

		public static Texture2D blackTexture
		{
			get { return s_black ?? (s_black = Filled(Color.black, "black")); }
		}

		private static Texture2D Filled(Color color, string name)
		{
			Texture2D t = new Texture2D(4, 4);
			t.name = name;
			for (int i = 0; i < t.m_pixels.Length; i++)
			{
				t.m_pixels[i] = color;
			}
			return t;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_pixels.Length == 0)
			{
				return Color.clear;
			}
			// Coordinates out of range are always clamped here, whatever wrapMode says, while
			// Unity clamps or repeats them by the texture's wrap mode.
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return m_pixels[y * width + x];
		}

		public Color GetPixelBilinear(float u, float v)
		{
			// Gives the nearest pixel at floor(u*width), floor(v*height), clamped, with no
			// blending, where Unity blends the four nearest pixels; for example u = 0.5 on a
			// 4-wide texture reads only column 2.
			return GetPixel(Mathf.FloorToInt(u * width), Mathf.FloorToInt(v * height));
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
			{
				m_pixels[y * width + x] = color;
			}
		}

		public Color[] GetPixels()
		{
			return (Color[])m_pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length));
		}

		public Color32[] GetPixels32()
		{
			Color32[] result = new Color32[m_pixels.Length];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = m_pixels[i];
			}
			return result;
		}

		public void SetPixels32(Color32[] colors)
		{
			for (int i = 0; i < colors.Length && i < m_pixels.Length; i++)
			{
				m_pixels[i] = colors[i];
			}
		}

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_pixels = new Color[width * height];
			return true;
		}

		/// <summary>
		/// Does nothing here, because the pixels already live in m_pixels, while Unity uploads them
		/// to the GPU.
		/// </summary>
		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		// No image decoder here: the texture keeps its size and the call reports that nothing was read.
		public bool LoadImage(byte[] data)
		{
			return false;
		}

		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			return false;
		}

		/// <summary>
		/// Leaves the pixels unchanged, while Unity copies them from the active render target into
		/// this texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		// Kept uncompressed: there is no GPU format here.
		public void Compress(bool highQuality)
		{
		}

		// A real PNG of the pixels (8-bit RGBA, rows bottom-up as the engine stores them).
		public byte[] EncodeToPNG()
		{
			using (System.IO.MemoryStream raw = new System.IO.MemoryStream())
			{
				for (int y = height - 1; y >= 0; y--)
				{
					raw.WriteByte(0);
					for (int x = 0; x < width; x++)
					{
						Color32 c = m_pixels[y * width + x];
						raw.WriteByte(c.r);
						raw.WriteByte(c.g);
						raw.WriteByte(c.b);
						raw.WriteByte(c.a);
					}
				}
				byte[] compressed;
				using (System.IO.MemoryStream z = new System.IO.MemoryStream())
				{
					using (System.IO.Compression.ZLibStream zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true))
					{
						raw.Position = 0;
						raw.CopyTo(zs);
					}
					compressed = z.ToArray();
				}
				using (System.IO.MemoryStream png = new System.IO.MemoryStream())
				{
					png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
					byte[] header = new byte[13];
					WriteBigEndian(header, 0, (uint)width);
					WriteBigEndian(header, 4, (uint)height);
					header[8] = 8;
					header[9] = 6;
					WriteChunk(png, "IHDR", header);
					WriteChunk(png, "IDAT", compressed);
					WriteChunk(png, "IEND", new byte[0]);
					return png.ToArray();
				}
			}
		}

		private static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static void WriteChunk(System.IO.Stream stream, string type, byte[] data)
		{
			byte[] length = new byte[4];
			WriteBigEndian(length, 0, (uint)data.Length);
			stream.Write(length, 0, 4);
			byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
			stream.Write(typeBytes, 0, 4);
			stream.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in typeBytes)
			{
				crc = Crc(crc, b);
			}
			foreach (byte b in data)
			{
				crc = Crc(crc, b);
			}
			byte[] crcBytes = new byte[4];
			WriteBigEndian(crcBytes, 0, crc ^ 0xFFFFFFFFu);
			stream.Write(crcBytes, 0, 4);
		}

		private static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++)
			{
				crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}
	}

	public class Texture3D : Texture
	{
		private Color[] m_pixels;

		public int depth { get; private set; }

		public TextureFormat format { get; private set; }

		public Texture3D(int width, int height, int depth, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
			m_pixels = new Color[width * height * depth];
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length));
		}

		public void Apply()
		{
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		private bool m_created;

		public RenderTextureFormat format { get; set; }

		public int depth { get; set; }

		public bool useMipMap { get; set; }

		public bool autoGenerateMips { get; set; } = true;

		public int antiAliasing { get; set; } = 1;

		public RenderBuffer colorBuffer
		{
			get { return new RenderBuffer { m_texture = this }; }
		}

		public RenderBuffer depthBuffer
		{
			get { return new RenderBuffer { m_texture = this }; }
		}

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
		{
			this.format = format;
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format)
		{
		}

		public bool Create()
		{
			m_created = true;
			return true;
		}

		public bool IsCreated()
		{
			return m_created;
		}

		public void Release()
		{
			m_created = false;
		}

		public void DiscardContents(bool discardColor, bool discardDepth)
		{
		}
	}

	// Shader globals and property ids are kept, so what is set can be read back.
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
		private static readonly Dictionary<int, object> s_globals = new Dictionary<int, object>();
		private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		public int maximumLOD { get; set; } = -1;

		public static int PropertyToID(string name)
		{
			if (!s_ids.TryGetValue(name, out int id))
			{
				id = s_ids.Count + 1;
				s_ids[name] = id;
			}
			return id;
		}

		// Any named shader is known: a blank one stands for it.
		public static Shader Find(string name)
		{
			// Unity returns null for a shader name it does not know, so a null check after Find
			// never fails here.
			if (!s_shaders.TryGetValue(name, out Shader shader))
			{
				shader = new Shader { name = name };
				s_shaders[name] = shader;
			}
			return shader;
		}

		public static void SetGlobalFloat(string name, float value) { s_globals[PropertyToID(name)] = value; }
		public static void SetGlobalFloat(int nameID, float value) { s_globals[nameID] = value; }
		public static void SetGlobalInt(string name, int value) { s_globals[PropertyToID(name)] = value; }
		public static void SetGlobalInt(int nameID, int value) { s_globals[nameID] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { s_globals[PropertyToID(name)] = value; }
		public static void SetGlobalVector(int nameID, Vector4 value) { s_globals[nameID] = value; }
		public static void SetGlobalColor(string name, Color value) { s_globals[PropertyToID(name)] = value; }
		public static void SetGlobalMatrix(string name, Matrix4x4 value) { s_globals[PropertyToID(name)] = value; }
		public static void SetGlobalTexture(string name, Texture value) { s_globals[PropertyToID(name)] = value; }
		public static void SetGlobalTexture(int nameID, Texture value) { s_globals[nameID] = value; }
		public static void SetGlobalVectorArray(string name, Vector4[] values) { s_globals[PropertyToID(name)] = values; }
		public static Vector4 GetGlobalVector(string name) { return s_globals.TryGetValue(PropertyToID(name), out object v) && v is Vector4 f ? f : Vector4.zero; }
		public static Color GetGlobalColor(string name) { return s_globals.TryGetValue(PropertyToID(name), out object v) && v is Color f ? f : Color.clear; }
		public static Texture GetGlobalTexture(string name) { return s_globals.TryGetValue(PropertyToID(name), out object v) ? v as Texture : null; }
		public static Vector4[] GetGlobalVectorArray(string name) { return s_globals.TryGetValue(PropertyToID(name), out object v) ? v as Vector4[] : null; }
	}

	// A property set shared by Material and MaterialPropertyBlock.
	internal class ShaderProperties
	{
		internal readonly Dictionary<int, object> m_values = new Dictionary<int, object>();

		internal T Get<T>(int id, T fallback)
		{
			return m_values.TryGetValue(id, out object v) && v is T t ? t : fallback;
		}
	}

	public class Material : Object
	{
		private readonly ShaderProperties m_properties = new ShaderProperties();
		private readonly HashSet<string> m_keywords = new HashSet<string>();

		public Shader shader { get; set; }

		public int renderQueue { get; set; } = -1;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : string.Empty;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			CopyPropertiesFromMaterial(source);
		}

		internal override Object ShallowClone()
		{
			return new Material(this);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			foreach (KeyValuePair<int, object> pair in mat.m_properties.m_values)
			{
				m_properties.m_values[pair.Key] = pair.Value;
			}
			m_keywords.UnionWith(mat.m_keywords);
		}

		public bool HasProperty(string name) { return m_properties.m_values.ContainsKey(Shader.PropertyToID(name)); }

		public void SetFloat(string name, float value) { m_properties.m_values[Shader.PropertyToID(name)] = value; }
		public void SetFloat(int nameID, float value) { m_properties.m_values[nameID] = value; }
		public float GetFloat(string name) { return m_properties.Get(Shader.PropertyToID(name), 0f); }
		public float GetFloat(int nameID) { return m_properties.Get(nameID, 0f); }
		public void SetInt(string name, int value) { m_properties.m_values[Shader.PropertyToID(name)] = (float)value; }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetColor(string name, Color value) { m_properties.m_values[Shader.PropertyToID(name)] = value; }
		public Color GetColor(string name) { return m_properties.Get(Shader.PropertyToID(name), Color.white); }
		public void SetVector(string name, Vector4 value) { m_properties.m_values[Shader.PropertyToID(name)] = value; }
		public void SetVector(int nameID, Vector4 value) { m_properties.m_values[nameID] = value; }
		public void SetMatrix(string name, Matrix4x4 value) { m_properties.m_values[Shader.PropertyToID(name)] = value; }
		public void SetTexture(string name, Texture value) { m_properties.m_values[Shader.PropertyToID(name)] = value; }
		public Texture GetTexture(string name) { return m_properties.Get<Texture>(Shader.PropertyToID(name), null); }
		public void SetVectorArray(string name, Vector4[] values) { m_properties.m_values[Shader.PropertyToID(name)] = values; }

		public void SetTextureScale(string name, Vector2 value) { m_properties.m_values[Shader.PropertyToID(name + "_ST_scale")] = value; }

		public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }

		private readonly Dictionary<string, string> m_tags = new Dictionary<string, string>();

		public void SetOverrideTag(string tag, string val)
		{
			m_tags[tag] = val;
		}

		public string GetTag(string tag, bool searchFallbacks, string defaultValue)
		{
			// Only tags set through SetOverrideTag are seen and searchFallbacks is ignored, while
			// Unity also reads the tags declared in the shader.
			return m_tags.TryGetValue(tag, out string v) ? v : defaultValue;
		}

		public bool SetPass(int pass)
		{
			return true;
		}
	}

	public sealed class MaterialPropertyBlock
	{
		private readonly ShaderProperties m_properties = new ShaderProperties();

		public void Clear() { m_properties.m_values.Clear(); }
		public void SetFloat(int nameID, float value) { m_properties.m_values[nameID] = value; }
	}

	public sealed class Mesh : Object
	{
		/// <summary>
		/// The array itself is handed out, so editing it in place changes the mesh, while Unity's
		/// getter returns a copy.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];

		public Color[] colors { get; set; } = new Color[0];

		/// <summary>
		/// Assigning triangles leaves bounds as they were until RecalculateBounds runs, while Unity
		/// recalculates the bounds on that assignment.
		/// </summary>
		public int[] triangles { get; set; } = new int[0];

		public Bounds bounds { get; set; }

		public void Clear()
		{
			vertices = new Vector3[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			// Gives the shared mesh itself, while Unity's mesh getter gives this filter its own
			// copy of a shared mesh.
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component
	{
		private Material[] m_sharedMaterials = new Material[0];

		public bool enabled { get; set; } = true;

		public bool receiveShadows { get; set; } = true;

		public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode { get; set; } = UnityEngine.Rendering.ShadowCastingMode.On;

		public UnityEngine.Rendering.LightProbeUsage lightProbeUsage { get; set; } = UnityEngine.Rendering.LightProbeUsage.BlendProbes;

		public MotionVectorGenerationMode motionVectorGenerationMode { get; set; } = MotionVectorGenerationMode.Object;

		public Bounds bounds
		{
			// A zero-size box at the transform's position, while Unity's bounds enclose the
			// rendered mesh in world space.
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public Material sharedMaterial
		{
			get { return m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null; }
			set { m_sharedMaterials = new Material[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_sharedMaterials.Clone(); }
			set { m_sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		// As the engine: reading material gives this renderer its own copy.
		public Material material
		{
			get
			{
				if (m_sharedMaterials.Length == 0 || m_sharedMaterials[0] == null)
				{
					return null;
				}
				if (!m_instanced.Contains(m_sharedMaterials[0]))
				{
					Material copy = new Material(m_sharedMaterials[0]);
					copy.name = m_sharedMaterials[0].name + " (Instance)";
					m_sharedMaterials[0] = copy;
					m_instanced.Add(copy);
				}
				return m_sharedMaterials[0];
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_sharedMaterials.Length; i++)
				{
					if (m_sharedMaterials[i] != null && !m_instanced.Contains(m_sharedMaterials[i]))
					{
						Material copy = new Material(m_sharedMaterials[i]);
						copy.name = m_sharedMaterials[i].name + " (Instance)";
						m_sharedMaterials[i] = copy;
						m_instanced.Add(copy);
					}
				}
				return (Material[])m_sharedMaterials.Clone();
			}
			set { sharedMaterials = value; }
		}

		private HashSet<Material> m_instanced = new HashSet<Material>();

		private MaterialPropertyBlock m_propertyBlock;

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			m_propertyBlock = properties;
		}

		/// <summary>
		/// Leaves dest as it is, even after SetPropertyBlock, while Unity copies the renderer's
		/// block into dest.
		/// </summary>
		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] m_positions = new Vector3[0];

		public float startWidth { get; set; } = 1f;

		public float endWidth { get; set; } = 1f;

		public bool useWorldSpace { get; set; } = true;

		public int positionCount
		{
			get { return m_positions.Length; }
			set { Array.Resize(ref m_positions, value); }
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_positions[index] = position;
		}
	}

	public class Projector : Behaviour
	{
		public Material material { get; set; }

		public float nearClipPlane { get; set; } = 0.1f;

		public float farClipPlane { get; set; } = 100f;

		public float fieldOfView { get; set; } = 60f;

		public float aspectRatio { get; set; } = 1f;

		public bool orthographic { get; set; }

		public float orthographicSize { get; set; } = 10f;
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off,
		On,
		TwoSided,
		ShadowsOnly
	}

	public enum LightProbeUsage
	{
		Off = 0,
		BlendProbes = 1,
		UseProxyVolume = 2
	}

	public enum BlendMode
	{
		Zero = 0,
		One = 1,
		DstColor = 2,
		SrcColor = 3,
		OneMinusDstColor = 4,
		SrcAlpha = 5,
		OneMinusSrcColor = 6,
		DstAlpha = 7,
		OneMinusDstAlpha = 8,
		SrcAlphaSaturate = 9,
		OneMinusSrcAlpha = 10
	}

	[Flags]
	public enum ColorWriteMask
	{
		Alpha = 1,
		Blue = 2,
		Green = 4,
		Red = 8,
		All = 15
	}

	public enum RenderQueue
	{
		Background = 1000,
		Geometry = 2000,
		AlphaTest = 2450,
		GeometryLast = 2500,
		Transparent = 3000,
		Overlay = 4000
	}

	public enum CullMode
	{
		Off,
		Front,
		Back
	}
}
