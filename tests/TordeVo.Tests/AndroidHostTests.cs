/*
 * Drives the running app through the ways Android reaches it: the system locale change, a pending
 * update in the store, the notification permission dialog, incoming links and a Firebase push.
 * Each test first enters the UI thread, then acts through the PhoneHost side (Phone,
 * AppUpdateManagerFactory, the Android context) or through the fixture's backend, and polls with
 * AppFixture.WaitFor until the app reacts. Every test shares one app and one backend through the
 * "app" collection. Tests that change a shared value, such as the culture, a backend setting, the
 * update factory's fields or a messenger registration, put it back in a finally block so later
 * tests start from the same state.
 */
using System.Globalization;
using System.Net.Http.Json;
using System.Text.Json;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using DryIoc;
using LocalizationResourceManager.Maui;
using Microsoft.Extensions.DependencyInjection;
using PhoneHost;
using Prism.Ioc;
using Prism.Navigation;
using TordeVo.AppBuilders;
using Plugin.Firebase.CloudMessaging;
using TordeVo.AppConfig;
using TordeVo.ViewModels.Convocation;
using TordeVo.Views.Convocation;
using TordeVo.Services;
using TordeVo.ViewModels.Auth;
using TordeVo.Views.Auth;
using TordeVo.Views.Home;
using TordeVo.Views.User;
using Xamarin.Google.Android.Play.Core.AppUpdate;
using Xamarin.Google.Android.Play.Core.Install.Model;

namespace TordeVo.Tests;

/// <summary>The ways Android reaches the running app: links, the locale broadcast, the store, the permission dialog.</summary>
[Collection("app")]
public class AndroidHostTests(AppFixture app)
{
    [Fact]
    public async Task The_locale_broadcast_switches_the_screen_language()
    {
        await UiThread.Enter();
        var loc = AppFixture.Container.Resolve<ILocalizationResourceManager>();
        // Both the app's culture and the Java default locale are kept so the finally block can
        // restore them; without that, every later test in the shared app would run with the
        // changed language.
        var (culture, systemLocale) = (loc.CurrentCulture, Java.Util.Locale.Default);
        // A page of translated texts (another test may have left one whose texts are fixed).
        await AppUtils.GoToLogin(null, true);
        // A text snapshot of the login page taken before the change; the assertion below needs a
        // page whose texts follow the language, hence the fresh trip to the login.
        var screen = Screen.Describe(await AppFixture.WaitFor(() => AppFixture.CurrentPage as TordeVo.Views.Auth.LoginPage), []);
        try
        {
            Phone.ChangeLocale("es-AR");

            Assert.Equal("es-AR", loc.CurrentCulture.Name);
            Assert.Equal("es-AR", CultureInfo.CurrentUICulture.Name);
            // The probe returns null while the description still equals the snapshot, so WaitFor
            // keeps polling, up to 100 tries of 100 ms, until the page text differs.
            Assert.NotEqual(screen, await AppFixture.WaitFor(() => Screen.Describe(AppFixture.CurrentPage, []) is var now && now != screen ? now : null));
        }
        finally
        {
            // The culture goes back before the Java locale is reset, so both end at the values
            // read at the start.
            Phone.ChangeLocale(culture.Name);
            Java.Util.Locale.Default = systemLocale;
        }
    }

