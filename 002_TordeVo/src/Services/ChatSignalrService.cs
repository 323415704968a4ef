namespace TordeVo.Services;
public class ChatNewMessageEvent : Prism.Events.PubSubEvent<ChatMessage>
{
}
public class SupportNewMessageEvent : Prism.Events.PubSubEvent<ChatMessage>
{
}
/// <summary>
/// Payload is the pending support message count after it changes.
/// </summary>
public class SupportPendingMessagesChanged : Prism.Events.PubSubEvent<int>
{
}
/// <summary>
/// Possible outcomes of sending a chat message.
/// </summary>
public enum SendMessageStatus
{
    Ok = 0,
    Error = 1,
    ServerError = 2,
    Waiting = 3,
}
/// <summary>
/// Payload is the count of unread chat messages after it changes.
/// </summary>
public class ChatPendingMessagesChanged : Prism.Events.PubSubEvent<int>
{
}
/// <summary>
/// A chat push notification arrived, or the chat screen has marked messages viewed.
/// </summary>
public class ChatPushBodyEvent : Prism.Events.PubSubEvent<TordeVo.Models.ChatApiModels.ChatPushBodyModel>
{
}
