/*
 * Treats a null collection and one holding zero elements alike as empty, in one generic check.
 */
using System.Collections.Generic;
using System.Linq;
using Game;

namespace Game
{

	public static class ICollectionUtils
    {
		public static bool IsNullOrEmpty<T>(ICollection<T> collection)
        {
            return (collection == null || collection.Count <= 0);
        }
    }
}
