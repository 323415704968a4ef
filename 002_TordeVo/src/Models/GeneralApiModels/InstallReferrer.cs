namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// Where the install came from, sent with every API request.
/// </summary>
public class InstallReferrer
{
    public string? ReferrerUrl { get; set; }
    public long ReferrerClickTime { get; set; }
    public long InstallTime { get; set; }
}
