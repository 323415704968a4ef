/*
 * A notification from the API: title, text, optional image and link, a type, a share flag and last
 * update time, all nullable.
 */
using TordeVo.Models.Enums.ApiEnums;

namespace TordeVo.Models.GeneralApiModels;

public class NotificationModel
{
    public int? Id { get; set; }
    public string? Title { get; set; }
    public string? Content { get; set; }
    public string? ImageUrl { get; set; }
    public string? Link { get; set; }
    public bool? IsShareable { get; set; }
    public NotificationModelType? Type { get; set; }
    public DateTime? UpdatedDateTime { get; set; }
}
