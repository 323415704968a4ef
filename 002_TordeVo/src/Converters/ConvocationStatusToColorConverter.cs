using System.Globalization;
using TordeVo.AppConfig;

namespace TordeVo.Converters;

/// <summary>
/// A goalkeeper card's status in its colour: pending yellow, confirmed and rating green, finished
/// grey, cancelled red.
/// </summary>
public class ConvocationStatusToColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        new ConvocationStatusToStringConverter().Convert(value, typeof(string), null, culture) switch
        {
            "Pendente" => PrisaviaSettings.AppColors.PrisaviaYellow,
            "Confirmado" or "Avaliando" => PrisaviaSettings.AppColors.PrisaviaGreen,
            "Finalizado" => PrisaviaSettings.AppColors.Color6,
            _ => PrisaviaSettings.AppColors.PrisaviaRed
        };

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
