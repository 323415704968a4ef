namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A cashback credit (a match) or use (a convocation paid with it).
/// </summary>
public class CashbackEntryModel
{
    public DateTimeOffset EventDate { get; set; }
    public decimal? Amount { get; set; }
    public string Description { get; set; }
}
