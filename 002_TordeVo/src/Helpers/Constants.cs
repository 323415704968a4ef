using TordeVo.AppBuilders;

namespace TordeVo.Helpers;

public static partial class Constants
{
    public static class Configuration
    {
        public static class getPDG
        {
            public const string MenuEndereco = Routes.UserAddressPage;
        }
    }
}
