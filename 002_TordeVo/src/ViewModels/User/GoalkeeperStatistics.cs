using System;
using TordeVo.Helpers;
using TordeVo.Models.GeneralApiModels;

namespace TordeVo.ViewModels.User;

public abstract class ValueVariation
{
    /// <summary>
    /// These untyped accessors let callers read any ValueVariation&lt;T&gt; without knowing T, and
    /// each value comes back boxed.
    /// </summary>
    public abstract object GetCurrent();
    public abstract object GetPrevious();
    public abstract object GetVariation();
    public abstract object GetDifference();
    public abstract object GetReference();
}

public partial class ValueVariation<T>
    : ValueVariation where T : struct
{
    public T Current { get; set; }
    public T? Previous { get; set; }
    /// <summary>
    /// Variation and Difference are get-only, so outside code can read them but not set them.
    /// </summary>
    public double Variation { get; }
    public T Difference { get; }
    public T? Reference { get; set; }

    public override object GetCurrent() => Current;
    /// <summary>
    /// When there is no Previous value, it boxes to a null reference, so callers get null.
    /// </summary>
    public override object GetPrevious() => Previous;
    public override object GetVariation() => Variation;
    public override object GetDifference() => Difference;
    public override object GetReference() => Reference;
}

/// <summary>
/// Pairs each goalkeeper count and amount for the chosen period with the same value from an earlier
/// period, so each one can be shown with its change.
/// </summary>
public class GoalkeeperStatistics
{
    public ValueVariation<int> Days { get; set; }
    public ValueVariation<int> DaysOfWeek { get; set; }

    public ValueVariation<int> Invites { get; set; }
    public ValueVariation<int> Matches { get; set; }
    public ValueVariation<int> Absences { get; set; }
    public ValueVariation<int> Delays { get; set; }
    public ValueVariation<int> Cancellations { get; set; }

    public ValueVariation<decimal> Commission { get; set; }
    public ValueVariation<decimal> Cashback { get; set; }

    public int PeriodTotalDays { get; set; }
    public ValueVariation<decimal> AveragePerDayPlayed { get; set; }

    public GoalkeeperStatistics(DateTime start, DateTime end, GoalkeeperScoutModel current, GoalkeeperScoutModel previous)
    {
        var timeSpan = end - start;
        // Whole days the period spans, rounded up by Rounding.RoundUp, which also serves as the
        // reference for Days.
        PeriodTotalDays = (int)Rounding.RoundUp(timeSpan.TotalDays);

        // Missing current data counts as zero, but missing previous data stays null, so no earlier
        // value is reported.
        Days = new ValueVariation<int>(current?.Days ?? 0, previous?.Days, PeriodTotalDays);
        // The weekday reference is capped at 7, so a 10-day period gives 7 and a 3-day period
        // gives 3.
        DaysOfWeek = new ValueVariation<int>(current?.DaysOfWeek ?? 0, previous?.DaysOfWeek, Math.Min(7, PeriodTotalDays));
        Invites = new ValueVariation<int>(current?.Invites ?? 0, previous?.Invites);
        Matches = new ValueVariation<int>(current?.Matches ?? 0, previous?.Matches);
        Absences = new ValueVariation<int>(current?.Absences ?? 0, previous?.Absences);
        Delays = new ValueVariation<int>(current?.Delays ?? 0, previous?.Delays);
        Cancellations = new ValueVariation<int>(current?.Cancellations ?? 0, previous?.Cancellations);
        Commission = new ValueVariation<decimal>((decimal)(current?.Commission ?? 0), (decimal?)previous?.Commission);
        Cashback = new ValueVariation<decimal>((decimal)(current?.Cashback ?? 0), (decimal?)previous?.Cashback);

        // Commission per day played, where the Days check avoids dividing by zero: 300 over 4 days
        // gives 75, and 0 days gives zero.
        var averageCurrent = (current?.Days ?? 0) > 0 ? (decimal)(current.Commission / current.Days) : decimal.Zero;
        // With no previous model the average is null, but a previous model with no days gives zero
        // instead.
        decimal? averagePrevious = previous == null ? null : (previous.Days ?? 0) > 0 ? (decimal)(previous.Commission / previous.Days) : decimal.Zero;
        AveragePerDayPlayed = new ValueVariation<decimal>(averageCurrent, averagePrevious);
    }
}
