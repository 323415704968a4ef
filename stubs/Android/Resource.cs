// Stand-in for the resource designer that the Android build generates for the app (TordeVo.Resource): only the
// resource ids the app reads.
namespace TordeVo
{
    public partial class Resource
    {
        public static class Raw
        {
            public const int silver_map_style = 0x7f130000;
        }

        public static class Style
        {
            public const int AppThemeBase = 0x7f150000;
        }
    }
}
