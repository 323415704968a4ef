/*
 * Contract for starting a platform-specific app update check.
 */
namespace TordeVo.Interfaces
{
    public interface IPrisaviaAppUpdateManager
    {
        void CheckForUpdates();
    }
}
