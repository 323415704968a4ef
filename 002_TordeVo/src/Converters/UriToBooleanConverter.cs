using System.Globalization;

namespace TordeVo.Converters;

/// <summary>
/// Whether there is an address: a Uri, or a text that is not blank.
/// </summary>
public class UriToBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is Uri || !string.IsNullOrWhiteSpace(value as string);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
