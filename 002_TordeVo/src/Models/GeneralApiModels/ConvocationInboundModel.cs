namespace TordeVo.Models.GeneralApiModels;

public class ConvocationInboundModel
{
}
