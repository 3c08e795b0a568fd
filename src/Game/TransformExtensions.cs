using UnityEngine;

namespace Game
{
	/// <summary>
	/// Helpers on transforms.
	/// </summary>
	public static class TransformExtensions
	{
		/// <summary>
		/// A random seed made from the transform's position (to a hundredth of a unit), the same for
		/// the same placed object on every run.
		/// </summary>
		public static int GetGenericRandomSeed(this Transform transform)
		{
			Vector3 position = transform.position;
			int x = Mathf.RoundToInt(position.x * 100f);
			int y = Mathf.RoundToInt(position.y * 100f);
			int z = Mathf.RoundToInt(position.z * 100f);
			unchecked
			{
				return (x * 73856093) ^ (y * 19349663) ^ (z * 83492791);
			}
		}
	}
}
