using System.Globalization;
using TordeVo.Models;

namespace TordeVo.Converters;

/// <summary>
/// A goalkeeper card's status as the history names it: Pendente, Confirmado, Avaliando, Finalizado
/// or Cancelado. With a parameter, whether the status is the one it names.
/// </summary>
public class ConvocationStatusToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var text = value switch
        {
            GoalkeeperConvocationCardStatus.WaitingResponse or GoalkeeperConvocationCardStatus.WaitingResponseSpecific => "Pendente",
            GoalkeeperConvocationCardStatus.Accepted or GoalkeeperConvocationCardStatus.MatchTime => "Confirmado",
            GoalkeeperConvocationCardStatus.WaitingRate => "Avaliando",
            GoalkeeperConvocationCardStatus.RatedAttended or GoalkeeperConvocationCardStatus.RatedNotAttended or GoalkeeperConvocationCardStatus.Finished => "Finalizado",
            _ => "Cancelado"
        };
        return parameter is string name ? text == name : text;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
