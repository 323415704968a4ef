// Stand-in for the LocalizationResourceManager.Maui package, which this machine cannot get: only the
// members the app calls. Strings come from the resx ResourceManagers added, for the current culture;
// changing the culture refreshes every {localization:Translate} binding and LocalizedString, and (with
// RestoreLatestCulture(true)) is kept in MAUI Preferences and read back on the next start.
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;

namespace LocalizationResourceManager.Maui;

public interface ILocalizationResourceManager : INotifyPropertyChanged
{
    string this[string key] { get; }
    CultureInfo CurrentCulture { get; set; }
}

public interface ILocalizationSettings
{
    void AddResource(ResourceManager resource);
    void RestoreLatestCulture(bool restore);
}

public class LocalizationResourceManager : ILocalizationResourceManager, ILocalizationSettings
{
    private const string CulturePreferenceKey = "LocalizationResourceManager.CurrentCulture";
    private readonly List<ResourceManager> _resources = new();
    private bool _restoreLatestCulture;
    private CultureInfo _currentCulture;

    /// <summary>The one the app's builder configured; the XAML markup reads it.</summary>
    public static LocalizationResourceManager Current { get; private set; }

    public event PropertyChangedEventHandler PropertyChanged;

    public void AddResource(ResourceManager resource) => _resources.Add(resource);

    public void RestoreLatestCulture(bool restore) => _restoreLatestCulture = restore;

    /// <summary>The text for the current culture (resx fallback to the neutral one); the key when no resource has it.</summary>
    public string this[string key]
    {
        get
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;
            foreach (var resource in _resources)
                if (resource.GetString(key, CurrentCulture) is { } value)
                    return value;
            return key;
        }
    }

    public CultureInfo CurrentCulture
    {
        get
        {
            if (_currentCulture == null)
            {
                var saved = _restoreLatestCulture ? Preferences.Default.Get(CulturePreferenceKey, string.Empty) : string.Empty;
                _currentCulture = string.IsNullOrEmpty(saved) ? CultureInfo.CurrentUICulture : new CultureInfo(saved);
                // A culture brought back is the app's again: its formats and UI culture too.
                if (!string.IsNullOrEmpty(saved))
                    CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture =
                        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = _currentCulture;
            }
            return _currentCulture;
        }
        set
        {
            _currentCulture = value ?? throw new ArgumentNullException(nameof(value));
            if (_restoreLatestCulture)
                Preferences.Default.Set(CulturePreferenceKey, value.Name);
            // Null: every property, the indexer too, so every binding reads its text again.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }

    internal static MauiAppBuilder Configure(MauiAppBuilder builder, Action<ILocalizationSettings> settings)
    {
        var manager = new LocalizationResourceManager();
        settings(manager);
        Current = manager;
        builder.Services.AddSingleton<ILocalizationResourceManager>(manager);
        return builder;
    }
}

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder UseLocalizationResourceManager(this MauiAppBuilder builder, Action<ILocalizationSettings> settings) =>
        LocalizationResourceManager.Configure(builder, settings);
}

/// <summary>{localization:Translate Key}: a binding to the key's text that follows the culture.</summary>
[ContentProperty(nameof(Text))]
public class TranslateExtension : IMarkupExtension<BindingBase>
{
    public string Text { get; set; }

    public BindingBase ProvideValue(IServiceProvider serviceProvider) =>
        string.IsNullOrWhiteSpace(Text)
            ? new Binding(".", source: string.Empty)
            : new Binding($"[{Text}]", BindingMode.OneWay, source: LocalizationResourceManager.Current);

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}

/// <summary>A text built from localized strings, refreshed (Localized changes) when the culture changes.</summary>
public class LocalizedString : INotifyPropertyChanged
{
    private readonly Func<string> _generator;

    public LocalizedString(Func<string> generator)
    {
        _generator = generator;
        if (LocalizationResourceManager.Current != null)
            LocalizationResourceManager.Current.PropertyChanged +=
                (_, _) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Localized)));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public string Localized => _generator();
}
