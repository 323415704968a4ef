/*
 * Declares a runner that takes a deferred Refit call and returns its payload as an ApiResultNew,
 * with optional handler options.
 */
using Refit;

namespace TordeVo.Services.ApiConnection.Interfaces;

public interface IApiHandler
{
    Task<ApiResultNew<T>> RunAsync<T>(Func<Task<ApiResponse<T>>> apiCall, ApiHandlerOptions options = null);
}
