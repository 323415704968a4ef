/*
 * Declares saving a bank account model plus a pix string, reporting success.
 */
using TordeVo.Models.GeneralApiModels;

namespace TordeVo.Services.Interfaces;

public interface IBankAccountService
{
    Task<bool> SaveBankAccountAsync(BankAccountInboundModel baim, string pix);
}
