using CommunityToolkit.Mvvm.ComponentModel;
using TordeVo.Models.ChatApiModels;

namespace TordeVo.Services;

/// <summary>
/// A chat message as the chat screen shows it; isMe tells whether the user sent it, else it is
/// from the conversation's partner.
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

    public string ReceivedAtFormatted => CreatedDateTime.ToString("HH:mm");

    public ChatMessage(InviteMessageModel model, ChatConversation conversation, bool isMe = true)
    {
        Id = model.Id;
        Message = model.Message;
        CreatedDateTime = model.CreatedDateTime;
        From = isMe ? new ChatUser { IsMe = true, IsGoalkeeper = !conversation.Partner.IsGoalkeeper } : conversation.Partner;
    }
}
