/*
 * Shows a goalkeeper's monthly fee: whenever GoalkeeperStats changes, the static callback writes
 * the formatted amount into the MonthlyFee element, or "R$ -" once the value is cleared to null.
 */
using TordeVo.Models.GeneralApiModels;
using Microsoft.Maui.Controls.Shapes;

namespace TordeVo.Views.User;

public partial class GoalkeeperStatsView : ContentView
{
    /// <summary>
    /// The default is null, so the callback fires only after a non-null value is first set.
    /// </summary>
    public static BindableProperty GoalkeeperStatsProperty = BindableProperty.Create(nameof(GoalkeeperStats), typeof(GoalkeeperStatsModel), typeof(GoalkeeperStatsView), null, BindingMode.OneWay, propertyChanged: OnGoalkeeperStatsPropertyChanged);

    public GoalkeeperStatsModel GoalkeeperStats
    {
        get => (GoalkeeperStatsModel)GetValue(GoalkeeperStatsProperty);
        set => SetValue(GoalkeeperStatsProperty, value);
    }

    private static void OnGoalkeeperStatsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var monthlyFee = ((GoalkeeperStatsView)bindable).MonthlyFee;
        if (newValue == null)
        {
            if (monthlyFee != null)
                monthlyFee!.Text = "R$ -";
            return;
        }

        var stats = (GoalkeeperStatsModel)newValue;
        
        
        if (monthlyFee != null)
            monthlyFee!.Text = $"R$ {(decimal)stats.MonthlyFee:0.00}";
    }
}
