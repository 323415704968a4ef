/*
 * Holds two boolean constants and the route that the address menu entry opens, taken from the
 * app's route names.
 */
using TordeVo.AppBuilders;

namespace TordeVo.Helpers;

public static partial class Constants
{
    public const bool IsTrue = true;
    public const bool IsFalse = false;

    public static class Configuration
    {
        public static class getPDG
        {
            public const string MenuEndereco = Routes.UserAddressPage;
        }
    }
}
