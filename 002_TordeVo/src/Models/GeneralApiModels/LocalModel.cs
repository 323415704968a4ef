/*
 * Every field is nullable, Id included, so a venue may arrive without an id.
 */
namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A venue.
/// </summary>
public class LocalModel
{
    public int? Id { get; set; }
    public string? Name { get; set; }
    public string? PhoneNumber { get; set; }
    public AddressModel? Address { get; set; }
}
