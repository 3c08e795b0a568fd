using System.Collections.Generic;

namespace Onyx
{
	/// <summary>
	/// Helpers on arrays and lists that also take null for an empty collection.
	/// </summary>
	public static class CollectionExtender
	{
		/// <summary>
		/// The array's length, 0 for null.
		/// </summary>
		public static int NullSafeLength<T>(this T[] array)
		{
			return array != null ? array.Length : 0;
		}

		/// <summary>
		/// Whether the array holds the item; false for null.
		/// </summary>
		public static bool Contains<T>(this T[] array, T item)
		{
			return array != null && System.Array.IndexOf(array, item) >= 0;
		}

		/// <summary>
		/// The item's index in the array; -1 if absent or the array is null.
		/// </summary>
		public static int IndexOf<T>(this T[] array, T item)
		{
			return array != null ? System.Array.IndexOf(array, item) : -1;
		}

		/// <summary>
		/// The index clamped to the array's bounds (0 for an empty array).
		/// </summary>
		public static int ClampInBounds<T>(this T[] array, int index)
		{
			if (array == null || array.Length == 0 || index < 0)
			{
				return 0;
			}
			return index >= array.Length ? array.Length - 1 : index;
		}

		/// <summary>
		/// A copy of the collection in random order (OEIRandom); the collection itself is not changed.
		/// </summary>
		public static IList<T> CloneShuffle<T>(this IList<T> list)
		{
			List<T> copy = new List<T>(list);
			for (int i = copy.Count - 1; i > 0; i--)
			{
				int j = OEIRandom.RangeInclusive(0, i);
				T swap = copy[i];
				copy[i] = copy[j];
				copy[j] = swap;
			}
			return copy;
		}

		/// <summary>
		/// Whether both lists hold the same items, each as often, in any order. Two nulls are equal;
		/// a null list equals an empty one.
		/// </summary>
		public static bool NullSafeSequenceEqualIgnoreOrder<T>(this List<T> list, List<T> other)
		{
			int count = list != null ? list.Count : 0;
			int otherCount = other != null ? other.Count : 0;
			if (count != otherCount)
			{
				return false;
			}
			if (count == 0)
			{
				return true;
			}
			Dictionary<T, int> counts = new Dictionary<T, int>();
			int nulls = 0;
			foreach (T item in list)
			{
				if (item == null)
				{
					nulls++;
					continue;
				}
				int n;
				counts.TryGetValue(item, out n);
				counts[item] = n + 1;
			}
			foreach (T item in other)
			{
				if (item == null)
				{
					nulls--;
					continue;
				}
				int n;
				if (!counts.TryGetValue(item, out n) || n == 0)
				{
					return false;
				}
				counts[item] = n - 1;
			}
			return nulls == 0;
		}
	}
}
