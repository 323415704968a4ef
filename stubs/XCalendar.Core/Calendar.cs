// Stand-in for the XCalendar.Core package, which this machine cannot get: only the members the app
// calls (GoalkeeperStatsPageViewModel keeps its date-range selection and month navigation here).
using System.Collections.ObjectModel;
using XCalendar.Core.Enums;

namespace XCalendar.Core.Enums
{
    public enum SelectionType { None, Range }

    public enum NavigationLoopMode { None, StopAtEnds }
}

namespace XCalendar.Core.Models
{
    public class CalendarDay
    {
        public DateTime DateTime { get; set; }
        public bool IsInvalid { get; set; }
    }

    public class Calendar<T> where T : CalendarDay
    {
        public SelectionType SelectionType { get; set; }
        public DateTime NavigationLowerBound { get; set; } = DateTime.MinValue;
        public DateTime NavigationUpperBound { get; set; } = DateTime.MaxValue;
        public NavigationLoopMode NavigationLoopMode { get; set; }
        public bool AutoRowsIsConsistent { get; set; } = true;
        public ObservableCollection<DateTime> SelectedDates { get; } = [];
        public DateTime? RangeSelectionStart { get; set; }
        public DateTime? RangeSelectionEnd { get; set; }
        public DateTime NavigatedDate { get; set; } = DateTime.Today;

        /// <summary>Moves NavigatedDate by the amount; with StopAtEnds it stops at the navigation bounds.</summary>
        public void Navigate(TimeSpan amount)
        {
            var target = NavigatedDate + amount;
            if (NavigationLoopMode == NavigationLoopMode.StopAtEnds)
                target = target < NavigationLowerBound ? NavigationLowerBound : target > NavigationUpperBound ? NavigationUpperBound : target;
            NavigatedDate = target;
        }
    }
}
