/*
 * Drives the home screen, its menu, its notifications and its convocation cards against the
 * backend, with users created over HTTP rather than through the UI. UserAsync registers and logs
 * in a user, optionally with a goalkeeper profile. ConvocationAsync has a contractor create and
 * pay for a convocation that invites one goalkeeper, and AnswerAsync lets that goalkeeper accept
 * or reject it. VerifiedKeeperAsync chains these so the goalkeeper has already accepted once
 * before the test's own convocation, and the last test shows that this changes where the login
 * lands.
 */
using System.Net.Http.Json;
using System.Text.Json;
using CommunityToolkit.Maui.Converters;
using DryIoc;
using LocalizationResourceManager.Maui;
using Mopups.Services;
using PhoneHost;
using TordeVo.AppConfig;
using TordeVo.Helpers;
using TordeVo.Models;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.PrismUtils;
using TordeVo.ViewModels.Convocation;
using TordeVo.ViewModels.Home;
using TordeVo.Views.Convocation;
using TordeVo.Views.Home;
using TordeVo.Views.User;

namespace TordeVo.Tests;

[Collection("app")]
public class HomeTests(AppFixture app)
{
    private const string Password = "segredo1";
    /// <summary>
    /// Button texts are looked up through the app's localization, so the tests tap whatever text
    /// the current culture shows.
    /// </summary>
    private static ILocalizationResourceManager Loc => AppFixture.Container.Resolve<ILocalizationResourceManager>();

    /// <summary>
    /// Http already carries this user's bearer token, so API calls made with it act on his behalf.
    /// </summary>
    private sealed record User(string Email, string Id, HttpClient Http);

