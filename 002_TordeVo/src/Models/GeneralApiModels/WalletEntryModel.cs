namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A line of the wallet statement.
/// </summary>
public class WalletEntryModel
{
    public DateTimeOffset EventDate { get; set; }
    public DateTimeOffset? ReleaseDateTime { get; set; }
    public decimal? Amount { get; set; }
}
