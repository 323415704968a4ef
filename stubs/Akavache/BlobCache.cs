// Stand-in for the Akavache package, which this machine cannot get: only the members the app calls.
// A key-value store of JSON (Newtonsoft) with expiry: InMemoryBlobCache in memory, BlobCache.UserAccount
// the same kept in a file under LocalApplicationData/ApplicationName. Like Akavache, each call does
// its work at once (subscribed or not) and hands back an IObservable with the result; GetObject of a
// missing or expired key ends in KeyNotFoundException.
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache;

public static class BlobCache
{
    static IBlobCache? _userAccount;

    public static string ApplicationName { get; set; } = "Akavache";

    public static IBlobCache UserAccount => _userAccount ??= new InMemoryBlobCache(Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationName, "userblobs.json"));
}

public static class Registrations
{
    public static void Start(string applicationName) => BlobCache.ApplicationName = applicationName;
}

public interface IBlobCache
{
    IObservable<Unit> Insert(string key, string json, DateTimeOffset? absoluteExpiration = null);
    IObservable<string> Get(string key);
    IObservable<IEnumerable<string>> GetAllKeys();
    IObservable<Unit> Invalidate(string key);
    IObservable<Unit> InvalidateAll();
}

public class InMemoryBlobCache : IBlobCache
{
    record Entry(string Json, DateTimeOffset? Expires);

    readonly Dictionary<string, Entry> _entries = [];
    readonly string? _file;

    public InMemoryBlobCache() { }

    /// <summary>Kept in the file: read from it now, written back after each change.</summary>
    internal InMemoryBlobCache(string file)
    {
        _file = file;
        if (File.Exists(file))
            _entries = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(file)) ?? [];
    }

    internal static IObservable<T> Run<T>(Func<T> work)
    {
        try { return Observable.Return(work()); }
        catch (Exception ex) { return Observable.Throw<T>(ex); }
    }

    IObservable<Unit> Change(Action<Dictionary<string, Entry>> change) => Run(() =>
    {
        lock (_entries)
        {
            change(_entries);
            if (_file != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_file)!);
                File.WriteAllText(_file, JsonConvert.SerializeObject(_entries));
            }
        }
        return Unit.Default;
    });

    bool Live(Entry e) => e.Expires == null || e.Expires > DateTimeOffset.Now;

    public IObservable<Unit> Insert(string key, string json, DateTimeOffset? absoluteExpiration = null) =>
        Change(e => e[key] = new Entry(json, absoluteExpiration));

    public IObservable<string> Get(string key) => Run(() =>
    {
        lock (_entries)
            return _entries.TryGetValue(key, out var e) && Live(e) ? e.Json : throw new KeyNotFoundException($"The given key '{key}' was not present in the cache.");
    });

    public IObservable<IEnumerable<string>> GetAllKeys() => Run(() =>
    {
        lock (_entries) return (IEnumerable<string>)_entries.Where(e => Live(e.Value)).Select(e => e.Key).ToList();
    });

    public IObservable<Unit> Invalidate(string key) => Change(e => e.Remove(key));

    public IObservable<Unit> InvalidateAll() => Change(e => e.Clear());
}

/// <summary>Objects are kept under their type's name and key, so each type has its own keys.</summary>
public static class JsonSerializationMixin
{
    static string Prefix<T>() => typeof(T) + "___";

    public static IObservable<Unit> InsertObject<T>(this IBlobCache cache, string key, T value, DateTimeOffset? absoluteExpiration = null) =>
        cache.Insert(Prefix<T>() + key, JsonConvert.SerializeObject(value), absoluteExpiration);

    public static IObservable<T> GetObject<T>(this IBlobCache cache, string key) =>
        cache.Get(Prefix<T>() + key).Select(json => JsonConvert.DeserializeObject<T>(json)!);

    public static IObservable<IEnumerable<T>> GetAllObjects<T>(this IBlobCache cache) =>
        InMemoryBlobCache.Run(() => Keys<T>(cache).SelectMany(key => cache.Get(key).Catch(Observable.Empty<string>()).ToEnumerable())
            .Select(json => JsonConvert.DeserializeObject<T>(json)!).ToList().AsEnumerable());

    public static IObservable<Unit> InvalidateObject<T>(this IBlobCache cache, string key) => cache.Invalidate(Prefix<T>() + key);

    public static IObservable<Unit> InvalidateObjects<T>(this IBlobCache cache, IEnumerable<string> keys) =>
        InMemoryBlobCache.Run(() => { foreach (var key in keys) cache.InvalidateObject<T>(key).Wait(); return Unit.Default; });

    public static IObservable<Unit> InvalidateAllObjects<T>(this IBlobCache cache) =>
        InMemoryBlobCache.Run(() => { foreach (var key in Keys<T>(cache)) cache.Invalidate(key).Wait(); return Unit.Default; });

    static List<string> Keys<T>(IBlobCache cache) => cache.GetAllKeys().Wait().Where(k => k.StartsWith(Prefix<T>())).ToList();
}
