// Stand-in for FFImageLoading's ImageService (only the members the app calls): downloads images over HTTP
// and keeps them in a memory cache, keyed by URL.
using System.Collections.Concurrent;
using FFImageLoading.Cache;
using SkiaSharp;

namespace FFImageLoading.Cache
{
    public enum CacheType { Memory, Disk, All, None }
}

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new();

        readonly HttpClient _http = new();
        readonly ConcurrentDictionary<string, (byte[] Data, DateTime Expires)> _cache = new();

        public TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null) => new(url, cacheDuration ?? TimeSpan.FromDays(30));

        /// <summary>
        /// The cacheType argument is ignored here: the one memory cache loses the matching entries
        /// whatever it names. FFImageLoading clears only the caches named, whether memory, disk or
        /// both.
        /// </summary>
        public Task InvalidateCacheEntryAsync(string key, CacheType cacheType, bool removeSimilar = false)
        {
            foreach (var k in _cache.Keys.Where(k => k == key || removeSimilar && k.StartsWith(key, StringComparison.Ordinal)))
                _cache.TryRemove(k, out _);
            return Task.CompletedTask;
        }

        internal async Task<byte[]> GetAsync(TaskParameter p, TimeSpan timeout)
        {
            if (p.CacheType != CacheType.None && _cache.TryGetValue(p.Url, out var hit) && hit.Expires > DateTime.UtcNow)
                return hit.Data;
            using var cts = new CancellationTokenSource(timeout);
            var data = await _http.GetByteArrayAsync(p.Url, cts.Token);
            if (p.CacheType != CacheType.None)
                _cache[p.Url] = (data, DateTime.UtcNow + p.CacheDuration);
            return data;
        }
    }

    public class Configuration
    {
        public int HttpHeadersTimeout { get; set; } = 15;
        public int HttpReadTimeout { get; set; } = 30;
        public bool ExecuteCallbacksOnUIThread { get; set; }
    }

    public class ImageLoaderTask
    {
        public Configuration Configuration { get; } = new();
    }

    public class TaskParameter
    {
        internal TaskParameter(string url, TimeSpan cacheDuration) => (Url, CacheDuration) = (url, cacheDuration);

        public string Url { get; }
        internal TimeSpan CacheDuration { get; }
        internal CacheType? CacheType { get; private set; }
        Action? _success;
        Action<Exception>? _error;
        Action<ImageLoaderTask>? _finish;

        public TaskParameter WithCache(CacheType cacheType) { CacheType = cacheType; return this; }
        public TaskParameter Success(Action action) { _success = action; return this; }
        public TaskParameter Error(Action<Exception> action) { _error = action; return this; }
        public TaskParameter Finish(Action<ImageLoaderTask> action) { _finish = action; return this; }

        /// <summary>
        /// Uses a fixed 30-second timeout, and no disk cache sits behind it: entries live only in
        /// this process's memory, unlike FFImageLoading, which also keeps downloads on disk.
        /// </summary>
        public Task PreloadAsync(ImageService service) => service.GetAsync(this, TimeSpan.FromSeconds(30));

        public async Task<Stream> AsPNGStreamAsync(ImageService service)
        {
            var data = await service.GetAsync(this, TimeSpan.FromSeconds(30));
            using var image = SKImage.FromEncodedData(data) ?? throw new InvalidDataException($"Not an image: {Url}");
            return new MemoryStream(image.Encode(SKEncodedImageFormat.Png, 100).ToArray());
        }

        /// <summary>Starts the download and returns at once; the callbacks run when it ends.</summary>
        public ImageLoaderTask DownloadOnly<T>(ImageService service)
        {
            var task = new ImageLoaderTask();
            var dispatcher = Dispatcher.GetForCurrentThread();
            void Callback(Action a)
            {
                if (task.Configuration.ExecuteCallbacksOnUIThread && dispatcher is not null) dispatcher.Dispatch(a); else a();
            }
            _ = Task.Run(async () =>
            {
                try
                {
                    await service.GetAsync(this, TimeSpan.FromSeconds(task.Configuration.HttpReadTimeout));
                    Callback(() => _success?.Invoke());
                }
                catch (Exception e)
                {
                    Callback(() => _error?.Invoke(e));
                }
                Callback(() => _finish?.Invoke(task));
            });
            return task;
        }
    }
}
