namespace TordeVo.Models.ChatApiModels;

public class ChatSendModel
{
}
