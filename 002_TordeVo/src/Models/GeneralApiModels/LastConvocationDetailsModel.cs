/*
 * Returned by GetLastConvocationsDetailsAsync: venue, field type, level, gender, start and end,
 * all nullable. The duration comes as ready-made text, not a number.
 */
using TordeVo.Models.Enums.ApiEnums;

namespace TordeVo.Models.GeneralApiModels;

/// <summary>
/// The user's last match call, offered to repeat.
/// </summary>
public class LastConvocationDetailsModel
{
    public int? Id { get; set; }
    public DateTime? Start { get; set; }
    public DateTime? End { get; set; }
    public LocalModel? Local { get; set; }
    public FieldTypeModel? FieldType { get; set; }
    public ConvocationModelLevel? Level { get; set; }
    public ConvocationModelGender? Gender { get; set; }
    public string? DurationText { get; set; }
}
