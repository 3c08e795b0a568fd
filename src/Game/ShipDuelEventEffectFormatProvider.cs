/*
 * Formats ShipDuelEventEffect arguments inside composite format strings and passes every other
 * argument through. GetFormat returns itself only for ICustomFormatter, so string.Format with this
 * provider routes each placeholder to Format. For an effect, the format text is split on ':' into
 * a name and an optional specifier, and only the name value is handled, by delegating the numeric
 * text to StatusEffectFormatProvider.FormatValueHelper.
 */
using UnityEngine;
using System;
using System.Globalization;
using Onyx;
using Game.GameData;

namespace Game
{
    public class ShipDuelEventEffectFormatProvider : IFormatProvider, ICustomFormatter
    {
        public ShipDuelEventEffectFormatProvider()
        {
        }

        public static readonly ShipDuelEventEffectFormatProvider Default = new ShipDuelEventEffectFormatProvider();

        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
                return this;
            return null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if(arg is ShipDuelEventEffect) {
                var eventEffectInstance = (ShipDuelEventEffect)arg;
                // For example, "value:P" splits into the name "value" and the specifier "P", while
                // plain "value" gives an empty specifier.
                var splitFormatSpecifiers = format.Split(':');
                var specifier = ((splitFormatSpecifiers.Length >= 2) ? splitFormatSpecifiers[1] : string.Empty);

                // Lower-casing makes the name case-insensitive, so "Value" also matches.
                switch (splitFormatSpecifiers[0].ToLowerInvariant())
                {
                    case "value":
                        return FormatValue(eventEffectInstance, specifier);
                }
                throw new NotImplementedException("Unsupported ShipDuelEvent format parameter '" + splitFormatSpecifiers[0] + "'");
            } else {
                return HandleOtherFormats(format, arg);
            }
        }

        public string FormatValue(ShipDuelEventEffect eventInstance, string specifier = "")
        {
            return StatusEffectFormatProvider.FormatValueHelper(eventInstance.Value, specifier);
        }

        private string HandleOtherFormats(string format, object arg)
        {
            // Other IFormattable arguments keep their format string and use the current culture,
            // and a null argument becomes empty text.
            if (arg is IFormattable)
                return ((IFormattable)arg).ToString(format, CultureInfo.CurrentCulture);
            else if (arg != null)
                return arg.ToString();
            else
                return string.Empty;
        }
    }
}
