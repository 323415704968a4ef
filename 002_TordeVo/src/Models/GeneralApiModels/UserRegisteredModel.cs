/*
 * Declares no members; PostUserAsync uses it as its result type.
 */
namespace TordeVo.Models.GeneralApiModels;

public class UserRegisteredModel
{
}
