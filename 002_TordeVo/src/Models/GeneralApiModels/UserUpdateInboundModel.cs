namespace TordeVo.Models.GeneralApiModels;

public class UserUpdateInboundModel
{
}
