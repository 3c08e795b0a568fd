using System.Collections.Generic;

namespace Onyx
{
	/// <summary>
	/// Compares enum keys by value without boxing them.
	/// </summary>
	public class EnumEqualityComparer<TEnum> : IEqualityComparer<TEnum> where TEnum : struct
	{
		public bool Equals(TEnum x, TEnum y)
		{
			return EqualityComparer<TEnum>.Default.Equals(x, y);
		}

		public int GetHashCode(TEnum obj)
		{
			return EqualityComparer<TEnum>.Default.GetHashCode(obj);
		}
	}
}
