namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A password change: the current password and the new one with its confirmation.
/// </summary>
public class UserPasswordInboundModel
{
    public string? OldPassword { get; set; }
    public string? NewPassword { get; set; }
    public string? ConfirmPassword { get; set; }
}
