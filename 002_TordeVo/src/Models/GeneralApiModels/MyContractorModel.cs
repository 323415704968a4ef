namespace TordeVo.Models.GeneralApiModels;

public class MyContractorModel
{
}
