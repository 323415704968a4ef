/*
 * Compares a bound number against a constant given in the converter parameter and returns the
 * result as a bool; converting back always yields null.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace TordeVo.Converters
{
    public class ComparisonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return value;
            }
            if (parameter == null)
            {
                return null;
            }

            var numberFormat = new NumberFormatInfo() { NegativeSign = "-" };

            // The parameter has the form "operator;number", e.g. "GreaterThen;-2.5" with a bound
            // value of 3 gives 3 > -2.5, which is true.
            var split = ((string)parameter).Split(';');
            // The constant is parsed with a fresh NumberFormatInfo, whose defaults use '.' as the
            // decimal separator, while the bound value below is parsed with the current culture; a
            // parameter without ';' has no split[1] and throws.
            double valueToCompare = double.Parse(split[1], numberFormat);

            string operand = split[0];
            double doubleValue = double.Parse(value.ToString());
            
            switch (operand)
            {
                case "==":
                    return doubleValue == valueToCompare;
                case "LessThen":
                    return doubleValue < valueToCompare;
                case "GreaterThen":
                    return doubleValue > valueToCompare;
                case "GreaterOrEqual":
                    return doubleValue >= valueToCompare;
                case "!=":
                    return doubleValue != valueToCompare;
            }
            // An unrecognised operator falls back to an equality test.
            return doubleValue == valueToCompare;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
