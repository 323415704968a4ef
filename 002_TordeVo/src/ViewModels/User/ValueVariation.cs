namespace TordeVo.ViewModels.User;

/// <summary>
/// A figure of a period beside the same figure of the period before it (and a reference, such as
/// the days the period has).
/// </summary>
public partial class ValueVariation<T>
{
    /// <summary>
    /// Variation is the change as a fraction of the previous value (10 after 8 gives 0.25, shown as
    /// 25%; any rise from 0 gives 1), Difference the change itself; both are 0 with no previous value.
    /// </summary>
    public ValueVariation(T current, T? previous, T? reference = null)
    {
        Current = current;
        Previous = previous;
        Reference = reference;
        if (previous is not { } before)
            return;
        decimal now = Convert.ToDecimal(current), then = Convert.ToDecimal(before);
        Difference = (T)Convert.ChangeType(now - then, typeof(T));
        Variation = then == 0 ? (now == 0 ? 0 : 1) : (double)((now - then) / then);
    }
}
