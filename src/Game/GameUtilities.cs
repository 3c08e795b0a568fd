using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Shared helpers of the game: object lookups in a hierarchy, debug names, physics queries on
	/// the ground plane, screen tests and texture resizing. One GameUtilities object lives in the
	/// game scene (it carries the shared effect settings); InstanceExists tells whether the game
	/// scene is up.
	/// </summary>
	public partial class GameUtilities : MonoBehaviour
	{
		public static GameUtilities Instance { get; private set; }

		public static bool InstanceExists
		{
			get { return Instance != null; }
		}

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>
		/// The first transform with the name under parent, searched depth first.
		/// </summary>
		public static Transform FindChild(Transform parent, string name)
		{
			if (parent == null)
			{
				return null;
			}
			for (int i = 0; i < parent.childCount; ++i)
			{
				Transform child = parent.GetChild(i);
				if (child.name == name)
				{
					return child;
				}
				Transform found = FindChild(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// The root of the character's animated skeleton: the object of its animator.
		/// </summary>
		public static Transform FindSkeletonTransform(GameObject character)
		{
			if (character == null)
			{
				return null;
			}
			Animator animator = character.GetComponentInChildren<Animator>(true);
			return (animator != null) ? animator.transform : null;
		}

		public static GameObject FindSkeleton(GameObject character)
		{
			Transform skeleton = FindSkeletonTransform(character);
			return (skeleton != null) ? skeleton.gameObject : null;
		}

		public static string GetDebugName(object obj)
		{
			GameObject gameObject = ComponentUtils.GetGameObject(obj);
			if (gameObject != null)
			{
				return gameObject.name;
			}
			return (obj == null) ? "null" : obj.ToString();
		}

		public static string GetDebugNameAndType(object obj)
		{
			return GetDebugName(obj) + " (" + ((obj == null) ? "null" : obj.GetType().Name) + ")";
		}

		/// <summary>
		/// The name without the "(Clone)" the engine appends to instantiated copies.
		/// </summary>
		public static string RemoveClone(string name)
		{
			const string cloneSuffix = "(Clone)";
			string result = name;
			while (result.EndsWith(cloneSuffix, StringComparison.Ordinal))
			{
				result = result.Substring(0, result.Length - cloneSuffix.Length).TrimEnd();
			}
			return result;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Physics.Raycast(ray, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Physics.Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
		}

		/// <summary>
		/// True when nothing on the wall layer lies between the two points, both raised by height
		/// (eye level).
		/// </summary>
		public static bool LineofSight(Vector3 from, Vector3 to, float height = 1f)
		{
			Vector3 start = from + Vector3.up * height;
			Vector3 end = to + Vector3.up * height;
			Vector3 direction = end - start;
			float distance = direction.magnitude;
			if (distance <= 0f)
			{
				return true;
			}
			return !Physics.Raycast(start, direction / distance, distance, LayerUtility.FindLayerMask("Wall"));
		}

		/// <summary>
		/// Where the segment from start to end crosses the circle: returns how many crossings
		/// (0, 1 or 2) and gives them in order along the segment.
		/// </summary>
		public static int LineCircleIntersection(Vector2 center, float radius, Vector2 start, Vector2 end, out Vector2 intersection1, out Vector2 intersection2)
		{
			intersection1 = Vector2.zero;
			intersection2 = Vector2.zero;

			Vector2 direction = end - start;
			Vector2 toStart = start - center;
			float a = Vector2.Dot(direction, direction);
			float b = 2f * Vector2.Dot(toStart, direction);
			float c = Vector2.Dot(toStart, toStart) - radius * radius;
			float discriminant = b * b - 4f * a * c;
			if (a <= 0f || discriminant < 0f)
			{
				return 0;
			}

			float root = Mathf.Sqrt(discriminant);
			float t1 = (-b - root) / (2f * a);
			float t2 = (-b + root) / (2f * a);
			int count = 0;
			if (t1 >= 0f && t1 <= 1f)
			{
				intersection1 = start + direction * t1;
				++count;
			}
			if (t2 >= 0f && t2 <= 1f && discriminant > 0f)
			{
				if (count == 0)
				{
					intersection1 = start + direction * t2;
				}
				else
				{
					intersection2 = start + direction * t2;
				}
				++count;
			}
			return count;
		}

		/// <summary>
		/// True when the object's position is in front of the main camera and inside its view.
		/// </summary>
		public static bool IsGameObjectOnScreen(GameObject gameObject)
		{
			Camera camera = Camera.main;
			if (camera == null || gameObject == null)
			{
				return false;
			}
			Vector3 viewport = camera.WorldToViewportPoint(gameObject.transform.position);
			return viewport.z > 0f && viewport.x >= 0f && viewport.x <= 1f && viewport.y >= 0f && viewport.y <= 1f;
		}

		/// <summary>
		/// True when the first collider under the mouse belongs to the object (or to one of its
		/// children when includeChildren).
		/// </summary>
		public static bool DoesMouseIntersect(GameObject gameObject, bool includeChildren)
		{
			Camera camera = Camera.main;
			if (camera == null || gameObject == null)
			{
				return false;
			}
			RaycastHit hit;
			if (!Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, Physics.DefaultRaycastLayers) || hit.collider == null)
			{
				return false;
			}
			GameObject hitObject = hit.collider.gameObject;
			return hitObject == gameObject || (includeChildren && hitObject.transform.IsChildOf(gameObject.transform));
		}

		/// <summary>
		/// A copy of the texture scaled to width by height with bilinear sampling.
		/// </summary>
		public static Texture2D ResizeTexture(Texture2D source, int width, int height)
		{
			Texture2D result = new Texture2D(width, height);
			for (int y = 0; y < height; ++y)
			{
				for (int x = 0; x < width; ++x)
				{
					result.SetPixel(x, y, source.GetPixelBilinear((x + 0.5f) / width, (y + 0.5f) / height));
				}
			}
			result.Apply();
			return result;
		}
	}
}
