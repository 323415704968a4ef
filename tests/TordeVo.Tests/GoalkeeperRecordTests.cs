/*
 * Runs the app against a test backend to check a goalkeeper's statistics and goals pages and both
 * sides' block pages. Each test registers a fresh contractor and goalkeeper over HTTP and builds
 * matches between them through the backend's dev endpoints. It then logs one of them into the app
 * and reads the results from view models, screen text and the backend. MatchTodayAsync moves the
 * backend clock three times, by -hours, hours + 2 and -2, which add up to zero so later calls see
 * the present again. The "app" collection makes xUnit run these tests one at a time.
 */
using System.Net.Http.Json;
using System.Text.Json;
using DryIoc;
using Mopups.Services;
using PhoneHost;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Models.GeneralApiModels;
using TordeVo.ViewModels.User;
using TordeVo.Views.User;

namespace TordeVo.Tests;

/// <summary>
/// A goalkeeper's statistics and goals, figured from the matches the backend holds, and both sides'
/// block lists.
/// </summary>
[Collection("app")]
public class GoalkeeperRecordTests(AppFixture app)
{
    /// <summary>
    /// A convocation of the contractor's, today before now (the backend's clock is moved back to
    /// create it), paid and accepted; rated when a rating is given.
    /// </summary>
    private static async Task<int> MatchTodayAsync(GoalkeeperToolsTests.User contractor, GoalkeeperToolsTests.User keeper, bool? attended, bool onTime = true)
    {
        // Hours since midnight plus one. At 14:30 this is 15.5, so the clock moves back to 23:00
        // the day before, and a start at 00:01 today still lies ahead of it when the convocation
        // is created.
        var hours = (DateTime.Now - DateTime.Today).TotalHours + 1;
        // Invariant formatting keeps a decimal point in the query even when a test has set a
        // culture that writes decimal commas.
        await contractor.Http.PostAsync(FormattableString.Invariant($"/dev/clock?hours={-hours}"), null);
        var local = await (await contractor.Http.PostAsJsonAsync("/api/local/create", new
        {
            Name = "Arena Centro", Address = new { CityName = "São Paulo", StateCode = "SP", StreetName = "Rua A" }
        })).Content.ReadFromJsonAsync<int>();
        var created = await contractor.Http.PostAsJsonAsync("/api/convocation/create", new
        {
            LocalId = local, FieldTypeId = 1, Start = DateTime.Today.AddMinutes(1), DurationInMinutes = 60,
            GoalkeepersIds = new[] { keeper.Id }, PaymentMethod = "Pix"
        });
        // The convocation id is read from the "Id" property of the creation response so it can be
        // paid, accepted and rated.
        var id = (await created.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("Id").GetInt32();
        (await contractor.Http.PostAsync($"/dev/pay?id={id}", null)).EnsureSuccessStatusCode();
        (await keeper.Http.PutAsync($"/api/convocation/accept?id={id}", null)).EnsureSuccessStatusCode();
        // Past the match's end to rate it, then back to now.
        await contractor.Http.PostAsync(FormattableString.Invariant($"/dev/clock?hours={hours + 2}"), null);
        // The clock now stands two hours past the real present, after the match that ended at
        // 01:01. A null attendance leaves the match unrated, and the goals test counts that as
        // pending.
        if (attended is { } came)
            (await contractor.Http.PostAsJsonAsync("/api/convocation/rate", new
            {
                ConvocationId = id, GoalkeeperId = keeper.Id, HasAttended = came, OnTime = onTime, UsingShirt = true, PersonalityTotal = 5, TechniqueTotal = 8
            })).EnsureSuccessStatusCode();
        // Brings the clock back to the present: -hours + (hours + 2) - 2 = 0.
        await contractor.Http.PostAsync("/dev/clock?hours=-2", null);
        return id;
    }

    [Fact]
    public async Task Stats_show_the_week_figured_from_the_rated_matches_and_compare_with_the_week_before()
    {
        await UiThread.Enter();
        var contractor = await GoalkeeperToolsTests.UserAsync(app, false);
        var keeper = await GoalkeeperToolsTests.UserAsync(app, true);
        await MatchTodayAsync(contractor, keeper, attended: true, onTime: false);
        await MatchTodayAsync(contractor, keeper, attended: true);
        await Match.LogInAsync(keeper.Email);

        var page = await GoalkeeperToolsTests.OpenAsync<GoalkeeperStatsPage>();
        var vm = (GoalkeeperStatsPageViewModel)page.BindingContext;
        var data = await AppFixture.WaitFor(() => vm.Data);
        // Two matches on the same day give 1 day and 2 invites. The first was rated late, so there
        // is 1 delay, and both were attended, so there are no absences.
        Assert.Equal((1, 2, 2, 1, 0), (data.Days.Current, data.Invites.Current, data.Matches.Current, data.Delays.Current, data.Absences.Current));
        Assert.Equal(96m, data.Commission.Current);
        // The average per day played is commission divided by days played, so with one day it
        // equals the commission.
        Assert.Equal(96m, data.AveragePerDayPlayed.Current);
        // No earlier period is loaded until the comparison is asked for.
        Assert.Null(data.Matches.Previous);
        Assert.Contains("2 partidas", GoalkeeperToolsTests.Text(page));

        Assert.True(Screen.Tap(page, "Comparar com o período anterior"));
        // Waits for the reload that fills in the previous period.
        var compared = await AppFixture.WaitFor(() => vm.Data?.Matches.Previous is not null ? vm.Data : null);
        // An empty previous week gives a variation of 1, shown as +100%, as in the theory case
        // with previous 0.
        Assert.Equal((0, 2, 1d), (compared.Matches.Previous, compared.Matches.Difference, compared.Matches.Variation));
        Assert.Contains("▲ +100%", GoalkeeperToolsTests.Text(page));
    }

    /// <summary>
    /// Variation is (current - previous) / previous. For 10 against 8 that is 2 / 8 = 0.25, and for
    /// 6 against 8 it is -0.25. A previous of 0 gives 1.0 when current is above zero and 0 when
    /// both are zero.
    /// </summary>
    [Theory]
    [InlineData(10, 8, 0.25, 2)]
    [InlineData(6, 8, -0.25, -2)]
    [InlineData(3, 0, 1.0, 3)]
    [InlineData(0, 0, 0.0, 0)]
    public void Stats_variation_is_the_change_over_the_previous_period(int current, int previous, double variation, int difference)
    {
        var now = DateTime.Today;
        var stats = new GoalkeeperStatistics(now, now.AddDays(2.5), new GoalkeeperScoutModel { Matches = current, Days = 2, Commission = 100 },
            new GoalkeeperScoutModel { Matches = previous, Days = 0 });

        Assert.Equal((variation, difference), (stats.Matches.Variation, stats.Matches.Difference));
        Assert.Equal(3, stats.Days.Reference);
        // 100 commission over 2 days gives 50. The previous period has 0 days and no commission,
        // and its average comes out as 0.
        Assert.Equal((50m, 0m), (stats.AveragePerDayPlayed.Current, stats.AveragePerDayPlayed.Previous));
    }

    [Fact]
    public async Task Goals_show_the_confirmed_and_pending_matches_of_the_goal_period_and_the_back_key_closes_the_goal_first()
    {
        await UiThread.Enter();
        var contractor = await GoalkeeperToolsTests.UserAsync(app, false);
        var keeper = await GoalkeeperToolsTests.UserAsync(app, true);
        await MatchTodayAsync(contractor, keeper, attended: true);
        await MatchTodayAsync(contractor, keeper, attended: true);
        // Four matches: two attended, one marked absent and one left unrated.
        await MatchTodayAsync(contractor, keeper, attended: false);
        await MatchTodayAsync(contractor, keeper, attended: null);
        await Match.LogInAsync(keeper.Email);

        Assert.True(Screen.Tap(await GoalkeeperToolsTests.OpenAsync<UserAccountPage>(), "Metas"));
        var page = await AppFixture.Showing<GoalsPage>();
        var vm = (GoalsPageViewModel)page.BindingContext;
        var matches = await AppFixture.WaitFor(() => vm.CurrentMatches);
        // The absent match counts as neither confirmed nor pending, only the unrated one is
        // pending.
        Assert.Equal((2, 1), (matches.Confirmed, matches.Pending));
        Assert.Contains("2 jogo(s) confirmado(s)", GoalkeeperToolsTests.Text(page));

        Assert.True(Screen.Tap(page, "Todas as metas"));
        // Tapping a goal's title in the full list selects it and loads its own matches.
        Assert.True(Screen.Tap(page, vm.Goals[0].Title));
        await AppFixture.WaitFor(() => vm.SelectedMatches);
        Assert.Equal(vm.Goals[0], vm.SelectedGoal);
        Assert.Equal(2, vm.SelectedMatches.Confirmed);

        // Exactly one bottom drawer must be open, the one for the selected goal.
        var drawer = Assert.Single(page.GetElementsOfType<BottomDrawer>(), d => d.IsShowing);
        // The first back press only closes the drawer and the page stays current. The second
        // leaves for the account page.
        page.SendBackButtonPressed();
        await AppFixture.WaitFor(() => drawer.IsShowing ? null : drawer);
        Assert.Same(page, AppFixture.CurrentPage);
        page.SendBackButtonPressed();
        await AppFixture.Showing<UserAccountPage>();
    }

    /// <summary>
    /// Waits for the newest confirmation dialog on the popup stack and answers "Sim".
    /// </summary>
    private static async Task ConfirmAsync()
    {
        var dialog = await AppFixture.WaitFor(() => MopupService.Instance.PopupStack.OfType<ConfirmationDialog>().LastOrDefault());
        Assert.True(Screen.Tap(dialog, "Sim"));
    }

    [Fact]
    public async Task Contractor_blocks_a_goalkeeper_who_is_then_no_longer_offered_to_him_and_unblocks_him()
    {
        await UiThread.Enter();
        var contractor = await GoalkeeperToolsTests.UserAsync(app, false);
        var keeper = await GoalkeeperToolsTests.UserAsync(app, true);
        await MatchTodayAsync(contractor, keeper, attended: true);
        await Match.LogInAsync(contractor.Email);
        // The app's own API service lets the test search goalkeepers the way the contractor's
        // searches do.
        var api = AppFixture.Container.Resolve<TordeVo.Services.ApiConnection.Interfaces.IApiServices>();

        var page = await GoalkeeperToolsTests.OpenAsync<BlockUserPage>();
        var vm = (BlockUserPageViewModel)page.BindingContext;
        // The goalkeeper listed is the one who played the match with this contractor.
        var name = (await AppFixture.WaitFor(() => vm.Goalkeepers.FirstOrDefault())).NameAndNickName;
        Assert.True(Screen.Tap(page, name));
        await ConfirmAsync();
        // Blocking moves him to the blocked list and out of the offered goalkeepers.
        await AppFixture.WaitFor(() => vm.BlockedGoalkeepers.Any() ? vm : null);
        Assert.Empty(vm.Goalkeepers);
        // The nickname search no longer returns the blocked goalkeeper.
        Assert.DoesNotContain((await api.GetAllGoalkeepersAsync(0, 20, keeper.NickName)).Result, g => g.Id == keeper.Id);

        // Tapping the same name again unblocks him, with no confirmation dialog this time.
        Assert.True(Screen.Tap(page, name));
        await AppFixture.WaitFor(() => vm.BlockedGoalkeepers.Any() ? null : vm);
        Assert.Contains((await api.GetAllGoalkeepersAsync(0, 20, keeper.NickName)).Result, g => g.Id == keeper.Id);
    }

    [Fact]
    public async Task Contractor_search_finds_goalkeepers_by_nickname_to_block()
    {
        await UiThread.Enter();
        var contractor = await GoalkeeperToolsTests.UserAsync(app, false);
        var keeper = await GoalkeeperToolsTests.UserAsync(app, true);
        await Match.LogInAsync(contractor.Email);

        var page = await GoalkeeperToolsTests.OpenAsync<BlockUserPage>();
        var vm = (BlockUserPageViewModel)page.BindingContext;
        // With no match played together, the list starts empty and only a search fills it.
        Assert.Empty(vm.Goalkeepers);
        Assert.True(Screen.Type(page, "SearchTerm", keeper.NickName));
        Assert.True(Screen.Tap(page, "Search"));

        // The nickname carries part of a GUID, so exactly one goalkeeper should match it.
        var found = await AppFixture.WaitFor(() => vm.Goalkeepers.SingleOrDefault());
        Assert.Equal(keeper.Id, found.Id);
    }

    [Fact]
    public async Task Goalkeeper_blocks_a_contractor_of_his_and_unblocks_him()
    {
        await UiThread.Enter();
        var contractor = await GoalkeeperToolsTests.UserAsync(app, false);
        var keeper = await GoalkeeperToolsTests.UserAsync(app, true);
        // An unrated match is enough for the contractor to appear in the goalkeeper's list.
        await MatchTodayAsync(contractor, keeper, attended: null);
        await Match.LogInAsync(keeper.Email);

        var page = await GoalkeeperToolsTests.OpenAsync<BlockContractorPage>();
        var vm = (BlockContractorPageViewmodel)page.BindingContext;
        await AppFixture.WaitFor(() => vm.ContractorList.FirstOrDefault(c => c.Id == contractor.Id));
        Assert.True(Screen.Tap(page, "Carlos Contratante"));
        await ConfirmAsync();
        var blocked = await AppFixture.WaitFor(() => vm.BlockedContractors.SingleOrDefault());
        Assert.Equal(contractor.Id, blocked.ContractorId);
        // The backend's block list for this goalkeeper holds the one contractor.
        var list = await (await keeper.Http.GetAsync("/api/blacklist/goalkeeper/getall")).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal(1, list.GetArrayLength());

        // A second tap unblocks without confirmation, and the contractor stays listed.
        Assert.True(Screen.Tap(page, "Carlos Contratante"));
        await AppFixture.WaitFor(() => vm.BlockedContractors.Any() ? null : vm);
        Assert.Single(vm.ContractorList);
    }
}
