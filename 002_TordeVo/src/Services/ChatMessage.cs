using CommunityToolkit.Mvvm.ComponentModel;
using TordeVo.AppConfig;
using TordeVo.Models.ChatApiModels;

namespace TordeVo.Services;

/// <summary>
/// A chat message as the chat screen shows it: the user's own when the user sent it, else the
/// conversation partner's. A new message is pending until the backend has taken it.
/// </summary>
public partial class ChatMessage : ObservableObject
{
    [ObservableProperty] private bool _isReaded;
    [ObservableProperty] private bool _isReceived;
    [ObservableProperty] private bool _isPending;

    public int Id { get; set; }
    public string TempId { get; set; }
    public int Index { get; set; }
    public string Message { get; set; }
    public DateTime CreatedDateTime { get; set; }
    public ChatUser From { get; set; }

    public ChatDirection Direction => From.IsMe ? ChatDirection.Sended : ChatDirection.Received;

    public string ReceivedAtFormatted => CreatedDateTime.ToString("HH:mm");

    public ChatMessage(InviteMessageModel model, ChatConversation conversation, bool isPending = true)
    {
        Id = model.Id;
        Message = model.Message;
        CreatedDateTime = model.CreatedDateTime;
        IsPending = isPending;
        From = model.Sender?.Id is { } senderId && senderId == PrisaviaSettings.UserId
            ? new ChatUser { IsMe = true, Name = model.Sender.Name, PictureUrl = model.Sender.ImageUrl, IsGoalkeeper = !conversation.Partner.IsGoalkeeper }
            : conversation.Partner;
    }
}
