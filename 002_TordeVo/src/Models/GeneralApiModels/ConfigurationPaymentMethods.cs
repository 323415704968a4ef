namespace TordeVo.Models.GeneralApiModels;

public class ConfigurationPaymentMethods
{
}
