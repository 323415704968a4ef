/*
 * A bank as a code and a name, both nullable.
 */
namespace TordeVo.Models.GeneralApiModels;

public class BanksModel
{
    public string? Code { get; set; }
    public string? Name { get; set; }
}
