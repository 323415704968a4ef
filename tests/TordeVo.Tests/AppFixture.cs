using Microsoft.AspNetCore.Mvc.Testing;
using PhoneHost;

namespace TordeVo.Tests;

/// <summary>
/// The app started once, as PhoneHost starts it, against the backend replacement on a local port.
/// </summary>
public sealed class AppFixture : IDisposable
{
    public AppFixture()
    {
        Backend.UseKestrel(0);
        Backend.StartServer();
        using var client = Backend.CreateClient();
        Environment.SetEnvironmentVariable("TORDEVO_API_URL", client.BaseAddress!.ToString().TrimEnd('/'));

        UiThread.Run(() => Phone.Start(_phoneFolder)).GetAwaiter().GetResult();
        FirstPage = WaitFor(() => CurrentPage).GetAwaiter().GetResult();
    }

    private readonly string _phoneFolder = Path.Combine(Path.GetTempPath(), "tordevo-tests-" + Guid.NewGuid());

    public WebApplicationFactory<TordeVoApi.Db> Backend { get; } = new();

    public Page FirstPage { get; }

    public static Page? CurrentPage => Screen.CurrentPage(Application.Current?.Windows.FirstOrDefault());

    public static DryIoc.IContainer Container => AppConfig.PrisaviaSettings.Instances.Container;

    /// <summary>The app works asynchronously: waits up to ten seconds for what the probe looks for.</summary>
    public static async Task<T> WaitFor<T>(Func<T?> probe)
    {
        for (var i = 0; i < 100; i++)
        {
            if (probe() is { } found)
                return found;
            await Task.Delay(100);
        }
        throw new TimeoutException("The app did not get there.");
    }

    /// <summary>Waits for a page of that type on screen.</summary>
    public static Task<T> Showing<T>() where T : Page => WaitFor(() => CurrentPage as T);

    public void Dispose()
    {
        Backend.Dispose();
        Directory.Delete(_phoneFolder, true);
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<AppFixture>
{
}
