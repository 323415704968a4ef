namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A contractor the goalkeeper blocked.
/// </summary>
public class BlacklistContractorModel
{
    public string ContractorId { get; set; }
    public string FullName { get; set; }
    public string ImageUrl { get; set; }
}
