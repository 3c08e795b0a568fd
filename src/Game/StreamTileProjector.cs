/*
 * Draws a Projector's effect through a hidden cube mesh reshaped to the projector's view volume,
 * with the Projector's own rendering switched off. Start clones the projector material, builds the
 * mesh and adds a camera with an empty culling mask that only supplies matrices. Each Update
 * copies the projector settings into that camera, then moves the cube's corners onto its view
 * volume. It then writes a world-to-projector matrix, a projection direction, a tinted colour, a
 * render queue and the blend state into the cloned material. Update relies on components created
 * in Start.
 */
using UnityEngine;

namespace Game
{
	[RequireComponent(typeof(Projector))]
	public class StreamTileProjector : MonoBehaviour
	{
		/// <summary>
		/// SetBlendMode turns each mode into a blend-factor pair plus shader keywords.
		/// </summary>
		public enum BlendMode
		{
			Add,
			Alpha,
			PremultipliedAlpha,
			SoftAdd,
			Multiply,
			Opaque,
		}

		private Projector m_projector;
		private Vector3[] m_meshVertices;
		private MeshFilter m_meshFilter;
		private MeshRenderer m_meshRenderer;
		private Material m_material;
		private Camera m_camera;

		public BlendMode blendMode = BlendMode.Alpha;

		/// <summary>
		/// Added to base queue 1945, so the allowed range gives render queues 1921 to 1970.
		/// </summary>
		[Range(-24, 25)]
		[Tooltip("Lower values draw first")]
		public int drawPriority = 0;

		/// <summary>
		/// Each frame, brightness multiplies the RGB of the projector material's _Color, and fade
		/// replaces its alpha.
		/// </summary>
		[Range(0.0f, 5.0f)]
		[Tooltip("Control brightness")]
		public float brightness = 1.0f;

		[Range(0.0f, 1.0f)]
		public float fade = 1.0f;

		public Projector GetProjector()
		{
			return m_projector;
		}

		private void Start()
		{
			m_projector = GetComponent<Projector>();
			m_projector.enabled = false; // disable projector rendering
			// The clone takes per-frame writes, so the projector's material is left unchanged;
			// Update still reads _Color from the original.
			m_material = new Material(m_projector.material);

			// create a cube mesh for rendering the projection in the scene.
			// this allows any camera culling not to affect the rendering.
			var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
			// The vertices are copied into a new mesh so that Update can rewrite positions.
			// m_meshVertices keeps the original ±0.5 corners as the source for every rebuild.
			var mesh = cube.GetComponent<MeshFilter>().sharedMesh; // don't modify the shared cube mesh
			var newMesh = new Mesh();
			newMesh.vertices = mesh.vertices;
			newMesh.triangles = mesh.triangles;
			m_meshVertices = newMesh.vertices;
			ResourceManager.DestroyGameObject(cube);

			// render the cube in the scene
			m_meshFilter = ResourceManager.AddComponent<MeshFilter>(gameObject);
			m_meshFilter.hideFlags = HideFlags.HideAndDontSave; // hide object
			m_meshFilter.mesh = newMesh;

			m_meshRenderer = ResourceManager.AddComponent<MeshRenderer>(gameObject);
			m_meshRenderer.hideFlags = HideFlags.HideAndDontSave; // hide object
			m_meshRenderer.material = m_material;
			m_meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

			// create a camera to use to generate projector space transform
			m_camera = ResourceManager.AddComponent<Camera>(gameObject);
			m_camera.hideFlags = HideFlags.HideAndDontSave; // hide object
			// A culling mask of 0 means the camera draws no layers. Only its projectionMatrix and
			// worldToCameraMatrix are used.
			m_camera.cullingMask = 0;

			// set the layer to background
			gameObject.layer = LayerUtility.BackgroundLayerIndex;
		}


		/// <summary>
		/// For orthographicSize 5, worldScale 2 and aspect 1.5, h is 10 and w is 15. With a zero
		/// offset this gives Ortho(-15, 15, -10, 10, near, far).
		/// </summary>
		static Matrix4x4 GetOrthographicProjectionMatrix(Camera camera, float worldScale, Vector2 offset)
		{
			var orthographicSize = worldScale * camera.orthographicSize;
			var h = orthographicSize;
			var w = h * camera.aspect;

			// The offset is given in pixels. Each pixel is worth w / (0.5 * pixelWidth) units
			// horizontally, and the vertical factor uses pixelHeight.
			offset.x *= w / (0.5f * camera.pixelWidth);
			offset.y *= h / (0.5f * camera.pixelHeight);

			var xmax = offset.x - w;
			var xmin = offset.x + w;
			var ymax = offset.y + h;
			var ymin = offset.y - h;

			return Matrix4x4.Ortho(xmax, xmin, ymin, ymax, camera.nearClipPlane, camera.farClipPlane);
		}

