/*
 * Creates dictionaries keyed by an enum type that compare keys with EnumEqualityComparer. The
 * second overload passes its count as the initial capacity, which can still grow.
 */
using System.Collections.Generic;

namespace Onyx
{
	public static class DictionaryHelper
	{
		public static Dictionary<TEnum, TValue> CreateWithEnumKey<TEnum, TValue>() where TEnum : struct
		{
		    return new Dictionary<TEnum, TValue>(new EnumEqualityComparer<TEnum>());
		}

		public static Dictionary<TEnum, TValue> CreateWithEnumKey<TEnum, TValue>( int maxCapacity ) where TEnum : struct
		{
			return new Dictionary<TEnum, TValue>( maxCapacity, new EnumEqualityComparer<TEnum>() );
		}
	}
}
