/*
 * A new venue's name and address; CreateLocalAsync sends it and receives an int.
 */
namespace TordeVo.Models.GeneralApiModels;

public class LocalInboundModel
{
    public string? Name { get; set; }
    public AddressInboundModel? Address { get; set; }
}
