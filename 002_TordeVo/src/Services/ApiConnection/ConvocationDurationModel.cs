namespace TordeVo.Services.ApiConnection;

/// <summary>
/// A match length the user can pick.
/// </summary>
public class ConvocationDurationModel
{
    public int DurationInMinutes { get; set; }

    /// <summary>
    /// Hours and minutes, as 1h or 1h30.
    /// </summary>
    public string DurationText => $"{DurationInMinutes / 60}h{(DurationInMinutes % 60 > 0 ? $"{DurationInMinutes % 60:00}" : "")}";
}
