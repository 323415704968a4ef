using CommunityToolkit.Mvvm.ComponentModel;

namespace TordeVo.Services;

/// <summary>
/// A chat between the user and the other side of one convocation invite.
/// </summary>
public class ChatConversation : ObservableObject
{
    public string ChatChannelId { get; set; }
    public ChatConvocation Convocation { get; set; }
    public ChatUser Partner { get; set; }
    public bool IsSupportConversation { get; set; }
    public AppObservableCollection<ChatMessage> Messages { get; set; } = new();

    /// <summary>
    /// True while a message from the other side is unread.
    /// </summary>
    public bool HasPendingMessages => Messages.Any(x => x.From is { IsMe: false } && !x.IsReaded);

    /// <summary>
    /// Tells bound views that any of the values may have changed.
    /// </summary>
    public void Changed() => OnPropertyChanged(string.Empty);
}

/// <summary>
/// The convocation a chat belongs to.
/// </summary>
public class ChatConvocation
{
    public int? InviteId { get; set; }
    public DateTime ConvocationStartDateTime { get; set; }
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
