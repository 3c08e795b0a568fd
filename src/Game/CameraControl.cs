using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Moves the game camera over the level: it keeps a focus point on the ground that the screen
	/// centre looks at, pans to a new focus point (a point, an object or the player) over a given
	/// time, and hands zoom levels to the camera sync settings. GameRender, on the same camera,
	/// updates it every frame. The near-plane world bounds of the level are kept for the renderer.
	/// </summary>
	public class CameraControl : SingletonBehavior<CameraControl>
	{
		private Camera m_camera = null;
		private SyncCameraSettings m_syncSettings = null;

		private Vector3 m_focusPoint = Vector3.zero;
		private Vector3 m_panStart = Vector3.zero;
		private Vector3 m_panGoal = Vector3.zero;
		private float m_panTime = 0f;
		private float m_panElapsed = 0f;
		private bool m_panning = false;
		private GameObject m_followObject = null;

		private Vector3 m_camNearWorldBoundsOrigin = Vector3.zero;
		private Vector3 m_camNearWorldBoundsX = Vector3.right;
		private Vector3 m_camNearWorldBoundsY = Vector3.forward;

		/// <summary>
		/// The corner and the two edges of the level's bounds, in world space.
		/// </summary>
		public Vector3 CamNearWorldBoundsOrigin
		{
			get { return m_camNearWorldBoundsOrigin; }
		}

		public Vector3 CamNearWorldBoundsX
		{
			get { return m_camNearWorldBoundsX; }
		}

		public Vector3 CamNearWorldBoundsY
		{
			get { return m_camNearWorldBoundsY; }
		}

		public SyncCameraSettings SyncSettings
		{
			get
			{
				if (m_syncSettings == null)
				{
					m_syncSettings = GetComponent<SyncCameraSettings>();
				}
				return m_syncSettings;
			}
		}

		public Vector3 FocusPoint
		{
			get { return m_focusPoint; }
		}

		public override void CacheComponents()
		{
			base.CacheComponents();
			m_camera = GetComponent<Camera>();
			m_syncSettings = GetComponent<SyncCameraSettings>();
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			ResetAtEdges();
			if (m_camera != null)
			{
				m_focusPoint = ProjectScreenCenterToGroundPlane(m_camera);
			}
		}

		public void FocusOnPoint(Vector3 point)
		{
			FocusOnPoint(point, 0f);
		}

		/// <summary>
		/// Pans to the point over the time in seconds; zero moves there at once.
		/// </summary>
		public void FocusOnPoint(Vector3 point, float time)
		{
			m_followObject = null;
			StartPan(point, time);
		}

		/// <summary>
		/// Pans to the point and sets the zoom level.
		/// </summary>
		public void FocusOnPoint(Vector3 point, float time, float zoomLevel)
		{
			FocusOnPoint(point, time);
			if (SyncSettings != null)
			{
				SyncSettings.SetZoomLevel(zoomLevel, true);
			}
		}

		public void FocusOnObject(GameObject target, float time)
		{
			if (target == null)
			{
				return;
			}
			StartPan(target.transform.position, time);
			m_followObject = target;
		}

		public void FocusOnPlayer(float time)
		{
			GameObject player = GameState.PlayerCharacter != null ? GameState.PlayerCharacter.gameObject : null;
			if (player != null)
			{
				FocusOnObject(player, time);
			}
		}

		/// <summary>
		/// Recomputes the level bounds: the level's background quad, or the view's own bounds when
		/// there is no level.
		/// </summary>
		public void ResetAtEdges()
		{
			LevelInfo levelInfo = LevelInfo.Instance;
			if (levelInfo != null)
			{
				m_camNearWorldBoundsOrigin = levelInfo.m_backgroundQuadOrigin;
				m_camNearWorldBoundsX = levelInfo.m_backgroundQuadAxisX * levelInfo.m_backgroundQuadWidth;
				m_camNearWorldBoundsY = levelInfo.m_backgroundQuadAxisY * levelInfo.m_backgroundQuadHeight;
			}
			else if (m_camera != null)
			{
				m_camNearWorldBoundsOrigin = m_camera.ScreenToWorldPoint(new Vector3(0f, 0f, m_camera.nearClipPlane));
				m_camNearWorldBoundsX = m_camera.ScreenToWorldPoint(new Vector3(m_camera.pixelWidth, 0f, m_camera.nearClipPlane)) - m_camNearWorldBoundsOrigin;
				m_camNearWorldBoundsY = m_camera.ScreenToWorldPoint(new Vector3(0f, m_camera.pixelHeight, m_camera.nearClipPlane)) - m_camNearWorldBoundsOrigin;
			}
		}

		/// <summary>
		/// Advances the pan (or follows the followed object) and moves the camera so the screen
		/// centre looks at the focus point.
		/// </summary>
		public void UpdateCamera()
		{
			if (m_followObject != null && !m_panning)
			{
				m_focusPoint = m_followObject.transform.position;
			}
			if (m_panning)
			{
				if (m_followObject != null)
				{
					m_panGoal = m_followObject.transform.position;
				}
				m_panElapsed += Time.unscaledDeltaTime;
				float t = m_panTime > 0f ? Mathf.Clamp01(m_panElapsed / m_panTime) : 1f;
				m_focusPoint = Vector3.Lerp(m_panStart, m_panGoal, Mathf.SmoothStep(0f, 1f, t));
				if (t >= 1f)
				{
					m_panning = false;
				}
			}
			if (m_camera != null)
			{
				Vector3 current = ProjectScreenCenterToGroundPlane(m_camera);
				transform.position += m_focusPoint - current;
			}
		}

		/// <summary>
		/// Where the view direction through the screen centre meets the ground plane (y = 0).
		/// </summary>
		public Vector3 ProjectScreenCenterToGroundPlane(Camera camera)
		{
			Ray ray = camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
			Plane ground = new Plane(Vector3.up, Vector3.zero);
			float distance;
			if (ground.Raycast(ray, out distance))
			{
				return ray.origin + ray.direction * distance;
			}
			// A view parallel to the ground: the point under the camera.
			Vector3 position = camera.transform.position;
			return new Vector3(position.x, 0f, position.z);
		}

		private void StartPan(Vector3 point, float time)
		{
			m_panStart = m_focusPoint;
			m_panGoal = point;
			m_panTime = time;
			m_panElapsed = 0f;
			m_panning = true;
			if (time <= 0f)
			{
				m_focusPoint = m_panGoal;
				m_panning = false;
			}
		}
	}
}
