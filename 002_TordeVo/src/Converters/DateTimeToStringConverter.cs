using System.Globalization;

namespace TordeVo.Converters;

/// <summary>
/// The date in StringFormat; an empty text when there is none.
/// </summary>
public class DateTimeToStringConverter : IValueConverter
{
    public string StringFormat { get; set; } = "g";

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is DateTime date ? date.ToString(StringFormat, culture) : "";

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
