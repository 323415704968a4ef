/*
 * Adds the attached flag StartWithoutSelectedDate to the plugin calendar. It is stored as a bool
 * but read and written as an int, where any nonzero value means true. Setting it to true makes
 * today's fill transparent, and setting it back to false leaves the colour unchanged.
 */
using TordeVo.AppConfig;

namespace TordeVo.Controls;

public class AppCalendarView : Plugin.Maui.Calendar.Controls.Calendar
{
    #region From
    public static int GetStartWithoutSelectedDate(BindableObject element)
    {
        // Returns 1 for true and 0 for false.
        return (bool)element.GetValue(StartWithoutSelectedDateProperty) ? 1 : 0;
    }

    public static void SetStartWithoutSelectedDate(BindableObject element, int value)
    {
        element.SetValue(StartWithoutSelectedDateProperty, value != 0);
    }
    #endregion
    public static BindableProperty StartWithoutSelectedDateProperty = BindableProperty.CreateAttached("StartWithoutSelectedDate", typeof(bool), typeof(AppCalendarView), false, BindingMode.OneWay, propertyChanged: StartWithoutSelectedDatePropertyChanged);

    static void StartWithoutSelectedDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
		var calendar = bindable as AppCalendarView;
		if((bool)newValue)
			calendar.TodayFillColor = Colors.Transparent;
    }
    public AppCalendarView()
	{
    }
}
