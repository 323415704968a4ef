/*
 * Sign-up body that PostUserAsync sends. The password travels twice, as Password and
 * ConfirmPassword, and the address uses AddressInboundModel.
 */
namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// Sign-up data.
/// </summary>
public class UserInboundModel
{
    public string? FullName { get; set; }
    public string? CPF { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public string? Email { get; set; }
    public string? Password { get; set; }
    public string? ConfirmPassword { get; set; }
    public string? PhoneNumber { get; set; }
    public AddressInboundModel? Address { get; set; }
}