    /// <summary>
    /// The setting's text "true" must lead to the immediate flow and "false" to the flexible one;
    /// flow is compared as an int with the entries the update factory records.
    /// </summary>
    [Theory]
    [InlineData("true", AppUpdateType.Immediate)]
    [InlineData("false", AppUpdateType.Flexible)]
    public async Task An_update_in_the_store_starts_at_the_start_the_flow_the_configuration_chooses(string immediate, int flow)
    {
        await UiThread.Enter();
        var settings = app.Backend.Services.GetRequiredService<TordeVoApi.Db>().Settings;
        // The row must exist: FindIndex gives -1 otherwise, and the indexer below throws.
        var index = settings.FindIndex(s => s.Key == "ShowImmediatelyInAppUpdateModal");
        var setting = settings[index];
        // The record is replaced by a copy carrying the new Value; the untouched original is kept
        // in setting and written back in finally.
        settings[index] = setting with { Value = immediate };
        // Every access to StartedFlows, here and in the probe, locks the list itself, and it is
        // emptied first so only the flow this start picks can be found.
        lock (AppUpdateManagerFactory.StartedFlows) AppUpdateManagerFactory.StartedFlows.Clear();
        AppUpdateManagerFactory.AvailableVersionCode = 2;
        try
        {
            var container = AppFixture.Container.Resolve<IContainerProvider>();
            // Runs the same start sequence the app runs, with the container's navigation service,
            // which is where the store is asked for an update.
            await PrismAppStart.OnAppStart(container, container.Resolve<INavigationService>());

            Assert.Equal(flow, await AppFixture.WaitFor(() =>
            {
                // Cast to int? makes FirstOrDefault give null on an empty list, so WaitFor keeps
                // waiting; a plain int would give 0, which WaitFor would accept at once as a
                // result.
                lock (AppUpdateManagerFactory.StartedFlows) return AppUpdateManagerFactory.StartedFlows.Cast<int?>().FirstOrDefault();
            }));
        }
        finally
        {
            AppUpdateManagerFactory.AvailableVersionCode = 0;
            settings[index] = setting;
        }
    }

    [Fact]
    public async Task A_login_asks_for_the_push_permission_and_reports_the_answer()
    {
        await UiThread.Enter();
        // Clearing both the granted permissions and the recorded requests makes the login ask
        // again and lets Assert.Single see only this test's request.
        Android.Content.Context.GrantedPermissions.Clear();
        Phone.Activity.PermissionRequests.Clear();
        bool? reported = null;
        // reported stays null until a message with the "PushPermissionResult" token arrives, so
        // Assert.False below also fails when nothing is reported.
        WeakReferenceMessenger.Default.Register<ValueChangedMessage<bool>, string>(this, "PushPermissionResult", (_, m) => reported = m.Value);
        try
        {
            var login = AppFixture.Container.Resolve<LoginPageViewModel>();
            login.UserName = await ApiTests.RegisterAsync("segredo1");
            login.Password = "segredo1";
            Assert.True(await login.ExecuteLogin(false));

            // The login must have raised exactly one request, whose permission list holds only the
            // notification permission.
            var (permissions, _) = Assert.Single(Phone.Activity.PermissionRequests);
            Assert.Equal([Android.Manifest.Permission.PostNotifications], permissions);
            // Denying the request must reach the registered handler before the next line, which
            // reads reported without waiting.
            Phone.AnswerPermissions(false);
            Assert.False(reported);
        }
        finally
        {
            // Removes the handler that captures this test, so later permission results from other
            // tests do not reach it.
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }
    }

    [Fact]
    public async Task Links_while_running_open_the_pages_they_name_one_after_another()
    {
        await UiThread.Enter();
        await LogInAsync();

        // The second link is opened only once the first page shows, so each page has to be reached
        // in turn.
        Phone.OpenLink("https://links.example/page/NotificationsPage");
        await AppFixture.WaitFor(() => AppFixture.CurrentPage as NotificationsPage);
        Phone.OpenLink("https://links.example/page/UserAccountPage");
        await AppFixture.WaitFor(() => AppFixture.CurrentPage as UserAccountPage);
    }

    [Fact]
    public async Task A_link_that_comes_before_the_login_opens_its_page_after_it()
    {
        await UiThread.Enter();
        // The token validity is moved to DateTime.MinValue before the app goes to the login, so
        // the app starts this test logged out.
        PrisaviaSettings.Auth.TokenValidUntil = DateTime.MinValue;
        await AppUtils.GoToLogin(null, true);
        await AppFixture.WaitFor(() => AppFixture.CurrentPage as LoginPage);

        Phone.OpenLink("https://links.example/page/NotificationsPage");
        // Checked right after the link: the page must not change before the login.
        Assert.IsType<LoginPage>(AppFixture.CurrentPage);

        await LogInAsync();
        // After the login, the page named by the earlier link must open.
        await AppFixture.WaitFor(() => AppFixture.CurrentPage as NotificationsPage);
    }

