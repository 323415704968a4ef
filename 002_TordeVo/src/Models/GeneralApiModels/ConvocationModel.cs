/*
 * A match call read back from the API by GetConvocationAsync and by the sent and received
 * listings. Every field is nullable, so code reading it must handle missing values. It nests the
 * venue, field type and invited goalkeepers, keeps separate counts of all goalkeepers and of
 * random ones, and carries the responsible user's id, name, picture and phone.
 */
using TordeVo.Models.Enums.ApiEnums;

namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// A match call as the API returns it.
/// </summary>
public class ConvocationModel
{
    public int? Id { get; set; }
    public DateTime? Start { get; set; }
    public DateTime? End { get; set; }
    public DateTime? CreatedDateTime { get; set; }
    public int? AmountGoalkeepers { get; set; }
    public int? AmountRandomGoalkeepers { get; set; }
    public FieldTypeModel? FieldType { get; set; }
    public LocalModel? Local { get; set; }
    public ConvocationModelLevel? Level { get; set; }
    public ConvocationModelStatus? Status { get; set; }
    public ICollection<ConvocationGoalkeeperModel>? Goalkeepers { get; set; }
    public string? ResponsibleId { get; set; }
    public string? ResponsibleName { get; set; }
    public string? ResponsibleImagemUrl { get; set; }
    public string? ResponsiblePhone { get; set; }
    public string? Comments { get; set; }
    public double? CashbackExpected { get; set; }
    public string? PixCode { get; set; }
}
