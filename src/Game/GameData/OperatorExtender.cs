/*
 * Maps each flowchart comparison Operator to display text in three forms: a Unicode form, an
 * HTML-entity form and a plain ASCII form. The three switches cover the same six operators, so a
 * new Operator value must be added to all three, or whichever one lacks it throws
 * NotImplementedException.
 */
using System;
using UnityEngine;
using OEIFormats.FlowCharts;

namespace Game.GameData {
    public static class OperatorExtender {
        /// <summary>
        /// EqualTo, GreaterThan and LessThan give their ASCII symbols. Each of the three compound
        /// operators gives one non-ASCII character built from a code point, so the result is one or
        /// two characters long.
        /// </summary>
        public static string GetSymbol(this Operator op) {
            switch (op) {
                case Operator.EqualTo:
                    return "==";
                case Operator.GreaterThan:
                    return ">";
                case Operator.LessThan:
                    return "<";
                case Operator.GreaterThanOrEqualTo:
                    return "" + (char)0x2265;
                case Operator.LessThanOrEqualTo:
                    return "" + (char)0x2264;
                case Operator.NotEqualTo:
                    return "" + (char)0x2260;
                default:
                    // Any value outside the six cases, such as an undefined integer cast to
                    // Operator, throws instead of returning empty text.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns markup-safe text in which &lt; and &gt; become entities; EqualTo stays ==
        /// because it has nothing to escape.
        /// </summary>
        public static string GetSymbolHTMLEncoded(this Operator op) {
            switch (op) {
                case Operator.EqualTo:
                    return "==";
                case Operator.GreaterThan:
                    return "&gt;";
                case Operator.LessThan:
                    return "&lt;";
                case Operator.GreaterThanOrEqualTo:
                    return "&ge;";
                case Operator.LessThanOrEqualTo:
                    return "&le;";
                case Operator.NotEqualTo:
                    return "&ne;";
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Gives two-character forms for the compound operators, for output that cannot show the
        /// single-character symbols.
        /// </summary>
        public static string GetSymbolASCII(this Operator op) {
            switch (op) {
                case Operator.EqualTo:
                    return "==";
                case Operator.GreaterThan:
                    return ">";
                case Operator.LessThan:
                    return "<";
                case Operator.GreaterThanOrEqualTo:
                    return ">=";
                case Operator.LessThanOrEqualTo:
                    return "<=";
                case Operator.NotEqualTo:
                    return "!=";
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
