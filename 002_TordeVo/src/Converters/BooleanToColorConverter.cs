/*
 * Chooses between two colours, set as properties on the converter, from a bound flag.
 */
using System.Globalization;

namespace TordeVo.Converters;

/// <summary>
/// True gives IsAttended, anything else NotAttended.
/// </summary>
public class BooleanToColorConverter : IValueConverter
{
    public Color IsAttended { get; set; }
    public Color NotAttended { get; set; }

    /// <summary>
    /// Only a boxed true matches. Null, false and values that are not a bool all fall through.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is true ? IsAttended : NotAttended;

    /// <summary>
    /// Converting back always throws, so bind one way.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
