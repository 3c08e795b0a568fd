using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// List helpers the framework's own List lacks.
	/// </summary>
	public static class ListExtender
	{
		/// <summary>
		/// Sorts in place; items that compare equal keep their order (an insertion sort, for the
		/// short lists it is used on).
		/// </summary>
		public static void StableSort<T>(this List<T> list, Comparison<T> comparison)
		{
			for (int i = 1; i < list.Count; i++)
			{
				T item = list[i];
				int j = i - 1;
				while (j >= 0 && comparison(list[j], item) > 0)
				{
					list[j + 1] = list[j];
					j--;
				}
				list[j + 1] = item;
			}
		}

		/// <summary>
		/// True when index is a valid position in the list.
		/// </summary>
		public static bool IsInBounds<T>(this List<T> list, int index)
		{
			return index >= 0 && index < list.Count;
		}
	}
}
