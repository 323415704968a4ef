namespace TordeVo.Models.ChatApiModels;

/// <summary>
/// The user's unread chat messages of one convocation invite.
/// </summary>
public class ChatPendingModel
{
    public int InviteId { get; set; }
    public int Count { get; set; }
}
