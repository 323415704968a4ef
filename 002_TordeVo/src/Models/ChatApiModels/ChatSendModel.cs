namespace TordeVo.Models.ChatApiModels;

/// <summary>
/// A chat message sent to the other side of a convocation invite.
/// </summary>
public class ChatSendModel
{
    public int? InviteId { get; set; }
    public string Message { get; set; } = string.Empty;
}
