using System.Globalization;

namespace TordeVo.Converters;

/// <summary>
/// The image at an address (a Uri or its text); none when there is no address.
/// </summary>
public class UriToImageConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
    {
        Uri uri => ImageSource.FromUri(uri),
        string text when Uri.TryCreate(text, UriKind.Absolute, out var uri) => ImageSource.FromUri(uri),
        _ => null
    };

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
