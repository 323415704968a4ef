using System;
using System.Globalization;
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

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
