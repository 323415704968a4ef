/*
 * Loads the view's XAML, then sets its calendar's culture to the current UI culture.
 */
using Plugin.Maui.Calendar.Controls;
using System.Globalization;

namespace TordeVo.Controls;

public partial class RangeCalendarView : ContentView
{
    public RangeCalendarView()
    {
        InitializeComponent();
        // DateCalendar is assigned by InitializeComponent, so this line must come after it.
        DateCalendar.Culture = CultureInfo.CurrentUICulture;
    }
}
