namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// The profile data a user changes.
/// </summary>
public class UserUpdateInboundModel
{
    public string? FullName { get; set; }
    public string? PhoneNumber { get; set; }
    public DateTime? DateOfBirth { get; set; }
}
