namespace TordeVo.Models.GeneralApiModels;

public class UserPasswordInboundModel
{
}
