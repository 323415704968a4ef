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
