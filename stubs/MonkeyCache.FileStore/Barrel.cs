// Stand-in for the MonkeyCache.FileStore package, which this machine cannot get: only the members the
// app calls. Each entry is a JSON file (Newtonsoft) under LocalApplicationData/ApplicationId, with the
// time it expires.
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace MonkeyCache
{
    public interface IBarrel
    {
        bool AutoExpire { get; set; }
        bool Exists(string key);
        bool IsExpired(string key);
        T? Get<T>(string key);
        void Add<T>(string key, T data, TimeSpan expireIn);
        void Empty(params string[] key);
        void EmptyAll();
    }
}

namespace MonkeyCache.FileStore
{
    public class Barrel : IBarrel
    {
        record Entry(string Key, DateTime ExpiresUtc, string Json);

        static Barrel? _current;
        readonly string _folder;

        Barrel(string folder) => _folder = folder;

        public static string ApplicationId { get; set; } = string.Empty;

        public static IBarrel Current => _current ??= new Barrel(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationId));

        /// <summary>When true, Get of an expired entry gives default.</summary>
        public bool AutoExpire { get; set; }

        string PathOf(string key) =>
            Path.Combine(_folder, Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key))) + ".json");

        Entry? Read(string key)
        {
            lock (this)
                return File.Exists(PathOf(key)) ? JsonConvert.DeserializeObject<Entry>(File.ReadAllText(PathOf(key))) : null;
        }

        public bool Exists(string key) => Read(key) != null;

        /// <summary>
        /// A key with no entry reads as not expired here, while MonkeyCache's FileStore reports it
        /// as expired.
        /// </summary>
        public bool IsExpired(string key) => Read(key) is { } e && e.ExpiresUtc < DateTime.UtcNow;

        public T? Get<T>(string key) =>
            Read(key) is { } e && !(AutoExpire && e.ExpiresUtc < DateTime.UtcNow) ? JsonConvert.DeserializeObject<T>(e.Json) : default;

        public void Add<T>(string key, T data, TimeSpan expireIn)
        {
            var expires = expireIn >= DateTime.MaxValue - DateTime.UtcNow ? DateTime.MaxValue : DateTime.UtcNow + expireIn;
            lock (this)
            {
                Directory.CreateDirectory(_folder);
                File.WriteAllText(PathOf(key), JsonConvert.SerializeObject(new Entry(key, expires, JsonConvert.SerializeObject(data))));
            }
        }

        public void Empty(params string[] key)
        {
            lock (this)
                foreach (var k in key)
                    File.Delete(PathOf(k));
        }

        public void EmptyAll()
        {
            lock (this)
                if (Directory.Exists(_folder))
                    foreach (var f in Directory.GetFiles(_folder, "*.json"))
                        File.Delete(f);
        }
    }
}
