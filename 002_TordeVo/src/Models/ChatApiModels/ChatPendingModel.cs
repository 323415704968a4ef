namespace TordeVo.Models.ChatApiModels;

public class ChatPendingModel
{
}
