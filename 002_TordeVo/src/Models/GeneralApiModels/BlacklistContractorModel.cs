namespace TordeVo.Models.GeneralApiModels;

public class BlacklistContractorModel
{
}
