using CommunityToolkit.Mvvm.ComponentModel;

namespace TordeVo.Services;

/// <summary>
/// A chat between the user and the other side of one convocation invite.
/// </summary>
public class ChatConversation : ObservableObject
{
    public ChatConversation(LocalChannel convocation)
    {
        Convocation = convocation;
        Partner = new ChatUser { Name = convocation.PartnerName, PictureUrl = convocation.PartnerImageUrl, IsGoalkeeper = convocation.PartnerIsGoalkeeper };
    }

    public string ChatChannelId => Convocation.ChannelId;
    public LocalChannel Convocation { get; }
    public ChatUser Partner { get; }
    public bool IsSupportConversation => Convocation.IsSupportChannel;
    public AppObservableCollection<ChatMessage> Messages { get; set; } = new();

    /// <summary>
    /// Messages from the other side that the user has not viewed.
    /// </summary>
    public int PendingMessagesCount { get; set; }

    public bool HasPendingMessages => PendingMessagesCount > 0;

    /// <summary>
    /// Tells bound views that any of the values may have changed.
    /// </summary>
    public void Changed() => OnPropertyChanged(string.Empty);
}

/// <summary>
/// One side of a chat.
/// </summary>
public class ChatUser
{
    public string Name { get; set; }
    public string PictureUrl { get; set; }
    public bool IsGoalkeeper { get; set; }
    public bool IsMe { get; set; }
}