    private async Task<User> UserAsync(bool goalkeeper = false)
    {
        var http = app.Backend.CreateClient();
        // A fresh address on every call keeps users from clashing on a backend shared across
        // tests.
        var email = $"home{Guid.NewGuid():N}@mail.com";
        (await http.PostAsJsonAsync("/api/register/user", new
        {
            FullName = goalkeeper ? "Gabriel Goleiro" : "Carlos Contratante", CPF = CpfGeneratorHelper.Gerar(), Email = email, Password, ConfirmPassword = Password
        })).EnsureSuccessStatusCode();
        // Uses the password grant sent as form fields, and the access_token of the reply becomes
        // the client's bearer header.
        var login = await http.PostAsync("/api/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "password", ["username"] = email, ["password"] = Password
        }));
        http.DefaultRequestHeaders.Authorization = new("Bearer", (await login.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("access_token").GetString());
        // Only goalkeepers get a goalkeeper profile; in both cases the Id is read afterwards from
        // the profile.
        if (goalkeeper)
            (await http.PostAsJsonAsync("/api/goalkeeper/create", new { Genre = "Male" })).EnsureSuccessStatusCode();
        return new User(email, (await http.GetFromJsonAsync<JsonElement>("/api/profile/get")).GetProperty("Id").GetString()!, http);
    }

    private static async Task<int> ConvocationAsync(User contractor, User keeper)
    {
        var local = await (await contractor.Http.PostAsJsonAsync("/api/local/create", new
        {
            Name = "Arena Centro", Address = new { CityName = "São Paulo", StateCode = "SP", StreetName = "Rua A" }
        })).Content.ReadFromJsonAsync<int>();
        // The match is two days ahead, so nothing in these tests reaches its start.
        var created = await contractor.Http.PostAsJsonAsync("/api/convocation/create", new
        {
            LocalId = local, FieldTypeId = 1, Start = DateTime.Now.AddDays(2), DurationInMinutes = 60, GoalkeepersIds = new[] { keeper.Id }, PaymentMethod = "Pix"
        });
        // The new convocation's Id is read from the JSON reply and used for the payment and for
        // every later answer.
        var id = (await created.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("Id").GetInt32();
        // The payment arrives (the billing provider's part): the goalkeepers are then invited.
        (await contractor.Http.PostAsync($"/dev/pay?id={id}", null)).EnsureSuccessStatusCode();
        return id;
    }

    private static async Task AnswerAsync(User keeper, int convocationId, bool accept)
        => (await keeper.Http.PutAsync($"/api/convocation/{(accept ? "accept" : "reject")}?id={convocationId}", null)).EnsureSuccessStatusCode();

    /// <summary>A goalkeeper past his verification: he accepted a first convocation.</summary>
    private async Task<User> VerifiedKeeperAsync(User contractor)
    {
        var keeper = await UserAsync(goalkeeper: true);
        // The goalkeeper's first convocation is accepted at once, and tests then create their own
        // convocation on top of it.
        await AnswerAsync(keeper, await ConvocationAsync(contractor, keeper), true);
        return keeper;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task Goalkeeper_answers_the_card_offered_to_him_and_the_contractor_card_follows(bool accept)
    {
        await UiThread.Enter();
        var contractor = await UserAsync();
        var keeper = await VerifiedKeeperAsync(contractor);
        // This second convocation is the one offered on the home, since the keeper is already
        // verified.
        var id = await ConvocationAsync(contractor, keeper);

        var home = await Match.LogInAsync(keeper.Email);
        Assert.Contains(home.Convocations, c => c is GoalkeeperConvocationCard && c.Id == id);
        // A goalkeeper's home shows only goalkeeper cards.
        Assert.DoesNotContain(home.Convocations, c => c is ContratanteConvocationCard);
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, Loc[accept ? "AcceptButton" : "RejectButton"]));
        // Accepted, the card shows it; rejected, it is no longer offered.
        await AppFixture.WaitFor<object>(() => accept
            ? home.Convocations.OfType<GoalkeeperConvocationCard>().FirstOrDefault(c => c.Id == id && c.Status == GoalkeeperConvocationCardStatus.Accepted)
            : home.Convocations.Any(c => c.Id == id) ? null : home);

        var contractorHome = await Match.LogInAsync(contractor.Email);
        // Logging in as the contractor replaces the goalkeeper's session, and his home holds only
        // contractor cards.
        Assert.All(contractorHome.Convocations, c => Assert.IsType<ContratanteConvocationCard>(c));
        var sent = (ContratanteConvocationCard)contractorHome.Convocations.Single(c => c.Id == id);
        // An accept moves the convocation on to waiting for the match. A reject leaves it waiting
        // for goalkeepers, with this invite marked as rejected.
        Assert.Equal(accept ? ContratanteConvocationCardStatus.WaitingMatch : ContratanteConvocationCardStatus.WaitingGoalkeepers, sent.Status);
        Assert.Equal(accept ? ContratanteConvocationCardGoalkeeperStatus.GoalkeeperAccepted : ContratanteConvocationCardGoalkeeperStatus.GoalkeeperRejected,
                     Assert.Single(sent.Goalkeepers).Status);
    }

    [Fact]
    public async Task A_card_opens_the_chat_of_its_convocation_on_both_sides()
    {
        await UiThread.Enter();
        var contractor = await UserAsync();
        var keeper = await VerifiedKeeperAsync(contractor);

        // Each side must see the other as the chat partner; each user has only this one
        // convocation, so the ChatButton tapped belongs to it.
        foreach (var (user, partner) in new[] { (keeper, "Carlos Contratante"), (contractor, "Gabriel Goleiro") })
        {
            await Match.LogInAsync(user.Email);
            Assert.True(Screen.Tap(AppFixture.CurrentPage!, Loc["ChatButton"]));
            var chat = (ConvocationChatPageViewModel)(await AppFixture.WaitFor(() => AppFixture.CurrentPage as ConvocationChatPage)).BindingContext;
            Assert.Equal(partner, chat.Conversation.Partner.Name);
        }
    }

    [Fact]
    public async Task Menu_opens_from_the_home_with_the_user_closes_with_its_own_command_and_opens_the_account_page()
    {
        await UiThread.Enter();
        await Match.LogInAsync((await UserAsync()).Email);

        Assert.True(Screen.Tap(AppFixture.CurrentPage!, Loc["MenuTitle"]));
        var menu = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<MainMenuPopup>().LastOrDefault());
        Assert.IsType<MainMenuPopupViewModel>(menu.BindingContext);
        // The menu shows the name of the logged-in user.
        Assert.Contains("Carlos Contratante", Screen.Describe(menu, []));

        Assert.True(Screen.Tap(menu, Loc["CloseBottomDrawerText"]));
        // Closing removes the popup from the Mopups stack without leaving the home.
        await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.Contains(menu) ? null : menu);
        Assert.IsType<HomePage>(AppFixture.CurrentPage);

        // Its profile option opens the account page over the home.
        Assert.True(Screen.Tap(AppFixture.CurrentPage!, Loc["MenuTitle"]));
        menu = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<MainMenuPopup>().LastOrDefault());
        Assert.True(Screen.Tap(menu, Loc["MenuUserProfile"]));
        var account = await AppFixture.WaitFor(() => AppFixture.CurrentPage as UserAccountPage);
        // Opening the account page also dismisses the menu, and the home stays as the root the
        // account page was pushed onto.
        Assert.DoesNotContain(menu, MopupService.Instance.PopupStack);
        Assert.IsType<HomePage>(account.Navigation.NavigationStack[0]);
    }

    [Fact]
    public async Task Notifications_page_lists_the_received_ones_and_removing_one_reads_it_and_lowers_the_count()
    {
        await UiThread.Enter();
        var contractor = await UserAsync();
        var keeper = await VerifiedKeeperAsync(contractor);
        // Rejecting this second convocation is expected to give the contractor the "Convite
        // recusado" notification that is waited for below.
        await AnswerAsync(keeper, await ConvocationAsync(contractor, keeper), false);
        var home = await Match.LogInAsync(contractor.Email);
        // The phone keeps the notifications of the users who logged in before too.
        var unread = (await AppFixture.WaitFor(() => home.NotificationsCount >= 2 ? home : null)).NotificationsCount;
        var counts = new List<int>();
        // Subscribed before the tap so the count event raised by the removal is caught; disposing
        // at the end unsubscribes.
        using var subscription = AppUtils.SubscribeEvent<NotificationsChangedEventPubSub, NotificationsChangedEvent>(e => counts.Add(e.Count));

        Assert.True(Screen.Tap(AppFixture.CurrentPage!, Loc["NotificationsTitle"]));
        var page = await AppFixture.WaitFor(() => AppFixture.CurrentPage as NotificationsPage);
        var notifications = (NotificationsPageViewModel)page.BindingContext;
        // Waits until the rejection heads the list, so the list is loaded before anything is
        // removed.
        var listed = (await AppFixture.WaitFor(() => notifications.Notifications.FirstOrDefault()?.Title == "Convite recusado" ? notifications : null)).Notifications.Count;
        Assert.True(Screen.Tap(page, Loc["RemoveButton"]));

        // The removal lowers the list, the published count and the home's count by one each, at
        // once.
        Assert.Equal(listed - 1, notifications.Notifications.Count);
        Assert.Equal(unread - 1, counts.Last());
        Assert.Equal(unread - 1, home.NotificationsCount);
        // The backend has it read: it no longer sends it.
        async Task<int> Pending() => (await contractor.Http.GetFromJsonAsync<JsonElement>("/api/dashboard/getpendingitems")).GetProperty("Notifications").GetArrayLength();
        // The backend may lag behind the UI, so this polls up to 50 times, 100 ms apart (about 5
        // seconds), until exactly one notification is still pending.
        for (var i = 0; i < 50 && await Pending() != 1; i++)
            await Task.Delay(100);
        Assert.Equal(1, await Pending());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task Only_an_unverified_goalkeeper_with_a_first_convocation_lands_on_its_answer_after_the_login(bool verified)
    {
        await UiThread.Enter();
        var contractor = await UserAsync();
        // Without VerifiedKeeperAsync, the convocation made next is the goalkeeper's first.
        var keeper = verified ? await VerifiedKeeperAsync(contractor) : await UserAsync(goalkeeper: true);
        var id = await ConvocationAsync(contractor, keeper);
        await Match.LogInAsync(keeper.Email);

        if (verified)
        {
            // A verified goalkeeper is not sent to the answer page.
            Assert.IsType<HomePage>(AppFixture.CurrentPage);
            return;
        }
        var page = await AppFixture.WaitFor(() => AppFixture.CurrentPage as ConvocationConfirmationPage);
        var confirmation = (ConvocationConfirmationPageViewModel)page.BindingContext;
        // The page loads its convocation after it is shown, so the id is checked only once it is
        // set.
        Assert.Equal(id, (await AppFixture.WaitFor(() => confirmation.Convocation)).Id);
        Assert.True(Screen.Tap(page, Loc["AcceptButton"]));
        await AppFixture.WaitFor(() => AppFixture.CurrentPage as HomePage);
        // Accepting the first convocation moves the stored goalkeeper status on to
        // DocumentPending.
        Assert.Equal(GoalkeeperModelStatus.DocumentPending, PrisaviaSettings.User.Current.Goalkeeper.Status);
    }
}
