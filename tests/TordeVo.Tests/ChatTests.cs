/*
 * Builds chat scenarios from a convocation that a goalkeeper has accepted and then checks
 * messaging as each side sees it on the phone. Match creates the backend data by calling the
 * routes over HTTP with a fresh bearer token for each request; the dev routes stand in for the
 * payment and the clock. The phone then logs in as the contractor or the goalkeeper through the
 * login view model, opens the chat list by tapping its title, and uses the view models for sending
 * and reading. The offline test changes the network access through PhoneEssentials and restores it
 * in finally, because the app shares that state with every later test.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using CommunityToolkit.Maui.Converters;
using DryIoc;
using LocalizationResourceManager.Maui;
using PhoneHost;
using Prism.Ioc;
using Prism.Navigation;
using TordeVo.AppConfig;
using TordeVo.Helpers;
using TordeVo.Services;
using TordeVo.ViewModels.Auth;
using TordeVo.ViewModels.Home;
using TordeVo.Views.Home;
using TordeVo.ViewModels.Chat;
using TordeVo.ViewModels.Convocation;
using TordeVo.Views.Chat;
using TordeVo.Views.Convocation;

namespace TordeVo.Tests;

/// <summary>
/// A convocation paid by a contractor and accepted by a goalkeeper, made through the backend's routes;
/// the app logs in as either side, as a phone would.
/// </summary>
public sealed class Match
{
    /// <summary>
    /// One password for both sides; Send uses it to request every token.
    /// </summary>
    public const string Password = "segredo1";
    public string Contractor = "", Goalkeeper = "", GoalkeeperId = "";
    public int ConvocationId, InviteId;
    /// <summary>
    /// Both are set only by AcceptedAsync's object initializer; a Match made in any other way has
    /// neither a client nor an app.
    /// </summary>
    private HttpClient _http = null!;
    private AppFixture _app = null!;

    public static async Task<Match> AcceptedAsync(AppFixture app)
    {
        var m = new Match { _http = app.Backend.CreateClient(), _app = app };
        m.Contractor = await m.RegisterAsync("Carlos Contratante");
        m.Goalkeeper = await m.RegisterAsync("Gustavo Goleiro");
        // The create route answers with the new goalkeeper's id as a JSON string; a null answer
        // leaves the id empty.
        m.GoalkeeperId = await (await m.Send(HttpMethod.Post, "/api/goalkeeper/create", m.Goalkeeper, new { Genre = "Male" })).Content.ReadFromJsonAsync<string>() ?? "";
        await m.NewConvocationAsync();
        return m;
    }

    /// <summary>Another convocation of the contractor that the goalkeeper accepts; it becomes the match's.</summary>
    public async Task NewConvocationAsync()
    {
        // A new place for every convocation, owned by the contractor, whose id the route returns
        // as a JSON number.
        var localId = await (await Send(HttpMethod.Post, "/api/local/create", Contractor,
            new { Name = "Arena Centro", Address = new { StreetName = "Rua A", StreetNumber = "10", CityName = "São Paulo", StateCode = "SP" } })).Content.ReadFromJsonAsync<int>();
        // The convocation starts 30 hours ahead and lasts 60 minutes, with only this goalkeeper
        // invited and Pix as the payment method.
        var created = await (await Send(HttpMethod.Post, "/api/convocation/create", Contractor, new
        {
            LocalId = localId, FieldTypeId = 1, Start = DateTime.Now.AddHours(30), DurationInMinutes = 60,
            GoalkeepersIds = new[] { GoalkeeperId }, PaymentMethod = "Pix"
        })).Content.ReadFromJsonAsync<JsonElement>();
        // Later calls on this match use this id, replacing any earlier convocation's.
        ConvocationId = created.GetProperty("Id").GetInt32();
        // The payment arrives (the billing provider's part): the goalkeeper is then invited.
        (await Send(HttpMethod.Post, $"/dev/pay?id={ConvocationId}", Contractor)).EnsureSuccessStatusCode();
        (await Send(HttpMethod.Put, $"/api/convocation/accept?id={ConvocationId}", Goalkeeper)).EnsureSuccessStatusCode();
        // Only one goalkeeper was invited, so entry [0] of the goalkeeper list holds this invite.
        var convocation = await (await Send(HttpMethod.Get, $"/api/convocation/get?id={ConvocationId}", Contractor)).Content.ReadFromJsonAsync<JsonElement>();
        InviteId = convocation.GetProperty("Goalkeepers")[0].GetProperty("InviteId").GetInt32();
    }

    /// <summary>
    /// Registers directly through the backend route, with no date of birth, unlike
    /// ApiTests.RegisterAsync, which goes through the app.
    /// </summary>
    private async Task<string> RegisterAsync(string name)
    {
        var email = $"user{Guid.NewGuid():N}@mail.com";
        (await _http.PostAsJsonAsync("/api/register/user", new
        {
            FullName = name, CPF = CpfGeneratorHelper.Gerar(), Email = email, Password, ConfirmPassword = Password, PhoneNumber = "11987654321"
        })).EnsureSuccessStatusCode();
        return email;
    }

    /// <summary>
    /// Each call asks for a new token before sending, so any call costs two requests; a null body
    /// sends no content.
    /// </summary>
    public async Task<HttpResponseMessage> Send(HttpMethod method, string path, string email, object? body = null)
    {
        var login = await _http.PostAsync("/api/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "password", ["username"] = email, ["password"] = Password
        }));
        var token = (await login.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("access_token").GetString();
        var request = new HttpRequestMessage(method, path) { Content = body == null ? null : JsonContent.Create(body) };
        // The token read from the login answer goes into a Bearer header on this one request only.
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return await _http.SendAsync(request);
    }

    /// <summary>Moves the backend's clock past the match's end, and back when disposed.</summary>
    public async Task<IAsyncDisposable> AfterTheMatchAsync()
    {
        // The convocation starts 30 hours ahead and lasts one hour, so it ends at 31 hours; moving
        // the clock 32 hours puts the backend past its end.
        await _http.PostAsync("/dev/clock?hours=32", null);
        return new Rewind(_http);
    }

    private sealed class Rewind(HttpClient http) : IAsyncDisposable
    {
        /// <summary>
        /// Winds the clock back by the same 32 hours, so later tests on the shared backend see the
        /// present again.
        /// </summary>
        public async ValueTask DisposeAsync() => await http.PostAsync("/dev/clock?hours=-32", null);
    }

    /// <summary>Logs the phone in as one side through the login, which opens the home.</summary>
    public static async Task<HomePageViewModel> LogInAsync(string email)
    {
        var login = AppFixture.Container.Resolve<LoginPageViewModel>();
        (login.UserName, login.Password) = (email, Password);
        Assert.True(await login.ExecuteLogin(true));
        var home = (HomePageViewModel)(await AppFixture.WaitFor(() => AppFixture.CurrentPage as HomePage)).BindingContext;
        // The home counts as ready once its dashboard has loaded, whether with content or empty.
        return await AppFixture.WaitFor(() => home.DashboardLoader.State is LayoutState.Success or LayoutState.Empty ? home : null);
    }

    public static string Text(string key) => AppFixture.Container.Resolve<ILocalizationResourceManager>()[key];

    public static INavigationService Navigation => AppFixture.Container.Resolve<IContainerProvider>().Resolve<INavigationService>();

    /// <summary>
    /// The conditional access gives null while the chat manager has not loaded its conversations
    /// yet, so WaitFor keeps polling.
    /// </summary>
    public async Task<ChatConversation> ConversationAsync() =>
        await AppFixture.WaitFor(() => PrisaviaSettings.Instances.ChatManagerInstance.Conversations?.FirstOrDefault(c => c.Convocation.InviteId == InviteId));

    /// <summary>
    /// Single throws unless exactly one account has that email.
    /// </summary>
    public TordeVoApi.Account Account(string email) =>
        _app.Backend.Services.GetRequiredService<TordeVoApi.Db>().Users.Single(u => u.Email == email);
}

[Collection("app")]
public class ChatTests(AppFixture app)
{
    /// <summary>
    /// Starts from the current page, which must show the chats title as tappable text, then runs
    /// the list's command for this match's conversation and returns the chat page's view model.
    /// </summary>
    internal static async Task<ConvocationChatPageViewModel> OpenChatFromListAsync(Match match)
    {
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, Match.Text("ChatsTitle")));
        var list = (ChatListPageViewModel)(await AppFixture.WaitFor(() => AppFixture.CurrentPage as ChatListPage)).BindingContext;
        var conversation = await AppFixture.WaitFor(() => list.Conversations.FirstOrDefault(c => c.Convocation.InviteId == match.InviteId));
        await list.ConversationTappedCommand.ExecuteAsync(conversation);
        return (ConvocationChatPageViewModel)(await AppFixture.WaitFor(() => AppFixture.CurrentPage as ConvocationChatPage)).BindingContext;
    }

    private static async Task SendAsync(ConvocationChatPageViewModel chat, string text)
    {
        // Setting Message before running the command matches what typing into the box and pressing
        // send would do.
        chat.Message = text;
        await chat.SendMessageCommand.ExecuteAsync(null);
    }

    [Fact]
    public async Task Contractor_writes_twice_and_the_goalkeeper_reads_them_unread_first_and_answers()
    {
        await UiThread.Enter();
        var match = await Match.AcceptedAsync(app);
        await Match.LogInAsync(match.Contractor);
        var chat = await OpenChatFromListAsync(match);
        Assert.Equal("Gustavo Goleiro", chat.Conversation.Partner.Name);
        // The chat is new, so its loader ends in the Empty state; sending before that point could
        // mix the sent messages with the loaded ones.
        await AppFixture.WaitFor(() => chat.MessagesDataLoader.State == LayoutState.Empty ? chat : null);
        await SendAsync(chat, "Bom dia, tudo certo para sábado?");
        await SendAsync(chat, "Leve a camisa oficial.");
        Assert.All(chat.Messages, m => Assert.Equal(ChatDirection.Sended, m.Direction));
        // Online, both messages must already be confirmed, with none left pending.
        Assert.All(chat.Messages, m => Assert.False(m.IsPending));

        // The second phone: the goalkeeper has two unread messages in that conversation.
        await Match.LogInAsync(match.Goalkeeper);
        // The same conversation object is kept so the count below can be seen dropping to zero.
        var conversation = await match.ConversationAsync();
        Assert.Equal(2, conversation.PendingMessagesCount);
        Assert.Equal(2, PrisaviaSettings.Instances.ChatManagerInstance.PendingMessagesCount);
        var answer = await OpenChatFromListAsync(match);
        // The messages are loaded asynchronously; the check waits until both are present.
        await AppFixture.WaitFor(() => answer.Messages.Count == 2 ? answer.Messages : null);
        Assert.Equal(["Bom dia, tudo certo para sábado?", "Leve a camisa oficial."], answer.Messages.Select(m => m.Message));
        Assert.All(answer.Messages, m => Assert.Equal(ChatDirection.Received, m.Direction));
        // The messages shown on the screen are read: nothing is unread any more.
        Assert.Contains("Leve a camisa oficial.", Screen.Describe(AppFixture.CurrentPage, []));
        // Once shown on screen the messages count as read, so the pending count must reach zero.
        await AppFixture.WaitFor(() => conversation.PendingMessagesCount == 0 ? conversation : null);
        await SendAsync(answer, "Tudo certo!");

        // Logging in again as the contractor reloads the chat, which must now hold the three
        // messages.
        await Match.LogInAsync(match.Contractor);
        chat = await OpenChatFromListAsync(match);
        await AppFixture.WaitFor(() => chat.Messages.Count == 3 ? chat.Messages : null);
        Assert.Equal(ChatDirection.Received, chat.Messages.Last().Direction);
        Assert.Equal("Tudo certo!", chat.Messages.Last().Message);
    }

    [Fact]
    public async Task A_message_written_offline_waits_and_goes_out_when_the_phone_is_back_online()
    {
        await UiThread.Enter();
        var match = await Match.AcceptedAsync(app);
        await Match.LogInAsync(match.Contractor);
        var chat = await OpenChatFromListAsync(match);
        await AppFixture.WaitFor(() => chat.MessagesDataLoader.State == LayoutState.Empty ? chat : null);
        try
        {
            // No network access must put the open chat into offline mode at once.
            PhoneEssentials.Network = Microsoft.Maui.Networking.NetworkAccess.None;
            Assert.True(chat.IsOfflineMode);
            await SendAsync(chat, "Estou sem sinal");
            // Offline, the message stays in the list as pending and is also kept in the chat
            // manager's local store for that channel.
            Assert.True(Assert.Single(chat.Messages).IsPending);
            Assert.Single(PrisaviaSettings.Instances.ChatManagerInstance.GetLocalMessages(chat.Conversation.ChatChannelId));
        }
        finally
        {
            // Restored in finally so later tests have a network even if an assertion fails; coming
            // back online is also what sends the waiting message.
            PhoneEssentials.Network = Microsoft.Maui.Networking.NetworkAccess.Internet;
        }

        // A message with a server id that is no longer pending is one the backend has accepted.
        var sent = await AppFixture.WaitFor(() => chat.Messages.FirstOrDefault(m => m.Id != 0 && !m.IsPending));
        Assert.Equal("Estou sem sinal", sent.Message);
        // After sending, the local copy is removed, so the channel's store is empty again.
        Assert.Empty(PrisaviaSettings.Instances.ChatManagerInstance.GetLocalMessages(chat.Conversation.ChatChannelId));
        var unread = await (await match.Send(HttpMethod.Get, "/api/chat/pending", match.Goalkeeper)).Content.ReadFromJsonAsync<JsonElement>();
        // From the goalkeeper's side the backend counts exactly one unread message for this
        // invite.
        Assert.Equal(1, unread.EnumerateArray().Single(p => p.GetProperty("InviteId").GetInt32() == match.InviteId).GetProperty("Count").GetInt32());
    }
}
