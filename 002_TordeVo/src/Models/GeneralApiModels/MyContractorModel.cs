namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A contractor whose convocation the goalkeeper accepted.
/// </summary>
public class MyContractorModel
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string ImageUrl { get; set; }
}
