/*
 * Wraps a float with implicit conversions both ways, value equality and an invariant-culture
 * ToString; unlike OnyxInt it has no infinity rules and no save code.
 */
using System;
using System.Globalization;

namespace Onyx
{
	/// <summary>
	/// A float that converts to and from float freely, the float companion of OnyxInt.
	/// </summary>
	[Serializable]
	public struct OnyxFloat : IEquatable<OnyxFloat>
	{
		private float m_value;

		public OnyxFloat(float value)
		{
			m_value = value;
		}

		public float Value
		{
			get { return m_value; }
		}

		public static implicit operator OnyxFloat(float value)
		{
			return new OnyxFloat(value);
		}

		public static implicit operator float(OnyxFloat value)
		{
			return value.m_value;
		}

		public bool Equals(OnyxFloat other)
		{
			// float.Equals counts NaN as equal to NaN, so equal values always share a hash code.
			return m_value.Equals(other.m_value);
		}

		public override bool Equals(object obj)
		{
			return obj is OnyxFloat && Equals((OnyxFloat)obj);
		}

		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}

		public override string ToString()
		{
			return m_value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
