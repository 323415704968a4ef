using System;
using System.Globalization;
using TordeVo.Common.Extensions;
using Microsoft.Maui.Controls;

namespace TordeVo.Converters
{
    public class CurrencyEntryConverter : IValueConverter
    {
        /// <summary>
        /// Treats the bound value as a count of cents, so "1234" shows as "12.34". Null is read as
        /// "0" and shows "0.00".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (decimal.TryParse(value?.ToString() ?? "0", out decimal val))
                return (val / 100).ToString("0.00");

            // Input that does not parse as a decimal is returned unchanged.
            return value;
        }

        /// <summary>
        /// The digits of the text are the cents, so "12.34" gives 1234 and a 5 typed after it
        /// ("12.345") gives 12345, shown as "123.45".
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var digits = (value?.ToString() ?? "").OnlyNumbers();
            return decimal.TryParse(digits, out decimal cents) ? cents : 0m;
        }
    }
}
