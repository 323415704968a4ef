using System.Globalization;

namespace TordeVo.Converters;

/// <summary>
/// An amount as money in the app's language (pt-BR: R$ 1.234,50); no amount gives the parameter's text.
/// </summary>
public class CurrencyByCultureConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is null ? parameter as string ?? "" : System.Convert.ToDecimal(value).ToString("C", CultureInfo.CurrentUICulture);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
