/*
 * Wraps an Akavache blob cache to store, read and invalidate typed objects by string key. The
 * cache opens lazily: most public methods first call CheckInitAsync, which runs Init once. Init
 * falls back to an in-memory cache if persistent registration throws. Items are stored either
 * under an explicit key or through selector functions that derive the key and expiry from each
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using TordeVo.Common.Extensions;
using Exception = System.Exception;

namespace TordeVo.Services;

internal class AkavacheService {
  public AkavacheService() {
    // Set before Init, which passes this name to Registrations.Start.
    BlobCache.ApplicationName = "prisavia-cache";
  }

  public void Init() {
    try {
      Registrations.Start(BlobCache.ApplicationName);
      _blobCache = BlobCache.UserAccount;
    }
    catch (Exception ex) {
      AnalyticsService.Instance.TrackException(ex);
      // Keeps the service usable after a startup failure, but entries then live only in memory for
      // this process.
      _blobCache = new InMemoryBlobCache();
    }

    // Set even after the fallback, so a failed registration is not retried.
    _isRegistered = true;
  }

  public async Task<T> AddIfNotExists<T>(T item, string cacheKey, DateTime? expiryDate) {
    var oldItem = await GetItemOrDefault<T>(cacheKey, default);

    // A cached value equal to default(T), such as 0 for an int, counts as missing and is
    // overwritten with item.
    if (!EqualityComparer<T>.Default.Equals(oldItem, default)) {
      return oldItem;
    }

    await _blobCache.InsertObject(cacheKey, item, expiryDate);
    return item;
  }

  public async Task AddOrUpdateItem<T>(T item, string cacheKey, DateTime? expiryDate = null) {
    await _blobCache.InsertObject(cacheKey, item, expiryDate);
  }

  public async Task AddOrUpdateItem<T>(T item, Func<T, string> keySelector, Func<T, DateTime?> expiryDateSelector) {
    await CheckInitAsync();
    await AddOrUpdateItems(new[] { item }, keySelector, expiryDateSelector);
  }

  public async Task AddOrUpdateItems<T>(IEnumerable<T> items, Func<T, string> keySelector, Func<T, DateTime?> expiryDateSelector) {
    await CheckInitAsync();
    foreach (var item in items) {
      var key = keySelector(item);
      var expiryDate = expiryDateSelector(item);
      // Items whose key fails HasValue are skipped without being stored.
      if (key.HasValue()) {
        await _blobCache.InsertObject(key, item, expiryDate);
      }
    }
  }

  public async Task<T?> GetItemExpiry<T>(string key) {
    await CheckInitAsync();
    return _blobCache == null ? default : await _blobCache.GetObject<T>(key);
  }

  public async Task<T?> GetItemOrDefault<T>(string key, T? defaultValue = default) {
    await CheckInitAsync();
    try {
      return _blobCache == null ? default : await _blobCache.GetObject<T>(key);
    }
    catch (KeyNotFoundException) {
      return defaultValue;
    }
  }

  public async Task<T?> GetItem<T>(string key) {
    await CheckInitAsync();
    return _blobCache == null ? default : await _blobCache.GetObject<T>(key);
  }

  public async Task<T?> GetItem<T>(T item, Func<T, string> keySelector) {
    await CheckInitAsync();
    var cacheKey = keySelector(item);

    return !cacheKey.HasValue()
      ? default
      : _blobCache == null
        ? default
        : await _blobCache.GetObject<T>(cacheKey);
  }

  public async Task<IEnumerable<T>> GetAllOfType<T>() {
    await CheckInitAsync();
    return _blobCache == null
      ? Enumerable.Empty<T>()
      : await _blobCache.GetAllObjects<T>();
  }

  public async Task DeleteItem<T>(string key) {
    await CheckInitAsync();
    await _blobCache.InvalidateObject<T>(key);
  }

  public async Task DeleteItems<T>(IEnumerable<string> keys) {
    await CheckInitAsync();
    await _blobCache.InvalidateObjects<T>(keys);
  }

  public async Task DeleteItem<T>(T item, Func<T, string> keySelector) {
    await _blobCache.InvalidateObject<T>(keySelector(item));
  }

  public async Task DeleteItems<T>(IEnumerable<T> items, Func<T, string> keySelector) {
    await CheckInitAsync();
    // Select is lazy, so keySelector runs only when the cache enumerates the keys.
    var keys = items.Select(keySelector);
    await _blobCache.InvalidateObjects<T>(keys);
  }

  public void ClearAllOfType<T>() {
    CheckInitAsync();
    _blobCache.InvalidateAllObjects<T>();
  }

  public void ClearAll() {
    CheckInitAsync();
    _blobCache.InvalidateAll();
  }

  private async Task CheckInitAsync() {
    // Init runs synchronously, so this task completes without awaiting anything.
    if (!_isRegistered) Init();
  }

  private bool _isRegistered;
  private IBlobCache? _blobCache;
}
