using TordeVo.Models.Enums.ApiEnums;

namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A goalkeeper invited to a match call, with what they earn and their rating.
/// </summary>
public class ConvocationGoalkeeperModel
{
    public string? Id { get; set; }
    public int? InviteId { get; set; }
    public string? Name { get; set; }
    public string? Email { get; set; }
    public string? PhoneNumber { get; set; }
    public string? ImageUrl { get; set; }
    public ConvocationGoalkeeperModelGenre? Genre { get; set; }
    public bool? IsRandom { get; set; }
    public ConvocationGoalkeeperModelStatus? Status { get; set; }
    public double? ComissionExpected { get; set; }
    public double? CashbackExpected { get; set; }
    public ConvocationRateModel? Rate { get; set; }
}
