/*
 * Starts an update check; it returns void, so no result reaches the caller.
 */
namespace TordeVo.Interfaces;

public interface IAppUpdateService
{
	void CheckForUpdate();
}
