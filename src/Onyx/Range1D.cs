using System.Globalization;

namespace Onyx
{
	/// <summary>
	/// A range of values from Min to Max, such as damage rolled between two bounds. Arithmetic
	/// with a number applies to both ends.
	/// </summary>
	[System.Serializable]
	public struct Range1D
	{
		public float Min;
		public float Max;

		public Range1D(float min, float max)
		{
			Min = min;
			Max = max;
		}

		public bool IsSingleValue
		{
			get { return Min == Max; }
		}

		public static Range1D operator *(Range1D range, float value)
		{
			return new Range1D(range.Min * value, range.Max * value);
		}

		public static Range1D operator +(Range1D range, float value)
		{
			return new Range1D(range.Min + value, range.Max + value);
		}

		/// <summary>
		/// "Min-Max", or a single number when both ends are the same.
		/// </summary>
		public string ToString(string format)
		{
			if (IsSingleValue)
			{
				return Min.ToString(format, CultureInfo.CurrentCulture);
			}
			return Min.ToString(format, CultureInfo.CurrentCulture) + "-" + Max.ToString(format, CultureInfo.CurrentCulture);
		}

		public override string ToString()
		{
			return ToString("#0.#");
		}
	}
}
