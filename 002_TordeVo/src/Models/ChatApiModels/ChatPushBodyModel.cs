namespace TordeVo.Models.ChatApiModels;

/// <summary>
/// A chat push notification: the invite it belongs to and its text, "sender: message".
/// </summary>
public class ChatPushBodyModel
{
    public int? InviteId { get; set; }
    public string? Body { get; set; }
}
