/*
 * Exposes the shared MonkeyCache barrel and the key names of its entries.
 */
using MonkeyCache.FileStore;
using MonkeyCache;

namespace TordeVo.AppConfig;
public static class AppCache
{
    public static IBarrel Instance
    {
        get
        {
            // Set on every read so that Barrel.Current uses this application id; expired entries
            // are not removed automatically.
            Barrel.ApplicationId = "gdacache";
            Barrel.Current.AutoExpire = false;

            return Barrel.Current;
        }
    }

    public static class Keys
    {
        public const string Sponsors = "SponsorsCache";
        public const string FieldTypes = "FieldTypesCache";
        public const string Configurations = "ConfigurationsCache";
    }
}
