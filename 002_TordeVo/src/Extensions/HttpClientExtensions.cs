using TordeVo.AppConfig;
using TordeVo.Helpers;
using CommonExtensions = TordeVo.Common.Extensions;

namespace TordeVo.Extensions;

public static class HttpClientExtensions
{
    /// <summary>
    /// Serves a cached value while it is present and not expired, and otherwise downloads it and
    /// caches it. The flag passed to SetResult records whether the value came from the cache.
    /// </summary>
    public static async Task<CacheItem<T?>> GetJsonWithCacheAs<T>(this HttpClient httpClient, string url,
        string? cacheKey = null, TimeSpan? expiration = default)
    {
        CacheItem<T?> cacheItem = new();
        // With no cache key given, the URL itself is used as the key.
        cacheKey ??= url;
        T? cacheResult;
        if (AppCache.Instance.Exists(cacheKey) && !AppCache.Instance.IsExpired(cacheKey))
        {
            cacheResult = AppCache.Instance.Get<T>(cacheKey);
            cacheItem.SetResult(cacheResult, true);
        }
        else
        {
            cacheResult = await CommonExtensions.HttpClientExtensions.GetJsonAs<T>(httpClient, url);
            cacheItem.SetResult(cacheResult, false);
            // The fetched result is cached even when it is null.
            AppCache.Instance.Add(cacheKey, cacheResult,
                expiration ?? PrisaviaSettings.Cache.JsonFileTimeout);
        }

        return cacheItem;
    }


    /// <summary>
    /// Obtém o conteúdo de um JSON de uma URL e o armazena em cache.
    /// </summary>
    /// <param name="url">Url a ser chamada</param>
    /// <param name="cacheKey">Caso vazio utiliza a propria url</param>
    /// <param name="expiration">Caso vazio utiliza o valor do JsonFileTimeout das configurações</param>
    public static async Task<string?> GetStringWithCache(this HttpClient httpClient, string url,
        string? cacheKey = null, TimeSpan? expiration = default)
    {
        cacheKey ??= url;
        if (AppCache.Instance.Exists(cacheKey) && !AppCache.Instance.IsExpired(cacheKey))
        {
            return AppCache.Instance.Get<string>(cacheKey);
        }

        // Exceptions from the HTTP request propagate, and nothing is written to the cache in that
        // case.
        var result = await httpClient.GetStringAsync(url);
        AppCache.Instance.Add(cacheKey, result, expiration ?? PrisaviaSettings.Cache.JsonFileTimeout);
        return result;
    }
}
