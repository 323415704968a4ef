/*
 * Holds one address lookup result as nullable strings set by callers, with no logic of its own.
 */
namespace TordeVo.Models;

public class CepSearchResult
{
    public string? ZipCode { get; set; }
    public string? Street { get; set; }
    public string? District { get; set; }
    public string? City { get; set; }
    public string? State { get; set; }
    public string? StateCode { get; set; }
}
