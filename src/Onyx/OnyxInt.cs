/*
 * Wraps an int whose largest value, int.MaxValue, stands for positive infinity, and routes every
 * arithmetic operator through the private Add, Subtract, Multiply, Divide and Modulo helpers that
 * hold the infinity rules. The int-taking overloads only wrap the int and call the same helpers.
 * Comparisons, equality and hashing read the raw int, so infinity simply ranks above every finite
 * value. The value saves as one int in binary, or as a "Value" JSON pair, under save version 1.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Game;

namespace Onyx
{
	/// <summary>
	/// An int that saves and loads itself (with its own save version) and has a positive infinity:
	/// PositiveInfinity stays infinite through addition and subtraction of finite values, through
	/// multiplication by a positive value and division by a positive value, and shows as "\u221e".
	/// It converts to and from int freely.
	/// </summary>
	[Serializable]
	public struct OnyxInt : IPersistentData, IPersistentDataJson, IEquatable<OnyxInt>, IComparable<OnyxInt>
	{
		/// <summary>
		/// Returned by GetTypeID so the save system can match a saved record to this type.
		/// </summary>
		public static readonly Guid TypeID = new Guid("6b1e7f0c-2f4d-4a58-9c1e-0d3f5a7b9c21");

		public const int SaveVersion = 1;

		/// <summary>
		/// Infinity is this int value, not a separate flag, so a finite sum that lands on it, such
		/// as (int.MaxValue - 1) + 1, is infinite too.
		/// </summary>
		private const int InfinityValue = int.MaxValue;

		public static readonly OnyxInt PositiveInfinity = new OnyxInt(InfinityValue);

		private int m_value;

		public OnyxInt(int value)
		{
			m_value = value;
		}

		public int Value
		{
			get { return m_value; }
		}

		public bool IsPositiveInfinity
		{
			get { return m_value == InfinityValue; }
		}

		public static implicit operator OnyxInt(int value)
		{
			return new OnyxInt(value);
		}

		/// <summary>
		/// A float becomes an OnyxInt by dropping its fraction, as a cast to int does.
		/// </summary>
		public static implicit operator OnyxInt(float value)
		{
			// The cast truncates toward zero: 2.7f gives 2 and -2.7f gives -2. Being implicit, it
			// lets a float pass wherever an OnyxInt is expected.
			return new OnyxInt((int)value);
		}

		public static implicit operator int(OnyxInt value)
		{
			return value.m_value;
		}

		/// <summary>
		/// The value times the multiplier, rounded down (infinity stays infinite for a positive
		/// multiplier).
		/// </summary>
		public OnyxInt MultiplyAndFloor(float multiplier)
		{
			if (IsPositiveInfinity && multiplier > 0f)
			{
				return PositiveInfinity;
			}
			// The product is taken in double so the int is not rounded to float first: 7 x 1.5 =
			// 10.5 floors to 10, and -3 x 0.5 = -1.5 floors to -2. Infinity with a multiplier of
			// zero or less reaches this line as int.MaxValue.
			return new OnyxInt((int)System.Math.Floor(m_value * (double)multiplier));
		}

		/// <summary>
		/// The value times the multiplier, rounded up (infinity stays infinite for a positive
		/// multiplier).
		/// </summary>
		public OnyxInt MultiplyAndCeil(float multiplier)
		{
			if (IsPositiveInfinity && multiplier > 0f)
			{
				return PositiveInfinity;
			}
			// 7 x 1.5 = 10.5 rounds up to 11; -3 x 0.5 = -1.5 rounds up to -1.
			return new OnyxInt((int)System.Math.Ceiling(m_value * (double)multiplier));
		}

		public static OnyxInt Max(OnyxInt a, OnyxInt b)
		{
			return (a.m_value >= b.m_value) ? a : b;
		}

		public static OnyxInt Min(OnyxInt a, OnyxInt b)
		{
			return (a.m_value <= b.m_value) ? a : b;
		}

		public static OnyxInt Clamp(OnyxInt value, OnyxInt min, OnyxInt max)
		{
			// Max runs before Min, so when min exceeds max the result is max: Clamp(5, 10, 8)
			// takes Max(5, 10) = 10, then Min(10, 8) = 8.
			return Min(Max(value, min), max);
		}

		private static OnyxInt Add(OnyxInt a, OnyxInt b)
		{
			// One infinite operand makes the sum infinite whatever the other is, so infinity +
			// (-5) stays infinite.
			if (a.IsPositiveInfinity || b.IsPositiveInfinity)
			{
				return PositiveInfinity;
			}
			return new OnyxInt(a.m_value + b.m_value);
		}

		/// <summary>
		/// Infinity minus a finite value stays infinite; a finite value minus infinity is the
		/// lowest int.
		/// </summary>
		private static OnyxInt Subtract(OnyxInt a, OnyxInt b)
		{
			if (a.IsPositiveInfinity)
			{
				// Infinity minus infinity gives 0.
				return b.IsPositiveInfinity ? new OnyxInt(0) : PositiveInfinity;
			}
			if (b.IsPositiveInfinity)
			{
				return new OnyxInt(int.MinValue);
			}
			return new OnyxInt(a.m_value - b.m_value);
		}

		private static OnyxInt Multiply(OnyxInt a, OnyxInt b)
		{
			if (a.IsPositiveInfinity || b.IsPositiveInfinity)
			{
				int other = a.IsPositiveInfinity ? b.m_value : a.m_value;
				// Infinity times a positive value stays infinite, times 0 gives 0, and times a
				// negative value gives int.MinValue; infinity times infinity counts the other as
				// positive.
				return (other > 0) ? PositiveInfinity : new OnyxInt(other == 0 ? 0 : int.MinValue);
			}
			return new OnyxInt(a.m_value * b.m_value);
		}

		private static OnyxInt Divide(OnyxInt a, OnyxInt b)
		{
			if (a.IsPositiveInfinity && !b.IsPositiveInfinity)
			{
				// Infinity over zero or a negative value gives int.MinValue, so dividing infinity
				// by 0 does not throw.
				return (b.m_value > 0) ? PositiveInfinity : new OnyxInt(int.MinValue);
			}
			if (b.IsPositiveInfinity)
			{
				return new OnyxInt(a.IsPositiveInfinity ? 1 : 0);
			}
			// Finite division truncates toward zero, and a zero divisor throws
			// DivideByZeroException.
			return new OnyxInt(a.m_value / b.m_value);
		}

		private static OnyxInt Modulo(OnyxInt a, OnyxInt b)
		{
			if (b.IsPositiveInfinity)
			{
				// Any value modulo infinity comes back unchanged; an infinite left side with a
				// finite divisor is computed as int.MaxValue % b.
				return a;
			}
			return new OnyxInt(a.m_value % b.m_value);
		}

		public static OnyxInt operator +(OnyxInt a, OnyxInt b)
		{
			return Add(a, b);
		}

		/// <summary>
		/// 5 + PositiveInfinity and PositiveInfinity + 5 both reach Add, so both stay infinite.
		/// </summary>
		public static OnyxInt operator +(OnyxInt a, int b)
		{
			return Add(a, new OnyxInt(b));
		}

		public static OnyxInt operator +(int a, OnyxInt b)
		{
			return Add(new OnyxInt(a), b);
		}

		public static OnyxInt operator -(OnyxInt a, OnyxInt b)
		{
			return Subtract(a, b);
		}

		public static OnyxInt operator -(OnyxInt a, int b)
		{
			return Subtract(a, new OnyxInt(b));
		}

		public static OnyxInt operator -(int a, OnyxInt b)
		{
			return Subtract(new OnyxInt(a), b);
		}

		public static OnyxInt operator *(OnyxInt a, OnyxInt b)
		{
			return Multiply(a, b);
		}

		public static OnyxInt operator *(OnyxInt a, int b)
		{
			return Multiply(a, new OnyxInt(b));
		}

		public static OnyxInt operator *(int a, OnyxInt b)
		{
			return Multiply(new OnyxInt(a), b);
		}

		public static OnyxInt operator /(OnyxInt a, OnyxInt b)
		{
			return Divide(a, b);
		}

		public static OnyxInt operator /(OnyxInt a, int b)
		{
			return Divide(a, new OnyxInt(b));
		}

		public static OnyxInt operator /(int a, OnyxInt b)
		{
			return Divide(new OnyxInt(a), b);
		}

		public static OnyxInt operator %(OnyxInt a, OnyxInt b)
		{
			return Modulo(a, b);
		}

		public static OnyxInt operator %(OnyxInt a, int b)
		{
			return Modulo(a, new OnyxInt(b));
		}

		public static OnyxInt operator %(int a, OnyxInt b)
		{
			return Modulo(new OnyxInt(a), b);
		}

		public static bool operator <(OnyxInt a, OnyxInt b)
		{
			// Comparisons use the raw int, so infinity is above every finite value and equal to an
			// int of int.MaxValue.
			return a.m_value < b.m_value;
		}

		public static bool operator <(OnyxInt a, int b)
		{
			return a.m_value < b;
		}

		public static bool operator <(int a, OnyxInt b)
		{
			return a < b.m_value;
		}

		public static bool operator >(OnyxInt a, OnyxInt b)
		{
			return a.m_value > b.m_value;
		}

		public static bool operator >(OnyxInt a, int b)
		{
			return a.m_value > b;
		}

		public static bool operator >(int a, OnyxInt b)
		{
			return a > b.m_value;
		}

		public static bool operator <=(OnyxInt a, OnyxInt b)
		{
			return a.m_value <= b.m_value;
		}

		public static bool operator <=(OnyxInt a, int b)
		{
			return a.m_value <= b;
		}

		public static bool operator <=(int a, OnyxInt b)
		{
			return a <= b.m_value;
		}

		public static bool operator >=(OnyxInt a, OnyxInt b)
		{
			return a.m_value >= b.m_value;
		}

		public static bool operator >=(OnyxInt a, int b)
		{
			return a.m_value >= b;
		}

		public static bool operator >=(int a, OnyxInt b)
		{
			return a >= b.m_value;
		}

		public static bool operator ==(OnyxInt a, OnyxInt b)
		{
			return a.m_value == b.m_value;
		}

		public static bool operator ==(OnyxInt a, int b)
		{
			return a.m_value == b;
		}

		public static bool operator ==(int a, OnyxInt b)
		{
			return a == b.m_value;
		}

		public static bool operator !=(OnyxInt a, OnyxInt b)
		{
			return a.m_value != b.m_value;
		}

		public static bool operator !=(OnyxInt a, int b)
		{
			return a.m_value != b;
		}

		public static bool operator !=(int a, OnyxInt b)
		{
			return a != b.m_value;
		}

		public static OnyxInt operator -(OnyxInt a)
		{
			// Negation is plain int negation: infinity becomes -int.MaxValue, a finite value one
			// above int.MinValue.
			return new OnyxInt(-a.m_value);
		}

		public static OnyxInt operator ++(OnyxInt a)
		{
			// Going through Add keeps an incremented infinity infinite; -- goes through Subtract
			// the same way.
			return Add(a, new OnyxInt(1));
		}

		public static OnyxInt operator --(OnyxInt a)
		{
			return Subtract(a, new OnyxInt(1));
		}

		public bool Equals(OnyxInt other)
		{
			return m_value == other.m_value;
		}

		public override bool Equals(object obj)
		{
			if (obj is OnyxInt)
			{
				return m_value == ((OnyxInt)obj).m_value;
			}
			// A boxed int of the same value is also equal, so new OnyxInt(3).Equals((object)3) is
			// true, and both hash alike.
			if (obj is int)
			{
				return m_value == (int)obj;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}

		public int CompareTo(OnyxInt other)
		{
			return m_value.CompareTo(other.m_value);
		}

		public override string ToString()
		{
			// The invariant culture keeps this text the same on every machine; ToStringLocal is
			// the culture-aware form.
			return IsPositiveInfinity ? "\u221e" : m_value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The value written for the player, in the current culture.
		/// </summary>
		public string ToStringLocal()
		{
			return IsPositiveInfinity ? "\u221e" : m_value.ToString(CultureInfo.CurrentCulture);
		}

		#region IPersistentData
		public Guid GetTypeID()
		{
			return TypeID;
		}

		public int GetSaveVersion()
		{
			return SaveVersion;
		}

		public void PreSave()
		{
		}

		public void PostLoad()
		{
		}

		public bool ShouldSave()
		{
			return true;
		}

		public void Save(BinaryWriter writer)
		{
			// Infinity is written as int.MaxValue and reads back as infinity.
			PersistentUtils.WriteInt(writer, m_value);
		}

		public void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonInt(writer, "Value", m_value);
		}

		public void Load(BinaryReader reader, int version)
		{
			// Registration comes before the version check, so it also happens for a version that
			// then throws.
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
			switch (version)
			{
				case 1:
					m_value = PersistentUtils.ReadInt(reader);
					break;
				default:
					// Version 1 is the only layout known; any other stops loading with an
					// exception.
					throw new Exception("Invalid version number " + version + " passed into OnyxInt.");
			}
		}

		public void LoadJson(JsonTextReader jsonReader)
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, SaveVersion);
		}
		#endregion
	}
}
