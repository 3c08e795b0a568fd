// Stand-in for the Ceto ocean: Buoyancy, a floating sphere. Its mass comes from its radius and
// density; under the sea surface it is pushed up by the water it displaces (Archimedes) and slowed
// by drag in proportion to how deep it is. On its own it drives its object's rigidbody each physics
// step; as part of a BuoyantStructure, the structure sums the parts.

using UnityEngine;

namespace Ceto
{
	public class Buoyancy : MonoBehaviour
	{
		/// <summary>
		/// Density of sea water, kg per cubic metre.
		/// </summary>
		public const float OCEAN_DENSITY = 1030f;

		public float radius = 0.5f;

		/// <summary>
		/// Density of the sphere, kg per cubic metre; below the water's density it floats.
		/// </summary>
		public float density = 400f;

		public float dragCoefficient = 0.3f;

		public bool PartOfStructure { get; set; }

		public float Mass { get; private set; }

		public float Volume { get; private set; }

		public Vector3 TotalForces { get; private set; }

		void Awake()
		{
			UpdateProperties();
		}

		/// <summary>
		/// Recomputes volume and mass from the radius and density.
		/// </summary>
		public void UpdateProperties()
		{
			float r = Mathf.Max(0f, radius);
			Volume = 4f / 3f * Mathf.PI * r * r * r;
			Mass = Volume * density;
		}

		/// <summary>
		/// Forces on the sphere centred at position with the sea surface at height.
		/// </summary>
		public void UpdateForces(Rigidbody body, Vector3 position, float height)
		{
			float r = Mathf.Max(0f, radius);
			// Depth of the submerged cap, from 0 (above water) to the diameter (under water).
			float h = Mathf.Clamp(height - (position.y - r), 0f, 2f * r);
			float submerged = Mathf.PI * h * h * (3f * r - h) / 3f;

			Vector3 buoyancy = -Physics.gravity * OCEAN_DENSITY * submerged;

			Vector3 drag = Vector3.zero;
			if (body != null && Volume > 0f)
			{
				drag = -body.velocity * dragCoefficient * Mass * (submerged / Volume);
			}

			TotalForces = buoyancy + drag;
		}

		void FixedUpdate()
		{
			if (PartOfStructure || Ocean.Instance == null)
			{
				return;
			}

			Rigidbody body = GetComponent<Rigidbody>();
			if (body == null)
			{
				return;
			}

			UpdateProperties();
			body.mass = Mass;

			Vector3 position = transform.position;
			UpdateForces(body, position, Ocean.Instance.QueryWaves(position.x, position.z));
			body.AddForce(TotalForces);
		}
	}
}
