namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// The signed-in user's profile; Goalkeeper is set for goalkeepers only.
/// </summary>
public class UserModel
{
    public string? Id { get; set; }
    public string? FullName { get; set; }
    public string? CPF { get; set; }
    public string? Email { get; set; }
    public int NotificationsPending { get; set; }
    public string? PhoneNumber { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public string? ImageUrl { get; set; }
    public DateTime CreatedDateTime { get; set; }
    public string? TimeZoneId { get; set; }
    public bool AppIsGoalkeeper { get; set; }
    public AddressModel? Address { get; set; }
    public GoalkeeperModel? Goalkeeper { get; set; }
    public decimal CashbackMinimum { get; set; }

    /// <summary>
    /// A sign-up that skipped the address gets the placeholder city APPCITY.
    /// </summary>
    public bool HasDefaultAddress => Address?.City == "APPCITY";
}
