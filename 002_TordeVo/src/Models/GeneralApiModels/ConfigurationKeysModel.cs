/*
 * Declares no members; GetKeysAsync uses it as its result type.
 */
namespace TordeVo.Models.GeneralApiModels;

public class ConfigurationKeysModel
{
}
