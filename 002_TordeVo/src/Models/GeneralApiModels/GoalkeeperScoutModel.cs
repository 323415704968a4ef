/*
 * Counts and earnings that GetScoutAsync returns for a date range, optionally for one field type;
 * every figure is nullable.
 */
namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A goalkeeper's figures over a period.
/// </summary>
public class GoalkeeperScoutModel
{
    public int? Days { get; set; }
    public int? DaysOfWeek { get; set; }
    public int? Invites { get; set; }
    public int? Matches { get; set; }
    public int? Absences { get; set; }
    public int? Delays { get; set; }
    public int? Cancellations { get; set; }
    public double? Commission { get; set; }
    public double? Cashback { get; set; }
}
