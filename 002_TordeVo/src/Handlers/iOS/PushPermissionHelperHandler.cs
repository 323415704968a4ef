/*
 * Always completes with false and never shows a permission prompt.
 */
namespace TordeVo.Handlers.iOS;

public static class PushPermissionHelperHandler
{
    public static async Task<bool> RequestPushPermissionAsync()
    {
        return await Task.FromResult(false);
    }
}
