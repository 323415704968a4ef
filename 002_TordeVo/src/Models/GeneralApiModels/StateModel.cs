/*
 * A state as a code and a name, both nullable.
 */
namespace TordeVo.Models.GeneralApiModels;

public class StateModel
{
    public string? Code { get; set; }
    public string? Name { get; set; }
}
