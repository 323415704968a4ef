namespace TordeVo.Models.GeneralApiModels;

public class BlacklistGoalkeeperModel
{
}