    [Theory]
    [InlineData("g/{0}?v=BEMVINDO10")]
    [InlineData("v/BEMVINDO10")]
    [InlineData("c/verao?v=BEMVINDO10&s=instagram")]
    public async Task Convocation_links_open_a_new_convocation_with_their_goalkeeper_and_voucher(string path)
    {
        await UiThread.Enter();
        // The goalkeeper is made through HTTP before the phone logs in; only the "g/" path has a
        // {0} to fill, and on the other paths string.Format leaves the text unchanged.
        var nickname = path.StartsWith("g/") ? await AvailableKeeperAsync() : null;
        await LogInAsync();

        Phone.OpenLink("https://links.example/" + string.Format(path, nickname));

        var convocation = (ConvocationPageViewModel)(await AppFixture.WaitFor(() => AppFixture.CurrentPage as ConvocationPage)).BindingContext;
        // The voucher is filled in asynchronously after the page opens, hence the wait on the view
        // model.
        await AppFixture.WaitFor(() => convocation.VoucherCode == "BEMVINDO10" ? convocation : null);
        if (nickname is not null)
            await AppFixture.WaitFor(() => convocation.Goalkeepers.FirstOrDefault(g => g.NickName == nickname));
    }

    /// <summary>A goalkeeper who takes convocations, made on the backend; returns his nickname.</summary>
    private async Task<string> AvailableKeeperAsync()
    {
        // Registers through the app's service, then takes a bearer token with the password grant
        // to call the goalkeeper routes as that new user.
        var http = app.Backend.CreateClient();
        var email = await ApiTests.RegisterAsync("segredo1");
        var login = await http.PostAsync("/api/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "password", ["username"] = email, ["password"] = "segredo1"
        }));
        http.DefaultRequestHeaders.Authorization = new("Bearer", (await login.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("access_token").GetString());
        (await http.PostAsJsonAsync("/api/goalkeeper/create", new { Genre = "Male" })).EnsureSuccessStatusCode();
        (await http.PutAsync("/api/goalkeeper/updateavailability?status=Available", null)).EnsureSuccessStatusCode();
        // The nickname comes from the backend's own profile answer; the null-forgiving operator
        // assumes the property holds a string.
        return (await http.GetFromJsonAsync<JsonElement>("/api/goalkeeper/get")).GetProperty("NickName").GetString()!;
    }

    [Fact]
    public async Task A_chat_push_brings_its_message_into_the_open_chat()
    {
        await UiThread.Enter();
        var match = await Match.AcceptedAsync(app);
        await Match.LogInAsync(match.Goalkeeper);
        var chat = await ChatTests.OpenChatFromListAsync(match);
        // Waiting for the Empty state ensures the history has loaded before the push, so the
        // message found below can only come from it.
        await AppFixture.WaitFor(() => chat.MessagesDataLoader.State == CommunityToolkit.Maui.Converters.LayoutState.Empty ? chat : null);

        ((FirebaseCloudMessagingImplementation)CrossFirebaseCloudMessaging.Current).Receive(new FCMNotification
        {
            Title = "Nova mensagem", Body = "Carlos Contratante: Chego às 19h",
            Data = new Dictionary<string, string> { ["InviteId"] = match.InviteId.ToString() }
        });

        // The push body carries the sender's name, a colon and the text; the chat must hold only
        // the text after that prefix.
        var message = await AppFixture.WaitFor(() => chat.Messages.FirstOrDefault(m => m.Message == "Chego às 19h"));
        // The push came for the goalkeeper's open chat, so the message must show as received, not
        // sent.
        Assert.Equal(ChatDirection.Received, message.Direction);
    }

    /// <summary>A fresh user logs in through the login page's view model, which takes the app to its start.</summary>
    private static async Task LogInAsync()
    {
        // Each call registers a new user, so no earlier test's account or session is reused.
        var login = AppFixture.Container.Resolve<LoginPageViewModel>();
        login.UserName = await ApiTests.RegisterAsync("segredo1");
        login.Password = "segredo1";
        Assert.True(await login.ExecuteLogin(true));
    }
}
