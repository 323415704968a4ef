/*
 * Checks the goalkeeper ranking, both on screen and through IApiServices, against ratings made
 * once for the whole class. RatedMatchesAsync builds two matches in Paraná and rates them with the
 * server clock moved past their end. Its task is cached in a static field, so every test logs in
 * as the same contractor. Nicknames get a per-run Tag suffix, and Mine keeps only tagged names, in
 * order, so goalkeepers from other runs on the shared backend do not disturb the expected orders.
 */
using System.Net.Http.Json;
using System.Text.Json;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Converters;
using DryIoc;
using PhoneHost;
using TordeVo.Helpers;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.ViewModels;
using TordeVo.ViewModels.Auth;
using TordeVo.ViewModels.Home;
using TordeVo.Views.Home;
using TordeVo.Views.Search;

namespace TordeVo.Tests;

[Collection("app")]
public class RankingTests(AppFixture app)
{
    private const string Password = "segredo1";

    /// <summary>This run's goalkeepers have this in their nicknames.</summary>
    private static readonly string Tag = Guid.NewGuid().ToString("N")[..6];
    /// <summary>
    /// Holds the single setup task; tests await it instead of building the matches again.
    /// </summary>
    private static Task<string>? _contractor;

    /// <summary>
    /// With nickName null this is a plain user; otherwise a goalkeeper profile is created with the
    /// tagged nickname and the given genre.
    /// </summary>
    private async Task<(HttpClient Http, string Id, string Email)> UserAsync(string nickName = null, string genre = null)
    {
        var http = app.Backend.CreateClient();
        var email = $"ranking{Guid.NewGuid():N}@mail.com";
        (await http.PostAsJsonAsync("/api/register/user", new
        {
            FullName = "Rita Ranking", CPF = CpfGeneratorHelper.Gerar(), Email = email, Password, ConfirmPassword = Password
        })).EnsureSuccessStatusCode();
        var login = await http.PostAsync("/api/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "password", ["username"] = email, ["password"] = Password
        }));
        http.DefaultRequestHeaders.Authorization = new("Bearer", (await login.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("access_token").GetString());
        if (nickName != null)
            (await http.PostAsJsonAsync("/api/goalkeeper/create", new { NickName = nickName + Tag, Genre = genre })).EnsureSuccessStatusCode();
        return (http, (await http.GetFromJsonAsync<JsonElement>("/api/profile/get")).GetProperty("Id").GetString()!, email);
    }

    /// <summary>
    /// Once for the class: a match in Curitiba rated for Alto (30 points), Baixo (17) and Ana (25,
    /// female), and one in Londrina where Baixo earns 30. Returns the contractor's e-mail.
    /// </summary>
    private Task<string> ContractorAsync() => _contractor ??= RatedMatchesAsync();

    private async Task<string> RatedMatchesAsync()
    {
        var contractor = await UserAsync();
        var alto = await UserAsync("Alto", "Male");
        var baixo = await UserAsync("Baixo", "Male");
        var ana = await UserAsync("Ana", "Female");

        // Creates a local in the city and a convocation for the given goalkeepers starting in 5
        // minutes, pays for it, and has each goalkeeper accept.
        async Task<int> MatchAsync(string city, params (HttpClient Http, string Id, string Email)[] keepers)
        {
            var local = await (await contractor.Http.PostAsJsonAsync("/api/local/create", new
            {
                Name = "Arena " + city, Address = new { CityName = city, StateCode = "PR", StreetName = "Rua B" }
            })).Content.ReadFromJsonAsync<int>();
            var created = await contractor.Http.PostAsJsonAsync("/api/convocation/create", new
            {
                LocalId = local, FieldTypeId = 1, Start = DateTime.Now.AddMinutes(5), DurationInMinutes = 60, GoalkeepersIds = keepers.Select(k => k.Id),
                PaymentMethod = "Pix"
            });
            var id = (await created.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("Id").GetInt32();
            (await contractor.Http.PostAsync($"/dev/pay?id={id}", null)).EnsureSuccessStatusCode();
            foreach (var keeper in keepers)
                (await keeper.Http.PutAsync($"/api/convocation/accept?id={id}", null)).EnsureSuccessStatusCode();
            return id;
        }

        var curitiba = await MatchAsync("Curitiba", alto, baixo, ana);
        // Baixo plays both matches, so his total depends on the place: 17 in Curitiba, 30 in
        // Londrina and 47 overall.
        var londrina = await MatchAsync("Londrina", baixo);
        // The server's clock goes past the matches' end for the ratings, then back.
        await contractor.Http.PostAsync("/dev/clock?hours=2", null);
        // The clock is moved 2 hours ahead, past the matches' end 65 minutes from now. The finally
        // puts it back even when a rating fails, so later tests see the normal time.
        try
        {
            // Each tuple is match, goalkeeper, personality and technique, and the totals these
            // give are those in ContractorAsync's summary.
            foreach (var (match, keeper, personality, technique) in new[] { (curitiba, alto, 5, 10), (curitiba, baixo, 1, 1), (curitiba, ana, 5, 5), (londrina, baixo, 5, 10) })
                (await contractor.Http.PostAsJsonAsync("/api/convocation/rate", new
                {
                    ConvocationId = match, GoalkeeperId = keeper.Id, HasAttended = true, OnTime = true, UsingShirt = true,
                    PersonalityTotal = personality, TechniqueTotal = technique
                })).EnsureSuccessStatusCode();
        }
        finally
        {
            await contractor.Http.PostAsync("/dev/clock?hours=-2", null);
        }
        return contractor.Email;
    }

    private async Task<HomePage> LoginAsync()
    {
        var login = AppFixture.Container.Resolve<LoginPageViewModel>();
        (login.UserName, login.Password) = (await ContractorAsync(), Password);
        // Logs in through the view model rather than through the screen.
        Assert.True(await login.ExecuteLogin(true));
        return await AppFixture.WaitFor(() => AppFixture.CurrentPage as HomePage);
    }

    /// <summary>
    /// Keeps only names ending in Tag, strips the tag and keeps the order: "Alto"+Tag becomes
    /// "Alto", and untagged or null names are dropped.
    /// </summary>
    private static List<string> Mine(IEnumerable<string?> nickNames) => nickNames.Where(n => n?.EndsWith(Tag) == true).Select(n => n![..^Tag.Length]).ToList();

    [Fact]
    public async Task Ranking_from_the_home_lists_the_goalkeepers_by_their_points()
    {
        await UiThread.Enter();
        Assert.True(Screen.Tap(await LoginAsync(), "Ranking"));

        var page = await AppFixture.WaitFor(() => AppFixture.CurrentPage as RankingPage);
        var viewModel = Assert.IsType<RankingPageViewModel>(page.BindingContext);
        await AppFixture.WaitFor(() => viewModel.RankingLoader.State == LayoutState.Success ? viewModel : null);
        // Overall, Baixo's 47 outranks Alto's 30, and Ana is not in this list.
        Assert.Equal(["Baixo", "Alto"], Mine(viewModel.Goalkeepers.Select(g => g.NickName)));
        Assert.Contains("Baixo" + Tag, Screen.Describe(page, []));
    }

    [Fact]
    public async Task History_filters_by_the_state_and_city_picked_on_their_search_pages()
    {
        await UiThread.Enter();
        Assert.True(Screen.Tap(await LoginAsync(), "Ranking"));
        Assert.True(Screen.Tap(await AppFixture.WaitFor(() => AppFixture.CurrentPage as RankingPage), "Histórico do ranking"));
        var history = await AppFixture.WaitFor(() => AppFixture.CurrentPage as RankingHistoryPage);
        var viewModel = Assert.IsType<RankingHistoryPageViewModel>(history.BindingContext);

        Assert.True(Screen.Tap(history, "Estado (UF)"));
        var states = await AppFixture.WaitFor(() => AppFixture.CurrentPage as StatesPage);
        // The state list loads after the page is shown, so the search waits until Paraná is
        // listed.
        await AppFixture.WaitFor(() => Screen.Describe(states, []).Contains("Paraná") ? states : null);
        Assert.True(Screen.Type(states, "SearchTerm", "Paraná"));
        Assert.True(Screen.Tap(states, "Search"));
        // Searching narrows the list, so Paraíba is gone.
        Assert.DoesNotContain("Paraíba", Screen.Describe(states, []));
        Assert.True(Screen.Tap(states, "Paraná"));
        await AppFixture.WaitFor(() => AppFixture.CurrentPage as RankingHistoryPage);
        // Picking a state returns to the history page with that state's code selected.
        Assert.Equal("PR", viewModel.SelectedState.Name);

        Assert.True(Screen.Tap(history, "Cidade"));
        var cities = await AppFixture.WaitFor(() => AppFixture.CurrentPage as CitiesPage);
        await AppFixture.WaitFor(() => Screen.Describe(cities, []).Contains("Curitiba") ? cities : null);
        // The city list follows the selected state, so a city from elsewhere is absent.
        Assert.DoesNotContain("Campinas", Screen.Describe(cities, []));
        Assert.True(Screen.Tap(cities, "Curitiba"));
        await AppFixture.WaitFor(() => AppFixture.CurrentPage as RankingHistoryPage);
        Assert.Equal("Curitiba", viewModel.SelectedCity.Name);

        Assert.True(Screen.Tap(history, "Pesquisar"));
        // Waits for the search to finish as well as succeed, so the screen is read with the
        // filtered result.
        await AppFixture.WaitFor(() => viewModel.RankingLoader.State == LayoutState.Success && !viewModel.IsLoading ? viewModel : null);
        var screen = Screen.Describe(history, []);
        // In Curitiba, Alto's 30 ranks above Baixo's 17, and Ana is expected absent, as in the
        // male rows of the theory below.
        Assert.True(screen.IndexOf("Alto" + Tag) < screen.IndexOf("Baixo" + Tag));
        Assert.DoesNotContain("Ana" + Tag, screen);
    }

    [Fact]
    public async Task History_asks_for_the_state_before_the_city()
    {
        await UiThread.Enter();
        Assert.True(Screen.Tap(await LoginAsync(), "Ranking"));
        Assert.True(Screen.Tap(await AppFixture.WaitFor(() => AppFixture.CurrentPage as RankingPage), "Histórico do ranking"));
        var history = await AppFixture.WaitFor(() => AppFixture.CurrentPage as RankingHistoryPage);
        // Toast.Shown is shared, so it is cleared and read under its lock, and only a toast from
        // this tap can match.
        lock (Toast.Shown) Toast.Shown.Clear();

        Assert.True(Screen.Tap(history, "Cidade"));

        await AppFixture.WaitFor(() => { lock (Toast.Shown) return Toast.Shown.FirstOrDefault(t => t.Text == "Selecione o estado"); });
        // Without a state the city page is not opened, and the history page stays current.
        Assert.Same(history, AppFixture.CurrentPage);
    }

    /// <summary>
    /// Traced on the setup: overall, Baixo's 47 before Alto's 30; Curitiba, Alto's 30 before
    /// Baixo's 17; Londrina, only Baixo; SP, nobody; Paraná female, only Ana.
    /// </summary>
    [Theory]
    [InlineData(null, null, GoalkeeperModelGenre.Male, "Baixo,Alto")]
    [InlineData("PR", "Curitiba", GoalkeeperModelGenre.Male, "Alto,Baixo")]
    [InlineData("PR", "Londrina", GoalkeeperModelGenre.Male, "Baixo")]
    [InlineData("SP", null, GoalkeeperModelGenre.Male, "")]
    [InlineData("PR", null, GoalkeeperModelGenre.Female, "Ana")]
    public async Task Ranking_sums_the_points_of_the_matches_in_the_place_and_genre_asked(string? uf, string? city, GoalkeeperModelGenre gender, string expected)
    {
        await UiThread.Enter();
        await LoginAsync();

        // name: Tag restricts the result to this run's goalkeepers, and the current year and month
        // cover the ratings just made.
        var ranking = await AppFixture.Container.Resolve<IApiServices>().GetRankingAsync(
            year: DateTime.Now.Year, month: DateTime.Now.Month, uf: uf, city: city, name: Tag, gender: gender);

        Assert.True(ranking.Success);
        Assert.Equal(expected, string.Join(",", Mine(ranking.Result.Select(r => r.NickName))));
    }
}
