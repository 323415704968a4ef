using TordeVo.Models.GeneralApiModels;
using TordeVo.ViewModels.Convocation;

namespace TordeVo.Services.ApiConnection;

/// <summary>
/// What the user chose for a new convocation, carried from page to page until it is paid.
/// </summary>
public class ConvocationDetailModel
{
    public DateTimeParameters DateDetails { get; set; }
    public PlaceParameters PlaceDetails { get; set; }
    public IEnumerable<GoalkeeperModel> Goalkeepers { get; set; }
    public decimal PriceTotal { get; set; }
    public string VoucherCode { get; set; }
    public double UrgencyFee { get; set; }
    public string Observations { get; set; }
}
