namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A goalkeeper's rating of the contractor and the venue.
/// </summary>
public class ConvocationRateByGoalkeeperInboundModel
{
    public int? ConvocationId { get; set; }
    public int? ContractorRateValue { get; set; }
    public int? LocalRateValue { get; set; }
}
