/*
 * Declares platform-specific operations selected by enum, returned either as a result-and-payload
 * tuple or through a callback.
 */
namespace TordeVo.Services;

public interface IPlatformRunnerService
{
    (bool Result, T Payload) Execute<T>(PlatformRunnerMethod method);
    bool Execute<T>(PlatformRunnerMethod method, Action<bool, T> callback);
}

public enum PlatformRunnerMethod
{
    GetInstallReferrer
}
