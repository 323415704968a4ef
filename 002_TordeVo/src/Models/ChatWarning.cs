namespace TordeVo.Models;

/// <summary>
/// Cached once the chat's warning has been shown, so it shows once per chat.
/// </summary>
public class ChatWarning
{
    public string ChatId { get; set; }

    public ChatWarning(string chatId) => ChatId = chatId;
}
