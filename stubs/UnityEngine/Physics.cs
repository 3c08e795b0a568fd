// Stand-in for the Unity engine: colliders, rigidbodies, cloth, wind zones and physics queries. No physics world runs:
// casts hit the world boxes of the scene's colliders, bodies keep what is set on them (a force changes the velocity
// over one step), shapes answer from their boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		// The world box this shape spans.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public virtual Vector3 ClosestPoint(Vector3 position)
		{
			return bounds.ClosestPoint(position);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 e = size * 0.5f;
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					b.Encapsulate(transform.TransformPoint(center + corner));
				}
				return b;
			}
		}

		// Clamps in the box's own space, so a turned box answers exactly.
		public override Vector3 ClosestPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position) - center;
			Vector3 e = size * 0.5f;
			local = new Vector3(Mathf.Clamp(local.x, -e.x, e.x), Mathf.Clamp(local.y, -e.y, e.y), Mathf.Clamp(local.z, -e.z, e.z));
			return transform.TransformPoint(local + center);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }

		public float mass { get; set; } = 1f;

		public float maxAngularVelocity { get; set; } = 7f;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public Vector3 angularVelocity { get; set; }

		// A force acts over one physics step: it changes the velocity by force / mass * step (no
		// simulation moves the body). Torque does the same to the angular velocity, with the mass
		// standing for the inertia, kept under maxAngularVelocity.
		public void AddForce(Vector3 force)
		{
			if (mass > 0f)
			{
				velocity += force * (Time.fixedDeltaTime / mass);
			}
		}

		public void AddTorque(Vector3 torque)
		{
			if (mass > 0f)
			{
				angularVelocity = Vector3.ClampMagnitude(angularVelocity + torque * (Time.fixedDeltaTime / mass), maxAngularVelocity);
			}
		}
	}

	public class Cloth : Component
	{
		public bool enabled { get; set; } = true;

		public Vector3 externalAcceleration { get; set; }

		public Vector3 randomAcceleration { get; set; }
	}

	public enum WindZoneMode
	{
		Directional,
		Spherical
	}

	public class WindZone : Component
	{
		public WindZoneMode mode { get; set; }

		public float radius { get; set; } = 20f;

		public float windMain { get; set; } = 1f;

		public float windTurbulence { get; set; } = 1f;

		public float windPulseMagnitude { get; set; } = 0.5f;

		public float windPulseFrequency { get; set; } = 0.01f;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }

		public float distance { get; set; }

		public Collider collider { get; set; }

		public Rigidbody rigidbody
		{
			get { return collider != null ? collider.GetComponent<Rigidbody>() : null; }
		}

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	// The project's layers get the next free index after the engine's own.
	public struct LayerMask
	{
		private static readonly List<string> s_layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", string.Empty, "Water", "UI", string.Empty, string.Empty };

		private int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			return new LayerMask { m_Mask = intVal };
		}

		public static int NameToLayer(string layerName)
		{
			int index = s_layers.IndexOf(layerName);
			if (index < 0 && !string.IsNullOrEmpty(layerName) && s_layers.Count < 32)
			{
				s_layers.Add(layerName);
				index = s_layers.Count - 1;
			}
			return index;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		// The nearest enabled, solid collider of an active object on the mask's layers whose world box the ray
		// enters within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				float distance;
				if (!collider.enabled || collider.isTrigger || (layerMask & (1 << collider.gameObject.layer)) == 0 || !collider.bounds.IntersectRay(ray, out distance) || distance > maxDistance || (found && distance >= hitInfo.distance))
				{
					continue;
				}
				hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, distance = distance, collider = collider };
				found = true;
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hitInfo;
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		// Overlap of the two shapes' world boxes; the way out is along the axis of least overlap.
		public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA, Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
		{
			direction = Vector3.zero;
			distance = 0f;
			Bounds a = colliderA.bounds;
			Bounds b = colliderB.bounds;
			a.center += positionA - colliderA.transform.position;
			b.center += positionB - colliderB.transform.position;
			if (!a.Intersects(b))
			{
				return false;
			}
			float best = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float push = a.max[axis] - b.min[axis];
				float pull = b.max[axis] - a.min[axis];
				if (push < best)
				{
					best = push;
					direction = Vector3.zero;
					direction[axis] = -1f;
				}
				if (pull < best)
				{
					best = pull;
					direction = Vector3.zero;
					direction[axis] = 1f;
				}
			}
			distance = best;
			return true;
		}
	}
}
