using UnityEngine;

namespace Onyx
{
	/// <summary>
	/// Ground-plane helpers (the game's 2D plane is x/z; y is height) and the additive stacking of
	/// multipliers.
	///
	/// Multipliers stack as steps: a bonus multiplier m &gt;= 1 is m - 1 steps, a penalty m &lt; 1
	/// is 1 - 1/m steps, and a sum of steps s turns back into 1 + s when s &gt;= 0, or 1 / (1 - s)
	/// otherwise. So x1.2 and x1.3 give x1.5, x0.5 and x0.5 give x1/3, and x2 with x0.5 gives x1.
	/// </summary>
	public static class Math
	{
		public static Vector2 ToVector2(Vector3 vector)
		{
			return new Vector2(vector.x, vector.z);
		}

		public static Vector3 ToVector3(Vector2 vector)
		{
			return new Vector3(vector.x, 0f, vector.y);
		}

		public static Vector2 Subtract2D(Vector3 a, Vector3 b)
		{
			return new Vector2(a.x - b.x, a.z - b.z);
		}

		public static float Distance2DSquared(Vector3 a, Vector3 b)
		{
			float x = a.x - b.x;
			float z = a.z - b.z;
			return x * x + z * z;
		}

		public static float Distance2D(Vector3 a, Vector3 b)
		{
			return Mathf.Sqrt(Distance2DSquared(a, b));
		}

		public static bool Approximately(Vector3 a, Vector3 b)
		{
			return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
		}

		public static float MultiplierToSteps(float multiplier)
		{
			return (multiplier >= 1f) ? multiplier - 1f : 1f - 1f / multiplier;
		}

		public static float StepsToMultiplier(float steps)
		{
			return (steps >= 0f) ? 1f + steps : 1f / (1f - steps);
		}

		/// <summary>
		/// A multiplier as an additive value (its steps), for summing several.
		/// </summary>
		public static float MultiplierToValue(float multiplier)
		{
			return MultiplierToSteps(multiplier);
		}

		public static float ValueToMultiplier(float value)
		{
			return StepsToMultiplier(value);
		}
	}
}
