/*
 * Drives a page where a date, a time and a duration are picked from three expanders that act like
 * radio buttons. The constructor wires the tap and property-change handlers, pre-selects a
 * calendar date and hides its highlight. OnBindingContextChanged gives the view model the times
 * list and starts listening for HasAllValues. Expander_PropertyChanged collapses the other
 * expanders when one changes and reopens the date or time expander while its value is missing. It
 * also sizes the times list once, using the page height recorded in OnSizeAllocated. OnAppearing
 * and OnDisappearing reattach and detach the handlers.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.Convocation;

using System.ComponentModel;
using System.Globalization;

namespace TordeVo.Views.Convocation;

public partial class ConvocationDateTimePage : AppContentPage
{
	/// <summary>
	/// Set only in OnBindingContextChanged, and used without a null check by the expander handler.
	/// </summary>
	private ConvocationDateTimePageViewModel _vm;
	/// <summary>
	/// The calendar's own highlight colors, saved so Expander_PropertyChanged can restore them once
	/// a selected date exists.
	/// </summary>
	private readonly Color _calendarSelectedDayBackgroundColor;
	private readonly Color _calendarSelectedDayTextColor;

	/// <summary>
	/// Set while Expander_PropertyChanged changes other expanders, so the IsExpanded events those
	/// changes raise return early instead of recursing.
	/// </summary>
	private bool _ignorePropertyChanged = false;
	/// <summary>
	/// Makes the times-list height adjustment run once, on the first TimeExpander event after all
	/// three heights are known.
	/// </summary>
	private bool _heightCalculated;
	private double _pageHeight;

	public ConvocationDateTimePage()
	{
		InitializeComponent();
		DateCalendar.Culture = CultureInfo.CurrentUICulture;
		DateExpander.HandleHeaderTapped = DateExpander_Tapped;
		TimeExpander.HandleHeaderTapped = TimeExpander_Tapped;
		DurationExpander.HandleHeaderTapped = DurationExpander_Tapped;
		DateExpander.PropertyChanged += Expander_PropertyChanged;
		TimeExpander.PropertyChanged += Expander_PropertyChanged;
		DurationExpander.PropertyChanged += Expander_PropertyChanged;
		// Hide current selected date in calendar until Date Expander is opened
		_calendarSelectedDayBackgroundColor = DateCalendar.SelectedDayBackgroundColor;
		_calendarSelectedDayTextColor = DateCalendar.SelectedDayTextColor;
		DateCalendar.SelectedDayBackgroundColor = Colors.Transparent;
		DateCalendar.SelectedDayTextColor = Colors.White;

		// Set current date to the next day, or to the previous day when the next day falls in another month.
		var currentDate = DateTime.Today;
		// Example: on the 31st of a month the next day is in another month, so the 30th is
		// selected; on the 15th, the 16th is selected.
		DateCalendar.SelectedDate = currentDate.AddDays(1).Month == currentDate.Month
			? currentDate.AddDays(1) : currentDate.AddDays(-1);
	}

	protected override void OnBindingContextChanged()
	{
		if (BindingContext is ConvocationDateTimePageViewModel newVm)
		{
			_vm = newVm;
			newVm.TimesListView = TimesList;
			newVm.PropertyChanged += Vm_PropertyChanged;
		}
		base.OnBindingContextChanged();
	}

	private void Expander_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		var expanderChanged = sender as AppExpander;
		// This check runs for every property change, not only IsExpanded, because heights are only
		// known after layout. Example: expander height 50, confirm panel 80 and page 800 give 800
		// - (250 + 80) = 470 as the list's maximum height.
		if (expanderChanged == TimeExpander
			&& !_heightCalculated
			&& TimeExpander.Height > 0
			&& ConfirmPanel.Height > 0
			&& _pageHeight > 0)
		{
			//Adjust Time List Height
			_heightCalculated = true;
			var reducedHeight = TimeExpander.Height * 5 + ConfirmPanel.Height;
			TimesList.MaximumHeightRequest = _pageHeight - reducedHeight;
		}
		if (e.PropertyName != nameof(AppExpander.IsExpanded))
			return; //Ignore everything different than Expander Final State Changed

		if (_ignorePropertyChanged)
			return;// Prevent recursion

		_ignorePropertyChanged = true;

		if (expanderChanged == TimeExpander)
		{
			// Passes a 250 delay when the time list opens and no delay when it closes.
			_vm.ScrollToCurrentTime(
			 delay: expanderChanged.IsExpanded ? 250 : 0, animate: false
				);
		}
		if (expanderChanged == DateExpander)
		{
			if (_vm.SelectedDate.HasValue)//Display hidden current selected date in calendar
			{
				DateCalendar.SelectedDayBackgroundColor = _calendarSelectedDayBackgroundColor;
				DateCalendar.SelectedDayTextColor = _calendarSelectedDayTextColor;
				DateCalendar.SelectedDate = _vm.SelectedDate.Value.Date;
			}
		}

		// Simulate Radio Button behavior
		if (expanderChanged?.IsExpanded == true)
		{
			expanderChanged.InputTransparent = false;
		}
		else if (expanderChanged == DateExpander && !_vm.SelectedDate.HasValue ||
				expanderChanged == TimeExpander && string.IsNullOrWhiteSpace(_vm.SelectedTime))
		{
			// A date or time expander closed while its value is still missing is forced back open;
			// the duration expander has no such rule.
			expanderChanged.IsExpanded = true;
		}
		// Whatever the changed expander's new state, the other two are collapsed, and the date
		// expander regains input whenever it is collapsed here.
		switch (expanderChanged)
		{
			case AppExpander when expanderChanged == DateExpander:
				TimeExpander.IsExpanded = false;
				DurationExpander.IsExpanded = false;
				break;

			case AppExpander when expanderChanged == TimeExpander:
				DateExpander.IsExpanded = false;
				DateExpander.InputTransparent = false;

				DurationExpander.IsExpanded = false;
				break;

			case AppExpander when expanderChanged == DurationExpander:
				DateExpander.IsExpanded = false;
				DateExpander.InputTransparent = false;
				TimeExpander.IsExpanded = false;
				break;
		}
		_ignorePropertyChanged = false;
	}
	private async void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Only HasAllValues is handled; once it is true all three expanders take input again, and
		// nothing here turns input off when it becomes false.
		if (e.PropertyName != nameof(_vm.HasAllValues))
			return;

		if (_vm.HasAllValues)
		{
			DateExpander.InputTransparent = false;
			TimeExpander.InputTransparent = false;
			DurationExpander.InputTransparent = false;
		}
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();
		// Removed first so a handler already attached is not attached twice.
		DateExpander.PropertyChanged -= Expander_PropertyChanged;
		DateExpander.PropertyChanged += Expander_PropertyChanged;
		TimeExpander.PropertyChanged -= Expander_PropertyChanged;
		TimeExpander.PropertyChanged += Expander_PropertyChanged;
		DurationExpander.PropertyChanged -= Expander_PropertyChanged;
		DurationExpander.PropertyChanged += Expander_PropertyChanged;
		if (_vm != null)
		{
			_vm.PropertyChanged -= Vm_PropertyChanged;
			_vm.PropertyChanged += Vm_PropertyChanged;
		}
	}

	protected override void OnDisappearing()
	{
		// Detached here because the handlers were attached in the constructor,
		// OnBindingContextChanged and OnAppearing.
		DateExpander.PropertyChanged -= Expander_PropertyChanged;
		TimeExpander.PropertyChanged -= Expander_PropertyChanged;
		DurationExpander.PropertyChanged -= Expander_PropertyChanged;
		_vm.PropertyChanged -= Vm_PropertyChanged;

		base.OnDisappearing();
	}

	protected override void OnSizeAllocated(double width, double height)
	{
		base.OnSizeAllocated(width, height);
		// Recorded for the times-list sizing, which waits until this value is above zero.
		_pageHeight = height;
	}

	private void TimeExpander_Tapped(TappedEventArgs e)
	{
		// Only a tap on an expander that already reads as expanded collapses the other two;
		// otherwise Expander_PropertyChanged handles the change alone.
		var isExpanded = TimeExpander.IsExpanded;
		if (!isExpanded)
			return;

		DurationExpander.IsExpanded = !isExpanded;
		DateExpander.IsExpanded = !isExpanded;
	}

	private void DateExpander_Tapped(TappedEventArgs e)
	{
		var isExpanded = DateExpander.IsExpanded;
		if (!isExpanded)
			return;

		DurationExpander.IsExpanded = !isExpanded;
		TimeExpander.IsExpanded = !isExpanded;
	}

	private void DurationExpander_Tapped(TappedEventArgs e)
	{
		var isExpanded = DurationExpander.IsExpanded;
		if (!isExpanded)
			return;

		TimeExpander.IsExpanded = !isExpanded;
		DateExpander.IsExpanded = !isExpanded;
	}
}
