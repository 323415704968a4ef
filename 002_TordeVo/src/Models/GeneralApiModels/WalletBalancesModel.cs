/*
 * Three nullable wallet balances, read by GetWalletBalancesAsync.
 */
namespace TordeVo.Models.GeneralApiModels;

public class WalletBalancesModel
{
    public double? Available { get; set; }
    public double? Pending { get; set; }
    public double? Futcred { get; set; }
}
