using System.Globalization;

namespace TordeVo.Converters;

/// <summary>
/// The number as text, or an empty text when there is none; back, the number typed or none.
/// </summary>
public class NullableIntToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is int number ? number.ToString(culture) : "";

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        int.TryParse(value as string, NumberStyles.Integer, culture, out var number) ? number : null;
}
