/*
 * Packs a chosen convocation date, time and duration into a single object and wraps it in Prism
 * NavigationParameters so another page can receive it. The class name serves as the parameter key.
 */
using TordeVo.Services.ApiConnection;
using Prism.Common;
using Prism.Navigation;

namespace TordeVo.ViewModels.Convocation;

public class DateTimeParameters
{
    public DateTime? SelectedDate { get; set; }
    public string? SelectedTime { get; set; }
    public ConvocationDurationModel? SelectedDuration { get; set; }
    public DateTime? SelectedDateTime { get; set; }
    public bool ShouldRecalculatePrice { get; set; }
    public static NavigationParameters CreateNavigationParameters(DateTimeParameters instance)
    {
        NavigationParameters navigationParameters = new NavigationParameters();
        // The receiving page must read this same "DateTimeParameters" key to get the instance
        // back.
        navigationParameters.Add(nameof(DateTimeParameters), instance);
        return navigationParameters;
    }

    /// <summary>
    /// This overload leaves SelectedDateTime null and ShouldRecalculatePrice false.
    /// </summary>
    public static NavigationParameters CreateNavigationParameters(DateTime? date, string? time, ConvocationDurationModel? duration)
    {
        NavigationParameters navigationParameters = new NavigationParameters();
        navigationParameters.Add(nameof(DateTimeParameters), new DateTimeParameters
        {
            SelectedDate = date,
            SelectedTime = time,
            SelectedDuration = duration
        });
        return navigationParameters;
    }
}
