using System;
using System.Collections.Generic;

namespace Onyx
{
	/// <summary>
	/// Orders behavior types the way the engine's script execution order does: lower order runs
	/// first, and types without a set order run at 0. Types of equal order are kept apart by
	/// name, so no two types compare equal (the manager keys a SortedList by type).
	/// </summary>
	public class ScriptExecutionOrder : IComparer<Type>, IComparer<OnyxBehavior>
	{
		public static readonly ScriptExecutionOrder Instance = new ScriptExecutionOrder();

		private static Dictionary<Type, int> s_orders = new Dictionary<Type, int>();

		/// <summary>
		/// Sets the execution order of a type (the engine's project setting).
		/// </summary>
		public static void SetOrder(Type type, int order)
		{
			s_orders[type] = order;
		}

		public static int GetOrder(Type type)
		{
			int order;
			return s_orders.TryGetValue(type, out order) ? order : 0;
		}

		public int Compare(Type x, Type y)
		{
			if (x == y)
			{
				return 0;
			}
			int result = GetOrder(x).CompareTo(GetOrder(y));
			if (result == 0)
			{
				result = string.CompareOrdinal(x.FullName, y.FullName);
			}
			if (result == 0)
			{
				result = string.CompareOrdinal(x.AssemblyQualifiedName, y.AssemblyQualifiedName);
			}
			return result;
		}

		public int Compare(OnyxBehavior x, OnyxBehavior y)
		{
			return Compare(x.GetType(), y.GetType());
		}
	}
}
