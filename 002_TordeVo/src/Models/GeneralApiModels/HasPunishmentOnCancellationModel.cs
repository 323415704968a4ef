/*
 * Declares no members; HasPunishmentOnCancellationAsync returns it for a convocation id.
 */
namespace TordeVo.Models.GeneralApiModels;

public class HasPunishmentOnCancellationModel
{
}
