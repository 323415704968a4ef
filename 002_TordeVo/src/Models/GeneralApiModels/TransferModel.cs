/*
 * Declares no members; RescueBalanceAsync uses it as its result.
 */
namespace TordeVo.Models.GeneralApiModels;

public class TransferModel
{
}
