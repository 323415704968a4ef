/*
 * Backend settings; holds only the nullable ConvocationLevelOn flag.
 */
namespace TordeVo.Models.GeneralApiModels;

public class ConfigurationSettingsModel
{
    public bool? ConvocationLevelOn { get; set; }
}
