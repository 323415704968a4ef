/*
 * Turns a culture name into a bool that is true for any name starting with "es" in any case, such
 * as "es-AR" or "ES".
 */
using System.Globalization;

namespace TordeVo.Converters
{
    public class CultureIsSpanishConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-strings, null and blank strings all give false.
            if (value is not string valueString)
                return false;

            if (string.IsNullOrWhiteSpace(valueString))
                return false;

            return valueString.StartsWith("es", StringComparison.OrdinalIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
