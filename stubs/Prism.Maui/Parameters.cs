// Stand-in for Prism's navigation parameters (Prism.Maui / Prism.Core), which this machine cannot get:
// only the members the app calls.
using System.Collections;
using System.ComponentModel;
using Prism.Navigation;

namespace Prism.Common
{
    /// <summary>Ordered key/value pairs, filled from a query string ("a=1&amp;b=2") and by Add.</summary>
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new();

        protected ParametersBase() { }

        protected ParametersBase(string query)
        {
            foreach (var pair in (query ?? "").TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split('=', 2);
                Add(Uri.UnescapeDataString(parts[0]), parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : null);
            }
        }

        /// <summary>
        /// A repeated key throws here, whereas Prism's ParametersBase keeps every pair added under
        /// the same key and gives them all back through GetValues.
        /// </summary>
        public void Add(string key, object value)
        {
            if (ContainsKey(key))
                throw new ArgumentException($"The key {key} is already there", nameof(key));
            _entries.Add(new(key, value));
        }

        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

        /// <summary>Values of another type are converted (e.g. "12" from a query string to int).</summary>
        public T GetValue<T>(string key) => TryGetValue(key, out T value) ? value : default;

        private bool TryGetValue<T>(string key, out T value)
        {
            value = default;
            foreach (var entry in _entries.Where(e => e.Key == key))
            {
                if (entry.Value is T typed)
                    value = typed;
                else if (entry.Value != null)
                {
                    var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                    value = (T)(type.IsEnum ? Enum.Parse(type, entry.Value.ToString())
                        : entry.Value is string text ? TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text)
                        : Convert.ChangeType(entry.Value, type));
                }
                return true;
            }
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Prism.Navigation
{
    public enum NavigationMode
    {
        Back,
        New,
    }

    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);
        bool ContainsKey(string key);
        T GetValue<T>(string key);
    }

    public class NavigationParameters : Common.ParametersBase, INavigationParameters
    {
        public NavigationParameters() { }

        public NavigationParameters(string query) : base(query) { }

        internal NavigationMode Mode { get; set; } = NavigationMode.New;
    }

    public static class NavigationModeExtensions
    {
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters) =>
            parameters is NavigationParameters p ? p.Mode : NavigationMode.New;
    }
}
