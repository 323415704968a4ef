/*
 * Looks up a CEP string and returns either a result or a CepSearchError.
 */
namespace TordeVo.Interfaces;

public interface ICepSearch
{
	Task<Common.CallResult<Models.CepSearchResult, Models.Enums.ApiEnums.CepSearchError>> Search(string cep);
}
