/*
 * Holds a possibly null result and whether it came from cache; Success only checks Result for
 * null.
 */
namespace TordeVo.Helpers;

public class CacheItem<T>
{
    public bool Success => Result is not null;
    public T? Result { get; private set; }
    public bool FromCache { get; private set; } = false;
    
    public void SetResult(T? result, bool fromCache)
    {
        Result = result;
        FromCache = fromCache;
    }
    
    /// <summary>
    /// Unlike SetResult, fromCache defaults to true here.
    /// </summary>
    public static CacheItem<T> Create(T? result, bool fromCache = true)
    {
        return new CacheItem<T>() { Result = result, FromCache = fromCache };
    }
}
