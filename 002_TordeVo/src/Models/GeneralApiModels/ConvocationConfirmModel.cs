namespace TordeVo.Models.GeneralApiModels;

public class ConvocationConfirmModel
{
}
