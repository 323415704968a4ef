/*
 * Looks up an address by CEP through IApiServices and wraps the outcome in a CallResult whose
 * ExtraData holds a CepSearchError category alongside the message.
 */
using TordeVo.Common;
using TordeVo.Common.Extensions;
using TordeVo.Interfaces;
using TordeVo.Models;
using TordeVo.Models.Enums;
using TordeVo.Services.ApiConnection.Interfaces;

namespace TordeVo.Services.Implementations;

public class PrisaviaCepSearch(IApiServices apiServices) : ICepSearch
{
    public async Task<CallResult<CepSearchResult, ApiEnums.CepSearchError>> Search(string cep)
    {
        var result = new CallResult<CepSearchResult, ApiEnums.CepSearchError>(null);
        cep = cep.OnlyNumbers(); // Remove caracteres desnecessários
        // Normalizes the input to the 5-3 CEP format. "12345-67" becomes "1234567", is padded to
        // "12345670" and gets a hyphen, giving "12345-670"; "123456789" is cut to "12345678" and
        // becomes "12345-678".
        cep = cep.PadRight(8, '0').Substring(0, 8).Insert(5, "-"); //verifica se tem 8 caracteres e remove o que sobrar
        var req = await apiServices.GetAddressAsync(cep);
        if (req.Success)
        {
            // A successful request with no City is reported as InvalidCep, while a failed request
            // is reported as ApiError.
            if (req.Result.City?.HasValue() == true)
            {
                var res = new CepSearchResult
                {
                    Street = req.Result.StreetName,
                    State = req.Result.State,
                    StateCode = req.Result.StateCode,
                    City = req.Result.City,
                    District = req.Result.District,
                    ZipCode = req.Result.ZipCode
                };
                result.SetResult(res);
                result.ExtraData = ApiEnums.CepSearchError.None;
            }
            else
            {
                result.SetError("Endereço não encontrado, verifique se o CEP está correto.");
                result.ExtraData = ApiEnums.CepSearchError.InvalidCep;
            }
        }
        else
        {
            result.SetError("Ocorreu um erro ao pesquisar o CEP.");
            result.ExtraData = ApiEnums.CepSearchError.ApiError;
        }

        return result;
    }
}