		private void Update()
		{
			// copy the aspect ratio, fov, and isOrtho AND copy the worldToCameraMatrix to the projectorCamera

			m_camera.aspect = m_projector.aspectRatio;
			m_camera.nearClipPlane = m_projector.nearClipPlane;
			m_camera.farClipPlane = m_projector.farClipPlane;
			m_camera.fieldOfView = m_projector.fieldOfView;
			m_camera.orthographic = m_projector.orthographic;
			m_camera.orthographicSize = m_projector.orthographicSize;

			// invert our camera's projection matrix
			var inverseProjectionMatrix = m_camera.projectionMatrix.inverse;
			// This is the same mesh built in Start, so its vertex count matches m_meshVertices.
			var vertices = m_meshFilter.mesh.vertices;
			for (var i = 0; i < vertices.Length; ++i)
			{
				// Doubling the ±0.5 corners gives the ±1 clip-space cube. The inverse projection
				// and the divide by w turn them into view-volume corners. z is negated because
				// camera view space looks down -z while the mesh lies along this object's +z.
				var vertex = (Vector4)(m_meshVertices[i] * 2.0f);
				vertex.w = 1.0f;

				var transformedVertex = inverseProjectionMatrix * vertex;
				transformedVertex /= transformedVertex.w;
				transformedVertex.z = -transformedVertex.z;
				vertices[i] = transformedVertex;
			}

			// rebuild our mesh
			m_meshFilter.mesh.vertices = vertices;
			// Bounds are recalculated from the moved vertices; otherwise they would still describe
			// the unit cube.
			m_meshFilter.mesh.RecalculateBounds();

			#region calculate scale

			var worldMatrix = transform.localToWorldMatrix;
			var row = worldMatrix.GetRow(0);
			var v = new Vector3(row.x, row.y, row.z);
			// The length of the first matrix row equals the scale when scale is uniform, whatever
			// the rotation.
			var worldScale = v.magnitude;

			#endregion

			#region more matrix stuff

			var orthoProjectionMatrix = GetOrthographicProjectionMatrix(m_camera, worldScale, Vector2.zero);
			// Maps clip coordinates from -1..1 to 0..1. For example, x = -1 becomes 0, 0 becomes
			// 0.5, and 1 becomes 1.
			var biasProjectionMatrix = Matrix4x4.TRS(
				new Vector3(0.5f, 0.5f, 0.5f),
				Quaternion.identity,
				new Vector3(0.5f, 0.5f, 0.5f));

			// ugliest expression ever
			var worldToProjectorMatrix = biasProjectionMatrix * orthoProjectionMatrix * m_camera.worldToCameraMatrix;

			#endregion

			// update the material with the latest matrix
			m_material.SetMatrix("_WorldToProjector", worldToProjectorMatrix);

			// The direction points back toward the projector; w is 0 so it is treated as a
			// direction, not a position.
			var negVec = -1.0f * m_camera.transform.forward;
			var projectorWorldVector = new Vector4(negVec.x, negVec.y, negVec.z, 0.0f);
			m_material.SetVector("_ProjectorWorldDir", projectorWorldVector);

			var mViewDirColor = m_projector.material.GetColor("_Color");
			mViewDirColor.r *= brightness;
			mViewDirColor.g *= brightness;
			mViewDirColor.b *= brightness;
			mViewDirColor.a = fade;

			m_material.SetColor("_Color", mViewDirColor);
			m_material.renderQueue = 1945 + drawPriority;

			// The blend state is reapplied every frame, so changing blendMode at runtime takes
			// effect on the next Update.
			SetBlendMode(m_material, blendMode);
		}

		/// <summary>
		/// Writes integer _SrcBlend and _DstBlend values. Add, PremultipliedAlpha and SoftAdd
		/// enable DISTANCE_FADE_RGB; Multiply enables BLEND_MULTIPLY; Alpha and Opaque disable both
		/// keywords.
		/// </summary>
		private void SetBlendMode(Material mat, BlendMode blendMode)
		{
			// mark that distance fade must be stored in alpha channel
			var distanceFadeAlpha = false;

			// stop RBG output when using multiply blending
			var blendMultiply = false;

			switch (blendMode)
			{
			case BlendMode.Add:
				mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
				mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
				distanceFadeAlpha = true;
				break;
			case BlendMode.Alpha:
				mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
				mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
				break;
			case BlendMode.PremultipliedAlpha:
				mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
				mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
				distanceFadeAlpha = true;
				break;
			case BlendMode.SoftAdd:
				mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusDstColor);
				mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
				distanceFadeAlpha = true;
				break;
			case BlendMode.Multiply:
				mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.DstColor);
				mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
				blendMultiply = true;
				break;
			case BlendMode.Opaque:
				mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
				mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
				break;
			}

			// enable/disable parts of the shader based on selected blend mode
			if (distanceFadeAlpha)
			{
				mat.EnableKeyword("DISTANCE_FADE_RGB");
			}
			else
			{
				mat.DisableKeyword("DISTANCE_FADE_RGB");
			}

			if (blendMultiply)
			{
				mat.EnableKeyword("BLEND_MULTIPLY");
			}
			else
			{
				mat.DisableKeyword("BLEND_MULTIPLY");
			}
		}

	} // class StreamTileProjector
} // end of namespace
