using System;
using System.Globalization;

namespace Game
{
	/// <summary>
	/// Formats the values in status effect strings ("{0:value:0.#}") for the effects of one
	/// origin.
	/// </summary>
	public class StatusEffectFormatProvider : IFormatProvider, ICustomFormatter
	{
		public StatusEffectFormatProvider(IStatusEffectOrigin origin)
		{
			Origin = origin;
		}

		/// <summary>
		/// What applied the effects being formatted; may be null.
		/// </summary>
		public IStatusEffectOrigin Origin { get; private set; }

		public object GetFormat(Type formatType)
		{
			if (formatType == typeof(ICustomFormatter))
			{
				return this;
			}
			return null;
		}

		/// <summary>
		/// The format is read as "name:specifier"; a number formatted as "value" uses the
		/// specifier, anything else is formatted as it would be without this provider.
		/// </summary>
		public virtual string Format(string format, object arg, IFormatProvider formatProvider)
		{
			string[] parts = (format ?? string.Empty).Split(':');
			string specifier = parts.Length >= 2 ? parts[1] : string.Empty;
			if (parts[0].Equals("value", StringComparison.OrdinalIgnoreCase) && arg is IConvertible)
			{
				return FormatValueHelper(Convert.ToSingle(arg, CultureInfo.InvariantCulture), specifier);
			}
			if (arg is IFormattable)
			{
				return ((IFormattable)arg).ToString(format, CultureInfo.CurrentCulture);
			}
			return arg != null ? arg.ToString() : string.Empty;
		}

		/// <summary>
		/// The value with the given number format, or with up to two decimals when none is given.
		/// </summary>
		public static string FormatValueHelper(float value, string specifier)
		{
			if (string.IsNullOrEmpty(specifier))
			{
				specifier = "#0.##";
			}
			return value.ToString(specifier, CultureInfo.CurrentCulture);
		}
	}
}
