namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A bank transfer waiting to be released.
/// </summary>
public class PendingTransferModel
{
    public DateTimeOffset EventDate { get; set; }
    public DateTimeOffset? ReleaseDateTime { get; set; }
    public decimal? Amount { get; set; }
}
