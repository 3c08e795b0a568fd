// Stand-in for the Unity engine: NavMesh queries. No baked navigation mesh ships, so the whole world answers as one open walkable floor,
// cut only where an enabled carving NavMeshObstacle stands.
using System.Collections.Generic;

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus
	{
		PathComplete,
		PathPartial,
		PathInvalid
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }

		public Vector3 normal { get; set; }

		public float distance { get; set; }

		public int mask { get; set; }

		public bool hit { get; set; }
	}

	public sealed class NavMeshPath
	{
		private Vector3[] m_corners = new Vector3[0];

		public Vector3[] corners
		{
			get { return (Vector3[])m_corners.Clone(); }
			internal set { m_corners = value; }
		}

		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

		public void ClearCorners()
		{
			m_corners = new Vector3[0];
			status = NavMeshPathStatus.PathInvalid;
		}
	}

	// A hand-placed link between two points of the navigation mesh.
	public sealed class OffMeshLink : Behaviour
	{
		public Transform startTransform { get; set; }

		public Transform endTransform { get; set; }

		public bool biDirectional { get; set; } = true;
	}

	// A box that, while enabled and carving, cuts its footprint out of the floor.
	public sealed class NavMeshObstacle : Behaviour
	{
		public bool carving { get; set; }

		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		private static readonly Dictionary<string, int> s_areas = new Dictionary<string, int> { { "Walkable", 0 }, { "Not Walkable", 1 }, { "Jump", 2 } };
		private static readonly float[] s_areaCosts = CreateCosts();

		private static float[] CreateCosts()
		{
			float[] costs = new float[32];
			for (int i = 0; i < costs.Length; i++)
			{
				costs[i] = 1f;
			}
			costs[2] = 2f;
			return costs;
		}

		// Areas the project names get the next free index.
		public static int GetAreaFromName(string areaName)
		{
			if (!s_areas.TryGetValue(areaName, out int index))
			{
				if (s_areas.Count >= 32)
				{
					return -1;
				}
				index = s_areas.Count;
				s_areas[areaName] = index;
			}
			return index;
		}

		public static float GetAreaCost(int areaIndex)
		{
			return s_areaCosts[areaIndex];
		}

		public static void SetAreaCost(int areaIndex, float cost)
		{
			s_areaCosts[areaIndex] = cost;
		}

		// The floor is everywhere: a position samples to itself.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = 1, hit = true };
			return true;
		}

		// A straight path from source to target; where it runs into a carved footprint it ends short of it, partial.
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			Vector3 end = targetPosition;
			float length = Vector3.Distance(sourcePosition, targetPosition);
			path.status = NavMeshPathStatus.PathComplete;
			foreach (NavMeshObstacle obstacle in Object.FindObjectsOfType<NavMeshObstacle>())
			{
				Bounds footprint = new Bounds(obstacle.transform.TransformPoint(obstacle.center), obstacle.size);
				footprint.Encapsulate(new Vector3(footprint.center.x, sourcePosition.y, footprint.center.z));
				float distance;
				if (obstacle.enabled && obstacle.carving && footprint.IntersectRay(new Ray(sourcePosition, targetPosition - sourcePosition), out distance) && distance <= length)
				{
					length = Mathf.Max(0f, distance - 0.1f);
					end = sourcePosition + (targetPosition - sourcePosition).normalized * length;
					path.status = NavMeshPathStatus.PathPartial;
				}
			}
			path.corners = new Vector3[] { sourcePosition, end };
			return true;
		}

		// Nothing blocks a straight line: reports no hit, ending at the target.
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = targetPosition, normal = Vector3.zero, distance = Vector3.Distance(sourcePosition, targetPosition), mask = 1, hit = false };
			return false;
		}

		// An open floor has no edge.
		public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, normal = Vector3.zero, distance = float.PositiveInfinity, mask = 1, hit = false };
			return false;
		}
	}
}
